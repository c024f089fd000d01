/*
 * Mutable form of Model holding builders for the beam, the support and the double angle. It
 * converts in both directions with Model, clears selection across all three parts, and serializes
 * them as three nullable entries between two version markers.
 */
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    /// <summary>
    /// Main building interface for section utility
    /// </summary>
    public class ModelBuilder
    {
        // General information
        private CopedBeamBuilder beam;

        // Plate information
        private SupportBuilder support;

        private DoubleAngleBoltedWeldedBuilder doubleAngle;

        #region Process

        public CopedBeamBuilder Beam { get => beam; set => beam = value; }
        public SupportBuilder Support { get => support; set => support = value; }

        public DoubleAngleBoltedWeldedBuilder DoubleAngle { get => doubleAngle; set => doubleAngle = value; }
        #endregion


        #region Construction, Assignment, Conversion
        public ModelBuilder()
        {
            Beam = new CopedBeamBuilder();
            Support = new SupportBuilder();
            // The object initializer runs after the angle builder's constructor. It replaces the
            // nested Weld made there with a plain WeldBuilder whose Fexx and Size come from
            // DABWPreferences.
            doubleAngle = new DoubleAngleBoltedWeldedBuilder()
            {
                BeamFilletWeld = new WeldBuilder()
                {
                    Fexx = DABWPreferences.WeldFexx.DoubleValue,
                    Size = DABWPreferences.WeldSize.DoubleValue
                }
            };
        }

        public ModelBuilder(Model model)
        {
            Beam = new CopedBeamBuilder(model.Beam);
            Support = model.Support.ToBuilder();

            doubleAngle = model.DoubleAngleBoltedWelded.ToBuilder();
        }
        #endregion
        #region Conversion To Immutable
        public Model ToImmutable()
        {
            
            // A null builder passes null through to the Model constructor, whose assertions then
            // report it.
            return new Model(Beam?.ToImmutable(), Support?.ToImmutable(), DoubleAngle?.ToImmutable());
        }
        #endregion
        #region Set Selected To False
        public void UnselectAll()
        {
            BuilderUtilities.UnselectAll(Beam, Support, DoubleAngle);
        }
        #endregion
        #region Write
        /// <summary>
        /// The order (beam, support, angle) must match Read. WriteNull lets each part be absent in
        /// the stream.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(20181226); // File version
            ReadFile.WriteNull(Beam, stream);
            ReadFile.WriteNull(Support, stream);
            ReadFile.WriteNull(doubleAngle, stream);
            stream.Write(20181226); // File version
        }
        #endregion
        #region Read
        public void Read(BinaryReader stream)
        {
            // The returned value pairs with the DoubleCheckVersion call after the three parts are
            // read.
            var _ = ReadFile.CheckVersion(stream, nameof(ModelBuilder), 20181226);

            // Read General Information
            Beam = ReadFile.ReadNull<CopedBeamBuilder>(stream);
            Support = ReadFile.ReadNull<SupportBuilder>(stream);
            doubleAngle = ReadFile.ReadNull<DoubleAngleBoltedWeldedBuilder>(stream);
            ReadFile.DoubleCheckVersion(stream, _);
        }
        #endregion
    }
}

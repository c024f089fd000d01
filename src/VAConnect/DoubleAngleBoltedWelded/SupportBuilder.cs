/*
 * Mutable settings for the supporting element: thickness, Fy and Fu, exposed to the property grid
 * and converted to an immutable Support through ToImmutable. Defaults take thickness from the
 * double angle thickness preference and use fixed 50 and 65 for Fy and Fu. Write and Read frame
 * the three values with a version marker of their own, separate from the angle builder's marker.
 */
using System;
using System.ComponentModel;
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
    public class SupportBuilder : Builder, IBuildSteel
    {
        private double t;
        private double fy, fu;

        #region Construction, Assignment, Conversion
        /// <summary>
        /// The base constructor is called with false, as the angle builder does, and the defaults
        /// are then assigned through the properties.
        /// </summary>
        public SupportBuilder()
        : base(false) // False indicates that the material database dialog ISN'T shown from the constructor
        {
            Thickness = DABWPreferences.DoubleAngleThickness.DoubleValue;
            Fy = 50;
            Fu = 65;
        }

        /// <summary>
        /// Copies the three values back from an immutable Support, so ToBuilder followed by
        /// ToImmutable reproduces the same data and Selected flag.
        /// </summary>
        public SupportBuilder(Support support)
            : base(support)
        {
            Thickness = support.Thickness;
            Fy = support.Fy;
            Fu = support.Fu;

        }

        // Convert to an immutable object
        public Support ToImmutable()
        { 
            // Selected comes from the base Builder, so selection survives the conversion.
            return new Support(Selected, Thickness, Fy, Fu);
        }
        #endregion
        #region Properties
        [DisplayName("Thickness")]
        [Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Thickness of the plate")]
        [Category("Support Element")]
        public double Thickness
        {
            get => t;
            set => t = value;
        }

        [Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Yield stress of the beam")]
        [Category("Support Element")]
        [DisplayName("Fy")]
        public double Fy
        {
            get => fy;
            set => fy = value;
        }

        [Category("Support Element")]
        [DisplayName("Fu")]
        [Description("Ultimate stress of the beam")]
        [Format(ETUnitFormat.NICE_UNIT), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fu
        {
            get => fu;
            set => fu = value;
        }

        /// <summary>
        /// Has no setter and always returns "Show". It only carries the DialogControl attribute
        /// into the grid and is not serialized.
        /// </summary>
        [Description("Opens the IXRARIX Material Database")]
        [DialogControl, Category("IXRARIX Database")]
        [DisplayName("Select a Material")]
        public string MaterialDatabaseDialog { get => "Show"; }
        #endregion
        #region Read Write
        /// <summary>
        /// The stream holds the marker, the base data, Thickness, Fy, Fu and the marker again, and
        /// Read must consume them in that order.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20181226); // Version number
            base.Write(stream);

            //thisClass
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);

            stream.Write(20181226); // File version
        }

        public override void Read(BinaryReader stream)
        {
            var _ = ReadFile.CheckVersion(stream, nameof(SupportBuilder), 20181226);
            base.Read(stream);

            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, _);
        }
        #endregion
    }
}

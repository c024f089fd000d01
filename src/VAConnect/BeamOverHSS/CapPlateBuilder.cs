/*
 * Mutable editor for a cap plate: name, length, width, thickness, Fy and Fu, plus the fillet
 * weld's Fexx and leg size. It is filled from a CapPlate or from defaults, changed through a
 * property editor driven by its attributes, and turned back into a CapPlate by ToImmutable. Write
 * and Read persist every editable field in one fixed order between two copies of a version number,
 * and the two methods must keep that order in step.
 */
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    // Length in X (length of cap plate); width in Y. Assumes X-axis is relative to overhanging HSS and Y-axis relative to wide-flange beam.
    public class CapPlateBuilder : Builder, IBuildSteel
    {
        /// <summary>
        /// The defaults describe a 14 by 9 by 0.5 plate with Fy 36 and Fu 58, a Fexx of 70, and a
        /// 0.125 weld leg.
        /// </summary>
        public CapPlateBuilder() : base(false)
        {
            Name      = "Cap Plate";
            LengthX   = 14;
            LengthY   = 9;
            Thickness = 0.5;
            Fy        = 36;
            Fu        = 58;
            Fexx      = 70;
            WeldSize  = 0.125;
        }

        /// <summary>
        /// Copies every field that ToImmutable passes back, so converting a plate to a builder and
        /// straight back gives the same field values.
        /// </summary>
        public CapPlateBuilder(CapPlate capPlate) : base(capPlate)
        {
            Name      = capPlate.Name;
            LengthX   = capPlate.LengthX;
            LengthY   = capPlate.LengthY;
            Thickness = capPlate.Thickness;
            Fy        = capPlate.Fy;
            Fu        = capPlate.Fu;
            Fexx      = capPlate.Fexx;
            WeldSize  = capPlate.WeldSize;
        }

        /// <summary>
        /// Argument order must match the CapPlate constructor, with Fexx and WeldSize last, after
        /// Fu.
        /// </summary>
        public CapPlate ToImmutable()
        {
            return new CapPlate(Selected, Name, LengthX, LengthY, Thickness, Fy, Fu, Fexx, WeldSize);
        }

        /// <summary>
        /// The name of the plate.
        /// </summary>
        [System.ComponentModel.Category("Cap Plate")]
        [Browsable(false)]
        public string Name { get; set; }

        /// <summary>
        /// The length of the plate. 
        /// </summary>
        [DisplayName("Length")]
        [System.ComponentModel.Description("The length of the cap plate (parallel to beam's span).")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Category("Cap Plate")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        public double LengthX { get; set; }

        /// <summary>
        /// The width of the plate. (perpendicular to axis of beam)
        /// </summary>
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("The width of the cap plate (perpendicular to beam's span).")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Width")]
        [System.ComponentModel.Category("Cap Plate")]
        public double LengthY { get; set; }

        /// <summary>
        /// The thickness of the plate.
        /// </summary>
        [System.ComponentModel.Category("Cap Plate")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Description("The thickness of the cap plate.")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Thickness")]
        public double Thickness { get; set; }

        /// <summary>
        /// Fy and Fu sit in the Cap Plate category, while Fexx and WeldSize are grouped under
        /// Fillet Weld.
        /// </summary>
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [System.ComponentModel.Category("Cap Plate")]
        [Description("The yield stress of the steel material.")]
        [DisplayName("Fy")]
        public double Fy { get; set; }

        [Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Description("The ultimate stress of the steel material.")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Fu")]
        [System.ComponentModel.Category("Cap Plate")]
        public double Fu { get; set; }

        /// <summary>
        /// Has no backing field and always returns "Show". The DialogControl attribute and the
        /// description tie it to the material database dialog, so it holds no plate data and is not
        /// serialized.
        /// </summary>
        [Description("Opens the IXRARIX Material Database")]
        [DialogControl]
        [DisplayName("Select a Material")]
        [System.ComponentModel.Category("Cap Plate")]
        public string MaterialDatabaseDialog { get { return "Show"; } }

        /// <summary>
        /// Tensile strength of electrode material
        /// </summary>
        [DisplayName("Fexx")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Description("Tensile strength of electrode material")]
        // Mentioned in AISC 360 V15 Table J2.5.
        [System.ComponentModel.Category("Fillet Weld")]
        public double Fexx { get; set; }


        /// <summary>
        /// Nominal orthogonal leg size of each fillet weld.
        /// </summary>
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Nominal Size")]
        [Description("Size of each fillet weld leg")]
        [IXRARIX.Core.Utility.Reflection.Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
        [System.ComponentModel.Category("Fillet Weld")]
        public double WeldSize { get; set; }


        /// <summary>
        /// Written at both ends of each record. Each builder class keeps its own value, so this one
        /// is checked independently of the bolt builders' versions.
        /// </summary>
        private const int Version = 20221020;
        public override void Write(BinaryWriter stream)
        {
            const int version = Version;
            stream.Write(version);
            // Base data goes between the leading version and the plate fields, which is the same
            // place Read expects it.
            base.Write(stream);
            stream.Write(Name);
            stream.Write(LengthX);
            stream.Write(LengthY);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);
            stream.Write(Fexx);
            stream.Write(WeldSize);
            stream.Write(version);
        }

        /// <summary>
        /// The version returned by CheckVersion is handed to DoubleCheckVersion after the eight
        /// fields, where Write put the trailing copy. Reading the fields in any other order would
        /// shift every later value.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(CapPlateBuilder), Version);
            base.Read(stream);
            Name      = stream.ReadString();
            LengthX   = stream.ReadDouble();
            LengthY   = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            Fy        = stream.ReadDouble();
            Fu        = stream.ReadDouble();
            Fexx      = stream.ReadDouble();
            WeldSize  = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}

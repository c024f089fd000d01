/*
 * Defines HSS, a rectangular tube of depth, width, thickness and two stresses, together with
 * HSSBuilder, its editable counterpart. Editing flows HSS.ToBuilder, then property-grid edits
 * through the attributed setters, then ToImmutable back to a new HSS. HSSBuilder also saves and
 * loads its five values in binary form. Write and Read must keep the same field order, bracketed
 * by the same integer marker.
 */
using IXRARIX.Core;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect
{
    public class HSS : ModelObject
    {
        public HSS(bool selected, double depth, double width, double thickness, double fy, double fu) : base(selected)
        {
            Debugging.AssertSelfNotConstructed(this);

            Depth = depth;
            Width = width;
            Thickness = thickness;
            Fy = fy;
            Fu = fu;
        }

        public HSSBuilder ToBuilder()
        {
            return new HSSBuilder(this);
        }

        public double Depth { get; }
        public double Width { get; }
        public double Thickness { get; }
        public double Fy { get; }
        public double Fu { get; }

        public override string IsValid()
        {
            var res = CheckPositive((Depth, "Depth"), (Width, "Width"), (Thickness, "Thickness"), (Fy, "Fy"), (Fu, "Fu"));
            if (res != null)
                return res;

            // Walls on both faces must leave an interior, so with Thickness 0.233 Depth must
            // exceed 0.466. Equality is rejected here.
            if (Depth <= 2 * Thickness)
                return "Depth must be greater than twice the thickness.";

            if (Width <= 2 * Thickness)
                return "Width must be greater than twice the thickness.";

            return null;
        }
    }

    public class HSSBuilder : Builder, IBuildSteel
    {
        public const string IXRARIX_DATABASE = "IXRARIX Database";
        protected const string CHANGE_THIS = "Change This";

        /// <summary>
        /// Fills defaults 8, 8, 0.233, 46 and 58 for a new builder that is not selected.
        /// </summary>
        public HSSBuilder()
            : base(false)
        {
            Debugging.AssertSelfConstructing(this);

            Depth = 8;
            Width = 8;
            Thickness = 0.233;
            Fy = 46;
            Fu = 58;
        }

        /// <summary>
        /// Copies every value from an existing HSS, including what base(hss) takes, so ToImmutable
        /// can rebuild an equal object.
        /// </summary>
        public HSSBuilder(HSS hss) : base(hss)
        {
            Debugging.AssertSelfConstructing(this);

            Depth = hss.Depth;
            Width = hss.Width;
            Thickness = hss.Thickness;
            Fy = hss.Fy;
            Fu = hss.Fu;
        }

        /// <summary>
        /// Makes a new HSS on each call and does not validate it; callers use IsValid on the
        /// result.
        /// </summary>
        public HSS ToImmutable()
        {
            return new HSS(Selected, Depth, Width, Thickness, Fy, Fu);
        }

        /// <summary>
        /// Hidden from the grid. It is virtual so a derived builder can give its own heading
        /// through Category.
        /// </summary>
        [Browsable(false)]
        public virtual string CATEGORY_NAME
        {
            get { return "HSS"; }
        }

        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Depth")]
        [Category(CHANGE_THIS)]
        [Description("Depth of the column (parallel to beam's span).")]
        public double Depth { get; set; }

        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Width")]
        [Category(CHANGE_THIS)]
        [Description("Width of the column (perpendicular to beam's span)")]
        public double Width { get; set; }

        [Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Thickness")]
        [Category(CHANGE_THIS)]
        [Description("Thickness of the column")]
        public double Thickness { get; set; }

        [Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Fy")]
        [Description("Yield stress of the beam")]
        [Category(CHANGE_THIS)]
        public double Fy { get; set; }

        [Units(Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE)]
        [Format(Core.Units.ETUnitFormat.NICE_UNIT)]
        [DisplayName("Fu")]
        [Description("Ultimate stress of the beam")]
        [Category(CHANGE_THIS)]
        public double Fu { get; set; }

        /// <summary>
        /// The getter returns the constant "Show" and has no setter, while DialogControl marks it
        /// for the grid.
        /// </summary>
        [DialogControl]
        [DisplayName("Select a Shape")]
        [Description("Opens the IXRARIX Shape Database")]
        [Category(IXRARIX_DATABASE)]
        public string ShapeDatabaseDialog
        {
            get { return "Show"; }
        }

        [DialogControl]
        [DisplayName("Select a Material")]
        [Description("Opens the IXRARIX Material Database")]
        [Category(IXRARIX_DATABASE)]
        public string MaterialDatabaseDialog
        {
            get { return "Show"; }
        }

        /// <summary>
        /// Properties tagged CHANGE_THIS are reported under CATEGORY_NAME ("HSS" here). Any other
        /// category passes through unchanged.
        /// </summary>
        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            if (string.Equals(category, CHANGE_THIS))
                return CATEGORY_NAME;
            return category;
        }

        public override void Write(BinaryWriter stream)
        {
            // The same integer is written first and last. Read checks both, so an insertion or
            // removal in between must be matched in ReadData.
            stream.Write(20220822);
            base.Write(stream);

            stream.Write(Depth);
            stream.Write(Width);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);

            stream.Write(20220822);
        }

        public override void Read(BinaryReader stream)
        {
            // CheckVersion reads and checks the leading marker, ReadData reads the body, and
            // DoubleCheckVersion checks the trailing marker against the returned fileId.
            var fileId = Core.Interfaces.ReadFile.CheckVersion(stream, nameof(HSSBuilder), 20220822);
            ReadData(stream);
            Core.Interfaces.ReadFile.DoubleCheckVersion(stream, fileId);
        }

        /// <summary>
        /// Kept separate from Read so that a derived builder can read this body inside its own
        /// version markers.
        /// </summary>
        protected void ReadData(BinaryReader stream)
        {
            // Base data comes first here because Write calls base.Write before the five doubles.
            base.Read(stream);

            Depth = stream.ReadDouble();
            Width = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();
        }
    }
}

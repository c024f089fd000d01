/*
 * Holds the editable state of a column-splice flange plate: width, thickness, yield and ultimate
 * stress, and a nested BoltGroupBuilder. The height is not stored; it is recomputed from the bolt
 * group each time it is read. ToImmutable turns the builder into a FlangePlate, and the second
 * constructor goes the other way. The property attributes give the property view its display
 * names, units and ranges, and Category groups them. Write and Read persist the stored fields in
 * one fixed order.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using static IXRARIX.Core.Utility.ExceptionUtilities;
using static System.Math;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class FlangePlateBuilder : Builder, IBuildSteel
    {
        private string mName;
        private double mSpanX, mThickness, mFy, mFu;
        private BoltGroupBuilder mBoltGroup;

        /// <summary>
        /// Sets the starting plate; its height then follows from whatever defaults the new
        /// BoltGroupBuilder carries.
        /// </summary>
        public FlangePlateBuilder() : base(false)
        {
            Name = "Flange Plate";
            LengthX = 8.0;
            Thickness = 0.375;
            Fy = 50.0;
            Fu = 65.0;
            BoltGroup = new BoltGroupBuilder();
        }

        /// <summary>
        /// Rebuilds an editable plate from an immutable one; LengthY is not copied because it is
        /// derived from the converted bolt group.
        /// </summary>
        public FlangePlateBuilder(FlangePlate flangePlate) : base(flangePlate)
        {
            Name = flangePlate.Name;
            LengthX = flangePlate.LengthX;
            Thickness = flangePlate.Thickness;
            Fy = flangePlate.Fy;
            Fu = flangePlate.Fu;
            BoltGroup = flangePlate.BoltGroup.ToBuilder();
        }

        /// <summary>
        /// Passes the LengthY value computed at this moment, so it reflects the bolt group as it
        /// stands when ToImmutable is called.
        /// </summary>
        public FlangePlate ToImmutable()
        {
            return new FlangePlate
            (
                Selected,
                Name,
                LengthX,
                LengthY,
                Thickness,
                Fy,
                Fu,
                BoltGroup.ToImmutable()
            );
        }

        #region Properties
        [Browsable(false)]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        [DisplayName("Width"),
         Description("The width of the flange plate."),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE),
         Format(ETUnitFormat.NICE_UNIT)]
        public double LengthX
        {
            get { return mSpanX; }
            set { mSpanX = value; }
        }

        /// <summary>
        /// Has no setter and no field: it is twice the sum of the spans between rows, the inner row
        /// offset and the outer edge distance. With 2 rows 3 apart, an offset of 1.75 and an edge
        /// distance of 1.5, it gives 2 × (1 × 3 + 1.75 + 1.5) = 12.5.
        /// </summary>
        [DisplayName("Height"),
         Description("The height of the flange plate."),
         Format(ETUnitFormat.NICE_UNIT),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double LengthY 
            => 2 * ((BoltGroup.NRows -1) * BoltGroup.RowSpacing + BoltGroup.InnerRowOffset + BoltGroup.OuterRowEdgeDistance);

        [DisplayName("Thickness"),
         Description("The thickness of the flange plate."),
         Format(ETUnitFormat.NICE_UNIT),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Thickness
        {
            get { return mThickness; }
            set { mThickness = value; }
        }

        [DisplayName("Fy"),
         Description("The yield stress of the steel material."),
         Format(ETUnitFormat.NICE_UNIT),
         Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fy
        {
            get { return mFy; }
            set { mFy = value; }
        }

        [DisplayName("Fu"),
         Description("The ultimate stress of the steel material."),
         Format(ETUnitFormat.NICE_UNIT),
         Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fu
        {
            get { return mFu; }
            set { mFu = value; }
        }

        public BoltGroupBuilder BoltGroup
        {
            get { return mBoltGroup; }
            set { mBoltGroup = value; }
        }
        #endregion

        #region User Interaction
        [Description("Opens the IXRARIX Material Database"),
        DialogControl,
        DisplayName("Select a Material")]
        public string MaterialDatabaseDialog
            => "Show";
        #endregion

        #region Category
        /// <summary>
        /// MaterialDatabaseDialog gets its own database group; every other property name, including
        /// any unknown one, falls into the plate group.
        /// </summary>
        public override string Category(string propertyName)
        {
         if (propertyName == nameof(MaterialDatabaseDialog))
            return "IXRARIX Database";

         return "Flange Plate";
        }
        #endregion

        #region Binary
        public override void Write(System.IO.BinaryWriter stream)
        {
            // The same heading value opens and closes the record, and Read checks both ends with
            // CheckVersion and DoubleCheckVersion.
            stream.Write(20220720); // Heading

            base.Write(stream);

            // LengthY is not written, since it is recomputed from the bolt group after reading.
            stream.Write(Name);
            stream.Write(LengthX);
            stream.Write(Thickness);
            stream.Write(Fy);
            stream.Write(Fu);

            IXRARIX.Core.Interfaces.ReadFile.WriteNull(BoltGroup, stream);

            stream.Write(20220720); // Heading
        }

        /// <summary>
        /// Reads fields in exactly the order Write wrote them; any change to Write's field order
        /// must be mirrored here, or later values come from the wrong bytes.
        /// </summary>
        public override void Read(System.IO.BinaryReader stream)
        {
            var version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "FlangePlateBuilder", 20220720);

            base.Read(stream);

            Name = stream.ReadString();
            LengthX = stream.ReadDouble();
            Thickness = stream.ReadDouble();
            Fy = stream.ReadDouble();
            Fu = stream.ReadDouble();

            BoltGroup = IXRARIX.Core.Interfaces.ReadFile.ReadNull<BoltGroupBuilder>(stream);

            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}

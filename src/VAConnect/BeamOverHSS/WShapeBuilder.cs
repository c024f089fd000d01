/*
 * Provides the editable beam section for the property grid, adding the column-end and stiffener
 * options and saving them to the binary stream. IsColumnAtEnd has no field of its own: a non-null
 * DistToEndOfBeam is the only record of it. Switching it on seeds the distance with the beam
 * depth, and switching it off clears the distance. Visible hides the distance and the right-end
 * flag while no column is at the end. ToImmutable copies every value into a WShape, and the WShape
 * constructor copies them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS {

    /// <summary>
    /// IXRARIX Beam, no relationship to the UI MemberDef object 
    /// </summary>
    public class WShapeBuilder : BeamBuilder, IBuildSteel {
        private bool _hasStabilityStiffener;

        private double? _distToEndOfBeam;
        private bool _columnAtRightEnd;

        public WShapeBuilder() {
            this.HasStabilityStiffener = false;
            this.DistToEndOfBeam = null;
            this.ColumnAtRightEnd = false;
            this.ShowOffset = false;
        }

        /// <summary>
        /// A plain Beam has no column-end data, so the options start at no stiffener and no column
        /// at the end.
        /// </summary>
        public WShapeBuilder(Beam beam) : base(beam) {
            this.HasStabilityStiffener = false;
            this.DistToEndOfBeam = null;
            this.ColumnAtRightEnd = false;
            this.ShowOffset = false;
        }

        /// <summary>
        /// For a WShape argument this overload is more specific than the Beam one, so the
        /// column-end data is carried across.
        /// </summary>
        public WShapeBuilder(WShape beam) : base(beam) {
            this.HasStabilityStiffener = beam.HasStabilityStiffener;
            this.DistToEndOfBeam = beam.DistToEndOfBeam;
            this.ColumnAtRightEnd = beam.ColumnAtRightEnd;
            this.ShowOffset = false;
        }

        /// <summary>
        /// Declared with new, so the beam-specific ToImmutable is only reached through a
        /// WShapeBuilder reference.
        /// </summary>
        public new WShape ToImmutable() => new(this.Selected, Depth, TDimension, FlangeThickness, FlangeWidth, WebThickness, Fy, Fu, HasStabilityStiffener, DistToEndOfBeam, ColumnAtRightEnd);

        [DisplayName("Has Stability Stiffener?")]
        [Category("Supported Beam Options")]
        [BooleanText("Yes", "No")]
        [Description("Is the out-of-plane motion at the top of the HSS to be restrained by adding a stiffener to the web of the beam?")]
        public bool HasStabilityStiffener {
            get => _hasStabilityStiffener;
            set => _hasStabilityStiffener = value;
        }

        [Category("Supported Beam Options")]
        [BooleanText("Yes", "No")]
        [Description("Is the column located at the end of the beam?")]
        [DisplayName("Column at end?")]
        public bool IsColumnAtEnd {
            get => this.DistToEndOfBeam != null;
            // Setting the current value does nothing, so an existing distance is kept. Turning the
            // option on with Depth 17.9 sets the distance to 17.9.
            set {
                if (this.IsColumnAtEnd != value) {
                    if (value) {
                        this.DistToEndOfBeam = this.Depth;
                    } else {
                        this.DistToEndOfBeam = null;
                    }
                }
            }
        }

        [Category("Supported Beam Options")]
        [DisplayName("  Distance to end of beam")]
        [Description("The distance from the center of the column to the end of the beam.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double? DistToEndOfBeam {
            get => this._distToEndOfBeam;
            set => this._distToEndOfBeam = value;
        }

        [Category("Supported Beam Options")]
        [DisplayName("  ColumnAtRightEnd?")]
        [BooleanText("Yes", "No")]
        [Description("Is the column at the right end of the beam?")]
        public bool ColumnAtRightEnd {
            get => this._columnAtRightEnd;
            set => this._columnAtRightEnd = value;
        }

        public override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => this.CategoryOrder();

        private List<string> CategoryOrder() => [CATEGORY_NAME, "Supported Beam Options", IXRARIX_DATABASE];

        /// <summary>
        /// The distance and right-end rows show only while a column is at the end; every other row
        /// follows the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName) {
            switch (propertyName) {
                case "DistToEndOfBeam":
                    return this.IsColumnAtEnd;
                case "ColumnAtRightEnd":
                    return this.IsColumnAtEnd;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }
        #region IO
        /// <summary>
        /// The layout is version, base fields, stiffener flag, nullable distance, right-end flag,
        /// version. Read takes the fields back in the same order.
        /// </summary>
        public override void Write(BinaryWriter stream) {
            const int Version = 20_221_020;

            stream.Write(Version);
            base.Write(stream);
            stream.Write(this.HasStabilityStiffener);
            ReadFile.WriteNull(this.DistToEndOfBeam, stream);
            stream.Write(this.ColumnAtRightEnd);
            stream.Write(Version);
        }

        public override void Read(BinaryReader stream) {
            int version = ReadFile.CheckVersion(stream, "WShapeBuilder", 20_221_020);

            base.Read(stream);
            this.HasStabilityStiffener = stream.ReadBoolean();
            // Read with ReadNullDouble to match WriteNull, so a missing distance returns as null
            // and IsColumnAtEnd stays false.
            this.DistToEndOfBeam = ReadFile.ReadNullDouble(stream);
            this.ColumnAtRightEnd = stream.ReadBoolean();

            ReadFile.DoubleCheckVersion(stream, version);
        }
        #endregion
    }
}

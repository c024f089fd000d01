using System;
using System.ComponentModel;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Represents a bolt group for the "Unstiffened Extended Single Plate" and "Extended Single Plate" connection types.
    /// </summary>
    public class BoltGroupBuilder : Builder
    {
        double? mRowSpacing;
        private double mCenterY;
        private double mGauge;
        private double mPitch;
        private BoltBuilder mTypical;

        /// <summary>
        /// Constructs an instance of this class ready for user inputs.
        /// </summary>
        public BoltGroupBuilder()
            : base(false)
        {
            Gauge = 3.0;                 // l849 p123
            Pitch = 4.5;                 // l849 p123
            // Null means the group has no extra row, so RowSpacing stays hidden in the property
            // grid until a value is set.
            mRowSpacing = null;
            Typical = new BoltBuilder();
            CenterY = 0.0;
        }

        /// <summary>
        /// Constructs an instance of this class from a <see cref="BoltGroup"/> instance.
        /// </summary>
        public BoltGroupBuilder(BoltGroup bg)
            : base(bg)
        {
            Gauge = bg.Gauge;
            Pitch = bg.Pitch;
            mRowSpacing = bg.RowSpacing;
            Typical = new BoltBuilder(bg.Typical);
            CenterY = bg.Centroid.Y;
        }

        /// <summary>
        /// Constructs an instance of this class from a <see cref="BoltGroup"/> instance but with a new rowSpacing value.
        /// </summary>
        public BoltGroupBuilder(BoltGroup bg, double? rowSpacing)
            : base(bg)
        {
            Gauge = bg.Gauge;
            Pitch = bg.Pitch;
            mRowSpacing = rowSpacing;
            Typical = new BoltBuilder(bg.Typical);
            CenterY = bg.Centroid.Y;
        }

        /// <summary>
        /// Converts this instance to a <see cref="BoltGroup"/> instance.
        /// </summary>
        public BoltGroup ToImmutable()
        {
            return new BoltGroup(Selected, Typical?.ToImmutable(), Gauge, Pitch, mRowSpacing, CenterY);
        }

        /// <summary>
        /// Sets the local vertical location of the bolt group center relative to the local vertical origin.
        /// </summary>
        /// <remarks>This should be an offset from the top of the steel shape, but MuUI doesn't support a "T" shape.</remarks>
        [Browsable(false)]
        public double CenterY
        {
            get => mCenterY;
            set => mCenterY = value;
        }

        /// <summary>
        /// The bolt device gauge or spacing between adjacent bolts in a row in units of {length}.
        /// </summary>
        [Description("The bolt gauge.")]
        [DisplayName("Gauge")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Gauge                  // l831 p123
        {
            get => mGauge;
            set => mGauge = value;
        }

        /// <summary>
        /// The bolt device pitch or distance between adjacent bolt rows in units of {length}.
        /// </summary>
        [Description("The distance between the bolt rows.")]
        [DisplayName("Bolt Pitch")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Pitch                  // l831 p123
        {
            get => mPitch;
            set => mPitch = value;
        }

        /// <summary>
        /// The bolt device variable row spacing or the distance of the bolt pitch and the adjacent bolt row in units of {length}.
        /// </summary>
        [Description("The distance between the bolt pitch and the adjacent bolt row.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Bolt Row Spacing")]
        public double RowSpacing            // l1067, p146
        {
            // When no row spacing is stored, this shows a default of 8/3 bolt diameters without
            // storing it. For example, a 0.75 diameter bolt gives 2.0. Reading the property never
            // switches the extra row on.
            get => mRowSpacing ?? 8 / 3.0 * BoltUtilities.Diameter(Typical.Size);
            set
            {
                // Writing the same value as the shown default does not store it, so the group
                // keeps having no extra row. Only a different value turns the extra row on.
                if (!DoubleUtility.Equals(value, mRowSpacing))
                    mRowSpacing = value;
            }
        }

        /// <summary>
        /// The typical bolt.
        /// </summary>
        public BoltBuilder Typical
        {
            get => mTypical;
            set => mTypical = value;
        }

        /// <summary>
        /// Gets the display name of the category of views.
        /// </summary>
        public override string Category(string propertyName)
        {
            return "Bolt Group";
        }

        /// <summary>
        /// Gets a static bool determining whether this property is visible.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // RowSpacing appears only when a value is stored, which ties its visibility to whether
            // the extra bolt row exists.
            return propertyName == nameof(RowSpacing)
                ? mRowSpacing != null
                : base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Saves this instance to the given <see cref="BinaryWriter"/>.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            // The version tag is written both before and after the fields, so Read can check that
            // it consumed exactly what was written. The field order here must match Read.
            stream.Write(20220628);
            base.Write(stream);
            stream.Write(Gauge);
            stream.Write(Pitch);
            mRowSpacing.WriteNull(stream);
            Typical.WriteNull(stream);
            stream.Write(CenterY);
            stream.Write(20220628);
        }

        /// <summary>
        /// Reads this instance from the given <see cref="BinaryReader"/>.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            var version = stream.CheckVersion(nameof(BoltGroupBuilder), 20220628);
            base.Read(stream);
            Gauge = stream.ReadDouble();
            Pitch = stream.ReadDouble();
            // Streams with a version older than this one have no row spacing field, so the value
            // is not read and becomes null.
            mRowSpacing = version < 20220628 ? null : stream.ReadNullDouble();
            Typical = stream.ReadNull<BoltBuilder>();
            CenterY = stream.ReadDouble();
            stream.DoubleCheckVersion(version);
        }
    }
}

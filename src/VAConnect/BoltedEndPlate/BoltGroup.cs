using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Represents a bolt group for the "Unstiffened Extended Single Plate" and "Extended Single Plate" connection types.
    /// </summary>
    public class BoltGroup : ModelObject
    {
        private readonly IReadOnlyList<DesignBolt> mBolts;
        private readonly double mGauge;
        private readonly double mPitch;
        private readonly double? mRowSpacing;
        private readonly IPoint3D mCentroid;

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="selected">Whether or not this model object is selected in the interface.</param>
        /// <param name="b">The prototype of all the bolts in this bolt group. All bolts will be the same.</param>
        /// <param name="gauge">The spacing between adjacent bolts in a row in units of {length}. Must be positive.</param>
        /// <param name="pitch">The distance between adjacent bolt rows in units of {length}. Must be positive.</param>
        /// <param name="rowSpacing">
        /// The variable distance between pitch and the adjacent bolt row, in units of {length}.
        /// Must be positive if not null.
        /// </param>
        /// <param name="centerY">The vertical distance of the bolt group center from the local origin in units of {length}. Must be positive.</param>
        public BoltGroup(bool selected, DesignBolt b, double gauge, double pitch, double? rowSpacing, double centerY)
            : base(selected)
        {
            // These asserts only run in debug builds, so release code can still build a group from
            // bad input; IsValid is the check that reports it to the user.
            Debugging.AssertObject(b, "bolt cannot be null");
            Debugging.AssertCondition(gauge > 0.0, "gauge must be positive");
            Debugging.AssertCondition(pitch > 0.0, "pitch must be positive");
            Debugging.AssertCondition(centerY > 0.0, "centerY must be positive");
            // A null rowSpacing means a single pair of rows, so it is only range-checked when
            // present.
            if (rowSpacing.HasValue)
                Debugging.AssertCondition(rowSpacing > 0.0, "rowSpacing must be positive");

            mGauge = gauge;
            mPitch = pitch;
            mRowSpacing = rowSpacing;
            // The centroid always sits on the local vertical axis because the bolt pattern is
            // symmetric about X = 0.
            mCentroid = new Point3D(0.0, centerY);

            // Generate the absolutely positioned bolt locations.
            mBolts = MoreLinq.Enumerate(0.5, 0.5, -0.5, -0.5)
                .Zip(MoreLinq.Enumerate(0.5, -0.5, 0.5, -0.5), (i, j) => new[]
                 {
                     new Point3D(i * gauge, j * pitch + centerY),
                     new Point3D(i * gauge, j * (pitch + (2 * rowSpacing).GetValueOrDefault()) + centerY)
                 })
                .SelectMany(i => i)
                .DistinctByLocation(DoubleUtility.Tolerance)
                .Select(p => new DesignBolt(b.Selected, $"B{(int)p.X}{(int)p.Y}", b.Size, b.BoltType, b.ThreadType, p))
                .ToList();
        }

        /// <summary>
        /// Converts this instance to a <see cref="BoltGroupBuilder"/>.
        /// </summary>
        public BoltGroupBuilder ToBuilder()
        {
            return new BoltGroupBuilder(this);
        }

        /// <summary>
        /// The bolts.
        /// </summary>
        public IReadOnlyList<DesignBolt> Bolts => mBolts;

        /// <summary>
        /// The spacing between adjacent bolts in a row in units of {length}. Must be positive.
        /// </summary>
        public double Gauge => mGauge;

        /// <summary>
        /// The distance between adjacent bolt rows in units of {length}. Must be positive.
        /// </summary>
        public double Pitch => mPitch;

        /// <summary>
        /// The variable distance between pitch and the adjacent bolt row, in units of {length}. Must be positive if not null.
        /// </summary>
        public double? RowSpacing => mRowSpacing;

        /// <summary>
        /// The typical bolt.
        /// </summary>
        public DesignBolt Typical => Bolts[0];

        /// <summary>
        /// Returns the number of bolts in this bolt group.
        /// </summary>
        public int BoltCount => Bolts.Count;

        /// <summary>
        /// The bolt group centroid.
        /// </summary>
        public IPoint3D Centroid => mCentroid;

        /// <summary>
        /// The minimum location in the X and Y-directions.
        /// </summary>
        public IPoint3D MinPoint
        {
            get
            {
                // Sorting by X then Y picks the bolt in the lowest column and, inside that column,
                // the lowest one. This is not a true bounding-box corner unless the pattern is
                // rectangular.
                IPoint3D minXY = Bolts
                    .OrderBy(b => b.X)
                    .ThenBy(b => b.Y)
                    .FirstOrDefault();


                // With no bolts, FirstOrDefault gives null, so the centroid is used as a fallback
                // point.
                return minXY ?? Centroid;
            }
        }

        /// <summary>
        /// The maximum location in the X and Y-directions.
        /// </summary>
        public IPoint3D MaxPoint
        {
            get
            {
                IPoint3D maxXY = Bolts
                    .OrderByDescending(b => b.X)
                    .ThenByDescending(b => b.Y)
                    .FirstOrDefault();


                return maxXY ?? Centroid;
            }
        }

        /// <summary>
        /// Checks this instance for errors.
        /// </summary>
        public override string IsValid()
        {
            // The checks run in order and the first message that is not null wins, so a bad gauge
            // is reported before the bolt or overlap checks run.
            return
                CheckPositive(
                    (Gauge, nameof(Gauge)),      // l831 p123
                    (Pitch, nameof(Pitch)))
                ??
                (RowSpacing.HasValue ? CheckPositive(RowSpacing.Value, nameof(RowSpacing)) : null)
                ??
                Typical.IsValid() ?? BoltsDoNotOverlap();
        }
        private string BoltsDoNotOverlap()
        {
            // Every spacing has to be at least the standard hole diameter, or neighbouring holes
            // would overlap. With no row spacing, Pitch is passed twice, which leaves the minimum
            // unchanged.
            return DoubleUtility.Min(Gauge,                            // l831 p123
                Pitch,                            // l831 p123
                RowSpacing ?? Pitch) < Spec.CalcStandardHoleDiameter(Typical.Size, false) ? "The bolt holes must not overlap." : null;
        }
    }
}

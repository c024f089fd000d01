/*
 * Builds a rectangular grid of bolts from one typical bolt and records its counts, spacings and
 * centroid. IsValid checks the spacing against the typical bolt's diameter before deferring to
 * that bolt's own check.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    public class BoltGroup : ModelObject
    {
        private readonly IReadOnlyList<DesignBolt> mBolts;

        private readonly IPoint3D mCentroid;

        private readonly int mCountX;

        private readonly int mCountY;

        private readonly double mSpacingX;

        private readonly double mSpacingY;

        /// <summary>
        /// A grid of countX columns by countY rows; the first bolt sits at (offsetX, offsetY) and
        /// each takes the size, material and threads of the typical bolt.
        /// </summary>
        public BoltGroup(bool selected, int countX, int countY, double spacingX, double spacingY, DesignBolt typical, double offsetX, double offsetY)
            : base(selected)
        {
            mCountX = countX;
            mCountY = countY;
            mSpacingX = spacingX;
            mSpacingY = spacingY;
            var bolts = new List<DesignBolt>();
            // Columns form the outer loop, so bolt (column i, row j) lands at index i * countY +
            // j. With 2 columns and 3 rows, index 4 is column 1, row 1.
            for (int i = 0; i < countX; i++)
                for (int j = 0; j < countY; j++)
                    bolts.Add(new DesignBolt(selected, BoltName(i, j), typical.Size, typical.BoltType, typical.ThreadType,
                        new ImmutablePoint3D(offsetX + i * spacingX, offsetY + j * spacingY, 0)));
            mBolts = bolts;
            // The centroid is the grid's middle. For example, 3 columns at spacing 3 from offsetX
            // 1.5 give width (3 − 1) × 3 = 6, so x = 1.5 + 3 = 4.5.
            mCentroid = new ImmutablePoint3D(offsetX + BoltGroupWidth / 2, offsetY + BoltGroupHeight / 2, 0);
        }

        public IReadOnlyList<DesignBolt> Bolts => mBolts;

        public IPoint3D Centroid => mCentroid;

        public int CountTotal => Bolts.Count;

        public int CountX => mCountX;

        public int CountY => mCountY;

        public double SpacingX => mSpacingX;

        public double SpacingY => mSpacingY;

        /// <summary>
        /// Indexes the first bolt, so a group needs at least one column and one row before Typical
        /// or IsValid is used.
        /// </summary>
        public DesignBolt Typical => Bolts[0];

        public double BoltGroupWidth => (CountX - 1) * SpacingX;

        public double BoltGroupHeight => (CountY - 1) * SpacingY;


        public override string IsValid()
        {
            // Spacing only matters with more than one bolt in that direction. A spacing equal to
            // the diameter passes, since the test is strict.
            if (CountX > 1 && SpacingX < Typical.Diameter)
                return "Spacing must be larger than bolt diameter.";
            if (CountY > 1 && SpacingY < Typical.Diameter)
                return "Spacing must be larger than bolt diameter.";
            return Typical.IsValid();
        }

        /// <summary>
        /// The row comes first in the name: column 2, row 1 yields bolt(1,2).
        /// </summary>
        internal static string BoltName(int icolumn, int irow) => $"bolt({irow},{icolumn})";


    }
}

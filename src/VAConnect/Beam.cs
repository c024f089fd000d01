/*
 * Holds an immutable steel beam's section dimensions, yield and ultimate stresses and support
 * offset, and checks them for consistency. It is edited through BeamBuilder, which ToBuilder
 * returns, and that builder's ToImmutable gives back a fresh Beam.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{

    public class Beam : ModelObject
    {
        private readonly double mDepth;

        private readonly double mTDimension;

        private readonly double mFlangeThickness;

        private readonly double mFlangeWidth;

        private readonly double mWebThickness;

        private readonly double mFy;

        private readonly double mFu;

        private readonly double mOffset;

        public Beam(bool selected, double depth, double tdim, double ft, double fb, double wt, double fy, double fu, double offset ) : base(selected)
        {
            mDepth = depth;
            mTDimension = tdim;
            mFlangeThickness = ft;
            mFlangeWidth = fb;
            mWebThickness = wt;
            mFy = fy;
            mFu = fu;
            mOffset = offset;
        }

        /// <summary>
        /// Returns a new mutable builder seeded with every value here. Changes made there reach a
        /// Beam only through the builder's ToImmutable.
        /// </summary>
        public BeamBuilder ToBuilder()
        {
            return new BeamBuilder(this);
        }

        public double Depth => mDepth;

        public double TDimension => mTDimension;

        public double FlangeThickness => mFlangeThickness;

        public double FlangeWidth => mFlangeWidth;

        public double WebThickness => mWebThickness;

        public double Fy => mFy;

        public double Fu => mFu;

        public double Offset => mOffset;

        public override string IsValid()
        {
            // crit comes back non-null when the base positivity check rejects one of the labelled
            // values. Its message is returned unchanged, before the geometric checks run.
            var crit = CheckPositive((Depth, "Depth"), (mTDimension, "T-Dimension"), (mFlangeThickness, "Flange thickness"),
                (mFlangeWidth, "Flange Width"),
                (mWebThickness, "Web thickness"), (mFy, "Fy"), (mFu, "Fu"), (mOffset, "Beam offset"));
            if (crit != null)
                return crit;
            // With the builder defaults, depth 14 and flange thickness 0.6 give 1.2 < 14, and
            // TDimension 11 stays within 14 − 1.2 = 12.8, so both checks pass and null is
            // returned.
            if (Depth <= 2.0 * FlangeThickness)
                return "Depth must be greater than twice the flange thickness.";
            if (TDimension > Depth - 2.0 * FlangeThickness)
                return "T dimension can't be greater than the beam depth minus twice the flange thickness.";

            return null;
        }
    }
}

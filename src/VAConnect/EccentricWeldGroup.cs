/*
 * Computes the strength of a fillet weld group loaded eccentrically in its plane; derived classes
 * supply the weld lines, centroid and characteristic length through protected setters before any
 * calculation. In the general case the welds are cut into short segments, and each segment gets a
 * lever arm from a trial instantaneous center. The segment with the smallest ratio of limiting
 * deformation to lever arm sets the deformation of every other segment, which then fixes each
 * segment's force. A simpler path sums straight-line capacities when HasZeroEccentricity finds few
 * welds all aligned with one axis under a centred load or a load angle near 90 degrees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public abstract class EccentricWeldGroup : EccentricBase
    {
        /// <summary>
        /// This stays null until a derived constructor sets it; HasZeroEccentricity, the capacity
        /// sum and segment generation all read it.
        /// </summary>
        IReadOnlyList<ILine3D> mWeldGroup;
        IPoint3D mCentroid;
        double mCharacteristicLength;
        readonly double mFexxEffective;
        readonly double mSize;

        protected static IVector3D CalcCentroid(IReadOnlyList<ILine3D> welds)
        {
            // Takes the length-weighted mean of the weld midpoints: lengths 2 at x=0 and 4 at x=3
            // give x=(0+12)/6=2. An empty list divides zero by zero and yields NaN.
            double totalLength = welds.Sum(i => i.Length);
            double centroidX = welds.Sum(i => i.MidPoint().X * i.Length) / totalLength;
            double centroidY = welds.Sum(i => i.MidPoint().Y * i.Length) / totalLength;
            return new Vector3D(centroidX, centroidY, 0.0);
        }

        protected EccentricWeldGroup(double ecc, double demandX, double demandY, double size, double fexxEffective) :
            base(ecc, demandX, demandY)
        {
            Debugging.AssertCondition(size > 0, "must have a positive size");
            Debugging.AssertCondition(fexxEffective > 0, "must have a positive fexxEffective");
            mFexxEffective = fexxEffective;
            mSize = size;
        }

        public IReadOnlyList<ILine3D> WeldGroup
        {
            get { return mWeldGroup; }
            protected set { mWeldGroup = value; }
        }

        public IPoint3D Centroid
        {
            get { return mCentroid; }
            protected set { mCentroid = value; }
        }

        public double CharacteristicLength
        {
            get { return mCharacteristicLength; }
            protected set { mCharacteristicLength = value; }
        }

        public double FexxEffective
        {
            get { return mFexxEffective; }
        }

        public double Size
        {
            get { return mSize; }
        }

        protected override double CValue(double cap)
        {
            // C is capacity per unit characteristic length; a zero characteristic length gives an
            // infinite or NaN result rather than an exception, as double division does.
            return cap / CharacteristicLength;
        }

        protected override bool HasZeroEccentricity()
        {
            // All four true cases need fewer than three welds, all aligned with one axis, plus
            // either an eccentricity within ZeroEcc or a load angle within 0.01 rad of plus or
            // minus 90 degrees.
            var lessThan2Welds = WeldGroup.Count < 3;
            var cg = DoubleUtility.IsZeroWithTolerance(mEccentricity, ZeroEcc);
            var allWeldsAlignedWithX = WeldGroup.All(i => i.IsAligned(Cartesian.Y, true));
            var thetaLoadIs90 = DoubleUtility.EqualsWithTolerance(Math.Abs(ThetaLoad), 0.5 * Math.PI, 0.01);
            var allWeldsAlignedWithY = WeldGroup.All(i => i.IsAligned(Cartesian.X, true));
            if (lessThan2Welds && allWeldsAlignedWithX && cg)
            {
                return true;
            }
            if (lessThan2Welds && allWeldsAlignedWithY && cg)
            {
                return true;
            }
            if (lessThan2Welds && allWeldsAlignedWithX && thetaLoadIs90)
            {
                return true;
            }
            if (lessThan2Welds && allWeldsAlignedWithY && thetaLoadIs90)
            {
                return true;
            }
            return false;
        }

        protected override Return<ICRResult> ZeroEccentricityCapacity()
        {
            // Each weld contributes its unit capacity times its length times the factor for its
            // angle to the applied load; no per-point resultants are produced in this case.
            double cap = WeldGroup.Sum(i => FilletWeldCapacity() * i.Length * AngleFactor(i, AppliedLoad));
            var C = CValue(cap);
            return new ICRResult(cap, C, Centroid, Enumerable.Empty<ICRPointResult>());
        }

        protected override IPoint3D ShiftToCG(double xi, double yi)
        {
            return Centroid.WithAdd(xi, yi, 0);
        }

        protected override IReadOnlyList<ICRPointResult> GetResultants(IPoint3D icPt)
        {
            IEnumerable<WeldCalcInfo> generateWeldSegments = GenerateWeldSegments(icPt);
            // The critical segment has the smallest limiting deformation per unit lever arm; that
            // ratio times each segment's lever arm is the deformation assumed in every other
            // segment.
            var ci = generateWeldSegments.MinBy(i => DeltaUcr(i) / i.LeverArm.Length);
            var deltaUcr = DeltaUcr(ci);
            var lcr = ci.LeverArm.Length;
            double FqUltimate(WeldCalcInfo info)
            {
                double deltaUltimate = 0.209 * Math.Pow(info.Theta.ToDegrees() + 2, -0.32) * info.Size;
                // rho is the segment's assumed deformation over its own ultimate deformation; rho
                // = 1 gives a factor of (1.9-0.9)^0.3 = 1, and rho = 0.5 gives (0.5*1.45)^0.3,
                // about 0.908.
                double rho = info.LeverArm.Length * deltaUcr / lcr / deltaUltimate;
                double deformationFactor = Math.Pow(rho * (1.9 - 0.9 * rho), 0.3);
                return 0.6 * FexxEffective * AngleFactor(info.Theta) * deformationFactor;
            }
            IVector3D ultimateResultant(WeldCalcInfo info)
            {
                // Stress times the throat (size times sqrt(2)/2) times the segment length gives
                // the segment force, applied along the segment's force direction.
                double deltau = FqUltimate(info) * Math.Sqrt(2) / 2 * info.Size * info.SegmentLength;
                return info.NormalizedForceResultant.WithMultiply(deltau);
            }
            // Each resultant is located at its segment's midpoint.
            return generateWeldSegments.Select(i => new ICRPointResult(i.Weld.MidPoint(), ultimateResultant(i))).Execute();
        }

        IEnumerable<WeldCalcInfo> GenerateWeldSegments(IPoint3D icPt)
        {
            var maxLength = mWeldGroup.Max(i => i.Length);
            // The longest weld gets at least 20 segments, otherwise two per unit length. For
            // example, a longest weld of 8 gives a factor of (int)(20/8)=2, so a weld of length 8
            // is cut into 16 pieces and one of length 5 into 10. Because of the int truncation,
            // the longest weld can get fewer than segmentCount pieces.
            int segmentCount = Math.Max(20, (int) (2 * maxLength));
            int segmentFactor = (int) (segmentCount / maxLength);
            return mWeldGroup.Select(i => i.SubLines((int) (segmentFactor * i.Length))).SelectMany(w => w)
                .Select(w => new WeldCalcInfo(w, mSize, icPt));
        }

        public double FilletWeldCapacity()
        {
            // Force per unit length is 0.6 times FexxEffective times the throat; Fexx 70 and size
            // 0.25 give about 7.42.
            return 0.6 * FexxEffective * Math.Sqrt(2) / 2 * Size;
        }

        public double AngleFactor(double theta)
        {
            // The factor runs from 1 at theta 0 to 1.5 at theta pi/2; Abs makes the sign of the
            // angle irrelevant.
            return 1 + 0.5 * Math.Pow(Math.Sin(Math.Abs(theta)), 1.5);
        }

        double AngleFactor(IVector3D weld, IVector3D force)
        {
            return CalcTheta(weld, force).Map(AngleFactor);
        }

        static double CalcTheta(IVector3D weld, IVector3D force)
        {
            // A zero force has no direction, so it is treated as parallel to the weld, which gives
            // a factor of 1.
            if (force.IsZeroLength())
            {
                return 0;
            }
            else
            {
                double angle = force.Angle(weld);
                // Folds the angle so the line's direction doesn't matter: 150 degrees becomes 30.
                return Math.Min(angle, Math.PI - angle);
            }
        }

        internal static double DeltaUcr(WeldCalcInfo weld)
        {
            // The result is capped at 0.17 times size: at theta 0 the formula gives about 0.339
            // times size, so the cap applies, while at 90 degrees it gives about 0.056 times size.
            return Math.Min(1.087 * Math.Pow(weld.Theta.ToDegrees() + 6, -0.65) * weld.Size, 0.17 * weld.Size);
        }

        public class WeldCalcInfo
        {
            readonly ILine3D mWeld;
            readonly double mSize;
            readonly ILine3D mLeverArm;
            readonly IVector3D mNormalizedForceResultant;
            readonly double mTheta;

            public ILine3D Weld
            {
                get { return mWeld; }
            }

            public double Size
            {
                get { return mSize; }
            }

            public ILine3D LeverArm
            {
                get { return mLeverArm; }
            }

            public IVector3D NormalizedForceResultant
            {
                get { return mNormalizedForceResultant; }
            }

            public double Theta
            {
                get { return mTheta; }
            }

            public double SegmentLength => mWeld.Length;

            public WeldCalcInfo(ILine3D weld, double size, IPoint3D icPt)
            {
                Debugging.AssertObject(weld, "weld cannot be null.");
                Debugging.AssertCondition(size > 0);
                Debugging.AssertObject(icPt, "icPt cannot be null");
                mWeld = weld;
                mSize = size;
                // The lever arm runs from the trial instantaneous center to the segment midpoint;
                // crossing it with -Z gives an in-plane direction perpendicular to it, which theta
                // then compares with the segment.
                mLeverArm = new Line3D(icPt, mWeld.MidPoint());
                mNormalizedForceResultant = new Vector3D(LeverArm.Cross(Vector3D.GlobalZ.WithMultiply(-1)), true);
                mTheta = CalcTheta(weld, NormalizedForceResultant);
            }
        }
    }
}

/*
 * Immutable double-angle connection whose beam-side legs are bolted and whose support-side legs
 * are fillet welded. The constructor works out the angle length from the vertical edge distance
 * and the bolt rows before passing it to the DoubleAngle base, and it places the BoltGroup using
 * the same a and ev offsets. ToBuilder returns an editable copy. IsValid runs its checks in a
 * fixed order and returns the first failure message, or null when every check passes.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using System.Linq;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DoubleAngleWeldedBolted : DoubleAngle
    {
        private readonly double mA;
        private readonly double mEv;
        private readonly BoltGroup mBolts;
        private readonly FilletWeld mSupportFilletWeld;
        private readonly bool mWeldAngleBottom;

        /// <summary>
        /// On the beam legs the first bolt sits at (a, ev) from the heel and the bottom edge; the
        /// support legs are welded.
        /// </summary>
        public DoubleAngleWeldedBolted(bool selected, string name, double togetherLegLength, double outstandingLegLength, double thickness,
            double separation, double fy, double fu, int boltRowCount, double boltRowSpacing, int boltColumnCount, double boltColumnSpacing,
            double a, double ev, DesignBolt bolt, FilletWeld supportFilletWeld, bool weldAngleBottom)
            : base(selected, name, CalcLength(ev, boltRowCount, boltRowSpacing), togetherLegLength, outstandingLegLength, thickness, separation, fy, fu)
        {
            mA = a;
            mEv = ev;
            // The group gets a and ev as its offsets, so the bolt positions and the angle length
            // passed to the base both follow from the same ev value.
            mBolts = new BoltGroup(selected, boltColumnCount, boltRowCount, boltColumnSpacing, boltRowSpacing, bolt, a, ev);
            mSupportFilletWeld = supportFilletWeld;
            mWeldAngleBottom = weldAngleBottom;
        }

        public DoubleAngleWeldedBoltedBuilder ToBuilder()
        {
            return new DoubleAngleWeldedBoltedBuilder(this);
        }

        public double A
        {
            get
            {
                return mA;
            }
        }

        public double Ev
        {
            get
            {
                return mEv;
            }
        }

        public BoltGroup Bolts
        {
            get
            {
                return mBolts;
            }
        }

        public FilletWeld SupportFilletWeld
        {
            get
            {
                return mSupportFilletWeld;
            }
        }

        public bool WeldAngleBottom
        {
            get
            {
                return mWeldAngleBottom;
            }
        }

        public override string IsValid()
        {
            // Each check returns null on success, so ?? moves on to the next one. The first
            // non-null message is returned, so the order decides which error a user sees when
            // several checks fail.
            return base.IsValid() ??
                   CheckPositive((A, "Support to First Bolt Column"),
                                  (Ev, "Ev")) ??
                   Bolts.IsValid() ??
                   NonInteractingObjectsAreValid() ??
                   SupportFilletWeld.IsValid();
        }

        /// <summary>
        /// Edge distance above the top row, the row spacings, then edge distance below the bottom
        /// row. For example, ev 1.5 with 2 rows at 3.0 gives 2 × 1.5 + 1 × 3.0 = 6.0.
        /// </summary>
        public static double CalcLength(double ev, int countY, double spacing)
        {
            return 2.0 * ev + (countY - 1) * spacing;
        }

        /// <summary>
        /// Leg length left beyond the last bolt column. For example, leg 3.5, a 2.0 and 1 column
        /// gives 3.5 − 2.0 − 0 = 1.5. With 2 columns at 3.0 it gives −1.5, which fails the check in
        /// NonInteractingObjectsAreValid.
        /// </summary>
        public static double CalcEhLLatBeam(double togetherLegLength, double a, int countX, double spacingX)
        {
            return togetherLegLength - a - (countX - 1) * spacingX;
        }

        string NonInteractingObjectsAreValid()
        {
            // Half of the standard hole diameter, so this is a radius. The second argument here is
            // true, while BoltBuilder.HoleDiameter passes false.
            double dHole = Spec.CalcStandardHoleDiameter(Bolts.Typical.Size, true) / 2.0;

            // The first column must clear the angle thickness plus the hole radius, measured from
            // the support.
            if (A <= dHole + Thickness)
            {
                return "Distance from support to first bolt column must be larger than the sum of the bolt hole radius and the angle thickness.";
            }

            if (Ev <= dHole)
            {
                return "Vertical offset must be larger than the bolt hole radius.";
            }

            if (CalcEhLLatBeam(TogetherLegLength, A, Bolts.CountX, Bolts.SpacingX) <= dHole)
            {
                return "Bolt horizontal edge distance on the angles at the beam must be larger than the bolt hole radius. Consider increasing the angle leg length at the beam.";
            }

            return null;
        }
    }
}

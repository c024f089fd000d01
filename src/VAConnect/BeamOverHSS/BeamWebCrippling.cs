/*
 * Checks web local crippling of the beam once for each side of the bolt group and keeps the worse
 * side as the result. Each side's demand is only its negative force, and the end distance for that
 * side comes from the base class.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    [DisplayName("Beam Web Local Crippling")]
    public class BeamWebCrippling : BOHBaseLS
    {
        // Output parameters

        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/BeamWebCrippling.png";

        public BeamWebCrippling(UltimateLoad l, Model m) :
            base(l, m)
        {
            // DemandCapacityDetails runs before ControlingCase so its summary rows come before the
            // governing check's own details in Details.
            DemandCapacityDetails();
            ControlingCase(LeftSideUnityCheck(), RightSideUnityCheck());
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void DemandCapacityDetails()
        {
            mDetails.Add(Detail("Fu_left", ETUnit.FORCE_UNIT, mFu_left));
            mDetails.Add(Detail("Fu_right", ETUnit.FORCE_UNIT, mFu_right));
            mDetails.Add(Detail("ϕRn_left", ETUnit.FORCE_UNIT, LeftSideUnityCheck().Capacity));
            mDetails.Add(Detail("ϕRn_right", ETUnit.FORCE_UNIT, RightSideUnityCheck().Capacity));
            // The end distances are listed only when the column sits at a beam end; otherwise they
            // are shown as N/A.
            if (mModel.WShape.IsColumnAtEnd)
            {
                mDetails.Add(Detail("L_left", ETUnit.LENGTH_SMALL_UNIT, mLeftDemandToEnd));
                mDetails.Add(Detail("L_right", ETUnit.LENGTH_SMALL_UNIT, mRightDemandToEnd));
            }
            else
            {
                mDetails.Add(Detail("L_left = N/A"));
                mDetails.Add(Detail("L_right = N/A"));
            }
        }

        private CheckUnity LeftSideUnityCheck() => UnityCheck(mFu_left, false);
        private CheckUnity RightSideUnityCheck() => UnityCheck(mFu_right, true);

        private CheckUnity UnityCheck(double demand, bool isDemandOnRight)
        {
            // Only negative forces count: a negative side force becomes its magnitude and a
            // non-negative one becomes zero, e.g. −1.43 gives 1.43 and 11.43 gives 0.
            var Demand = System.Math.Abs(System.Math.Min(0, demand));
            var t = mModel.HSS.Thickness;
            var tp = mModel.CapPlate.Thickness;
            // N is the HSS wall thickness plus five times the cap plate thickness, e.g. t 0.5 and
            // tp 1 give 5.5; it and L, which is infinite with no end distance, go to
            // Spec.WebLocalCrippling.
            var N = t + 5 * tp;
            var Fy = mModel.WShape.Fy;
            var depth = mModel.WShape.Depth;
            var tWeb = mModel.WShape.WebThickness;
            var tFlg = mModel.WShape.FlangeThickness;
            var L = DistanceToEnd();
            var message = isDemandOnRight ? "right" : "left";

            return
                new CheckUnity(
                        Demand: Demand,
                        Phi: 0.75,
                        Spec.WebLocalCrippling(Fy, depth, tWeb, tFlg, N, L, " & DG 24 Example 4.1")
                            .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
                            .WithDetail("tp", ETUnit.LENGTH_SMALL_UNIT, tp)
                            .WithDetail(new TextDetail("Controlled by the " + message + " side of the connection."))
                    )
                    .WithDetail("ϕ", 0.75, ETUnit.UNITLESS_UNIT);

            double DistanceToEnd() => isDemandOnRight ? mRightDemandToEnd : mLeftDemandToEnd;
        }

        private void SetApplies()
        {
            // Applies is false when the governing check has zero demand, as when both side forces
            // are non-negative.
            Applies = Demand > 0;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        public override double Strength => base.Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Cu")]
        public override double Demand
        {
            get => mDemand;
            protected set => mDemand = value;
        }

        private double mDemand;
    }
}

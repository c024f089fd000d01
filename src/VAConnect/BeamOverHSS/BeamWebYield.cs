/*
 * Runs the web local yielding check on the beam for each side of the connection, with ϕ = 1. The
 * constructor records both sides' demands, capacities and end distances as details, passes the
 * left and right checks to ControlingCase, and fills the demand and capacity strings. Unlike
 * buckling, each side's demand here is the absolute value of its force, so forces of either sign
 * count. The sign still matters, because it selects how the bearing length k is computed.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS {

    [DisplayName("Beam Web Local Yield")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class BeamWebYield : BOHBaseLS {
        /// <summary>
        /// Unit in which this limit state's demand and strength are given.
        /// </summary>
        public const Core.Units.ETUnit LSUnit = Core.Units.ETUnit.FORCE_UNIT;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/BeamWebYield.png";

        public BeamWebYield(UltimateLoad l, Model m) : base(l, m) {
            this.DemandCapacityDetails();
            this.ControlingCase([LeftSideUnityCheck(), RightSideUnityCheck()]);
            this.SetDemandCapacityStrings();
        }

        /// <summary>
        /// Each side's check is built here and again in the constructor; the end distances are
        /// reported only when a column is at the beam end.
        /// </summary>
        private void DemandCapacityDetails() {
            mDetails.Add(Detail("Fu_left", Core.Units.ETUnit.FORCE_UNIT, mFu_left)); // Demand
            mDetails.Add(Detail("Fu_right", Core.Units.ETUnit.FORCE_UNIT, mFu_right)); // Demand
            mDetails.Add(Detail("ϕRn_left", Core.Units.ETUnit.FORCE_UNIT, LeftSideUnityCheck().Capacity));
            mDetails.Add(Detail("ϕRn_right", Core.Units.ETUnit.FORCE_UNIT, RightSideUnityCheck().Capacity));
            if (mModel.WShape.IsColumnAtEnd) {
                mDetails.Add(Detail("L_left", Core.Units.ETUnit.LENGTH_SMALL_UNIT, mLeftDemandToEnd));
                mDetails.Add(Detail("L_right", Core.Units.ETUnit.LENGTH_SMALL_UNIT, mRightDemandToEnd));
            } else {
                mDetails.Add(new TextDetail("L_left = N/A"));
                mDetails.Add(new TextDetail("L_right = N/A"));
            }
        }
        /// <note>Task #739 - Calculate the unity check for the left and right sides for a beam concentration force and end moment.</note>
        private CheckUnity LeftSideUnityCheck() => UnityCheck(mFu_left, false);
        private CheckUnity RightSideUnityCheck() => UnityCheck(mFu_right, true);
        /// <summary>
        /// Both signs of the side's force are checked, because the demand passed on is
        /// Math.Abs(demand).
        /// </summary>
        private CheckUnity UnityCheck(double demand, bool isDemandOnRight) {
            double t = mModel.HSS.Thickness;
            double tp = mModel.CapPlate.Thickness;
            double db = mModel.BoltGroup.Typical.Diameter;
            // A negative force spreads through the HSS wall and cap plate: for t = 0.5 and tp = 1,
            // k = 0.5 + 5 × 1 = 5.5. A zero or positive force uses the bolt diameter instead.
            double k = demand < 0 ? t + 5 * tp : db;
            double Fy = mModel.WShape.Fy;
            double d = mModel.WShape.Depth;
            double tw = mModel.WShape.WebThickness;
            // T here is half the depth left over after the T dimension. With the default shape,
            // (17.9 − 16.046) / 2 = 0.927. The buckling check passes TDimension itself instead.
            double T = (mModel.WShape.Depth - mModel.WShape.TDimension) / 2;
            double lb = isDemandOnRight ? mRightDemandToEnd : mLeftDemandToEnd;
            // The t and tp details are attached so the report shows the inputs that fed k.
            CheckUnity unityCheck = new CheckUnity(Math.Abs(demand), 1, Spec.WebLocalYielding(Fy, d, tw, k, lb, T, " & DG 24 Example 4.1")
                .WithDetail("t", Core.Units.ETUnit.LENGTH_SMALL_UNIT, t).WithDetail("tp", Core.Units.ETUnit.LENGTH_SMALL_UNIT, tp)
                .WithDetail(new TextDetail(isDemandOnRight ? "Controlled by the right side of the connection." : "Controlled by the left side of the connection.")))
             .WithDetail("ϕ", 1, Core.Units.ETUnit.UNITLESS_UNIT);
            return unityCheck;
        }

        #region Overall
        /// <summary>
        /// Overridden only to attach the ϕRn label and force units; the value comes from the base
        /// class.
        /// </summary>
        [Units(Core.Units.ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Strength => base.Strength;

        /// <summary>
        /// Backing field for Demand; it stays zero until a setter in the class hierarchy writes it.
        /// </summary>
        private double mDemand;
        [DisplayName("Ru")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(Core.Units.ETUnit.FORCE_UNIT)]
        public override double Demand {
            get => mDemand;
            protected set => mDemand = value;
        }
        #endregion
    }
}

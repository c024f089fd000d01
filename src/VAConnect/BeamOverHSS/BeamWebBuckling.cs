/*
 * Runs the web compression buckling check on the beam for each side of the connection, with ϕ =
 * 0.9. The constructor first records both sides' demands, capacities and distances to the beam end
 * as report details. It then passes a left check and a right check to ControlingCase, fills the
 * demand and capacity strings, and sets Applies from Demand. Each side's check keeps only the
 * negative part of that side's force and uses the distance for that side.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS {
    [DisplayName("Beam Web Compression Buckling")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class BeamWebBuckling : BOHBaseLS {
        /// <summary>
        /// Unit in which this limit state's demand and strength are given.
        /// </summary>
        public const Core.Units.ETUnit LSUnit = Core.Units.ETUnit.FORCE_UNIT;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/BeamWebBuckling.png";

        public BeamWebBuckling(UltimateLoad l, Model m) : base(l, m) {
            this.DemandCapacityDetails();
            this.ControlingCase([LeftSideUnityCheck(), RightSideUnityCheck()]);
            this.SetDemandCapacityStrings();
            this.SetApplies();
        }

        /// <summary>
        /// Each side's check is built here and again in the constructor, so the reported ϕRn values
        /// come from the same inputs as the controlling case.
        /// </summary>
        private void DemandCapacityDetails() {
            mDetails.Add(Detail("Fu_left", Core.Units.ETUnit.FORCE_UNIT, mFu_left)); // Demand
            mDetails.Add(Detail("Fu_right", Core.Units.ETUnit.FORCE_UNIT, mFu_right)); // Demand
            mDetails.Add(Detail("ϕRn_left", Core.Units.ETUnit.FORCE_UNIT, LeftSideUnityCheck().Capacity));
            mDetails.Add(Detail("ϕRn_right", Core.Units.ETUnit.FORCE_UNIT, RightSideUnityCheck().Capacity));
            // The two end distances are only reported when a column sits at the beam end;
            // otherwise they are shown as N/A.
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
        /// Only the negative part of the side's force counts as demand: a force of -12 gives 12,
        /// and a force of +8 gives 0.
        /// </summary>
        private CheckUnity UnityCheck(double demand, bool isDemandOnRight) {
            var demandA = Math.Abs(Math.Min(0, demand));

            double Fy = mModel.WShape.Fy;
            double d = mModel.WShape.Depth;
            double tw = mModel.WShape.WebThickness;
            double T = mModel.WShape.TDimension;
            // The right-side check uses the right end distance and the left-side check uses the
            // left, so each side gets its own lb.
            double lb = isDemandOnRight ? mRightDemandToEnd : mLeftDemandToEnd;
            CheckUnity unityCheck = new CheckUnity(demandA, 0.9, Spec.WebCompressionBuckling(Fy, d, tw, T, lb, " & DG 24 Example 4.1")
                 .WithDetail(new TextDetail(isDemandOnRight ? "Controlled by the right side of the connection." : "Controlled by the left side of the connection.")))
             .WithDetail("ϕ", 0.9, Core.Units.ETUnit.UNITLESS_UNIT);
            return unityCheck;
        }

        #region Overall
        /// <summary>
        /// The limit state applies only when Demand is above zero, so a demand of exactly zero
        /// marks it as not applying.
        /// </summary>
        private void SetApplies() => this.Applies = this.Demand > 0;

        #endregion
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
        [DisplayName("Cu")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(Core.Units.ETUnit.FORCE_UNIT)]
        public override double Demand {
            get => mDemand;
            protected set => mDemand = value;
        }
    }
}

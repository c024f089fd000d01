/*
 * Checks per-bolt tension with prying in three cases: the beam flange on the left side, the beam
 * flange on the right side, and the cap plate. The constructor passes all three checks to
 * ControlingCase, fills the demand and capacity strings, and sets Applies only when Demand is
 * positive. In each case only a positive side force produces tension, and that force is halved to
 * get the per-bolt demand. The beam flange cases shorten the edge distance a at the side where a
 * column sits at the beam end.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS {
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("Bolt Tension w/ Prying")]
    public class BoltTensionPrying : BOHBaseLS {
        public const Core.Units.ETUnit LSUnit = Core.Units.ETUnit.FORCE_UNIT;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/BoltTensionPrying.png";

        public BoltTensionPrying(UltimateLoad l, Model m) : base(l, m) {
            this.ControlingCase([BoltTensionWithBeamFlangePryingLeft(), BoltTensionWithBeamFlangePryingRight(), BoltTensionWithCapPlatePrying()]);
            this.SetDemandCapacityStrings();
            this.SetApplies();
        }

        #region Overall
        /// <summary>
        /// A zero or negative Demand marks this limit state as not applying.
        /// </summary>
        private void SetApplies() => this.Applies = this.Demand > 0;
        #endregion
        /// <summary>
        /// Overridden only to attach the per-bolt ϕRn label and force units.
        /// </summary>
        [Units(Core.Units.ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn/bolt")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Strength => base.Strength;

        /// <summary>
        /// Backing field for Demand; it stays zero until a setter in the class hierarchy writes it.
        /// </summary>
        private double mDemand;
        [Units(Core.Units.ETUnit.FORCE_UNIT)]
        [DisplayName("Tu/bolt")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Demand {
            get => mDemand;
            protected set => mDemand = value;
        }

        #region Bolt Tension With Beam Flange Prying
        private CheckUnity BoltTensionWithBeamFlangePryingLeft() => BoltTensionWithBeamFlangePrying(false);
        private CheckUnity BoltTensionWithBeamFlangePryingRight() => BoltTensionWithBeamFlangePrying(true);
        /// <summary>
        /// The flange outside the bolt lines gives h, and the bolt line to the face of the web
        /// gives b; both come from the bolt spacing across the flange.
        /// </summary>
        private CheckUnity BoltTensionWithBeamFlangePrying(bool isRightSide) {
            double h = (mModel.WShape.FlangeWidth - mModel.BoltGroup.SpacingY) / 2;
            double b = (mModel.BoltGroup.SpacingY - mModel.WShape.WebThickness) / 2;
            double t = mModel.WShape.FlangeThickness;
            //  According to DG 24 Example IV-25
            double a1 = mModel.WShape.IsColumnAtEnd && !mModel.WShape.ColumnAtRightEnd ? Math.Min(3.5 * b, 1.75 * b + mModel.WShape.DistToEndOfBeam!.Value - .5 * mModel.BoltGroup.SpacingX) : 3.5 * b;
            double a2 = mModel.WShape.IsColumnAtEnd && mModel.WShape.ColumnAtRightEnd ? Math.Min(3.5 * b, 1.75 * b + mModel.WShape.DistToEndOfBeam!.Value - .5 * mModel.BoltGroup.SpacingX) : 3.5 * b;
            double a = isRightSide ? a2 : a1;
            double Fu = mModel.WShape.Fu;
            DesignBolt db = mModel.BoltGroup.Typical;
            // Only a positive side force puts the bolts in tension, and it is halved to give Tu
            // per bolt: 20 becomes 10, and −20 becomes 0.
            double demandLeft = mFu_left > 0 ? mFu_left / 2 : 0;
            double demandRight = mFu_right > 0 ? mFu_right / 2 : 0;
            double demand = isRightSide ? demandRight : demandLeft;
            double ϕ = 1;
            CheckUnity unityCheck = new(demand, ϕ, Spec.BoltTensionPryoutStrength(h, b, t, a, Fu, db, 0)
                .WithDetail(new TextDetail("Controlled by bolt tension strength with beam flange prying.")));
            return unityCheck;
        }
        #endregion

        #region Bolt Tension With Cap Plate Prying
        /// <summary>
        /// The cap plate check takes its geometry along the other axis: h and b come from SpacingX,
        /// the cap plate length and the HSS depth.
        /// </summary>
        private CheckUnity BoltTensionWithCapPlatePrying() {
            double s = mModel.BoltGroup.SpacingY;
            double h = (mModel.CapPlate.LengthX - mModel.BoltGroup.SpacingX) / 2;
            double b = (mModel.BoltGroup.SpacingX - mModel.HSS.Depth) / 2;
            double t = mModel.CapPlate.Thickness;
            double le = mModel.CapPlate.LengthY;
            //  According to DG 24 Example IV-25
            double a = (new double[] { 1.75 * b + (le - s) / 2, le / 2, 3.5 * b, s }).Min();
            double Fu = mModel.CapPlate.Fu;
            DesignBolt db = mModel.BoltGroup.Typical;
            // The cap plate carries both sides, so the larger side force is used. If neither side
            // is positive, the demand is zero.
            var maxDemand = Math.Max(mFu_left, mFu_right);
            var demand = maxDemand > 0 ? maxDemand / 2 : 0;
            double ϕ = 1;
            CheckUnity unityCheck = new(demand, ϕ, Spec.BoltTensionPryoutStrength(h, b, t, a, Fu, db, 0)
                .WithDetail(new TextDetail("Controlled by bolt tension strength with cap plate prying.")));
            return unityCheck;
        }
        #endregion
    }
}

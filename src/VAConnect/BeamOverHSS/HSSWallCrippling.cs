/*
 * Checks local crippling of the HSS wall under the larger negative side force, using a capacity
 * computed by the caller rather than here.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    [DisplayName("HSS Wall Local Crippling")]
    public class HSSWallCrippling : BOHBaseLS
    {
        // Input parameters.
        private readonly SpecCapacity mRn;

        // Key output parameters.
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        private double mDemand;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/HSSWallCrippling.png";

        public HSSWallCrippling(UltimateLoad l, Model m, SpecCapacity rn) :
            base(l, m)
        {
            mRn = rn;
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetCapacity()
        {
            // The passed capacity is stored as the nominal value with ϕ fixed at 0.75, unlike
            // ControlingCase, which divides a factored capacity by ϕ.
            CodeText = mRn.Reference;
            // Demand is the magnitude of the more negative side force, or zero if neither is
            // negative; e.g. −1.43 and 11.43 give 1.43.
            var gra = System.Math.Min(mFu_left, mFu_right);
            Demand = gra < 0 ? System.Math.Abs(gra) : 0;
            Phi = 0.75;
            NominalCapacity = mRn.Capacity;
            mDetails.Add(Detail("Fu_left", ETUnit.FORCE_UNIT, mFu_left));
            mDetails.Add(Detail("Fu_right", ETUnit.FORCE_UNIT, mFu_right));
            mDetails.AddRange(mRn.Details);
        }

        private void SetApplies()
        {
            // With no negative side force the check does not apply.
            Applies = Demand > 0;
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Strength => base.Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Cu")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Demand
        {
            get => mDemand;
            protected set => mDemand = value;
        }
    }
}

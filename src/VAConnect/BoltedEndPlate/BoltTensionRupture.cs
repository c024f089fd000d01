/*
 * Checks bolt tension rupture of a bolted end plate as a moment. The demand is the magnitude of
 * the load case's Mu, and the strength uses ϕ = 0.75 with a no-prying moment capacity handed in by
 * the caller. The constructor stores that capacity, sets demand and capacity, builds the display
 * strings and then decides whether the check applies.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using IXRARIX.Core.Utility.Reflection;
using System;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <ls gui="LoadKey, Strength, Demand, UnityValue" pdf="LoadKey, Strength, Demand, Unity Value" 
    /// xls="BoltTensionRupture"/>
    /// <cs type="Check" />
    [DisplayName("Bolt Tension Rupture")]
    [Summary(nameof(LoadKey), nameof(Strength), nameof(Demand), nameof(UnityValue))]
    public class BoltTensionRupture : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.MOMENT_UNIT;

        private SpecCapacity mMnp;

        protected override string Image
        {
            get
            {
                // Only the eight-bolt stiffened layout gets its own diagram. Every other
                // configuration shares the four-bolt one.
                Model.Configuration configuration = mModel.EndPlateConfiguration;
                if (configuration == Model.Configuration.EightBoltStiffened)
                {
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BoltRupture8Bolt.png";
                }
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BoltRupture4Bolt.png";
            }
        }

        public BoltTensionRupture(UltimateLoad l, Model m, SpecCapacity noPryMoment) : base(l, m)
        {
            mMnp = noPryMoment;
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();
            CodeText = "DG 4 Section 3.2.3";
        }

        private void SetCapacity()
        {
            // The sign of Mu is dropped, so Mu = −120 gives a demand of 120. With an Mnp of 200,
            // it is set against ϕMnp = 0.75 × 200 = 150.
            Demand = Math.Abs(Mu);
            Phi = 0.75;
            NominalCapacity = mMnp.Capacity;
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.AddRange(mMnp.Details);
        }

        private void SetApplies()
        {
            // False only when Mu is zero, since the demand is its absolute value.
            Applies = Demand > 0;
        }
        #region Public Properties (3)

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕMnp")]
        [Units(ETUnit.MOMENT_UNIT)]
        public override double Strength => base.Strength;

        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Mu")]
        public override double Demand
        {
            get { return mDemand; }
            protected set { mDemand = value; }
        }

        #endregion Public Properties (3)
        private double mDemand;
    }
}

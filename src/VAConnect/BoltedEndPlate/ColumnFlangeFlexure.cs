/*
 * Checks column flange flexure at a bolted end plate against a design moment derived from the end
 * plate's no-prying capacity rather than from the applied load. The constructor takes two
 * capacities from the caller. It uses the column-flange one as the nominal strength with ϕ = 0.9
 * and builds the demand from the no-prying one. Because the result does not depend on the load
 * case, the class shows a dash for the load key and ranks itself against other instances by
 * capacity only.
 */
using System;
using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using System.Collections.Generic;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <ls gui="NoLoadKey, Demand, Strength, UnityValue" pdf="NoLoadKey, Demand, Strength, UnityValue"
    /// xls="ColumnFlangeFlexure"/>
    /// <cs type="Check" />
    [DisplayName("Column Flange Flexure")]
    [Summary(nameof(NoLoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class ColumnFlangeFlexure : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.MOMENT_UNIT;

        private SpecCapacity mMcf;
        private SpecCapacity mMnp;

        protected override string Image
        {
            get
            {
                // Four diagrams: eight-bolt stiffened or not, crossed with whether the column has
                // continuity plates.
                Model.Configuration configuration = mModel.EndPlateConfiguration;
                if (configuration == Model.Configuration.EightBoltStiffened)
                {
                    if (!mModel.ColumnDesignData.HasContinuityPlates)
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeFlexure8BoltU.png";
                    else
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeFlexure8BoltS.png";
                }
                else
                {
                    if (!mModel.ColumnDesignData.HasContinuityPlates)
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeFlexure4BoltU.png";
                    else
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnFlangeFlexure4BoltS.png";
                }
            }
        }

        public ColumnFlangeFlexure(UltimateLoad l, Model m, SpecCapacity cfMoment, SpecCapacity noPryMoment) : base(l, m)
        {
            // DG 4 15th Edition Section 3.2.14 is the equation for the nominal moment.
            // The demand is calculated using a fixed Mu (75% of Mnp), not the applied loading.
            mMcf = cfMoment;
            mMnp = noPryMoment;
            SetCapacity();

            SetDemandCapacityStrings();
            CodeText = "DG 4 Section 3.2.14";
        }

        private void SetCapacity()
        {
            // The limit state capacity is calculated using 75% of capacity (Mu = ϕMnp)
            var Mupr = 0.75 * mMnp.Capacity;

            // The 1.11 factor is applied to ϕMnp. With Mnp = 400, Mupr = 0.75 × 400 = 300, and the
            // demand is 1.11 × 300 = 333.
            Demand = 1.11 * Mupr;
            Phi = 0.9;
            NominalCapacity = mMcf.Capacity;

            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.AddRange(mMcf.Details);
            mDetails.Add(Detail("Mnp", ETUnit.MOMENT_UNIT, mMnp.Capacity));
            mDetails.Add(Detail("ϕMnp", ETUnit.MOMENT_UNIT, Mupr));
            mDetails.AddRange(mMnp.Details);
        }

        /// <summary>
        /// Tells consumers that the demand does not come from the load case. ForceDetails supplies
        /// the matching text.
        /// </summary>
        public override bool HasRealDemand => false;

        public override IReadOnlyList<string> ForceDetails
            => new[] {"Limit state is not dependent on applied loading." };

        #region Public Properties (3)

        /// <summary>
        /// Shown as the load key in place of LoadKey, since no single load case governs this check.
        /// </summary>
        [DisplayName("Load Key")]
        public string NoLoadKey => "-";

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.MOMENT_UNIT)]
        [DisplayName("ϕMcf")]
        public override double Strength => base.Strength;

        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Mu - design")]
        public override double Demand
        {
            get { return mDemand; }
            protected set { mDemand = value; }
        }
        #endregion Public Properties (3)

        /// <summary>
        /// The same instance ties, and a null other ranks below this one. Another instance is
        /// ordered by nominal flange capacity, and every other check type ranks above this one.
        /// </summary>
        public override int CompareControlling(BaseLS other)
        {
            // Always defer comparison to capacity
            if (ReferenceEquals(this, other)) return 0;
            else if (other is null) return 1;
            else if (other is ColumnFlangeFlexure cff) return NominalCapacity.CompareTo(cff.NominalCapacity);
            else return -1;
        }

        #region Private Fields (2)
        private double mDemand;
        #endregion Private Fields (2)
    }
}

/*
 * Computes the bolt shear, bearing and tearout limit state for a bolt group. Subclasses supply the
 * capacity of each bolt row, and SetCapacity adds them into the nominal capacity with ϕ = 0.75 and
 * sets the demand to the magnitude of Vu. SetApplies reads that demand, so SetCapacity must run
 * first.
 */
using IXRARIX.Design.Results;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using static IXRARIX.VAConnect.DG4;
using Utility = IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public abstract class BaseBoltShearBearingTearout : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        private double mDemand;

        protected abstract IEnumerable<BoltRowCapacity> CalcRowsCapacity();

        protected BaseBoltShearBearingTearout(UltimateLoad l, Model m) : base(l, m) { }

        /// <summary>
        /// Each detail group lists one entry per row in the order CalcRowsCapacity yields them. The
        /// sequence is enumerated once per use.
        /// </summary>
        protected virtual void SetCapacity()
        {
            var capacities = CalcRowsCapacity();

            Phi = 0.75;
            // The sign of Vu is dropped, so a shear of -12 gives a demand of 12.
            Demand = System.Math.Abs(Vu);

            NominalCapacity = capacities.Sum(r => r.Capacity);

            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.AddRange(capacities.Select(r => Detail(r.Controlling.Reference)));
            mDetails.AddRange(capacities.Select(r => Detail("Rn (" + r.RowName + ")", ETUnit.FORCE_UNIT, r.Capacity)));
            
            mDetails.Add(Detail("Rn (total)", ETUnit.FORCE_UNIT, NominalCapacity));

            // Shear, bearing and tearout details come from the first row that has a tearout
            // result. Its own lc entries are filtered out so that lc appears once per row, in the
            // list added last.
            var row1 = capacities.FirstOrDefault(r => r.Tearout != null);

            mDetails.AddRange(row1.Shear.Details);
            mDetails.AddRange(row1.Bearing.Details);
            mDetails.AddRange(row1.Tearout.Details.Where(d => !d.Display.StartsWith("lc")));
            mDetails.AddRange(capacities.Where(r => r.TearoutLc.HasValue)
                .Select(r => Detail("lc (" + r.RowName + ")", ETUnit.LENGTH_SMALL_UNIT, r.TearoutLc.Value)));
         }

        protected virtual void SetApplies()
        {
            Applies = Demand > 0;
        }

        [Utility.Reflection.Format(ETUnitFormat.NICE_UNIT, -1)]
        [Utility.Reflection.Units(ETUnit.FORCE_UNIT)]
        [System.ComponentModel.DisplayName("ϕRn")]
        public override double Strength => base.Strength;

        [System.ComponentModel.DisplayName("Vu")]
        [Utility.Reflection.Units(ETUnit.FORCE_UNIT)]
        [Utility.Reflection.Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Demand
        {
            get => mDemand;
            protected set => mDemand = value;
        }
    }
}

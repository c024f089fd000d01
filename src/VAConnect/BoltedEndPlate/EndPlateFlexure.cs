/*
 * Checks end plate flexure against caller-supplied plate and no-prying moment capacities rather
 * than the applied load. The constructor stores both SpecCapacity inputs before SetCapacity reads
 * them, then builds the summary strings; no applicability step runs here. The demand is derived
 * from the no-prying moment and the strength from the plate moment. CompareControlling ranks
 * flexure checks by their nominal plate moment.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Model = IXRARIX.VAConnect.BoltedEndPlate.Model;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    [DisplayName("End Plate Flexure")]
    [Summary(nameof(NoLoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class EndPlateFlexure : BEPBaseLS
    {
        /// <summary>
        /// Plate moment capacity, which becomes the nominal strength, and no-prying moment
        /// capacity, which drives the demand; the Details of both are copied into this check's
        /// output.
        /// </summary>
        private SpecCapacity mMpl, mMnp;

        /// <summary>
        /// Picks the sketch matching the end plate layout; layouts without a dedicated image fall
        /// back to the unstiffened four-bolt one.
        /// </summary>
        protected override string Image
        {
            get
            {
                switch (mModel.EndPlateConfiguration)
                {
                    case Model.Configuration.FourBoltUnstiffened:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateFlexure4E.png";
                    case Model.Configuration.FourBoltStiffened:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateFlexure4ES.png";
                    case Model.Configuration.EightBoltStiffened:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateFlexure8ES.png";
                    default:
                        return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateFlexure4E.png";
                }
            }
        }

        public EndPlateFlexure(UltimateLoad l, Model m, SpecCapacity endPlateMoment, SpecCapacity noPryMoment) : base(l, m)
        {
            mMpl = endPlateMoment;
            mMnp = noPryMoment;

            SetCapacity();
            SetDemandCapacityStrings();

            CodeText = "DG 4 Section 3.2.5";
        }

        private void SetCapacity()
        {
            // Design demand is 1.11 × 0.75 × Mnp; e.g. Mnp = 400 gives ϕMnp = 300 and Demand =
            // 333, compared with ϕMpl = 0.90 × Mpl.
            var c2 = 0.75 * mMnp.Capacity;

            Demand = 1.11 * c2;
            Phi = 0.90;
            NominalCapacity = mMpl.Capacity;

            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));

            // Details are listed in this order: ϕ, the plate moment's own details, Mnp, ϕMnp, then
            // the no-prying moment's details.
            mDetails.AddRange(mMpl.Details);
            mDetails.Add(Detail("Mnp", ETUnit.MOMENT_UNIT, mMnp.Capacity));
            mDetails.Add(Detail("ϕMnp", ETUnit.MOMENT_UNIT, c2));

            mDetails.AddRange(mMnp.Details);
        }

        /// <summary>
        /// Load is not applicable
        /// </summary>
        public override bool HasRealDemand => false;

        /// <summary>
        /// Placeholder details to explain that the load is not applicable
        /// </summary>
        public override IReadOnlyList<string> ForceDetails => new [] { "Limit state is not dependent on applied loading." };

        /// <summary>
        /// Placeholder to indicate the limit state is not dependent on applied loading, used in the load key
        /// </summary>
        [DisplayName("Load Key")] public string NoLoadKey => "-";

        public const ETUnit LSUnit = ETUnit.MOMENT_UNIT;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("ϕMpl")]
        public override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("Mu - design")]
        public override double Demand { get; protected set; }

        /// <summary>
        /// Returns 0 for the same instance, 1 against null, the ordering of nominal plate moments
        /// against another flexure check, and -1 against any other limit-state type.
        /// </summary>
        public override int CompareControlling(BaseLS other)
        {
            if (this == other) return 0;
            if (other == null) return 1;

            if (other is EndPlateFlexure ep)
                return NominalCapacity.CompareTo(ep.NominalCapacity);
            else return -1;
        }
    }
}

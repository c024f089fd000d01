/*
 * Checks that an end plate stiffener is thick enough, independent of the applied load. SetCapacity
 * evaluates two minimum-thickness checks against the provided stiffener thickness. It keeps
 * whichever one CheckUnityComparer.Worst returns, taking that check's demand, capacity and
 * reference. SetApplies then enables the check only when a stiffener exists. Demand is the
 * required thickness and Strength the provided one with ϕ = 1, and CompareControlling ranks these
 * checks by required thickness.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using static System.Math;
using Model = IXRARIX.VAConnect.BoltedEndPlate.Model;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    [Summary(nameof(NoLoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("End Plate Stiffener Thickness")]
    public class EndPlateStiffenerThickness : BEPBaseLS
    {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateStiffenerThickness.png";

        public EndPlateStiffenerThickness(UltimateLoad l, Model m) : base(l, m)
        {
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetApplies()
        {
            Applies = mModel.EndPlate.Stiffener != null;
        }

        private void SetCapacity()
        {
            // Without a stiffener nothing is set, so Demand, NominalCapacity and CodeText keep
            // their defaults; SetApplies turns the check off in that case.
            if (mModel.EndPlate.Stiffener == null)
                return;

            // Web-based minimum: beam web thickness scaled by the beam-to-plate yield ratio; tw =
            // 0.3, beam Fy = 50 and plate Fy = 36 give 0.417.
            var webCheck = new CheckUnity(mModel.Beam.WebThickness * mModel.Beam.Fy / mModel.EndPlate.Fy, mModel.EndPlate.Stiffener.Thickness, ETUnit.LENGTH_SMALL_UNIT, "DG4 Section 3.2.10 Eqn 3.15");
            // Local-buckling minimum from the extension height; hst = 6 and Fy = 36 give 1.79 × 6
            // × √(36/29000) ≈ 0.378, so in this example the web check requires more.
            var localBuckling = new CheckUnity(1.79 * mModel.EndPlateExtension * Sqrt(mModel.EndPlate.Fy / 29000.0), mModel.EndPlate.Stiffener.Thickness, ETUnit.LENGTH_SMALL_UNIT, "DG4 Section 3.2.10 Eqn 3.16");

            // The chosen check sets the demand, the capacity and CodeText together, so the
            // reference shown matches the check that supplied the numbers.
            var check = CheckUnityComparer.Worst(webCheck, localBuckling);

            Phi = 1;
            NominalCapacity = check.Capacity;
            Demand = check.Demand;
            CodeText = check.SpecReference;

            mDetails.Add(Detail("ts,min (beam web)", ETUnit.LENGTH_SMALL_UNIT, webCheck.Demand));
            mDetails.Add(Detail("ts,min (local buckling)", ETUnit.LENGTH_SMALL_UNIT, localBuckling.Demand));
            mDetails.Add(Detail("twb", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.WebThickness)); 
            mDetails.Add(Detail("Fy-beam", ETUnit.STRESS_UNIT, mModel.Beam.Fy));
            // The stiffener yield stress shown is the end plate's Fy, the same value used as the
            // divisor in both checks.
            mDetails.Add(Detail("Fy-stiffener", ETUnit.STRESS_UNIT, mModel.EndPlate.Fy));
            mDetails.Add(Detail("hst", ETUnit.LENGTH_SMALL_UNIT, mModel.EndPlateExtension));
            mDetails.Add(Detail("Lst", ETUnit.LENGTH_SMALL_UNIT, mModel.EndPlate.Stiffener.LengthX(mModel.EndPlateExtension)));
        }

        /// <summary>
        /// Load is not applicable
        /// </summary>
        public override bool HasRealDemand => false;

        /// <summary>
        /// Placeholder details to explain that the load is not applicable
        /// </summary>
        public override IReadOnlyList<string> ForceDetails => new[] { "Limit state is not dependent on applied loading." };

        /// <summary>
        /// Placeholder to indicate the limit state is not dependent on applied loading, used in the load key
        /// </summary>
        [DisplayName("Load Key")] public string NoLoadKey => "-";

        public const ETUnit LSUnit = ETUnit.LENGTH_SMALL_UNIT;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("ts")]
        public override double Strength => Phi * NominalCapacity;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("ts,req'd")]
        public override double Demand { get; protected set; }

        /// <summary>
        /// on a per-Limit state basis (Since each different limit state is not comparable!)
        /// </summary>
        public override double NominalCapacity { get; protected set; }

        /// <summary>
        /// Returns 0 for the same instance, 1 against null, the ordering of required thicknesses
        /// against another stiffener check, and -1 against any other limit-state type.
        /// </summary>
        public override int CompareControlling(BaseLS other)
        {
            if (this == other) return 0;
            if (other == null) return 1;

            if (other is EndPlateStiffenerThickness ep)
                return Demand.CompareTo(ep.Demand);
            else return -1;
        }
    }
}

/*
 * Checks the welds joining an end plate stiffener to the beam and to the plate by comparing each
 * weld's size with the fillet size needed to develop the stiffener's strength. Four cases, two per
 * weld, each give a required size from a stiffener strength and a load angle; the case that
 * CheckUnityComparer ranks highest sets Demand, NominalCapacity and the code reference. The check
 * doesn't depend on the applied load, so it ranks only against other checks of its own type.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    [DisplayName("End Plate Stiffener Welds")]
    [Summary(nameof(NoLoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class EndPlateStiffenerWelds : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.LENGTH_SMALL_UNIT;

        protected override string Image
            => @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateStiffenerWelds.png";

        public EndPlateStiffenerWelds(UltimateLoad l, Model m) : base(l, m)
        {
            // SetCapacity must run before SetDemandCapacityStrings, because the strings read the
            // Demand and Strength set here.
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
            // Without a stiffener the capacity values keep their defaults, and SetApplies marks
            // the check as not applying.
            if (mModel.EndPlate.Stiffener == null) return;
            
            var details = CheckWelds();

            // CheckUnityComparer picks the controlling case, and with Phi at 1.0 Strength equals
            // that case's provided size.
            var controlling = details.MaxBy(c => c, CheckUnityComparer.Instance);

            Phi = 1.0;
            NominalCapacity = controlling.Capacity;
            Demand = controlling.Demand;
            CodeText = controlling.SpecReference;
            mDetails.AddRange(details.SelectMany(c => c.Details));
            mDetails.Add(Detail("t,stiff", ETUnit.LENGTH_SMALL_UNIT, mModel.EndPlate.Stiffener.Thickness));
            mDetails.Add(Detail("Fu-stiffener", ETUnit.STRESS_UNIT, mModel.EndPlate.Fu));
            mDetails.Add(Detail("Fy-stiffener", ETUnit.STRESS_UNIT, mModel.EndPlate.Fy));
            // Both welds are described in the details, whichever case controls.
            var beamWeld = new StiffenerWeldBuilder(mModel.EndPlate.Stiffener.BeamWeld).BuildReport();
            var plateWeld = new StiffenerWeldBuilder(mModel.EndPlate.Stiffener.PlateWeld).BuildReport();
            mDetails.Add(Detail(beamWeld.ToString(false)));
            mDetails.Add(Detail(plateWeld.ToString(false)));
        }

        public override bool HasRealDemand => false;

        public override IReadOnlyList<string> ForceDetails =>
            new[] { @"Limit state is not dependent on applied loading." };

        [DisplayName("Load Key")]
        public string NoLoadKey => "-";

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("t,weld")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public override double Strength => Phi * NominalCapacity;

        [DisplayName(@"t,weld req'd")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public override double Demand { get; protected set; }

        public override double NominalCapacity { get; protected set; }

        public override int CompareControlling(BaseLS other)
        {
            if (this == other) return 0;
            if (other == null) return +1;
            // Against another check of this type the larger required size ranks higher; against
            // any other non-null check this one ranks lower.
            if (other is EndPlateStiffenerWelds welds) return Demand.CompareTo(welds.Demand);
            return -1;
        }

        /// <summary>
        /// Each tuple pairs a weld with a stiffener strength, a load angle and the equation cited:
        /// plate weld cases use a 90° angle and beam weld cases 0°. A CJP weld is measured against
        /// the stiffener thickness and needs no fillet, while a fillet weld's own size is the
        /// capacity and its required size is added as a detail.
        /// </summary>
        private IReadOnlyList<CheckUnity> CheckWelds()
            => new (Weld _weld, double _Rn, double _thetaLoad, string _equation)[]
                {
                    (mModel.EndPlate.Stiffener!.PlateWeld,
                        0.9 * mModel.EndPlate.Fy * mModel.EndPlate.Stiffener!.Thickness,
                        Math.PI / 2.0,
                        "Eqn J4-1"),
                    (mModel.EndPlate.Stiffener!.PlateWeld,
                        0.75 * mModel.EndPlate.Fu * mModel.EndPlate.Stiffener!.Thickness,
                        Math.PI / 2.0,
                        "Eqn J4-2"),
                    (mModel.EndPlate.Stiffener!.BeamWeld,
                        0.6 * mModel.EndPlate.Fy * mModel.EndPlate.Stiffener!.Thickness,
                        0.0,
                        "Eqn J4-3"),
                    (mModel.EndPlate.Stiffener!.BeamWeld,
                        0.75 * 0.6 * mModel.EndPlate.Fu * mModel.EndPlate.Stiffener!.Thickness,
                        0.0,
                        "Eqn J4-4")
                }
                .Enumerate()
                .Select(i => new CheckUnity(ReqdFilletThicknessToDevelopStiffener(i._weld, i._Rn, i._thetaLoad),
                        i._weld.IsCJP ? mModel.EndPlate.Stiffener.Thickness : i._weld.Size, ETUnit.LENGTH_SMALL_UNIT,
                        "AISC 360-22 Section " + i._equation
                    )
                    .MapIf(!i._weld.IsCJP, c => c.WithDetail(Detail("Min weld size per " + c.SpecReference,
                        ETUnit.LENGTH_SMALL_UNIT,
                        c.Demand)))
                )
                .Execute();

        /// <summary>
        /// Weld strength per unit leg size is 0.75·0.6·Fexx times the directional factor 1 +
        /// 0.5·sin^1.5θ times √2/2, and the stiffener strength is divided by twice that. Example:
        /// Fexx 70, θ = π/2 and stiffener strength 0.9·36·0.5 = 16.2 give 33.41 per unit size and
        /// 16.2 / 66.82 ≈ 0.242.
        /// </summary>
        private static double ReqdFilletThicknessToDevelopStiffener(Weld weld, double phiRnStiffener, double thetaLoad)
        {
            // A null or CJP weld needs no fillet, so the required size is 0.
            if (weld?.IsCJP ?? true) return 0.0;

            var phiRnWeld = 0.75 * 0.6 * weld.Fexx * (1.0 + 0.5 * Math.Pow(Math.Sin(thetaLoad), 1.5)) * Math.Sqrt(2.0) / 2.0;
            return phiRnStiffener / (2.0 * phiRnWeld);
        }
    }
}

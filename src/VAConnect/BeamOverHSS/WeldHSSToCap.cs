/*
 * Checks the weld joining the HSS to the cap plate for the larger positive side force. Five checks
 * share that demand and one effective weld length: fillet weld metal, tension yield and rupture of
 * the HSS, and shear yield and rupture of the cap plate, each base-metal area being length times
 * thickness. ControlingCase keeps the worst of them as the result.
 */
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    [DisplayName("Weld HSS to Cap Plate")]
    public class WeldHSSToCap : BOHBaseLS
    {
        // Output parameters

        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BeamOverHSS/Resources/WeldHSSToCap.png";

        public WeldHSSToCap(UltimateLoad l, Model m) :
            base(l, m)
        {
            // SetDemand must come first: each check reads the Demand property when it is built and
            // would otherwise see zero.
            SetDemand();
            WeldCapacityDetails();
            ControlingCase(FilletCapacity(), HSSBaseMetalTensionYield(), HSSBaseMetalTensionRupture(),
                CapPlateBaseMetalShearYield(), CapPlateBaseMetalShearRupture());
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemand()
        {
            // Only positive forces count: the larger side force if positive, else zero; e.g. −1.43
            // and 11.43 give 11.43.
            var T = System.Math.Max(mFu_left, mFu_right);
            Demand = T > 0 ? T : 0;
            mDetails.Add(Detail("Fu_left", ETUnit.FORCE_UNIT, mFu_left));
            mDetails.Add(Detail("Fu_right", ETUnit.FORCE_UNIT, mFu_right));
        }

        private void WeldCapacityDetails()
        {
            // Summary rows give the weld capacity and the smaller of yield and rupture for the HSS
            // and for the cap plate, all taken from the checks' factored capacities.
            mDetails.Add(Detail("ϕTn_weld", ETUnit.FORCE_UNIT, FilletCapacity().Capacity));
            mDetails.Add(Detail("ϕTn_hss", ETUnit.FORCE_UNIT,
                System.Math.Min(HSSBaseMetalTensionYield().Capacity, HSSBaseMetalTensionRupture().Capacity)));
            mDetails.Add(Detail("ϕTn_cap", ETUnit.FORCE_UNIT,
                System.Math.Min(CapPlateBaseMetalShearYield().Capacity, CapPlateBaseMetalShearRupture().Capacity)));
        }

        private void SetApplies()
        {
            // Applies is false when neither side force is positive.
            Applies = Demand > 0;
        }

        [DisplayName("ϕRn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Tu")]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Demand
        {
            get => mDemand;
            protected set => mDemand = value;
        }

        private double mDemand;

        private CheckUnity FilletCapacity()
        {
            // Fnw times kds is taken at an angle of π/2 radians (90°) and multiplied by the
            // effective area from weld size and length to give the nominal weld strength.
            var weldNominalStress = Spec.FilletWeldFnwTimesKds(mModel.CapPlate.Fexx, System.Math.PI / 2);
            var weldEffectiveArea = Spec.FilletWeldEffectiveArea(mModel.CapPlate.WeldSize, EffectiveWeldLength());

            var weldCapacity =
                new SpecCapacity(weldNominalStress * weldEffectiveArea, ETUnit.FORCE_UNIT, "AISC 360-22 J2.4")
                    .WithDetail("Fnw*kds", ETUnit.STRESS_UNIT, weldNominalStress)
                    .WithDetail("Awe", ETUnit.AREA_SMALL_UNIT, weldEffectiveArea)
                    .WithDetail("Lw", ETUnit.LENGTH_SMALL_UNIT, EffectiveWeldLength())
                    .WithDetail(new TextDetail("Controlled by the weld metal strength."));
            // ϕ 0.75 is passed to CheckUnity and also recorded as the ϕ detail that ControlingCase
            // reads back to unfactor the capacity.
            return new CheckUnity(
                    Demand,
                    0.75,
                    weldCapacity
                ).WithDetail("ϕ", 0.75, ETUnit.UNITLESS_UNIT);
        }

        private CheckUnity HSSBaseMetalTensionYield()
        {
            return new CheckUnity(
                    Demand,
                    0.9,
                    Spec.ElementTensionYield(
                            mModel.HSS.Fy,
                            EffectiveWeldLength() * mModel.HSS.Thickness
                        ).WithDetail("Lw", ETUnit.LENGTH_SMALL_UNIT, EffectiveWeldLength())
                        .WithDetail(new TextDetail("Controlled by tension yielding of the HSS base metal."))
                ).WithDetail("ϕ", 0.9, ETUnit.UNITLESS_UNIT);
        }

        private CheckUnity HSSBaseMetalTensionRupture()
        {
            return new CheckUnity(
                    Demand,
                    0.75,
                    Spec.ElementTensionRupture(
                            mModel.HSS.Fu,
                            EffectiveWeldLength() * mModel.HSS.Thickness
                        ).WithDetail("Lw", ETUnit.LENGTH_SMALL_UNIT, EffectiveWeldLength())
                        .WithDetail(new TextDetail("Controlled by tension rupture of the HSS base metal."))
                ).WithDetail("ϕ", 0.75, ETUnit.UNITLESS_UNIT);
        }

        private CheckUnity CapPlateBaseMetalShearYield()
        {
            // Shear yielding uses ϕ = 1.0 here, and the area is the weld length times the cap
            // plate thickness.
            return
                new CheckUnity(
                        Demand,
                        1,
                        Spec.ElementShearYield(
                                mModel.CapPlate.Fy,
                                EffectiveWeldLength() * mModel.CapPlate.Thickness
                            ).WithDetail("Lw", ETUnit.LENGTH_SMALL_UNIT, EffectiveWeldLength())
                            .WithDetail(new TextDetail("Controlled by shear yielding of the cap plate base metal."))
                    ).
                    WithDetail("ϕ", 1, ETUnit.UNITLESS_UNIT);
        }

        private CheckUnity CapPlateBaseMetalShearRupture()
        {
            return
                new CheckUnity(
                        Demand,
                        0.75,
                        Spec.ElementShearRupture(
                                mModel.CapPlate.Fu,
                                EffectiveWeldLength() * mModel.CapPlate.Thickness
                            ).WithDetail("Lw", ETUnit.LENGTH_SMALL_UNIT, EffectiveWeldLength())
                            .WithDetail(new TextDetail("Controlled by shear rupture of the cap plate base metal."))
                    ).WithDetail("ϕ", 0.75, ETUnit.UNITLESS_UNIT);
        }

        private double EffectiveWeldLength()
        {
            // The smallest of four candidate lengths: twice (bolt diameter + SpacingX − HSS
            // depth); bolt diameter + SpacingX − HSS depth + HSS width − SpacingY; twice SpacingY;
            // and the HSS width. Example: diameter 0.75, SpacingX 9, depth 8, width 8, SpacingY 5
            // give 3.5, 4.75, 10 and 8, so Lw = 3.5. It is recomputed on every call.
            return new[]
            {
                2 * (mModel.BoltGroup.Typical.Diameter + (mModel.BoltGroup.SpacingX - mModel.HSS.Depth)),
                mModel.BoltGroup.Typical.Diameter + (mModel.BoltGroup.SpacingX - mModel.HSS.Depth) +
                (mModel.HSS.Width - mModel.BoltGroup.SpacingY),
                2 * mModel.BoltGroup.SpacingY,
                mModel.HSS.Width
            }.Min();
        }
    }
}

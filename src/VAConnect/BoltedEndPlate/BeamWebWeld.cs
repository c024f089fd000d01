using System;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using IXRARIX.Core.Units;
using System.ComponentModel;
using System.Collections.Generic;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <ls gui="NoLoadKey, Demand, Strength, UnityValue" pdf="NoLoadKey, Demand, Strength, NominalCapacity, UnityValue"
    /// xls="BeamWebWeld"/>
    /// <cs type="Check" />
    [DisplayName("Beam Web Weld")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class BeamWebWeld : BEPBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        private double mDemand;

        protected override string Image
        {
            get
            {
                if (mModel.WebWeld.IsCJP)
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BeamWebWeldCJP.png";
                else
                    return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/BeamWebWeld.png";
            }
        }

        public BeamWebWeld(UltimateLoad l, Model m) : base(l, m)
        {
            // CJP welds are checked only through base metal shear of the web and plate; fillet
            // welds also get the tension-bolt and weld shear checks.
            if (mModel.WebWeld.IsCJP)
                WeldCapacity(WebBaseMetalShear(), PlateBaseMetalShear());
            else
                WeldCapacity(FilletWeldAtTensionBolts(), FilletWeldShear(), WebBaseMetalShear(), PlateBaseMetalShear());

            SetDemandCapacityStrings();
            SetApplies();
        }

        /// <summary>
        /// Reports the worst of the given checks; Rn is stored as the worst capacity divided by its
        /// ϕ, so Strength again equals that capacity. Without a "ϕ" detail, ϕ falls back to 1.0.
        /// </summary>
        private void WeldCapacity(params CheckUnity[] ls)
        {
            var worst = CheckUnityComparer.Worst(ls);

            CodeText = worst.SpecReference;
            Phi = worst.Details.OfType<PhysicalDetail>().FirstOrDefault(d => d.Name == "ϕ")?.Value ?? 1.0;
            Demand = worst.Demand;
            NominalCapacity = worst.Capacity / Phi;
            mDetails.AddRange(worst.Details);
        }

        private void SetApplies()
        {
            // While FG table can yield Mu for no connections, AEP blows up without the web weld being defined
            // and i don't want to code that special case.
            Applies = Math.Abs(Vu) > 0 || (!mModel.WebWeld.IsCJP && Math.Abs(Mu) > 0);
        }

        #region Public Properties (3)

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Strength => base.Strength;

        [DisplayName("Ru")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Demand
        {
            get { return mDemand; }
            protected set { mDemand = value; }
        }

        #endregion Public Properties (3)

        // DG 4 Figure 2.8 B: Weld at tension brackets -----------------------------------
        private CheckUnity FilletWeldAtTensionBolts()
        {
            // this limit state is irrelevant for separation, also this fillet weld is in tension
            if (DoubleUtility.IsZero(Mu))
                return null;

            // The demand here is 0.9·Fy·tw per unit length, so both sides of one unit of weld must
            // develop the web yield stress.
            var Fnw = Spec.FilletWeldFnwTimesKds(mModel.WebWeld.Fexx, Math.PI / 2.0);

            var effectiveWeldLength = 1.0; // per unit length of weld
            var Awe = Spec.FilletWeldEffectiveArea(mModel.WebWeld.Size, 2.0 * effectiveWeldLength);

            var yieldInWeb = 0.9 * mModel.Beam.Fy * mModel.Beam.WebThickness;
            var weldRupture = new SpecCapacity(Fnw * Awe, ETUnit.FORCE_UNIT, "AISC 360-22 J2.4")
                .WithDetail("Fnw", ETUnit.STRESS_UNIT, Fnw)
                .WithDetail("Awe", ETUnit.AREA_SMALL_UNIT, Awe)
                .WithDetail(new TextDetail("Capacity is based on the development of the beam web's yield stress near the tension bolts."));

            return new CheckUnity(yieldInWeb, 0.75, weldRupture).WithDetail("ϕ", 0.75);
        }

        // Capacity based on development of Fnw in weld.
        // On the force applied to the weld is the shear capacity of the web and the effective length
        // used is from DG4
        private CheckUnity FilletWeldShear()
        {
            // Vu is resisted over the shorter of the two shear lengths on each side of the web.
            var effectiveLength = ShearLength();

            var Fnw = Spec.FilletWeldFnwTimesKds(mModel.WebWeld.Fexx, 0.0);
            var Awe = Spec.FilletWeldEffectiveArea(mModel.WebWeld.Size, 2.0 * effectiveLength);
            // DG4 3.2.11 is our shear design that this implements.
            var strength = new SpecCapacity(Fnw * Awe, ETUnit.FORCE_UNIT, "AISC 360-22 J2.4")
                .WithDetail("Fnw", ETUnit.STRESS_UNIT, Fnw)
                .WithDetail("Leff", ETUnit.LENGTH_SMALL_UNIT, effectiveLength)
                .WithDetail("Awe", ETUnit.AREA_SMALL_UNIT, Awe)
                .WithDetail(new TextDetail("Shear strength of the web weld on the compression side of the beam."));

            // The shear weld uses the absolute Vu, so the check is independent of load sign.
            return new CheckUnity(Math.Abs(Vu), 0.75, strength).WithDetail("ϕ", 0.75);
        }

        private CheckUnity WebBaseMetalShear()
        {
            return BaseMetalShear(ShearLength(), mModel.Beam.WebThickness, mModel.Beam.Fy, mModel.Beam.Fu, "beam web");
        }

        private CheckUnity PlateBaseMetalShear()
        {
            // - DG 4 Figure 2.8 note 4 -
            // For stiffened and 4-bolt configurations, the plate can sometimes be thinner than the
            // flange, hence web thickness is weaker.
            return BaseMetalShear(2 * ShearLength(), mModel.EndPlate.Thickness, mModel.EndPlate.Fy, mModel.EndPlate.Fu, "end plate");
        }

        private CheckUnity BaseMetalShear(double leff, double t, double fy, double fu, string element)
        {
            return CheckUnityComparer.Worst(
                BaseMetalShearYield(leff, t, fy, element),
                BaseMetalShearRupture(leff, t, fu, element)
            );
        }

        private CheckUnity BaseMetalShearYield(double leff, double t, double fy, string element)
        {
            // Yield and rupture take the Fy and Fu of the element checked, beam web or end plate.
            return new CheckUnity(Math.Abs(Vu), 1.0,
                Spec.ElementShearYield(fy, leff * t)
                    .WithDetail("Leff", ETUnit.LENGTH_SMALL_UNIT, leff)
                    .WithDetail(new TextDetail($"Controlled by shear yielding of the {element} base metal."))
            ).WithDetail("ϕ", 1.0);
        }

        private CheckUnity BaseMetalShearRupture(double leff, double t, double fu, string element)
        {
            return new CheckUnity(Math.Abs(Vu), 0.75,
                Spec.ElementShearRupture(fu, leff * t)
                    .WithDetail("Leff", ETUnit.LENGTH_SMALL_UNIT, leff)
                    .WithDetail(new TextDetail($"Controlled by shear rupture of the {element} base metal."))
            ).WithDetail("ϕ", 0.75);
        }

        // local helper, contains assumptions of DG4 design as noted below.
        private double ShearLength()
        {
            // DG4 conservatively assumes there is room for 2 more bolt rows (pitch) between the bottom
            // of the firstrow and the top of the flange so this can never be negative
            // Take the lesser of the two calcs.
            return Math.Min(
                0.5 * mModel.Beam.Depth - mModel.Beam.FlangeThickness,
                mModel.Beam.Depth - 1.50 * mModel.Beam.FlangeThickness - 0.5 * mModel.BoltGroup.Pitch - mModel.BoltGroup.RowSpacing.GetValueOrDefault() - 2.0 * mModel.BoltGroup.Typical.Diameter
               );
        }
    }
}

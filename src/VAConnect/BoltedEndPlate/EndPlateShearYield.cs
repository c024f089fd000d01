/*
 * Checks shear yielding of an unstiffened end plate: half of mFfu as demand against ϕ = 1 times
 * 0.6·Fy·Ag on the gross effective width, with no hole deduction. As in the rupture check,
 * SetApplies runs after SetCapacity because it tests Demand.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using static System.Math;
using Model = IXRARIX.VAConnect.BoltedEndPlate.Model;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("End Plate Shear Yield")]
    public class EndPlateShearYield : BEPBaseLS
    {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateShearYield.png";

        public EndPlateShearYield(UltimateLoad l, Model m) : base(l, m)
        {
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();

            CodeText = "AISC 360-22 Eqn J4-3";
        }

        private void SetCapacity()
        {
            Demand = 0.5 * mFfu;

            // Gross area is effective width times thickness: be = 8 and tp = 0.75 give Ag = 6, so
            // Fy = 36 yields Rn = ϕRn = 129.6.
            var Ag = DG4.EffectiveEndPlateWidth(mModel.EndPlate.LengthX, mModel.Beam.FlangeWidth) * mModel.EndPlate.Thickness;

            Phi = 1;
            NominalCapacity = 0.6 * mModel.EndPlate.Fy * Ag;

            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Rn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.Add(Detail("Ag", ETUnit.AREA_SMALL_UNIT, Ag));
            mDetails.Add(Detail("Ffu", ETUnit.FORCE_UNIT, mFfu));
            mDetails.Add(Detail("d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth));
            mDetails.Add(Detail("tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness));
        }

        private void SetApplies()
        {
            // Off for stiffened layouts and for zero or negative demand.
            Applies = !mModel.IsStiffenedConfiguration && Demand > 0;
        }

        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("ϕRn")]
        public override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("Ffu / 2")]
        public override double Demand { get; protected set; }

    }
}

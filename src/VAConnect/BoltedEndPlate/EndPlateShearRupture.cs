/*
 * Checks shear rupture of an unstiffened end plate, taking half of mFfu as the demand against ϕ =
 * 0.75 times 0.6·Fu·An on the net section. SetApplies must follow SetCapacity because it reads the
 * Demand that SetCapacity sets.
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
    [DisplayName("End Plate Shear Rupture")]
    public class EndPlateShearRupture : BEPBaseLS
    {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/EndPlateShearRupture.png";

        public EndPlateShearRupture(UltimateLoad l, Model m) : base(l, m)
        {
            SetCapacity();
            SetDemandCapacityStrings();
            SetApplies();

            CodeText = "AISC 360-22 Eqn J4-4";
        }

        private void SetCapacity()
        {
            Demand = 0.5 * mFfu;

            var endPlate = mModel.EndPlate;

            var be = DG4.EffectiveEndPlateWidth(endPlate.LengthX, mModel.Beam.FlangeWidth);
            // Net area deducts two standard holes from the effective width: be = 8, hole = 1.0 and
            // tp = 0.75 give An = 4.5, so with Fu = 65 Rn = 175.5 and ϕRn ≈ 131.6.
            var An = endPlate.Thickness * (be - 2 * Spec.CalcStandardHoleDiameter(mModel.BoltGroup.Typical.Size, true));

            Phi = 0.75;
            NominalCapacity = 0.6 * endPlate.Fu * An;

            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Rn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.Add(Detail("An", ETUnit.AREA_SMALL_UNIT, An));
            // Ffu, d and tf are listed for the report; of these, only Ffu enters the calculation
            // here.
            mDetails.Add(Detail("Ffu", ETUnit.FORCE_UNIT, mFfu));
            mDetails.Add(Detail("d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth));
            mDetails.Add(Detail("tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness));
        }

        private void SetApplies()
        {
            // Stiffened layouts, and zero or negative demand, switch the check off.
            Applies = !mModel.IsStiffenedConfiguration && Demand > 0;
        }

        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("ϕRn")]
        public override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT), Units(LSUnit), DisplayName("Ffu / 2")]
        public override double Demand { get; protected set; }
    }
}

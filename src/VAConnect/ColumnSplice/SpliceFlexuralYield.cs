/*
 * Defines the column splice limit-state checks: splice plate flexural yield, shear yield and shear
 * rupture, plus block shear rupture for the splice plate and for the upper and lower columns. Each
 * constructor passes the load, model and spec capacity to ColSpliceBaseLS and then sets, in order,
 * the demand, ϕ, nominal capacity, code text and detail lines, then calls
 * SetDemandCapacityStrings, and finally sets Applies to true only when the demand is nonzero.
 * Demand is computed here from Fux, Fuy or the bolt group geometry, except for block shear, where
 * the caller supplies it. Nominal capacity always comes from the SpecCapacity argument, and each
 * Strength override only adds display attributes to the base value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect.ColumnSplice
{
    /// <summary>
    /// Flange plate limit state
    /// </summary>
	[DisplayName("Splice Plate - Flexural Yield")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class SpliceFlexuralYield : ColSpliceBaseLS
    {
        /// <summary>
        /// This unit marks the check as moment-based, while the shear and block shear checks use
        /// the force unit.
        /// </summary>
        public const ETUnit LSUnit = ETUnit.MOMENT_UNIT;

        protected override string Image
        {
            get
            {
                // A WPF pack URI pointing to the diagram resource in the VAConnect assembly that
                // belongs to this check.
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceFlexuralYield.png";
            }
        }

        public SpliceFlexuralYield(UltimateLoad l, Model m, SpecCapacity sc)
            : base(l, m, sc)
        {
            // SetApplies reads Demand, so SetDemandCapacity must run before it.
            SetDemandCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity()
        {
            // The offset comes from the flange plate bolt group of the model and is used both as a
            // lever arm and as a detail line.
            double didis = mModel.FlangePlate.BoltGroup.InnerRowOffset;

            // The demand works out to Fuy × offset / 4; for example, Fuy = 100 with an offset of 4
            // gives 0.5 × 100 × 4 / 2 = 100. The sign of Fuy carries through to the demand.
            Demand = 0.5 * Fuy * didis / 2d;

            Phi = 0.9; // because it's in the code
            // The nominal capacity and the code reference are taken as given from SpecCapacity;
            // this class does not compute them.
            NominalCapacity = SpecCapacity.Capacity;
            CodeText = SpecCapacity.Reference;
            // The detail lines are added in this order: ϕ, then the spec capacity details, then
            // the inner bolt row offset.
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.AddRange(SpecCapacity.Details);
            mDetails.Add(Detail("Inner bolt row offset", ETUnit.LENGTH_SMALL_UNIT, didis));
        }

        private void SetApplies()
        {
            // The check is switched off when Fuy or the offset is zero, because either makes the
            // demand zero.
            Applies = DoubleUtility.NotZero(Demand);
        }

        [DisplayName("ϕMn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.MOMENT_UNIT)]
        public override double Strength
        {
            get
            {
                return base.Strength;
            }
        }

        /// <summary>
        /// Demand = Applied Moment
        /// </summary>
        [DisplayName("Mu")]
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Demand { get; protected set; }
    }

	[DisplayName("Splice Plate - Block Shear Rupture")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class SpliceBlockShearRupture : BaseBlockShearRupture
    {
        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceBlockShearRupture.png";
            }
        }

        /// <summary>
        /// The demand is supplied by the caller and passed through; the three block shear
        /// subclasses differ only in display name and image.
        /// </summary>
        public SpliceBlockShearRupture(UltimateLoad l, Model m, SpecCapacity sc, double demand)
            : base(l, m, sc, demand)
        {

        }
    }

	[DisplayName("Upper Column - Block Shear Rupture")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class UpperColumnBlockShearRupture : BaseBlockShearRupture
    {
        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/UCBlockShearRupture.png";
            }
        }

        public UpperColumnBlockShearRupture(UltimateLoad l, Model m, SpecCapacity sc, double demand)
            : base(l, m, sc, demand)
        {

        }
    }

	[DisplayName("Lower Column - Block Shear Rupture")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class LowerColumnBlockShearRupture : BaseBlockShearRupture
    {
        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/LCBlockShearRupture.png";
            }
        }

        public LowerColumnBlockShearRupture(UltimateLoad l, Model m, SpecCapacity sc, double demand)
            : base(l, m, sc, demand)
        {
            
        }
    }

	/// <summary>
	/// This shared base sets ϕ = 0.75 and uses the demand passed in by the caller; it does not
	/// compute one from the loads.
	/// </summary>
	public abstract class BaseBlockShearRupture : ColSpliceBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected BaseBlockShearRupture(UltimateLoad l, Model m, SpecCapacity sc, double demand)
            : base(l, m, sc)
        {
            SetDemandCapacity(demand);
            SetDemandCapacityStrings();
            SetApplies();
        }


        private void SetDemandCapacity(double demand)
        {
            Demand = demand;

            Phi = 0.75; // because it's in the code
            NominalCapacity = SpecCapacity.Capacity;
            // The code text is a fixed string here, and SpecCapacity.Reference is added only as a
            // text detail line, unlike the other checks, which use it as the code text.
            CodeText = "AISC 360-22 J4.3";
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.AddRange(SpecCapacity.Details);
            mDetails.Add(Detail(SpecCapacity.Reference));
        }

        private void SetApplies()
        {
            // A zero demand from the caller turns the check off.
            Applies = DoubleUtility.NotZero(Demand);
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Strength
        {
            get
            {
                return base.Strength;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Vu")]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Demand { get; protected set; }

    }

	[DisplayName("Splice Plate - Shear Yield")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class SpliceShearYield : ColSpliceBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceShearYield.png";
            }
        }

        public SpliceShearYield(UltimateLoad l, Model m, SpecCapacity sc)
            : base(l, m, sc)
        {
            SetDemandCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity()
        {
            // Whichever force has the larger magnitude controls, and a tie goes to X; for example,
            // Fux = −30 and Fuy = 20 picks X and gives a demand of −15, with the sign kept.
            bool xcntrl = Math.Abs(Fux) >= Math.Abs(Fuy);
            Demand = 0.5 * (xcntrl ? Fux : Fuy);
            // ϕ is 1 here, compared with 0.75 in the shear rupture check, whose demand logic is
            // otherwise the same.
            Phi = 1; // because it's in the code
            NominalCapacity = SpecCapacity.Capacity;
            CodeText = SpecCapacity.Reference;
            // A detail line records which direction controlled, so the report shows where the
            // demand came from.
            mDetails.Add(Detail((xcntrl ? "X" : "Y") + "-Direction force controls"));
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Vn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.AddRange(SpecCapacity.Details);
        }

        private void SetApplies()
        {
            Applies = DoubleUtility.NotZero(Demand);
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕVn")]
        public override double Strength
        {
            get
            {
                return base.Strength;
            }
        }

        /// <summary>
        /// Demand = Vu (half of the controlling X or Y force)
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Vu")]
        public override double Demand { get; protected set; }
    }

	[DisplayName("Splice Plate - Shear Rupture")]
    [Summary("LoadKey", "Demand", "Strength", "UnityValue")]
    public class SpliceShearRupture : ColSpliceBaseLS
    {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected override string Image
        {
            get
            {
                return "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceShearRupture.png";
            }
        }

        public SpliceShearRupture(UltimateLoad l, Model m, SpecCapacity sc)
            : base(l, m, sc)
        {
            SetDemandCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity()
        {
            // The demand and controlling-direction logic is the same as in the shear yield check,
            // with the same tie rule in favour of X; only ϕ and the image differ.
            bool xcntrl = Math.Abs(Fux) >= Math.Abs(Fuy);
            Demand = 0.5 * (xcntrl ? Fux : Fuy);
            Phi = 0.75; // because it's in the code

            NominalCapacity = SpecCapacity.Capacity;
            CodeText = SpecCapacity.Reference;
            mDetails.Add(Detail((xcntrl ? "X" : "Y") + "-Direction force controls"));
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Vn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.AddRange(SpecCapacity.Details);
        }

        private void SetApplies()
        {
            Applies = DoubleUtility.NotZero(Demand);
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕVn")]
        public override double Strength
        {
            get
            {
                return base.Strength;
            }
        }

        /// <summary>
        /// The demand is set only through the protected setter, which SetDemandCapacity uses during
        /// construction.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Vu")]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Demand { get; protected set; }
    }
}

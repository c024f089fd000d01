/*
 * Computes the shear, bearing and tearout capacities of a single bolt from its geometry, material
 * and load settings, and reports which of them controls. The main constructor stores the inputs,
 * takes the absolute demand and gets every capacity from Spec calls. The overload first turns a
 * distance le into a clear distance lc with Spec.Lc. All values are fixed at construction, and the
 * remaining properties only format or label them for the report, showing N/A text when tearout
 * does not apply.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    [DisplayName("Bolt Shear/Bearing/Tearout")]
    [Summary("LoadKey", "ShearCapacity", "BearingCapacity", "TearoutCapacity", "Thick", "LcStr", "Demand", "Strength", "UnityValue")]
    public class BoltShearBearingTearoutLS : BaseLS
    {
        private readonly DesignBolt mBolt;

        /// <summary>
        /// Public field set to the shear equation label by the constructor.
        /// </summary>
        public string ShearEqn;

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltShearBearingTearoutLS.rdlc";

        public BoltShearBearingTearoutLS(string element, DesignBolt bolt, double thickness, int plateCount, double fu, double demand, int _planes, double lc, bool isDeformationConsidered, bool isTearoutApplicable, string loadset, string loadcombo, int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            ShearEqn = "J3-1";
            Element = element;
            mBolt = bolt;
            Thick = thickness;
            PlateCount = plateCount;
            Fu = fu;
            Planes = _planes;
            IsDeformationConsidered = isDeformationConsidered;
            IsTearoutApplicalble = isTearoutApplicable;

            // Only the magnitude is checked, so a negative demand gives the same result as its
            // positive.
            Demand = System.Math.Abs(demand);

            // These assertions run after the fields are set. A null bolt passed through the second
            // constructor already fails at bolt.Size before it reaches them.
            Debugging.AssertObject(bolt, "bolts sent to BoltShearBearingTearoutLS");
            Debugging.AssertCondition(Thick > 0, "Thick must be positive");
            Debugging.AssertCondition(Fu > 0, "Fu must be positive");
            Debugging.AssertCondition(Planes > 0, "Planes must be positive");
            // TF and BF are the factors shown beside the tearout and bearing equations; the
            // capacities below come from Spec calls and do not read them.
            TF = IsDeformationConsidered ? 1.2 : 1.5;

            BF = IsDeformationConsidered ? 2.4 : 3.0;

            Lc = lc;

            BearingCapacity = Spec.BoltHoleBearingCapacity(mBolt, Thick, Fu, IsDeformationConsidered, PlateCount).Capacity;

            ShearCapacity = Spec.SingleBoltShearCapacity(mBolt, Planes).Capacity;

            // Without tearout this capacity becomes double.MaxValue, so it can never be the
            // minimum in ControlsMsg.
            TearoutCapacity = IsTearoutApplicalble ? Spec.BoltHoleTearoutCapacity(Lc, Thick, Fu, IsDeformationConsidered, PlateCount).Capacity : double.MaxValue;

            // The nominal capacity comes from a separate combined Spec call, not from the three
            // values above.
            NominalCapacity = Spec.FastenerShearCapacity(mBolt, Planes, Lc, Thick, Fu, IsDeformationConsidered, IsTearoutApplicalble, PlateCount).Capacity;

            // ϕ is the same for every bolt check built here.
            Phi = 0.75;
        }

        /// <summary>
        /// Takes the distance le to an edge, or the spacing to the next bolt, and turns it into the
        /// clear distance lc.
        /// </summary>
        public BoltShearBearingTearoutLS(string element, DesignBolt bolt, double thickness, int plateCount, double fu, double demand, int _planes, double le, bool isDeformationConsidered, bool isTearoutApplicable, bool isTearoutBetweenBolts, string loadset, string loadcombo, int loadkey)
            : this(element, bolt, thickness, plateCount, fu, demand, _planes, Spec.Lc(le, bolt.Size, isTearoutBetweenBolts), isDeformationConsidered, isTearoutApplicable, loadset, loadcombo, loadkey)
        {
        }

        #region Columns
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public int Planes { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Thick { get; }

        [DisplayName("Plate Count")]
        public int PlateCount { get; }

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fu { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Bolt Dia")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double BoltDia { get { return mBolt.Diameter; } }

        [DisplayName("Ab")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ab { get { return mBolt.Area; } }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fn { get { return Spec.Fnv(mBolt); } }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double ShearCapacity { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("lc")]
        public double Lc { get; }

        public bool IsTearoutApplicalble { get; }

        public string LcStr
        {
            get
            {
                // N/A replaces the number when no tearout check was made, since Lc then has no
                // meaning for tearout.
                if (!IsTearoutApplicalble) return "N/A";
                return Unit.show(ETUnit.LENGTH_SMALL_UNIT, Lc, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }

        public string LcMsg
        {
            get
            {
                if (!IsTearoutApplicalble) return "(Tearout is not applicable)";
                // Returns a single space rather than nothing when tearout applies.
                return " ";
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double TearoutCapacity { get; }

        public string TearoutCapacityStr
        {
            get
            {
                if (!IsTearoutApplicalble) return "N/A";
                return Unit.show(ETUnit.FORCE_UNIT, TearoutCapacity, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double TF { get; }

        public bool IsDeformationConsidered { get; }

        /// <summary>
        /// The equation label follows the deformation flag, matching the choice of TF.
        /// </summary>
        public string TearoutEqn
        {
            get
            {
                if (IsDeformationConsidered) return "J3-6c";
                else return "J3-6d";
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double BearingCapacity { get; }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double BF { get; }

        /// <summary>
        /// The equation label follows the deformation flag, matching the choice of BF.
        /// </summary>
        public string BearingEqn
        {
            get
            {
                if (IsDeformationConsidered) return "J3-6a";
                else return "J3-6b";
            }
        }

        public string DeformationMsg
        {
            // Inserts "not " only when deformation is not considered.
            get { return "Assumptions: Standard holes used and deformation at the bolt hole at service load is " + (IsDeformationConsidered ? "" : "not ") + "a design consideration."; }
        }

        public string ControlsMsg
        {
            get
            {
                // Tearout is reported only when it is strictly below both others, and a tie
                // between bearing and shear reports shear. Example: tearout 30, bearing 40, shear
                // 35 gives "Tearout Controls".
                if (TearoutCapacity < DoubleUtility.Min(BearingCapacity, ShearCapacity)) return "Tearout Controls";
                else if (BearingCapacity < ShearCapacity) return "Bearing Controls";
                else return "Shear Controls";
            }
        }

        /// <summary>
        /// Ru, PhiRn and Rn expose Demand, Strength and NominalCapacity under report names.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ru { get { return Demand; } }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn")]
        public double PhiRn { get { return Strength; } }

        [DisplayName("Rn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Rn { get { return NominalCapacity; } }

        public string Element { get; }
        #endregion

        public override string Title { get { return BuildTitle(Element); } }
        /// <summary>
        /// Static, so a title can be built from an element name without an instance.
        /// </summary>
        public static string BuildTitle(string element) { return "Bolt Capacity - "+ element ;}
    }
}

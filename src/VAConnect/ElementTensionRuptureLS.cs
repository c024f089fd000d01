/*
 * Checks tension rupture of one or more identical plates as a limit state built on BaseLS. The
 * constructor forms the effective area Ae = An·U from the net area and shear lag factor. It sets
 * the nominal capacity to Fu·Ae times the plate count, with a resistance factor of 0.75. A demand
 * that is not positive marks the check as not applying and switches to the does-not-apply report
 * layout. The remaining properties expose these values, tagged with units and formats, for
 * summaries and reports.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    [DisplayName("Plate Tension Rupture")]
    [Summary(new string[] { "LoadKey", "PlateCount", "Ag", "An", "U", "ShearLagCase", "Ae", "Fu", "Ru", "PhiTimesCapacity", "UnityValue" })]
    public class ElementTensionRuptureLS : BaseLS
    {
        readonly string mReportPath;
        protected override string mLocalReportPath => mReportPath;

        // Single-plate form that forwards every argument to the main constructor with a plate
        // count of 1.
        public ElementTensionRuptureLS(string element, Double demand, Double fu, Double ag, Double an,
            Double u, String shearLagCase, string loadset, string loadcombo, int loadkey,
            string report = null, string msg = " ")
            : this(element, demand, fu, 1, ag, an, u, shearLagCase, loadset, loadcombo, loadkey, report, msg)
        {

        }

        public ElementTensionRuptureLS(string element, Double demand, Double fu, int plateCount, Double ag, Double an,
            Double u, String shearLagCase, string loadset, string loadcombo, int loadkey,
            string report = null, string msg = " ") : base(loadset, loadcombo, loadkey)
        {
            Element = element;
            Fu = fu;
            PlateCount = plateCount;
            Ag = ag;
            An = an;
            U = u;
            ShearLagCase = shearLagCase;
            // Ae reads the An and U properties, so it must come after they are assigned. For
            // example, An = 2.0 and U = 0.8 give Ae = 1.6.
            Ae = An * U;
            Msg = msg;

            // Assemble Stuff
            Phi = 0.75;
            NominalCapacity = Fu * Ae * PlateCount;

            Demand = demand;
            // Only a strictly positive demand makes the check apply. Zero gives Applies false, and
            // so does a negative value.
            Applies = Demand > 0;

            CodeText = "Element Tension Rupture";
            Debugging.AssertCondition(Demand >= 0, "Force sent to ElementTensionRuptureLS should be positive (tension)");
            Debugging.AssertCondition(Fu >= 0, "Fu should be positive");
            Debugging.AssertCondition(An >= 0, "An should be positive");
            Debugging.AssertCondition(U >= 0, "U should be positive");
            Debugging.AssertCondition(U <= 1, "U should be less than or equal to 1.0");
            Debugging.AssertCondition(PlateCount > 0, "The plate count must be greater than 0");

            // A caller-supplied report path is used only when the check applies. Otherwise it is
            // ignored and the does-not-apply report is used.
            mReportPath = Applies ? (report ?? "IXRARIX.VAConnect.Design.Steel.LimitStates.ElementTensionRuptureLS.rdlc")
                                  : "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
        }

        #region Xml Props

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fu { get; }

        [DisplayName("PlateCount Lag")]
        public int PlateCount { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Ag { get; }

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double An { get; }

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ae { get; }

        [DisplayName("Shear Lag")]
        public string ShearLagCase { get; }

        public double U { get; }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ru => Demand;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Rn")]
        public double Capacity => NominalCapacity;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double DemandValue => Demand;

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double PhiTimesCapacity => Strength;

        public string Msg { get; }

        public string Element { get; }

        #endregion

        #region Title
        // Titles read as "Tension Rupture - " followed by the element name.
        public override string Title => BuildTitle(Element);

        public static string BuildTitle() => "Tension Rupture";
        public static string BuildTitle(string element) => BuildTitle() + " - " + element;
        #endregion
    }
}

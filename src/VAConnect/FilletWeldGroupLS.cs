/*
 * Checks the shear strength of a concentric fillet weld group made of a longitudinal run and a
 * transverse run. For each direction the constructor builds a weld with the given size and Fexx
 * and takes that run's nominal capacity from a ConcentricFilletWeldLineLS. It then combines the
 * two capacities into the group capacity, with a resistance factor of 0.75. It also records a
 * per-length weld capacity for display, and properties expose the inputs and intermediate
 * capacities for summaries and reports.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using System;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
    [DisplayName("Fillet Weld Group Shear")]
    [Summary(new string[] { "LoadKey", "WeldSize", "Fexx", "LongLength", "TransLength", "Ru", "PhiTimesCapacity", "UnityValue" })]
    public class FilletWeldGroupLS : BaseLS
    {
        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.FilletWeldGroupLS.rdlc";
        public FilletWeldGroupLS(string element, FilletWeld _weld, Double longWeldLength, Double transWeldLength, Double _demand,
            string loadset, string loadcombo, int loadkey) : base(loadset, loadcombo, loadkey)
        {
            Element = element;
            mWeld = _weld;
            Demand = _demand;
            LongLength = longWeldLength;
            TransLength = transWeldLength;

            Debugging.AssertCondition(longWeldLength >= 0, "Weld group must have a positive longitudinal length");
            Debugging.AssertCondition(transWeldLength >= 0, "Weld group must have a positive transverse length");
            Debugging.AssertCondition(mWeld.Size > 0, "Weld throat must be positive");
            Debugging.AssertCondition(mWeld.Fexx > 0, "Weld Fexx must be positive");

            // Fexx and WeldSize are read through mWeld, so mWeld must already be set. For example,
            // Fexx = 70 and size 0.25 give 0.60 × 70 × 0.7071 × 0.25 ≈ 7.42.
            WeldUnitCapacity = 0.60 * Fexx * Math.Sqrt(2.0) / 2.0 * WeldSize; // kip / in 

            // Both welds copy size and Fexx from the given weld and differ only in the last
            // constructor flag: true for the longitudinal run, false for the transverse one.
            var longWeld = new FilletWeld(false, mWeld.Size, mWeld.Fexx, true);
            var transWeld = new FilletWeld(false, mWeld.Size, mWeld.Fexx, false);
            // A zero length skips building the line check and leaves that run's capacity at 0.
            // Only Capacity is read from each line check; its Demand is not used here.
            Rnwl = LongLength > 0 ? new ConcentricFilletWeldLineLS(element, longWeld, LongLength, 0, Demand, loadset, loadcombo, loadkey).Capacity
                                  : 0;
            Rnwt = TransLength > 0 ? new ConcentricFilletWeldLineLS(element, transWeld, TransLength, 0, Demand, loadset, loadcombo, loadkey).Capacity
                                   : 0;

            // Takes the larger of the plain sum and the 0.85/1.5 weighted sum. For example, Rnwl =
            // 100 with Rnwt = 50 gives max(150, 160) = 160. Rnwl = 100 alone gives max(100, 85) =
            // 100, and Rnwt = 50 alone gives max(50, 75) = 75.
            NominalCapacity = Math.Max(Rnwl + Rnwt, 0.85 * Rnwl + 1.5 * Rnwt);
            Phi = 0.75;
            CodeText = "Concentric Weld Group Shear Rupture";
        }

        #region XML properties
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ru => Demand;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Long. Length")]
        public double LongLength { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Trans. Length")]
        public double TransLength { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double WeldSize => mWeld.Size;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fexx => mWeld.Fexx;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Rnwl { get; private set; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Rnwt { get; private set; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Rn")]
        public double Capacity => NominalCapacity;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double DemandValue => Demand;

        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double PhiTimesCapacity => Strength;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LINEAR_FORCE_UNIT)]
        public double WeldUnitCapacity { get; }

        #endregion

        public string Element { get; }

        public override string Title => BuildTitle(Element);
        // The title is "Fillet Weld - " followed by the element name.
        public static string BuildTitle(string element) => "Fillet Weld - " + element;

        readonly FilletWeld mWeld;
    }
}

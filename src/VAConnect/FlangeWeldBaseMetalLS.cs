/*
 * Checks the base metal at a welded flange plate, covering the flange plate in tension and the
 * support in shear along the weld line. The sign of the demand picks the case: a positive value is
 * tension and anything else is compression, while Demand stores the magnitude. The constructor
 * computes factored plate tension yield and rupture and factored two-sided support shear yield and
 * rupture. It then takes the smallest, keeping its resistance factor as Phi and backing out the
 * nominal capacity. The report layout and the plate display values also follow the tension flag.
 */
using System;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    [Summary(new string[] { "LoadKey", "DisplayPhiPlateTYield", "DisplayPhiPlateTRupture", "PhiSupportVYield", "PhiSupportVRupture", "Ru", "PhiTimesCapacity", "UnityValue" })]
    [DisplayName("Base Metal Check")]
    public class FlangeWeldBaseMetalLS : BaseLS
    {
        // Tension and compression use different report layouts, chosen from IsLoadTension as set
        // in the constructor.
        protected override string mLocalReportPath
        {
            get
            {
                return this.IsLoadTension ? "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.FlangeWeldBaseMetalLST.rdlc" :
                                       "IXRARIX.VAConnect.Design.Steel.LimitStates.WeldedFlangePlate.FlangeWeldBaseMetalLSC.rdlc";
            }
        }

        public FlangeWeldBaseMetalLS(string element, double demand, Plate support, Plate flangePlate, double weldLength, string loadset, string loadcombo, int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            // Must be set before the capacities below, which branch on it. A demand of exactly
            // zero counts as compression.
            this.IsLoadTension = demand > 0;
            this.Element = element;
            this.Demand = Math.Abs(demand);
            this.FuSupport = support.Fu;
            this.FySupport = support.Fy;
            this.ThicknessSupport = support.Thickness;
            this.FuPlate = flangePlate.Fu;
            this.FyPlate = flangePlate.Fy;
            this.ThicknessPlate = flangePlate.Thickness;
            this.WeldLength = weldLength;

            Debugging.AssertCondition(this.ThicknessSupport > 0, "Support flange thickness must be positive");
            Debugging.AssertCondition(this.FuSupport >= 0, "Support flange Fu must be positive");

            Debugging.AssertCondition(this.ThicknessPlate > 0, "Flange plate thickness must be positive");
            Debugging.AssertCondition(this.FuPlate >= 0, "Flange plate Fu must be positive");

            Debugging.AssertObject(support, "Support flange sent to FlangeWeldBaseMetalLS constructor");
            Debugging.AssertObject(flangePlate, "plate sent to FlangeWeldBaseMetalLS constructor");

            Debugging.AssertCondition(weldLength >= 0, "Weld must have a positive length");
            Debugging.AssertCondition(weldLength <= support.Width, "Weld length cannot exceed support flange width");
            Debugging.AssertCondition(weldLength <= flangePlate.Width, "Weld length cannot exceed flange plate width");

            // Factor applied to the plate rupture term, fixed at 1.0 so it leaves the value
            // unchanged.
            var Ubs = 1.0;

            // In compression the plate tension checks get 1e10, so they never win the minimum
            // below. Example in tension: plate Fy = 36, Fu = 58, t = 0.5 and length 6 give 0.9 ×
            // 36 × 0.5 × 6 = 97.2 for yield and 0.75 × 58 × 0.5 × 6 = 130.5 for rupture.
            this.PhiPlateTYield = this.IsLoadTension ? 0.9 * this.FyPlate * this.ThicknessPlate * weldLength : 1e10;
            this.PhiPlateTRupture = this.IsLoadTension ? 0.75 * this.FuPlate * this.ThicknessPlate * weldLength * Ubs : 1e10;

            // Support shear acts over both sides of the weld line, with no reduction factor on
            // yield. For example, Fy = 50, Fu = 65, t = 0.6 and length 6 give 216 for yield and
            // 210.6 for rupture.
            this.PhiSupportVYield = 0.6 * this.FySupport * this.WeldLength * this.ThicknessSupport * 2.0;  // * 2.0 for two sides;
            this.PhiSupportVRupture = 0.75 * 0.6 * this.FuSupport * this.WeldLength * this.ThicknessSupport * 2.0;  // * 2.0 for two sides;

            // These group minima are for reporting only; the governing Phi and capacity come from
            // the four-way minimum that follows.
            this.PhiPlateCapacity = Math.Min(this.PhiPlateTYield, this.PhiPlateTRupture);
            this.PhiSupportCapacity = Math.Min(this.PhiSupportVYield, this.PhiSupportVRupture);
            (double phi, double phiRn) = IXRARIX.Core.Utility.MoreLinq.MinBy(
                IXRARIX.Core.Utility.MoreLinq.Enumerate(
                    (0.9, this.PhiPlateTYield),
                    (0.75, this.PhiPlateTRupture),
                    (1.0, this.PhiSupportVYield),
                    (0.75, this.PhiSupportVRupture)
                    ),
                v => v.Item2);

            // MinBy returns the entry with the smallest factored strength together with its
            // factor. Each factor in the list must match the one built into its term, or the
            // backed-out Rn is wrong. In the tension example 97.2 governs, so Phi = 0.9 and Rn =
            // 108. In compression, 210.6 governs, so Phi = 0.75 and Rn = 280.8.
            this.Phi = phi;
            this.NominalCapacity = phiRn / phi;
        }

        #region Xml properties

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_ty")]
        public double PhiPlateTYield { get; }

        // Shows N/A in compression, where the stored plate value is 1e10.
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_ty")]
        public string DisplayPhiPlateTYield => this.IsLoadTension ? Unit.show(ETUnit.FORCE_UNIT, this.PhiPlateTYield, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) : "N/A";

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_tr")]
        public double PhiPlateTRupture { get; }

        // Tension-only display for the plate rupture check, following the same rule as the yield
        // display.
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_tr")]
        public string DisplayPhiPlateTRupture => this.IsLoadTension ? Unit.show(ETUnit.FORCE_UNIT, this.PhiPlateTRupture, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) : "N/A";

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_vy")]
        public double PhiSupportVYield { get; }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn_vr")]
        public double PhiSupportVRupture { get; }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double PhiPlateCapacity { get; }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double PhiSupportCapacity { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double WeldLength { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FuSupport { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FySupport { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double ThicknessSupport { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FuPlate { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FyPlate { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double ThicknessPlate { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ru => this.Demand;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double DemandValue => this.Demand;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        public double PhiTimesCapacity => this.Strength;

        // True only for a strictly positive input demand; Demand itself holds the magnitude.
        public bool IsLoadTension { get; }

        public string Element { get; }

        #endregion

        public override string Title => BuildTitle(this.Element);

        public static string BuildTitle() => "Base Metal";
        // Titles read as "Base Metal - " followed by the element name.
        public static string BuildTitle(string element) => BuildTitle() + " - " + element;
    }
}

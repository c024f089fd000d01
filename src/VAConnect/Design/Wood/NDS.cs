/*
 * Computes wood-connection design values keyed to NDS clause references: dowel reduction terms,
 * withdrawal and head pull-through capacities, the adjustment factors CM, Ct, Cg, CΔ, Ceg, Cdi and
 * Ctn, and net-section and tearout tension checks. Geometry starts as a GeometryInput (boundary,
 * grain orientation, bolt group), which MakeGeometryResult classifies as loaded parallel or
 * perpendicular before measuring end, edge and spacing distances; the CΔ checks, Cg and the
 * tearout capacities read those results. Each factor method first hands Ignore/Override settings
 * to IgnoreOrOverride, otherwise returning a CFactorCalc with value, reference and display
 * details. Capacity methods return a zero SpecCapacity with explanatory text when an input is
 * outside a tabulated range, and null when a check does not apply. Rows versus columns of the bolt
 * group are interpreted by whether the load lies along global X.
 */
namespace IXRARIX.VAConnect.Design.Wood {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IXRARIX.VAConnect.Wood.BoltedShear;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Materials;
    using IXRARIX.Data.Shapes.Parametric;
    using IXRARIX.Design.Members.Wood;
    using IXRARIX.Design.Members.Wood.NDS2018Spec;
    using IXRARIX.Design.Results;

    public static class NDS {

        public const double MAXENDDISTANCE = 100.0;
        /// <summary>
        /// Prefix of every geometry factor name; CdeltaName joins it to a description with an
        /// underscore, giving names such as "CΔ_Main: End distance".
        /// </summary>
        private static string CDELTA = "CΔ";
        /// <summary>
        /// Reference stamped on every factor built by Cdelta and on a CΔ that is ignored or
        /// overridden; individual checks later replace it through WithReference.
        /// </summary>
        private static string CDELTAREF = "NDS 12.5.1";
        /// <summary>
        /// Reference given to the zero-valued capacities produced when a withdrawal input falls
        /// outside its table range.
        /// </summary>
        public static string WithdrawalRef = "NDS 12.2";
        /// <summary>
        /// Reference given to the zero-valued capacities produced when a pull-through input falls
        /// outside its table range.
        /// </summary>
        public static string PullThroughRef = "NDS 12.2.5";
        public const string NetSectionTensionRef = "NDS Appendix E.2";
        public const string RowTearoutRef = "NDS Appendix E.3";
        public const string GroupTearoutRef = "NDS Appendix E.4";

        /// <summary>
        /// Chooses the dowel reduction term. Below a design diameter of 0.25 the yield mode is
        /// ignored and Kd decides; at or above it the mode picks a base value multiplied by Ktheta.
        /// Example: ModeII with the steeper member at 30° to the load gives Ktheta = 1 +
        /// 0.25·(π/6)/(π/2) ≈ 1.083, so Rd ≈ 3.6 × 1.083 ≈ 3.9.
        /// </summary>
        public static double Rd(WBSDesign.LS limit, IVector3D mainOrientation, IVector3D sideOrientation, IDowelFastener dowel, IVector3D loadResultant) {
            // Precondition: design diameter at most 1.0, checked only through the Debugging
            // helper.
            Debugging.CheckCondition(dowel.DesignDiameter <= 1.0);
            if (dowel.DesignDiameter < 0.25) {
                // A fastener with a nominal diameter of at least 0.25 but a Dr under 0.25 still
                // receives the angle term; every other small-diameter fastener gets Kd alone.
                bool nailBoltException = dowel.Diameter >= 0.25 && dowel.Dr < 0.25;
                if (!nailBoltException) {
                    return Kd(dowel.DesignDiameter);
                }
                return Kd(dowel.DesignDiameter) * Ktheta(mainOrientation, sideOrientation, loadResultant);
            }
            return (limit switch {
                WBSDesign.LS.ModeIm => 4.0,
                WBSDesign.LS.ModeIs => 4.0,
                WBSDesign.LS.ModeII => 3.6,
                WBSDesign.LS.ModeIIIm => 3.2,
                WBSDesign.LS.ModeIIIs => 3.2,
                WBSDesign.LS.ModeIV => 3.2,
                _ => throw new IXRARIXException("WBSDesign.LS value (" + limit.ToString() + ") not recognized in Rd calculation."),
            }) * Ktheta(mainOrientation, sideOrientation, loadResultant);
        }

        /// <summary>
        /// Ratio of main to side bearing strength. No guard exists, so a zero fes yields an
        /// infinite or NaN result under double division.
        /// </summary>
        public static double Re(double fem, double fes) {
            return fem / fes;
        }

        /// <summary>
        /// Ratio of main to side member length, with the same unguarded division as Re.
        /// </summary>
        public static double Rt(double lm, double ls) {
            return lm / ls;
        }

        /// <summary>
        /// Takes the larger of the two member-to-load angles (each folded into 0..π/2 by
        /// AngleBetweenMemberAndLoad) and maps it linearly from 1.0 at 0 to 1.25 at π/2; at π/4
        /// this gives 1.125.
        /// </summary>
        private static double Ktheta(IVector3D mainMemberOrientation, IVector3D sideMemberOrientation, IVector3D loadResultant) {
            return new[] { mainMemberOrientation, sideMemberOrientation }
                .Max(member => AngleBetweenMemberAndLoad(member, loadResultant))
                .Map(theta => 1 + 0.25 * theta / (0.5 * Math.PI));
        }

        /// <summary>
        /// Small-diameter reduction term: constant 2.2 up to 0.17, then 10·d + 0.5 (d = 0.2 gives
        /// 2.5, approaching 3.0 at 0.25). Rd calls it only below 0.25, so the 0.0 branch is not
        /// reached from there.
        /// </summary>
        private static double Kd(double d) {
            if (d <= 0.17) {
                return 2.2;
            }
            if (d < 0.25) {
                return 10 * d + 0.5;
            }
            return 0.0;
        }

        /// <summary>
        /// Runs a null-coalescing chain: each range check returns a zero-capacity result with an
        /// explanation when its input is out of range, or null to pass control on; only when both
        /// pass is the unit capacity W (per unit penetration) multiplied by pt. Example: a wood
        /// screw with G = 0.5, D = 0.2 and pt = 1.5 gives W = 2.85 × 0.25 × 0.2 = 0.1425 and a
        /// capacity of 0.21375. The text detail about the 25% increase appears only for deformed
        /// nails with uncoated explicitly true.
        /// </summary>
        public static SpecCapacity FastenerWithdrawal(double mainSG, WithdrawalType fastener, double dia, double pt, bool? uncoated) {
            return WithdrawalSGRange(mainSG, fastener)
                ?? WithdrawalDiaRange(dia, fastener)
                ?? WithdrawalUnitCapacity(mainSG, fastener, dia, uncoated).Map(w => new SpecCapacity(w.Item1 * pt, ETUnit.FORCE_UNIT, w.Item2)
                        .WithDetail("W", ETUnit.LINEAR_FORCE_UNIT, w.Item1)
                        .WithDetail("G", ETUnit.UNITLESS_UNIT, mainSG)
                        .WithDetail("D", ETUnit.LENGTH_SMALL_UNIT, dia)
                        .WithDetail("pt", ETUnit.LENGTH_SMALL_UNIT, pt)
                        .MapIf(WoodEnums.IsDeformedNail(fastener) && (uncoated ?? false), sc => sc.WithDetail(new TextDetail("25% increase applied per NDS 12.2.3.2(b)"))));
        }

        /// <summary>
        /// If WH can be found, this function will not return null.
        /// </summary>
        /// <param name="tns">Net side member thickness</param>
        /// <param name="dh">Fastener Head Diameter</param>
        /// <seealso cref="NDS.PullThroughRef"/>
        public static SpecCapacity FastenerHeadPullThrough(double? sideSG, double tns, WithdrawalType fastenerType, double dh) {
            // Null means the check does not apply: either the head is not round or no side
            // specific gravity is available; callers must not read it as a zero capacity.
            if (!(WoodEnums.HasRoundHead(fastenerType) && sideSG.HasValue)) {
                return null;
            }
            // The SG and diameter terms are multiplied by the smaller of tns and 2.5·dh, and the
            // reference records which side of that limit applied. Example: dh = 0.3 and tns = 1.0
            // give 2.5·dh = 0.75, so 0.75 is used and the reference is 12.2-6b.
            return PullThroughHeadDiameterRange(dh)
                ?? PullThroughSideThicknessRange(tns)
                ?? (2.167698930976957 * dh * Math.Pow(sideSG.Value, 2) * Math.Min(tns, 2.5 * dh))
                    .Map(WH => new SpecCapacity(WH, ETUnit.FORCE_UNIT, tns <= 2.5 * dh ? "NDS 12.2-6a" : "NDS 12.2-6b")
                        .WithDetail("WH", ETUnit.FORCE_UNIT, WH)
                        .WithDetail("DH", ETUnit.LENGTH_SMALL_UNIT, dh)
                        .WithDetail("G", ETUnit.UNITLESS_UNIT, (double) sideSG)
                        .WithDetail("tns", ETUnit.LENGTH_SMALL_UNIT, tns));
        }

        /// <summary>
        /// Picks the withdrawal formula and its reference by fastener type; both deformed-nail
        /// types share one formula, raised by 1.25 only when uncoated is true (null counts as
        /// false). Example: a lag screw with G = 0.5 and D = 0.5 gives 1.8 × 0.3536 × 0.5946 ≈
        /// 0.378.
        /// </summary>
        private static (double val, string reference) WithdrawalUnitCapacity(double mainSG, WithdrawalType fastener, double dia, bool? uncoated) {
            return fastener switch {
                WithdrawalType.LagScrew => (1.8 * Math.Pow(mainSG, 1.5) * Math.Pow(dia, 0.75), "NDS 12.2-1"),
                WithdrawalType.WoodScrew => (2.85 * Math.Pow(mainSG, 2) * dia, "NDS 12.2-2"),
                WithdrawalType.NailSmoothCarbon => (1.38 * Math.Pow(mainSG, 2.5) * dia, "NDS 12.2-3"),
                WithdrawalType.NailSmoothStainless => (0.465 * Math.Pow(mainSG, 1.5) * dia, "NDS 12.2-4"),
                WithdrawalType.NailRSRS or WithdrawalType.NailPF => (1.8 * Math.Pow(mainSG, 2.0) * dia * ((uncoated ?? false) ? 1.25 : 1.0), "NDS 12.2-5"),
                _ => throw new IXRARIXException("added a new WithdrawalType")
            };
        }

        /// <summary>
        /// Accepts specific gravity in the closed range 0.31 to 0.73. Outside it, returns zero
        /// capacity naming the fastener's table; inside, returns null so FastenerWithdrawal
        /// continues to the diameter check.
        /// </summary>
        private static SpecCapacity WithdrawalSGRange(double mainSg, WithdrawalType fastener) {
            if (!WithinRangeInclusive(mainSg, 0.31, 0.73)) {
                return new SpecCapacity(0.0, ETUnit.FORCE_UNIT, NDS.WithdrawalRef)
                    .WithDetail(new TextDetail("Main member specific gravity is outside the range of " + WithdrawalTable(fastener)))
                    .WithDetail("G", ETUnit.UNITLESS_UNIT, mainSg);
            }
            return null;
        }

        /// <summary>
        /// Each guarded case catches an out-of-range diameter and breaks to the zero-capacity
        /// return below the switch; an in-range diameter skips those guards and reaches the
        /// unguarded labels, which return null. Example: a wood screw of 0.40 exceeds 0.372 and
        /// gets zero capacity, while a deformed nail of 0.120 returns null.
        /// </summary>
        private static SpecCapacity WithdrawalDiaRange(double dia, WithdrawalType fastener) {
            switch (fastener) {
                case WithdrawalType.LagScrew when !WithinRangeInclusive(dia, 0.25, 1.25):
                    break;
                case WithdrawalType.WoodScrew when !WithinRangeInclusive(dia, 0.138, 0.372):
                    break;
                // The guard applies to both smooth-nail types, which share one diameter range.
                case WithdrawalType.NailSmoothCarbon or WithdrawalType.NailSmoothStainless when !WithinRangeInclusive(dia, 0.092, 0.375):
                    break;
                case WithdrawalType.NailRSRS when !WithinRangeInclusive(dia, 0.113, 0.131):
                    break;
                case WithdrawalType.NailPF when !WithinRangeInclusive(dia, 0.135, 0.207):
                    break;
                case WithdrawalType.LagScrew:
                case WithdrawalType.WoodScrew:
                case WithdrawalType.NailSmoothCarbon:
                case WithdrawalType.NailSmoothStainless:
                case WithdrawalType.NailRSRS:
                case WithdrawalType.NailPF:
                    return null;
                default:
                    throw new IXRARIXException("added a new WithdrawalType");
            }
            return new SpecCapacity(0.0, ETUnit.FORCE_UNIT, NDS.WithdrawalRef)
                    .WithDetail(new TextDetail("Fastener diameter is outside the range of " + WithdrawalTable(fastener)))
                    .WithDetail("D", ETUnit.LENGTH_SMALL_UNIT, dia);
        }

        /// <summary>
        /// Table label used only in the out-of-range explanation text; an unlisted type throws, as
        /// in the other type switches.
        /// </summary>
        private static string WithdrawalTable(WithdrawalType fastener) {
            return fastener switch {
                WithdrawalType.LagScrew => "NDS 12.2A",
                WithdrawalType.WoodScrew => "NDS 12.2B",
                WithdrawalType.NailSmoothCarbon => "NDS 12.2C",
                WithdrawalType.NailSmoothStainless => "NDS 12.2D",
                WithdrawalType.NailRSRS or WithdrawalType.NailPF => "NDS 12.2E",
                _ => throw new IXRARIXException("added a new WithdrawalType")
            };
        }

        private static SpecCapacity PullThroughHeadDiameterRange(double dh) {
            // Head diameter must lie within 0.234 to 0.5 inclusive, otherwise the pull-through
            // capacity is zero with an explanation.
            if (!WithinRangeInclusive(dh, 0.234, 0.5)) {
                return new SpecCapacity(0.0, ETUnit.FORCE_UNIT, PullThroughRef)
                    .WithDetail(new TextDetail("Fastener head diameter is outside the range of NDS Table 12.2F"))
                    .WithDetail("DH", ETUnit.LENGTH_SMALL_UNIT, dh);
            }
            return null;
        }

        private static SpecCapacity PullThroughSideThicknessRange(double tns) {
            // Net side thickness must lie within 0.3125 to 1.5 inclusive; this is tested after the
            // head diameter, so only the first failing input is reported.
            if (!WithinRangeInclusive(tns, 0.3125, 1.5)) {
                return new SpecCapacity(0.0, ETUnit.FORCE_UNIT, PullThroughRef)
                    .WithDetail(new TextDetail("Net side member thickness is outside the range of NDS Table 12.2F"))
                    .WithDetail("tns", ETUnit.LENGTH_SMALL_UNIT, tns);
            }
            return null;
        }

        /// <summary>
        /// Both ends are inclusive. A NaN value fails both comparisons and is therefore reported as
        /// out of range.
        /// </summary>
        private static bool WithinRangeInclusive(double v, double min, double max) {
            return min <= v && v <= max;
        }

        /// <summary>
        /// Lateral wet service factor. Order matters: wet service gives 0.7 whatever the
        /// fabrication state, dry/dry gives 1.0, and only wet fabrication with dry service reaches
        /// the bolt-group rules below.
        /// </summary>
        public static CFactorCalc WetServiceFactor_Lateral(CParameters parameters, GeometryInput mainInput, GeometryInput sideInput, IVector3D resultantLoad) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.CM)) {
                return IgnoreOrOverride(parameters, "CM", ConnectionCFactor.CM, "NDS 11.3.3");
            }
            var fab = parameters.FabricationMoisture;
            var srv = parameters.ServiceMoisture;
            if (srv == WoodMoisture.Wet) {
                return CM(0.7, parameters);
            }
            if (fab == WoodMoisture.Dry && srv == WoodMoisture.Dry) {
                return CM(1.0, parameters);
            }
            if (fab == WoodMoisture.Wet && srv == WoodMoisture.Dry) {
                // Only the main member's bolt group is consulted for the bolt count, row count and
                // diameter.
                var bg = mainInput.BoltGroup;
                if (bg.BoltCount == 1) {
                    return CM(1.0, parameters).WithDetail("Single fastener");
                }

                // Both members must lie within 5° (π/36) of the load line, in either sense, and
                // the group must form a single row along the load for the factor to remain 1.0.
                if (ConsideredAligned(mainInput.Orientation, resultantLoad, allowOpposite: true, Math.PI / 36.0) &&
                    ConsideredAligned(sideInput.Orientation, resultantLoad, allowOpposite: true, Math.PI / 36.0) &&
                    NumberOfBoltRows(bg, resultantLoad) == 1) {
                    return CM(1.0, parameters).WithDetail("Single row, parallel to grain");
                }

                double d = bg.Typical.DesignDiameter;
                // With multiple rows or misaligned members, small fasteners (design diameter under
                // 0.25) receive 0.7 and larger ones 0.4.
                if (d < 0.25) {
                    return CM(0.7, parameters).WithDetail("D", ETUnit.LENGTH_SMALL_UNIT, d);
                }

                return CM(0.4, parameters);
            }

            Debugging.CheckCondition(true);//this shouldn't happen given the WoodMoisture parameter rules
            // Fallback for any moisture combination not matched above; it yields a zero factor.
            return CM(0.0, parameters);
        }

        /// <summary>
        /// Withdrawal wet service factor. The toe-nail state is checked first because a calculated
        /// Ctn other than 1.0, or any overridden Ctn, forces CM to 1.0; an ignored Ctn falls
        /// through to the type-based rules.
        /// </summary>
        public static CFactorCalc WetServiceFactor_Withdrawal(CParameters parameters, WithdrawalType type) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.CM)) {
                return IgnoreOrOverride(parameters, "CM", ConnectionCFactor.CM, "NDS 11.3.3");
            }
            switch (parameters.Factors.Info(ConnectionCFactor.Ctn).UseOption) {
                // Computes Ctn here to decide, which for a nail returns 0.67 and so forces CM =
                // 1.0; a non-nail returns 1.0 and continues.
                case CFactorOption.Calculate when !DoubleUtility.Equals((double)ToeNailFactor(parameters, type), 1.0):
                    return CM(1.0, parameters).WithDetail("Wet service factor does not apply when using the Toe-Nail factor. (NDS 12.5.4.1)");
                case CFactorOption.Override:
                    return CM(1.0, parameters).WithDetail("Wet service factor does not apply when using the Toe-Nail factor. (NDS 12.5.4.1)");
            }
            switch (type) {
                case WithdrawalType.LagScrew:
                case WithdrawalType.WoodScrew:
                    // Screws depend only on service moisture: any non-dry service gives 0.7.
                    if (parameters.ServiceMoisture != WoodMoisture.Dry) {
                        return CM(0.7, parameters);
                    }
                    return CM(1.0, parameters);
                case WithdrawalType.NailSmoothCarbon:
                case WithdrawalType.NailSmoothStainless:
                case WithdrawalType.NailRSRS:
                case WithdrawalType.NailPF:
                    // Nails keep 1.0 when fabrication and service moisture match; a mismatch gives
                    // 0.25 for smooth nails, while deformed nails stay at 1.0 under the table
                    // footnote.
                    if ((parameters.FabricationMoisture == WoodMoisture.Dry && parameters.ServiceMoisture == WoodMoisture.Dry)
                        || (parameters.FabricationMoisture == WoodMoisture.Wet && parameters.ServiceMoisture == WoodMoisture.Wet)) {
                        return CM(1.0, parameters);
                    }
                    if ((parameters.FabricationMoisture == WoodMoisture.Wet && parameters.ServiceMoisture == WoodMoisture.Dry)
                        || (parameters.FabricationMoisture == WoodMoisture.Dry && parameters.ServiceMoisture == WoodMoisture.Wet)) {
                        if (WoodEnums.IsDeformedNail(type)) {
                            return CM(1.0, parameters).WithDetail("NDS Table 11.3.3, footnote 3");
                        }
                        return CM(0.25, parameters);
                    }
                    // Reached only when the moisture values form none of the four Dry/Wet pairs;
                    // returns zero.
                    Debugging.CheckCondition(false);//this shouldn't happen given the WoodMoisture parameter rules
                    return CM(0.0, parameters);
                default: throw new IXRARIXException("added a new WithdrawalType");
            }
        }

        /// <summary>
        /// Pull-through wet service factor: heads that are not round get 1.0 with a note, and round
        /// heads get 0.7 for any non-dry service.
        /// </summary>
        public static CFactorCalc WetServiceFactor_PullThrough(CParameters parameters, WithdrawalType type) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.CM)) {
                return IgnoreOrOverride(parameters, "CM", ConnectionCFactor.CM, "NDS 11.3.3");
            }
            if (!WoodEnums.HasRoundHead(type)) {
                return CM(1.0, parameters).WithDetail("Fastener does not have a round head.");
            }
            if (parameters.ServiceMoisture != WoodMoisture.Dry) {
                return CM(0.7, parameters);
            }
            return CM(1.0, parameters);
        }

        /// <summary>
        /// Every computed CM carries both moisture states as text details, so the inputs behind the
        /// value appear in the output.
        /// </summary>
        private static CFactorCalc CM(double c, CParameters parameters) {
            return new CFactorCalc("CM", c, "NDS 11.3.3")
                .WithDetail($"Fabrication Moisture: {parameters.FabricationMoisture}")
                .WithDetail($"Service Moisture: {parameters.ServiceMoisture}");
        }

        /// <summary>
        /// Temperature factor: Cool is 1.0; Warm gives 0.8 dry or 0.7 otherwise; Hot gives 0.7 dry
        /// or 0.5 otherwise. An unlisted temperature throws.
        /// </summary>
        public static CFactorCalc TemperatureFactor(CParameters parameters) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.Ct)) {
                return IgnoreOrOverride(parameters, "Ct", ConnectionCFactor.Ct, "NDS 11.3.4");
            }
            switch (parameters.Temperature) {
                case WoodTemp.Cool:
                    return Ct(1.0);
                case WoodTemp.Warm:
                    if (parameters.ServiceMoisture != WoodMoisture.Dry) {
                        return Ct(0.7);
                    }
                    return Ct(0.8);
                case WoodTemp.Hot:
                    if (parameters.ServiceMoisture != WoodMoisture.Dry) {
                        return Ct(0.5);
                    }
                    return Ct(0.7);
                default:
                    throw new IXRARIXException("added a new WoodTemp value.");
            }

            // Local helper capturing parameters so that every Ct lists the temperature range and
            // service moisture.
            CFactorCalc Ct(double c) {
                return new CFactorCalc("Ct", c, "NDS 11.3.4")
                    .WithDetail($"Temperature Range: {parameters.Temperature}")
                        .WithDetail($"Service Moisture: {parameters.ServiceMoisture}");
            }
        }

        /// <summary>
        /// Group action factor from the main member's bolt group. A single bolt or a design
        /// diameter under 0.25 gives 1.0, as does the absence of a spacing along the load (one bolt
        /// per row). Otherwise it combines axial stiffness ratios with a slip modulus gamma.
        /// Example with n = 2, REA = 1 and m = 0.9: A = 0.9 × (1 − 0.6561) = 0.3095, B = 2 × (1.81
        /// × 1.9 − 1 + 0.6561) = 6.190, Ug = 2/0.1 = 20, so Cg = 0.3095/6.190 × 20 = 1.0.
        /// </summary>
        public static CFactorCalc GroupActionFactor(GeometryInput main, GeometryInput side, CParameters parameters, IVector3D loadResultant) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.Cg)) {
                return IgnoreOrOverride(parameters, "Cg", ConnectionCFactor.Cg, "NDS 11.3.6");
            }
            var bg = main.BoltGroup;
            double D = bg.Typical.DesignDiameter;
            if (bg.BoltCount == 1 || D < 0.25) {
                return Cg(1.0).WithDetail("N bolts", ETUnit.UNITLESS_UNIT, bg.BoltCount).WithDetail("D", ETUnit.LENGTH_SMALL_UNIT, D);
            }
            int n = BoltsInARow(bg, loadResultant);
            // Null when the bolt group has only one bolt along the load-aligned axis.
            double? s = SpacingBetweenBolts(bg, loadResultant);
            if (!s.HasValue) {
                return Cg(1.0).WithDetail("n", ETUnit.UNITLESS_UNIT, n);
            }

            double Am = AreaForBearing(main);
            double As = AreaForBearing(side);
            // Takes the smaller of the two stiffness ratios, so REA never exceeds 1 for positive
            // inputs.
            double R_EA = Math.Min(side.E * As / (main.E * Am), main.E * Am / (side.E * As));

            // Gamma uses 270 when the side member is steel and 180 otherwise, scaled by D^1.5; for
            // D = 0.75 with a wood side, 180 × 0.6495 ≈ 116.9.
            double gamma = (side.IsSteel ? 270.0 : 180.0) * Math.Pow(D, 1.5);
            double u = 1.0 + 0.5 * gamma * s.Value * (1.0 / (main.E * Am) + 1.0 / (side.E * As));
            // For positive stiffnesses, spacing and gamma, u is at least 1, which keeps m between
            // 0 and 1 and Ug finite unless m reaches 1.
            double m = u - Math.Sqrt(u * u - 1.0);
            double A = m * (1 - Math.Pow(m, 2 * n));
            double B = n * ((1 + R_EA * Math.Pow(m, n)) * (1 + m) - 1 + Math.Pow(m, 2 * n));
            double Ug = (1.0 + R_EA) / (1 - m);

            return Cg(((double)A / (double)B) * Ug)
                .WithDetail("n", ETUnit.UNITLESS_UNIT, n)
                .WithDetail("REA", ETUnit.UNITLESS_UNIT, R_EA)
                .WithDetail("Em", ETUnit.STRESS_UNIT, main.E)
                .WithDetail("Am", ETUnit.AREA_SMALL_UNIT, Am)
                .WithDetail("Es", ETUnit.STRESS_UNIT, side.E)
                .WithDetail("As", ETUnit.AREA_SMALL_UNIT, As)
                .WithDetail("m", ETUnit.UNITLESS_UNIT, m)
                .WithDetail("u", ETUnit.UNITLESS_UNIT, u)
                .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s.Value)
                .WithDetail("γ", ETUnit.LINEAR_FORCE_UNIT, gamma)
                .WithDetail("D", ETUnit.LENGTH_SMALL_UNIT, D);

            // Bearing area depends on how this member is loaded: parallel uses bearing length
            // times member width; perpendicular with several rows uses bearing length times (rows
            // − 1) times row spacing; a single perpendicular row uses bearing length times three
            // nominal diameters.
            double AreaForBearing(GeometryInput input) {
                var geometry = MakeGeometryResult(input, loadResultant);
                switch (geometry) {
                    case ParallelResult _:
                        return input.BoltBearingLength * input.Width;
                    case PerpendicularResult perp:
                        if (perp.NumberOfBoltRows != 1) {
                            // Row spacing has a value here because NumberOfBoltRows and
                            // SpacingBetweenRows use the same axis, and spacing is present
                            // whenever that count exceeds 1.
                            return input.BoltBearingLength * (perp.NumberOfBoltRows - 1) * perp.SpacingBetweenRows.Value;
                        }
                        return input.BoltBearingLength * 3.0 * input.BoltGroup.Typical.Diameter;
                    default:
                        return 0.0;
                }
            }
        }

        private static CFactorCalc Cg(double c) {
            return new CFactorCalc("Cg", c, "NDS 11.3.6");
        }

        /// <summary>
        /// Gives every CΔ its own name per member and check, for example "CΔ_Side: Steel".
        /// </summary>
        private static string CdeltaName(string description) {
            return CDELTA + "_" + description;
        }

        /// <summary>
        /// Returns the geometry (CΔ) factors for one member. The order is: an ignore/override
        /// setting gives one factor; a validation error from GeometryInput gives a single zero
        /// factor carrying the error text; a steel member gives 1.0; otherwise the individual
        /// parallel or perpendicular checks run.
        /// </summary>
        public static IEnumerable<CFactorCalc> GeometryFactors(CParameters parameters, GeometryInput input, IVector3D load) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.Cdelta)) {
                return IgnoreOrOverride(parameters, CdeltaName(input.Name), ConnectionCFactor.Cdelta, CDELTAREF)
                    .SequenceOne();
            }
            if (!string.IsNullOrEmpty(input.Error)) {
                return Cdelta(0, input.Name).WithDetail(input.Error).SequenceOne();
            }
            if (input.IsSteel) {
                return Cdelta(1, input.Name + ": Steel").SequenceOne();
            }
            
            var geometry = MakeGeometryResult(input, load);
            // Checks that do not apply return null and are removed here, so the sequence may be
            // shorter than the number of checks.
            return EnumerateGeometry().Where(c => c != null);

            IEnumerable<CFactorCalc> EnumerateGeometry() {
                if (geometry is ParallelResult parallel) {
                    return CheckParallel(parallel, parameters.FabricationMoisture, parameters.ServiceMoisture);
                }
                if (geometry is PerpendicularResult perp) {
                    return CheckPerpendicular(perp, parameters.FabricationMoisture, parameters.ServiceMoisture);
                }
                return Cdelta(0, input.Name).SequenceOne();
            }
        }

        /// <summary>
        /// Describes the loading case using the same classification as GeometryFactors, so the text
        /// matches the checks that were run.
        /// </summary>
        public static TextDetail GeometryFactorLoadingDetail(GeometryInput input, IVector3D load) {
            var geometry = MakeGeometryResult(input, load);
            return geometry switch {
                ParallelResult _ => new TextDetail(input.Name + " Member is loaded Parallel to Grain."),
                PerpendicularResult _ => new TextDetail(input.Name + " Member is loaded Perpendicular to Grain."),
                _ => new TextDetail(input.Name + " Member loading cannot be determined.")
            };
        }

        /// <summary>
        /// Uses the smaller of the two member lengths over the diameter; lm = 3, ls = 1.5 and d =
        /// 0.5 give 3.
        /// </summary>
        public static double SpacingBetweenRowsLOverD(double lm, double ls, double d) {
            return Math.Min(lm, ls) / d;
        }

        /// <summary>
        /// Parallel means the grain orientation is within 45° of the load in either sense, with
        /// exactly 45° counting as parallel; any other angle is treated as perpendicular.
        /// </summary>
        private static GeometryResult MakeGeometryResult(GeometryInput input, IVector3D load) {
            return ConsideredAligned(input.Orientation, load, true)
                ? MakeParallelResult(input, load)
                : MakePerpendicularResult(input, load);
        }

        /// <summary>
        /// Distances for a member loaded along its grain: EndTension is measured from the bolts in
        /// the load's sense along the member axis, EndCompression in the opposite sense, and Edge
        /// to the nearest long side.
        /// </summary>
        private class ParallelResult : GeometryResult {
            public double EndTension { get; }
            public double EndCompression { get; }
            public double Edge { get; }
            public ParallelResult(string name, double dia, double lOverD, double endTension, double endCompression, double edge,
                int boltsInARow, int numberOfBoltRows, double? spacingBwBolts, double? spacingBwRows, bool isGlulam)
                : base(name, dia, lOverD, boltsInARow, numberOfBoltRows, spacingBwBolts, spacingBwRows, isGlulam) {
                this.EndTension = endTension;
                this.EndCompression = endCompression;
                this.Edge = edge;
            }
        }

        /// <summary>
        /// Distances for a member loaded across its grain: EdgeLoaded is measured toward the load,
        /// EdgeUnloaded away from it, and End to the nearest member end.
        /// </summary>
        private class PerpendicularResult : GeometryResult {
            public double End { get; }
            public double EdgeLoaded { get; }
            public double EdgeUnloaded { get; }
            public PerpendicularResult(string name, double dia, double lOverD, double end, double edgeLoaded, double edgeUnloaded,
                int boltsInARow, int numberOfBoltRows, double? spacingBwBolts, double? spacingBwRows, bool isGlulam)
                : base(name, dia, lOverD, boltsInARow, numberOfBoltRows, spacingBwBolts, spacingBwRows, isGlulam) {
                this.End = end;
                this.EdgeLoaded = edgeLoaded;
                this.EdgeUnloaded = edgeUnloaded;
            }
        }

        /// <summary>
        /// Lazily yields the six parallel-grain checks in a fixed order, with both end distances
        /// checked separately; null entries mean a check does not apply.
        /// </summary>
        private static IEnumerable<CFactorCalc> CheckParallel(ParallelResult parallel, WoodMoisture fabrication, WoodMoisture service) {
            yield return CheckEndDistance(parallel, parallel.Name + ": Compression end distance");
            yield return CheckEndDistance(parallel, parallel.Name + ": Tension end distance", isTension: true);
            yield return CheckSpacingBetweenBolts(parallel.Name, parallel.D, parallel.SpacingBetweenBolts);
            yield return CheckEdgeDistance(parallel);
            yield return CheckSpacingBetweenRows(parallel);
            yield return CheckSpacingBetweenOuterRows(parallel, fabrication, service);
        }

        /// <summary>
        /// Lazily yields the perpendicular-grain checks; both edges are checked, with different
        /// minimums for the loaded and unloaded edge.
        /// </summary>
        private static IEnumerable<CFactorCalc> CheckPerpendicular(PerpendicularResult perp, WoodMoisture fabrication, WoodMoisture service) {
            yield return CheckEndDistance(perp, perp.Name + ": End distance");
            yield return CheckSpacingBetweenBolts(perp.Name, perp.D, perp.SpacingBetweenBolts);
            yield return CheckEdgeDistance(perp, loadedEdge: true);
            yield return CheckEdgeDistance(perp, loadedEdge: false);
            yield return CheckSpacingBetweenRows(perp);
            yield return CheckSpacingBetweenOuterRows(perp, fabrication, service);
        }


        /// <summary>
        /// Required end distance is 4D for perpendicular loading or parallel compression and 7D for
        /// parallel tension. The factor is 0 below half of that, 1 at or above it, and the linear
        /// ratio in between. Example: D = 0.5 in tension requires 3.5; an actual 2.5 gives 2.5/3.5
        /// ≈ 0.714, while 1.5 is under 1.75 and gives 0.
        /// </summary>
        private static CFactorCalc CheckEndDistance(GeometryResult r, string description, bool isTension = false) {
            Debugging.AssertCondition(r is ParallelResult || r is PerpendicularResult, "unexpected type in CheckEndDistance");
            var actualEndDist = r switch {
                ParallelResult par => isTension ? par.EndTension : par.EndCompression,
                PerpendicularResult perp => perp.End,
                _ => 0
            };
            var reqEndDist = ((r is PerpendicularResult) ? 4.0 : isTension ? 7.0 : 4).Map(f => f * r.D);
            string suffix = r is PerpendicularResult ? "" : (isTension ? " (tension)" : " (compression)");
            return ((actualEndDist < 0.5 * reqEndDist)
                            ? Cdelta(0, description).WithDetail($"Min End Distance, {CDELTA} = 0.5" + suffix, ETUnit.LENGTH_SMALL_UNIT, 0.5 * reqEndDist)
                            : actualEndDist >= reqEndDist
                                ? Cdelta(1, description)
                                : Cdelta(actualEndDist / reqEndDist, description))
                .Map(c => c.WithReference("NDS 12.5.1(a)")
                    .WithDetail("Actual End Distance" + suffix, ETUnit.LENGTH_SMALL_UNIT, actualEndDist)
                    .WithDetail($"Min End Distance, {CDELTA} = 1.0" + suffix, ETUnit.LENGTH_SMALL_UNIT, reqEndDist));
        }

        /// <summary>
        /// Factor is 0 below 3D, 1 from 4D up, and s/(4D) between. Example: D = 0.75 gives limits
        /// of 2.25 and 3.0, so s = 2.7 yields 0.9. Returns null when there is no spacing, i.e. one
        /// bolt along the load.
        /// </summary>
        private static CFactorCalc CheckSpacingBetweenBolts(string name, double dia, double? actualS) {
            if (!actualS.HasValue) {
                return null;
            }
            var description = name + ": Spacing between bolts";
            var minS = (3.0 * dia);
            var maxS1 = (4.0 * dia);
            return ((actualS < minS)
                    ? Cdelta(0.0, description).WithDetail("Min Bolt Spacing", ETUnit.LENGTH_SMALL_UNIT, minS)
                    : (actualS >= maxS1) ? Cdelta(1.0, description) : Cdelta(actualS.Value / maxS1, description))
                .Map(c => c.WithReference("NDS 12.5.1(c)")
                .WithDetail("Actual Bolt Spacing", ETUnit.LENGTH_SMALL_UNIT, actualS.Value)
                .WithDetail($"Min Bolt Spacing ({CDELTA} = 1.0)", ETUnit.LENGTH_SMALL_UNIT, maxS1));
        }

        private static CFactorCalc CheckEdgeDistance(ParallelResult parallel) {
            string description = parallel.Name + ": Edge distance";
            // Requires 1.5D when l/D is at most 6; beyond that, the larger of 1.5D and half the
            // row spacing, with missing row spacing counted as 0. Example: D = 0.5, l/D = 8 and
            // row spacing 2.0 give max(0.75, 1.0) = 1.0.
            double reqEdgeDist = parallel.L_D <= 6.0 ? 1.5 * parallel.D : Math.Max(1.5 * parallel.D, 0.5 * parallel.SpacingBetweenRows.GetValueOrDefault());

            double actualEdgeDist = parallel.Edge;

            return CheckEdgeDistance(reqEdgeDist, actualEdgeDist, description);
        }

        private static CFactorCalc CheckEdgeDistance(PerpendicularResult perp, bool loadedEdge) {
            string description = loadedEdge
                ? perp.Name + ": Loaded edge distance"
                : perp.Name + ": Unloaded edge distance";
            // The loaded edge needs 4D and the unloaded edge 1.5D; both are pass/fail with no
            // interpolation.
            double reqEdgeDist = (loadedEdge ? 4 : 1.5) * perp.D;
            double actualEdgeDist = loadedEdge ? perp.EdgeLoaded : perp.EdgeUnloaded;

            return CheckEdgeDistance(reqEdgeDist, actualEdgeDist, description, loadedEdge ? " (loaded)" : " (unloaded)");
        }

        /// <summary>
        /// Edge distance has no partial credit: PassOrFail gives 0 when actual is below required
        /// and 1 otherwise.
        /// </summary>
        private static CFactorCalc CheckEdgeDistance(double reqEdgeDist, double actualEdgeDist, string description, string suffex = "") {
            var c = PassOrFail(reqEdgeDist, actualEdgeDist, description)
                .WithReference("NDS 12.5.1.3")
                .WithDetail("Actual Edge Distance" + suffex, ETUnit.LENGTH_SMALL_UNIT, actualEdgeDist)
                .WithDetail("Min Edge Distance" + suffex, ETUnit.LENGTH_SMALL_UNIT, reqEdgeDist);
            return c;
        }

        /// <summary>
        /// Row spacing is pass/fail and is skipped (null) for a single row. Parallel loading
        /// requires 1.5D; perpendicular loading requires 2.5D up to l/D = 2, 5D from l/D = 6, and a
        /// linear blend between. Example: l/D = 4 and D = 0.5 give (10 + 5)/8 = 1.875.
        /// </summary>
        private static CFactorCalc CheckSpacingBetweenRows(GeometryResult r) {
            Debugging.AssertCondition(r is ParallelResult || r is PerpendicularResult, "unexpected type in CheckSpacingBetweenRows");
            if (!r.SpacingBetweenRows.HasValue) {
                return null;
            }
            string description = r.Name + ": Spacing between rows";
            double reqSpacing = r is ParallelResult ? 1.5 * r.D
                : r.L_D <= 2.0 ? 2.5 * r.D
                : r.L_D >= 6 ? 5.0 * r.D
                : (5 * r.L_D * r.D + 10.0 * r.D) / 8.0;

            double actualSpacing = r.SpacingBetweenRows.Value;

            return PassOrFail(reqSpacing, actualSpacing, description)
                .WithReference("NDS 12.5.1.3")
                .WithDetail("Actual row spacing", ETUnit.LENGTH_SMALL_UNIT, actualSpacing)
                .WithDetail("Min row spacing", ETUnit.LENGTH_SMALL_UNIT, reqSpacing);
        }

        /// <summary>
        /// Applies only to glulam members. The limit is a maximum: 10 when fabrication and service
        /// are both dry, otherwise 5. Returns null when no outer-row distance exists.
        /// </summary>
        private static CFactorCalc CheckSpacingBetweenOuterRows(GeometryResult r, WoodMoisture fab, WoodMoisture service) {
            if (!r.IsGlulam) {
                return null;
            }
            string description = r.Name + ": Spacing between outer rows";
            double reqSpacing = fab == WoodMoisture.Dry && service == WoodMoisture.Dry ? 10.0 : 5.0;
            var actualOuterSpacing = MaxOuterRowSpacing(r);
            if (!actualOuterSpacing.HasValue) {
                return null;
            }
            // Arguments are passed in reverse order so PassOrFail's "actual < required" test
            // becomes "limit < measured", failing when the outer distance exceeds the maximum.
            // Example: four rows at 4.0 measure 12, which exceeds 10 and gives 0.
            return PassOrFail(actualOuterSpacing.Value, reqSpacing, description)?
                .WithReference("NDS 12.5.1.3")?
                .WithDetail("Actual dist. b/w outer rows", ETUnit.LENGTH_SMALL_UNIT, actualOuterSpacing.Value)?
                .WithDetail("Max dist. b/w outer rows", ETUnit.LENGTH_SMALL_UNIT, reqSpacing);
        }

        /// <summary>
        /// Outer-row extent: for parallel loading, row spacing × (rows − 1); for perpendicular
        /// loading, bolt spacing × (bolts in a row − 1). A count of 1 or a missing spacing gives
        /// null.
        /// </summary>
        private static double? MaxOuterRowSpacing(GeometryResult r) {
            switch (r) {
                case ParallelResult par:
                    if (par.NumberOfBoltRows == 1 || !par.SpacingBetweenRows.HasValue) {
                        return null;
                    }
                    return (double) par.SpacingBetweenRows * ((double)par.NumberOfBoltRows - 1);
                case PerpendicularResult perp:
                    if (perp.BoltsInARow == 1 || !perp.SpacingBetweenBolts.HasValue) {
                        return null;
                    }
                    return (double) perp.SpacingBetweenBolts * ((double)perp.BoltsInARow - 1);
                default: return null;
            }
        }

        private static CFactorCalc Cdelta(double c, string description) {
            return new CFactorCalc(CdeltaName(description), c, CDELTAREF);
        }

        private static CFactorCalc PassOrFail(double required, double actual, string subtext) {
            // A value exactly equal to the required distance passes.
            return actual < required ? Cdelta(0.0, subtext) : Cdelta(1.0, subtext);
        }

        /// <summary>
        /// Member description used by every geometry and tension check. The constructor derives end
        /// and side lines from the boundary and orientation and stores any validation problem in
        /// Error instead of throwing.
        /// </summary>
        public class GeometryInput {
            public bool IsMain { get; }
            public string Name {
                get {
                    return IsMain ? "Main" : "Side";
                }
            }
            public Polygon3D Boundary { get; }
            public IVector3D Orientation { get; }
            public double Thickness { get; }
            public double BoltBearingLength { get; }
            public double LOverD { get; }
            public double Width { get; }
            public double E { get; }
            public bool IsSteel { get; }
            public bool IsGlulam { get; }
            public WoodBoltGroup BoltGroup { get; }
            public string Error { get; }
            public IReadOnlyList<ILine3D> MemberEnds { get; }
            public IReadOnlyList<ILine3D> MemberSides { get; }

            public GeometryInput(bool isMain, Polygon3D boundary, IVector3D orientation, double thickness, double boltBearingLength,
                        double lOverD, double e, bool isGlulam, bool isSteel, WoodBoltGroup bg) {
                // Preconditions: non-null boundary, orientation and bolt group; positive
                // thickness, bearing length, l/D and modulus; not both glulam and steel.
                Debugging.AssertObject(boundary, "boundary sent to GeometryInput");
                Debugging.AssertObject(orientation, "orientation sent to GeometryInput");
                Debugging.AssertCondition(thickness > 0, "thickness must be greater than zero in GeometryInput");
                Debugging.AssertCondition(boltBearingLength > 0, "boltBearingWidth must be greater than zero in GeometryInput");
                Debugging.AssertCondition(lOverD > 0, "lOverD must be greater than zero in GeometryInput");
                Debugging.AssertCondition(e > 0, "modulus of elasticity must be greater than zero in GeometryInput");
                Debugging.AssertObject(bg, "wood bolt group sent to GeometryInput");
                if (isGlulam & isSteel) {
                    Debugging.AssertCondition(false, "material cannot be bolt glulam and steel");
                }

                this.IsMain = isMain;
                this.Boundary = boundary;
                this.Orientation = orientation;
                this.Thickness = thickness;
                this.BoltBearingLength = boltBearingLength;
                this.LOverD = lOverD;
                this.E = e;
                this.IsGlulam = isGlulam;
                this.IsSteel = isSteel;
                this.BoltGroup = bg;

                // Ends are boundary sides orthogonal to the grain and sides are those parallel to
                // it; a rectangle aligned with its orientation has exactly two of each.
                this.MemberEnds = Boundary.Sides.Where(s => s.IsOrthogonal(Orientation)).Execute().ToArray();
                this.MemberSides = Boundary.Sides.Where(s => s.IsParallel(Orientation)).Execute().ToArray();
                // Width is the length of the first end line, and 0 when no side is orthogonal to
                // the orientation.
                this.Width = MemberEnds.FirstOrDefault()?.Length ?? 0.0;
                // Must run after the assignments above, because validation reads Boundary,
                // MemberEnds, MemberSides and BoltGroup.
                Error = IsValid();
            }

            /// <summary>
            /// Returns the first problem found, or null when the member is usable: a rectangular
            /// boundary, exactly two ends and two sides, and every bolt inside the boundary.
            /// </summary>
            private string IsValid() {
                if (!Boundary.IsARectangle()) {
                    return Name + " boundary must be a rectangle.";
                }
                if (MemberEnds.Count != 2) {
                    return Name + " boundary and orientation do not align.";
                }
                if (MemberSides.Count != 2) {
                    return Name + " boundary and orientation do not align.";
                }
                if (BoltGroup.Bolts.Any(b => !Boundary.IsPointContained(b))) {
                    return "Bolt locations lay outside of the " + Name + " boundary.";
                }
                return null;
            }
        }
        /// <summary>
        /// State shared by both loading cases: design diameter, l/D, bolt counts and spacings
        /// relative to the load, and the glulam flag used by the outer-row check.
        /// </summary>
        private abstract class GeometryResult {
            public string Name { get; }
            public double D { get; }
            public int BoltsInARow { get; }
            public int NumberOfBoltRows { get; }
            public double? SpacingBetweenBolts { get; }
            public double? SpacingBetweenRows { get; }
            public bool IsGlulam { get; }
            public double L_D { get; }
            protected GeometryResult(string name, double dia, double lOverD, int boltsInARow, int numberOfBoltRows, double? spacingBwBolts, double? spacingBwRows, bool isGlulam) {
                this.Name = name;
                this.D = dia;
                this.L_D = lOverD;
                this.BoltsInARow = boltsInARow;
                this.NumberOfBoltRows = numberOfBoltRows;
                this.SpacingBetweenBolts = spacingBwBolts;
                this.SpacingBetweenRows = spacingBwRows;
                this.IsGlulam = isGlulam;
            }
        }

        /// <summary>
        /// Bearing strength at an angle to grain, computed once in the constructor; Theta is in
        /// radians. Example: Fe∥ = 5.6, Fe⊥ = 3.0 at θ = π/4 gives 16.8/(2.8 + 1.5) ≈ 3.907, while
        /// θ = 0 returns Fe∥ and θ = π/2 returns Fe⊥.
        /// </summary>
        public class Hankinson {
            public double FeParallel { get; }
            public double FePerpendicular { get; }
            public double FeTheta { get; }
            public double Theta { get; }
            public Hankinson(double feParallel, double fePerpendicular, double theta) {
                this.FeParallel = feParallel;
                this.FePerpendicular = fePerpendicular;
                this.Theta = theta;
                this.FeTheta = CalcHankinson();
            }
            private double CalcHankinson() {
                return (FeParallel * FePerpendicular)
                    / (FeParallel * Math.Pow(Math.Sin(Theta), 2) + FePerpendicular * Math.Pow(Math.Cos(Theta), 2));
            }
        }

        private static ParallelResult MakeParallelResult(GeometryInput input, IVector3D load) {
            // Flips the grain orientation so that it points the same way as the load, without
            // allowing the opposite sense, so end tension is always measured in the load's sense.
            IVector3D main = ConsideredAligned(input.Orientation, load, false) ? input.Orientation : input.Orientation.WithMultiply(-1);
            double endTension = MinDistance(input.BoltGroup.Bolts, input.Boundary, main);
            double endCompression = MinDistance(input.BoltGroup.Bolts, input.Boundary, main.WithMultiply(-1));
            double edge = MinDistance(input.BoltGroup.Bolts, input.MemberSides);
            return new ParallelResult(input.Name, input.BoltGroup.Typical.DesignDiameter, input.LOverD, endTension, endCompression, edge,
                BoltsInARow(input.BoltGroup, load),
                NumberOfBoltRows(input.BoltGroup, load),
                SpacingBetweenBolts(input.BoltGroup, load),
                SpacingBetweenRows(input.BoltGroup, load),
                input.IsGlulam);
        }

        private static PerpendicularResult MakePerpendicularResult(GeometryInput input, IVector3D load) {
            // The cross-grain direction comes from rotating the grain orientation 90° about global
            // Z, then flipping it to face the load so that EdgeLoaded is measured toward it.
            var flipped = FlipPerpendicularDirection(input.Orientation);
            var alignedOrientation = ConsideredAligned(flipped, load, false) ? flipped : flipped.WithMultiply(-1);

            double lEdge = MinDistance(input.BoltGroup.Bolts, input.Boundary, alignedOrientation);
            var oppDir = alignedOrientation.WithMultiply(-1);
            double uEdge = MinDistance(input.BoltGroup.Bolts, input.Boundary, oppDir);
            double end = MinDistance(input.BoltGroup.Bolts, input.MemberEnds);
            return new PerpendicularResult(input.Name, input.BoltGroup.Typical.DesignDiameter, input.LOverD, end, lEdge, uEdge,
                    BoltsInARow(input.BoltGroup, load),
                    NumberOfBoltRows(input.BoltGroup, load),
                    SpacingBetweenBolts(input.BoltGroup, load),
                    SpacingBetweenRows(input.BoltGroup, load),
                    input.IsGlulam);
        }

        /// <summary>
        /// For each bolt, intersects a line starting at the bolt in the given direction with the
        /// boundary and takes the length of the first intersection. Bolts with no intersection are
        /// skipped by the nullable Min, and if none intersect the result is 0.
        /// </summary>
        private static double MinDistance(IReadOnlyList<IPoint3D> pts, Polygon3D boundary, IVector3D direction) => pts
            .Select(p => boundary.Intersect(new Line3D(direction, p, 200)).FirstOrDefault())
            .Select(l => l?.Length)
            .Min().GetValueOrDefault();

        /// <summary>
        /// Shortest distance from any bolt to any edge segment; null edges are skipped, and an
        /// empty set gives 0.
        /// </summary>
        private static double MinDistance(IReadOnlyList<IPoint3D> pts, IReadOnlyList<ILine3D> edges)
            => pts.SelectMany(p => edges.Select(e => e == null ? null : (double?)e.ShortestDistanceToSegment(p))).Min().GetValueOrDefault();

        private static int BoltsInARow(WoodBoltGroup bg, IVector3D load) {
            // A load within 45° of global X, in either sense, counts bolts in a row along columns;
            // any other load counts along rows.
            return ConsideredAligned(load, Vector3D.GlobalX, true) ? bg.ColumnCount : bg.RowCount;
        }

        private static int NumberOfBoltRows(WoodBoltGroup bg, IVector3D load) {
            // Uses the opposite axis from BoltsInARow, so rows are counted across the load.
            return ConsideredAligned(load, Vector3D.GlobalX, true) ? bg.RowCount : bg.ColumnCount;
        }

        /// <summary>
        /// Spacing along the load-aligned axis; null when that axis has only one bolt.
        /// </summary>
        private static double? SpacingBetweenBolts(WoodBoltGroup bg, IVector3D load) {
            if (ConsideredAligned(load, Vector3D.GlobalX, true)) {
                return bg.ColumnCount > 1 ? bg.ColumnSpacing : null;
            } else {
                return bg.RowCount > 1 ? bg.RowSpacing : null;
            }
        }

        /// <summary>
        /// Spacing across the load; null when there is only one row across it.
        /// </summary>
        private static double? SpacingBetweenRows(WoodBoltGroup bg, IVector3D load) {
            if (ConsideredAligned(load, Vector3D.GlobalX, true)) {
                return bg.RowCount > 1 ? bg.RowSpacing : null;
            } else {
                return bg.ColumnCount > 1 ? bg.ColumnSpacing : null;
            }
        }

        /// <summary>
        /// Aligned means the angle is at most maxAngle or, when allowOpposite is set, at least π −
        /// maxAngle. Example at the default π/4: 150° passes only with allowOpposite (it exceeds
        /// 135°), while 100° never does.
        /// </summary>
        private static bool ConsideredAligned(IVector3D a, IVector3D b, bool allowOpposite, double maxAngle = Math.PI / 4.0) {
            var angle = a.Angle(b);
            return angle.Map(theta => theta <= maxAngle || allowOpposite && theta >= Math.PI - maxAngle);
        }

        /// <summary>
        /// Snaps a direction to +X, −X or +Y when it lies within 45° of one of them; anything else,
        /// including an out-of-plane vector, becomes −Y.
        /// </summary>
        public static IVector3D AlignedGlobalDirection(IVector3D v) {
            if (ConsideredAligned(v, Vector3D.GlobalX, false)) {
                return Vector3D.GlobalX;
            }
            if (ConsideredAligned(v, Vector3D.GlobalX.WithMultiply(-1), false)) {
                return Vector3D.GlobalX.WithMultiply(-1);
            }
            if (ConsideredAligned(v, Vector3D.GlobalY, false)) {
                return Vector3D.GlobalY;
            }
            return Vector3D.GlobalY.WithMultiply(-1);
        }

        /// <summary>
        /// Builds a unit line from the origin along v and rotates it a quarter turn about global Z;
        /// the rotated line itself is returned as the vector.
        /// </summary>
        internal static IVector3D FlipPerpendicularDirection(IVector3D v) {
            var v2 = new Line3D(v, Point3D.Origin, 1.0);
            v2.RotateAbout(Point3D.Origin, 0.5 * Math.PI, Vector3D.GlobalZ);
            return v2;
        }

        /// <summary>
        /// Lateral end-grain factor: only Ignore or Override settings are handled, and a Calculate
        /// setting reaches the throwing branch of IgnoreOrOverride.
        /// </summary>
        public static CFactorCalc EndGrainFactor(CParameters parameters) {
            return IgnoreOrOverride(parameters, "Ceg", ConnectionCFactor.Ceg, "NDS 12.5.2");
        }

        /// <summary>
        /// Withdrawal end-grain factor: 1.0 when the fastener is not in end grain; otherwise 0.75
        /// for lag screws and 0.0 for wood screws and all nails.
        /// </summary>
        public static CFactorCalc EndGrainFactor(WithdrawalType type, CParameters parameters, bool fastenerInEndGrain) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.Ceg)) {
                return IgnoreOrOverride(parameters, "Ceg", ConnectionCFactor.Ceg, "NDS 12.2");
            }
            if (!fastenerInEndGrain) {
                return C("NDS 12.2", 1.0);
            }
            switch (type) {
                case WithdrawalType.LagScrew: return C("NDS 12.2.1.3", 0.75);
                case WithdrawalType.WoodScrew: return C("NDS 12.2.2.3", 0.0);
                case WithdrawalType.NailSmoothCarbon:
                case WithdrawalType.NailSmoothStainless:
                case WithdrawalType.NailRSRS:
                case WithdrawalType.NailPF:
                    return C("NDS 12.2.3.3", 0.0);
                default: throw new IXRARIXException("added a new WithdrawalType");
            }

        }

        internal static CFactorCalc C(string cRef, double c) {
            return new CFactorCalc("Ceg", c, cRef);
        }

        public static CFactorCalc DiaphragmFactor(CParameters parameters) {
            return IgnoreOrOverride(parameters, "Cdi", ConnectionCFactor.Cdi, "NDS 12.5.3");
        }

        /// <summary>
        /// Ctn is 1.0 when no fastener type is given, 0.67 for nails, and 1.0 with a note for other
        /// fasteners.
        /// </summary>
        public static CFactorCalc ToeNailFactor(CParameters parameters, WithdrawalType? type = null) {
            if (parameters.IsIgnoreOrOverride(ConnectionCFactor.Ctn)) {
                return IgnoreOrOverride(parameters, "Ctn", ConnectionCFactor.Ctn, "NDS 12.5.4");
            }
            if (!type.HasValue) {
                return Ctn(1.0);
            }
            bool isConventionalNail = WoodEnums.IsNail(type.Value);
            if (isConventionalNail) {
                return Ctn(0.67);
            } else {
                return Ctn(1.0).WithDetail("Fastener is not a nail.");
            }
        }

        internal static CFactorCalc Ctn(double c) {
            return new CFactorCalc("Ctn", c, "NDS 12.5.4");
        }

        /// <summary>
        /// Handles only Ignore (value 1.0) and Override (the user value, 0.0 if none was set); any
        /// other option throws, so callers must test IsIgnoreOrOverride first unless only those two
        /// settings are allowed.
        /// </summary>
        private static CFactorCalc IgnoreOrOverride(CParameters cParameters, string name, ConnectionCFactor factor, string codeRef) {
            switch (cParameters.Factors.Info(factor).UseOption) {
                case CFactorOption.Ignore:
                    return new CFactorCalc(name, 1.0, codeRef)
                        .WithDetail("Factor is set to 'Ignore'. You may change this behavior from the Project Manager on the Model View Tab.");
                case CFactorOption.Override:
                    return new CFactorCalc(name, cParameters.Factors.Info(factor).Value.GetValueOrDefault(), codeRef)
                        .WithDetail("Factor is set to 'Override'. You may change this behavior from the Project Manager on the Model View Tab.");
                default:
                    throw new IXRARIXException($"should not calculate a factor ({factor}) in the Ignore or Override function");
            }
        }

        /// <summary>
        /// Returns null when demand is zero, when a side member has negative demand, or when the
        /// member is steel. Otherwise the absolute demand is compared with the net-section
        /// capacity.
        /// </summary>
        public static CheckUnity CheckNetSectionTension(bool isMain, GeometryInput input, Material material, IWoodParameters parameters, double cd, double tensionDemand) {
            if (tensionDemand.IsZero() || (!isMain && tensionDemand < 0)) {
                return null;
            }
            // The demand is turned into a vector along the member orientation, so row counting and
            // the parallel geometry follow the member's grain.
            var tensionLoad = new Line3D(input.Orientation, Point3D.Origin, tensionDemand);
            var capacity = NetSectionTensionCapacity(input, material, parameters, cd, tensionLoad);
            if (capacity == null) {
                return null;
            }
            return new CheckUnity(Math.Abs(tensionDemand), 1.0, capacity);
        }

        /// <summary>
        /// Same flow as the net-section check but with row tearout capacity; negative demand is not
        /// filtered out for side members here.
        /// </summary>
        public static CheckUnity CheckRowTearoutCapacity(GeometryInput input, Material material, IWoodParameters parameters, double cd, double tensionDemand) {
            if (tensionDemand.IsZero()) {
                return null;
            }
            var tensionLoad = new Line3D(input.Orientation, Point3D.Origin, tensionDemand);
            var capacity = RowTearoutCapacity(input, material, parameters, cd, tensionLoad);
            if (capacity == null) {
                return null;
            }
            return new CheckUnity(Math.Abs(tensionDemand), 1.0, capacity);
        }

        /// <summary>
        /// Same flow again for group tearout, which also returns null when the group has a single
        /// row.
        /// </summary>
        public static CheckUnity CheckGroupTearoutCapacity(GeometryInput input, Material material, IWoodParameters parameters, double cd, double tensionDemand) {
            if (tensionDemand.IsZero()) {
                return null;
            }
            var tensionLoad = new Line3D(input.Orientation, Point3D.Origin, tensionDemand);
            var capacity = GroupTearoutCapacity(input, material, parameters, cd, tensionLoad);
            if (capacity == null) {
                return null;
            }
            return new CheckUnity(Math.Abs(tensionDemand), 1.0, capacity);
        }

        /// <summary>
        /// Net-section capacity is allowable tension stress times t × (width − rows × hole
        /// diameter). Example: width 5.5, t = 1.5 and two rows with 0.8125 holes give 1.5 × 3.875 =
        /// 5.8125 of net area.
        /// </summary>
        private static SpecCapacity NetSectionTensionCapacity(GeometryInput input, Material material, IWoodParameters parameters, double cd, IVector3D tensionLoad) {
            var shape = MakeShape(input.Width, input.Thickness, material);
            if (shape == null) {
                return null;
            }
            var fT = ASD.AllowableTensionStress(shape, parameters, cd);
            double holeDia = BoltHoleDiameter(input.BoltGroup.Typical.Size);
            double Ag = AreaAtNet(holeDia);
            double tc = fT.Stress * Ag;
            return new SpecCapacity(tc, ETUnit.FORCE_UNIT, NetSectionTensionRef, fT.Details)
                .WithDetail("Z'NT", ETUnit.FORCE_UNIT, tc)
                .WithDetail("F't", ETUnit.STRESS_UNIT, fT.Stress)
                .WithDetail("A,net", ETUnit.AREA_SMALL_UNIT, Ag)
                .WithDetail(new WoodFactor("CD", cd))
                .WithDetail("hole dia.", ETUnit.LENGTH_SMALL_UNIT, holeDia)
                .WithDetails(fT.Details);

            double AreaAtNet(double holdDia) {
                int n = NumberOfBoltRows(input.BoltGroup, tensionLoad);
                return input.Thickness * (input.Width - ((double)n) * holdDia);
            }
        }

        /// <summary>
        /// Total row tearout is the single-row capacity times the number of rows across the load,
        /// with shear stress from ASD adjusted by cd.
        /// </summary>
        private static SpecCapacity RowTearoutCapacity(GeometryInput input, Material material, IWoodParameters parameters, double cd, IVector3D tensionLoad) {
            var shape = MakeShape(input.Width, input.Thickness, material);
            if (shape == null) {
                return null;
            }
            ParallelResult geometry = MakeParallelResult(input, tensionLoad);
            var fV = ASD.AllowableShearStress(shape, parameters, shape.Fv(false), cd);
            (double capacityPerRow, IEnumerable<Detail> details) = SingleRowTearoutCapacity(geometry, fV.Stress, input.Thickness);
            double details2 = ((double)geometry.NumberOfBoltRows * capacityPerRow);

            return new SpecCapacity(details2, ETUnit.FORCE_UNIT, RowTearoutRef, fV.Details)
                .WithDetail(new WoodFactor("CD", cd))
                .WithDetail("F'v", ETUnit.STRESS_UNIT, fV.Stress)
                .WithDetails(details)
                .WithDetail("n,row", ETUnit.UNITLESS_UNIT, geometry.NumberOfBoltRows)
                .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, input.Thickness)
                .WithDetail("Z'RT (each row)", ETUnit.FORCE_UNIT, capacityPerRow)
                .WithDetail("Z'RT (total)", ETUnit.FORCE_UNIT, details2);
        }

        /// <summary>
        /// Group tearout takes the weakest of three paths: an L-shape (half a row plus tension on
        /// the area outside one edge), both edges tearing (one row plus tension between the outer
        /// rows), and the middle tearing (one row plus tension between the edges). The smallest
        /// total governs, and its area is reported.
        /// </summary>
        private static SpecCapacity GroupTearoutCapacity(GeometryInput input, Material material, IWoodParameters parameters, double cd, IVector3D tensionLoad) {
            var shape = MakeShape(input.Width, input.Thickness, material);
            if (shape == null) {
                return null;
            }
            var fv = ASD.AllowableShearStress(shape, parameters, shape.Fv(false), cd);
            var allowableTension = ASD.AllowableTensionStress(shape, parameters, cd);

            var geometry = MakeParallelResult(input, tensionLoad);
            (double capacityPerRow, IEnumerable<Detail> details) = SingleRowTearoutCapacity(geometry, fv.Stress, input.Thickness);
            // Only meaningful with at least two rows and a row spacing; the per-row capacity above
            // is computed even when this returns null.
            if (geometry.NumberOfBoltRows == 1 || !geometry.SpacingBetweenRows.HasValue) {
                return null;
            }
            var holDia = BoltHoleDiameter(input.BoltGroup.Typical.Size);
            var a = ((input.Width - geometry.Edge - (geometry.NumberOfBoltRows - 0.5) * holDia) * input.Thickness);
            var b = ((input.Width - geometry.SpacingBetweenRows.Value - ((double)geometry.NumberOfBoltRows - 1) * holDia) * input.Thickness);
            var c = ((input.Width - 2.0 * geometry.Edge - ((double)geometry.NumberOfBoltRows - 1) * holDia) * input.Thickness);

            var candidates = new[] {
                (0.5 * capacityPerRow + allowableTension.Stress * a, a, "A,group-net (L-shape)"),
                (capacityPerRow + allowableTension.Stress * b, b, "A,group-net (edges tear)"),
                (capacityPerRow + allowableTension.Stress * c, c, "A,group-net (middle tears)"),
            };
            var (capacityGroup, ag, areaDetailDescription) = candidates.Enumerate().MinBy(i => i.Item1);
            // Shear and tension adjustment details are merged, keeping one detail per display
            // text.
            var creditingDetails = fv.Details.Concat(allowableTension.Details).DistinctBy(d => d.Display);

            return new SpecCapacity(capacityGroup, ETUnit.FORCE_UNIT, GroupTearoutRef, creditingDetails)
                .WithDetail(new WoodFactor("CD", cd))
                .WithDetail("Z'RT (per row)", ETUnit.FORCE_UNIT, capacityPerRow)
                .WithDetail("F't", ETUnit.STRESS_UNIT, allowableTension.Stress)
                .WithDetail(areaDetailDescription, ETUnit.AREA_SMALL_UNIT, ag)
                .WithDetail("Z'GT", ETUnit.FORCE_UNIT, capacityGroup)
                .WithDetail("hole dia.", ETUnit.LENGTH_SMALL_UNIT, holDia);
        }

        /// <summary>
        /// Critical spacing is the smaller of the tension end distance and the bolt spacing, or
        /// just the end distance for a single bolt. The capacity is bolts in the row × F'v × t ×
        /// that spacing. Example: 3 bolts, F'v = 0.2, t = 1.5, e = 3.5 and s = 3.0 give 3 × 0.2 ×
        /// 1.5 × 3.0 = 2.7.
        /// </summary>
        private static (double, IEnumerable<Detail>) SingleRowTearoutCapacity(ParallelResult geometry, double fvPrime, double t) {
            double e = geometry.EndTension;
            double critS = Math.Min(e, geometry.SpacingBetweenBolts ?? e);
            double capacity = (geometry.BoltsInARow * fvPrime * t) * critS;

            var contributingDetails = new[] { new PhysicalDetail("s,crit", ETUnit.LENGTH_SMALL_UNIT, critS), new PhysicalDetail("n,i", ETUnit.UNITLESS_UNIT, geometry.BoltsInARow) };
            return (capacity, contributingDetails);
        }

        /// <summary>
        /// A steel material yields no shape, which makes each tension check return null; wood
        /// becomes a rectangular section of width w and thickness t.
        /// </summary>
        private static WoodShape MakeShape(double w, double t, Material m) {
            if (m.IsSteel()) {
                return null;
            }
            else {
                return new WoodShape(new RectangleShape(w, t), m, true, false);
            }
        }

        /// <summary>
        /// Steel uses 1.5·Fu for both grain directions with θ = 0, so FeTheta equals 1.5·Fu; wood
        /// derives both strengths from its specific gravity.
        /// </summary>
        public static Hankinson CalcHankinson(double dia, Material mat, double theta) {
            if (mat is ISteel steel) {
                return new Hankinson(1.5 * steel.Fu, 1.5 * steel.Fu, 0);
            }
            Debugging.AssertCondition(mat.IsWood(), "expecting a wood material in CalcHankinson");
            double sg = ((IWood)mat).SpecificGravity();
            return new Hankinson(FeParallel(dia, sg), FePerpendicular(dia, sg), theta);
        }

        /// <summary>
        /// Diameters of 0.25 and above use 11.2·G (G = 0.5 gives 5.6); smaller ones use the shared
        /// small-diameter value.
        /// </summary>
        private static double FeParallel(double dia, double sg) {
            return dia >= 0.25 ? 11.2 * sg : FeSmallDia(sg);
        }

        /// <summary>
        /// Diameters of 0.25 and above use 6.1·G^1.45/√D; G = 0.5 and D = 0.5 give 6.1 ×
        /// 0.366/0.707 ≈ 3.16.
        /// </summary>
        private static double FePerpendicular(double dia, double sg) {
            return dia >= 0.25 ? 6.1 * Math.Pow(sg, 1.45) / Math.Sqrt(dia) : FeSmallDia(sg);
        }

        /// <summary>
        /// Same value for both grain directions below 0.25; G = 0.5 gives 16.6 × 0.279 ≈ 4.64.
        /// </summary>
        private static double FeSmallDia(double sg) {
            return 16.6 * Math.Pow(sg, 1.84);
        }

        /// <summary>
        /// Folds the angle into 0..π/2 so that direction sense does not matter: exact parallel
        /// gives 0, exact orthogonal gives π/2, and 120° becomes 60°.
        /// </summary>
        public static double AngleBetweenMemberAndLoad(IVector3D memberOrientation, IVector3D loadResultant) {
            if (memberOrientation.IsParallel(loadResultant)) {
                return 0;
            }
            if (memberOrientation.IsOrthogonal(loadResultant)) {
                return Math.PI * 0.5;
            }

            var angle = memberOrientation.Angle(loadResultant);
            return angle > 0.5 * Math.PI ? Math.PI - angle : angle;
        }

        /// <summary>
        /// Fixed value per listed bolt size; any other size throws ArgumentOutOfRangeException.
        /// </summary>
        public static double RootDiameter(BoltDiameter bolt) {
            return bolt switch {
                BoltDiameter.D0250 => 0.189,
                BoltDiameter.D0375 => 0.298,
                BoltDiameter.D0500 => 0.406,
                BoltDiameter.D0625 => 0.514,
                BoltDiameter.D0750 => 0.627,
                BoltDiameter.D0875 => 0.739,
                BoltDiameter.D1000 => 0.847,
                _ => throw new ArgumentOutOfRangeException(nameof(bolt), bolt, null)
            };
        }

        /// <summary>
        /// Hole diameter is the nominal diameter plus 1/16, so a nominal 0.5 gives 0.5625.
        /// </summary>
        public static double BoltHoleDiameter(BoltDiameter bolt) {
            return BoltUtilities.Diameter(bolt) + (1.0 / 16.0);
        }
    }
}

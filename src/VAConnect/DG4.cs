/*
 * Computes required and available strengths for bolted end-plate moment connections, with each
 * result returned as a SpecCapacity that carries its value, unit, a reference string and the
 * inputs as details. The public bending-strength methods pass a configuration and the bolt lever
 * arms hi to private yield-line routines, which pick a table variant and return a unitless
 * parameter; the caller multiplies it by yield stress times thickness squared. Every hi list goes
 * first through CheckForErrorsAndOrder, which sorts it in descending order, so h0 is always the
 * largest arm. Bad input comes back as a SpecCapacity holding a message, except an unknown
 * configuration, which throws. BoltRowCapacity groups the shear, bearing and tearout results for
 * one bolt row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Properties;
using IXRARIX.Design;
using IXRARIX.Design.Results;
using IXRARIX.Design.Members.Steel;
using static IXRARIX.VAConnect.BoltedEndPlate.Model;

namespace IXRARIX.VAConnect
{
  /// <summary>
  /// A collection of calculations from Design Guide 4 second edition.
  /// </summary>
  /// <remarks>
  /// Do not correct typos or change any variable names, in order to facilitate comparison against the Design Guide.
  /// </remarks>
  public static class DG4
  {
    #region Moment Connection Capacity

    /// <summary>
    /// Used as E in the web buckling and crippling formulas and reported with the stress unit, so
    /// Fyc and the lengths passed to those methods must use units consistent with it.
    /// </summary>
    public const double ESteel = 29000.0;

    /// <summary>
    /// The required strength for DG 4 Section 3.2.1.
    /// </summary>
    /// <param name="beam">A beam in coincident with the connection flange at the centerline of the beam.</param>
    /// <param name="Ry">The ratio of expected to specified yield stress (AISC 341 A3.2).</param>
    /// <param name="ZxOverride">An override to the plastic section modulus of the beam.</param>
    /// <param name="stiffenerLengthX">The measured length of the stiffener parallel to the plate.</param>
    public static SpecCapacity ConnectionDesignMoment(SteelShape beam, double? Ry, double? ZxOverride, bool cyclicLoading, double mu, double vu, double endPlateThickness, double? stiffenerLengthX)
    {
      // Without cyclic loading, the required moment is just |mu|; Ry, Zx, vu, the plate thickness
      // and the stiffener length are all ignored.
      if (!cyclicLoading)
      {
        return new SpecCapacity(Math.Abs(mu), ETUnit.MOMENT_UNIT, "DG 4 Section 3.2.1");
      }
      else
      {
        // A missing Ry or one below 1.0 gives an error capacity with a message rather than an
        // exception, so callers must check the result.
        if (Ry == null || Ry < 1.0)
          return new SpecCapacity("Ry cannot be less than 1.0", ETUnit.MOMENT_UNIT, "AISC 341 A3.2");
        // A given ZxOverride replaces the beam's own plastic modulus in the probable moment.
        var Zx = ZxOverride ?? beam.ZSecX;
        // Lp is the distance to the plastic hinge: the stiffener length plus the plate thickness
        // when a stiffener is given, otherwise min(d/2, 3bf). For example, d = 24 and bf = 9 give
        // min(12, 27) = 12.
        var Lp = stiffenerLengthX != null
               ? stiffenerLengthX.Value + endPlateThickness
               : Math.Min(0.5 * beam.Depth, 3.0 * beam.Width);
        // This is the larger of the probable hinge moment moved to the plate face and the applied
        // moment. For example, Ry = 1.1, Fy = 50, Zx = 100, vu = 50 and Lp = 12 give 6050 + 600 =
        // 6650, which controls over mu = 5000.
        var result = Math.Max(1.1 * Ry.Value * beam.Fy * Zx + Math.Abs(vu) * Lp, Math.Abs(mu));
        return new SpecCapacity(result, ETUnit.MOMENT_UNIT, "DG 4 Section 3.2.1")
              .WithDetail("Lp", ETUnit.LENGTH_SMALL_UNIT, Lp)
              .WithDetail("Fy", ETUnit.STRESS_UNIT, beam.Fy)
              .WithDetail("Zx", ETUnit.SECTION_MODULUS_UNIT, Zx)
              .WithDetail("Ry", ETUnit.UNITLESS_UNIT, Ry.Value);
      }
    }

    #endregion Moment Connection Capacity

    #region Prying Action Coefficient

    /// <summary>
    /// DG 4 Table 3.1.
    /// </summary>
    public static SpecCapacity NoPryMoment(Configuration configuration, DesignBolt bolt, IEnumerable<double> hi)
    {
      // This offset only renames the details, so eight-bolt arms are labelled from h1 and the
      // others from h0.
      var rowPad = configuration == Configuration.EightBoltStiffened ? 1 : 0;
      // The eight-bolt stiffened layout expects four lever arms and the other layouts expect two,
      // sorted largest first.
      var rows = CheckForErrorsAndOrder(configuration == Configuration.EightBoltStiffened ? 4 : 2, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.1");
      // Pt is the nominal tensile strength of one bolt, Fnt times the bolt area.
      double Ft = Spec.Fnt(bolt);
      double Ab = bolt.Area;
      double Pt = Ft * Ab;
      // The detail list is built once and then both summed and attached, so the reported h values
      // are the same ones used in the moment.
      var details = rows.Item.Select((hRow, i) => new PhysicalDetail($"h{i + rowPad}", ETUnit.LENGTH_SMALL_UNIT, hRow)).Execute();
      // Mnp = 2·Pt·Σh: two bolts act at each lever arm. For example, Pt = 40 and h = [20, 15] give
      // 2·40·35 = 2800.
      return new SpecCapacity(2.0 * Pt * details.Select(hRow => hRow.Value).Sum(),
                              ETUnit.MOMENT_UNIT,
                              "DG 4 Table 3.1")
        .WithDetail("Ft", ETUnit.STRESS_UNIT, Ft)
        .WithDetail("Pt", ETUnit.FORCE_UNIT, Pt)
        .WithDetail("Ab", ETUnit.AREA_SMALL_UNIT, Ab)
        .WithDetails(details);
    }

    #endregion Prying Action Coefficient

    #region Flange Bending Strength

    /// <summary>
    /// DG 4 Section 3.2.11.
    /// </summary>
    public static SpecCapacity ColumnFlangeBendingStrength(Configuration configuration, bool isStiffenedColumn, double Fyc,
                                                           double tfc, double g, double bfc, double c, double psi, double pso,
                                                           double? pb, IEnumerable<double> hi)
    {
      // The yield-line call picks the column table and its variant, and its reference string
      // becomes the reference of this result.
      var YcY = CalcColumnYieldLineParameter(configuration, isStiffenedColumn, g, bfc, c, psi, pso, pb, hi);
      // Strength is Fyc·tfc²·Yc. The Yc details are appended after the stiffened/unstiffened
      // label.
      return new SpecCapacity(Fyc * tfc * tfc * YcY.Capacity,
                              ETUnit.MOMENT_UNIT,
                              YcY.Reference)
        .WithDetail("Fyc", ETUnit.STRESS_UNIT, Fyc)
        .WithDetail("tfc", ETUnit.LENGTH_SMALL_UNIT, tfc)
        .WithDetail($"Yc ({(isStiffenedColumn ? "stiffened" : "unstiffened")})", ETUnit.UNITLESS_UNIT, YcY.Capacity)
        .WithDetails(YcY.Details);
    }

    #endregion Flange Bending Strength

    #region End-Plate Flange Strength

    /// <summary>
    /// DG 4 Section 3.2.12.
    /// </summary>
    public static SpecCapacity EndPlateBendingStrength(Configuration configuration, double Fyp, double tp, double g,
                                                       double bp, double bf, double de, double pfi, double pfo,
                                                       double? pb, IEnumerable<double> hi)
    {
      // The effective plate width is applied inside this call, so bp is passed here as given.
      var YpY = CalcYieldLineParameter(g, bp, bf, de, pfi, pfo, configuration, pb, hi);
      // Strength is Fyp·tp²·Yp, so a thicker plate raises capacity with the square of its
      // thickness.
      return new SpecCapacity(Fyp * tp * tp * YpY.Capacity,
                              ETUnit.MOMENT_UNIT,
                              YpY.Reference)
        .WithDetail("Fyp", ETUnit.STRESS_UNIT, Fyp)
        .WithDetail("tp", ETUnit.LENGTH_SMALL_UNIT, tp)
        .WithDetail("Yp", ETUnit.UNITLESS_UNIT, YpY.Capacity)
        .WithDetails(YpY.Details);
    }

    #endregion End-Plate Flange Strength

    #region Check for Constraints

    /// <summary>
    /// DG 4 Section 3.2.15.
    /// </summary>
    /// <param name="endPlateWidth">bp, the end plate width.</param>
    /// <param name="beamFlangeWidth">bf, the beam flange width.</param>
    public static double EffectiveEndPlateWidth(double endPlateWidth, double beamFlangeWidth)
    {
      // For example, bp = 10 and bf = 8.5 give min(10, 9.5) = 9.5. A plate narrower than bf + 1
      // keeps its own width.
      return Math.Min(endPlateWidth, beamFlangeWidth + 1.0);
    }

    /// <summary>
    /// DG 4 Section 3.2.16.
    /// </summary>
    public static SpecCapacity ColumnWebLocalYielding(double Fyc, double colDepth, double beamDepth, double tep, double twc, double N, double? distFromTOCtoTOB, double k)
    {
      double t;
      string extraRef;
      // A null distance makes this comparison false in C#, so an unknown location uses the full
      // interior formula, J10-2.
      if (distFromTOCtoTOB < colDepth)
      {
        // Near the column end the factor t halves both the 5k term and the plate-thickness spread.
        t = 0.5;
        extraRef = "AISC 360 Eqn J10-3";
      }
      else
      {
        t = 1.0;
        extraRef = "AISC 360 Eqn J10-2";
      }

      // Load spreads through the end plate on both sides of the flange, so lb = N + 2·tp, or N +
      // tp near the column end. N itself is not scaled.
      var lb = t * 2.0 * tep + N;
      // For example, k = 1.5, tp = 1, N = 0.75, Fyc = 50 and twc = 0.5 give lb = 2.75 and (7.5 +
      // 2.75)·50·0.5 = 256.25 in the interior case.
      var result = (t * 5.0 * k + lb) * Fyc * twc;
      return new SpecCapacity(result, ETUnit.FORCE_UNIT, $"{extraRef} & DG 4 Section 3.2.16")
                 .WithDetail("k", ETUnit.LENGTH_SMALL_UNIT, k)
                 .WithDetail("lb", ETUnit.LENGTH_SMALL_UNIT, lb)
                 .WithDetail("tp", ETUnit.LENGTH_SMALL_UNIT, tep)
                 .WithDetail("Fyc", ETUnit.STRESS_UNIT, Fyc)
                 .WithDetail("twc", ETUnit.LENGTH_SMALL_UNIT, twc)
                 .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, beamDepth);
    }

    /// <summary>
    /// DG 4 Section 3.2.17.
    /// </summary>
    public static SpecCapacity ColumnWebCompressionBuckling(double Fyc, double dc, double twc, double tDimension, double? distFromTOCtoCompressionFlange)
    {
      double C;
      string eqNum;
      // A null distance compares false, so it falls to C = 1.0 and Eqn 3.26.
      if (distFromTOCtoCompressionFlange < 0.5 * dc)
      {
        C = 0.5;
        eqNum = "3.27";
      }
      else
      {
        C = 1.0;
        eqNum = "3.26";
      }

      // The strength is C·24·twc³·√(E·Fyc)/h. For example, twc = 0.5, Fyc = 50 and h = 20 give
      // 3·1204.2/20 ≈ 180.6, or about 90.3 with C = 0.5. The K detail reports the product C·24.
      return new SpecCapacity(C * 24.0 * Math.Pow(twc, 3.0) * Math.Sqrt(ESteel * Fyc) / tDimension,
                              ETUnit.FORCE_UNIT,
                              $"DG 4 Section 3.2.17, Eqn {eqNum}")
                              .WithDetail("E", ETUnit.STRESS_UNIT, ESteel)
                              .WithDetail("Fyc", ETUnit.STRESS_UNIT, Fyc)
                              .WithDetail("twc", ETUnit.LENGTH_SMALL_UNIT, twc)
                              .WithDetail("h", ETUnit.LENGTH_SMALL_UNIT, tDimension)
                              .WithDetail("K", ETUnit.UNITLESS_UNIT, C * 24.0);
    }

    /// <summary>
    /// DG 4 Section 3.2.18.
    /// </summary>
    public static SpecCapacity ColumnWebLocalCrippling(double Fyc, double dc, double tfc, double twc, double N, double? distFromTOCtoCompressionFlange)
    {
      // N/dc picks between the two near-end formulas below and scales the bearing-length term in
      // both.
      var NdivGreaterBound = N / dc;
      // tw/tf appears raised to 1.5 in the bracket and also inverted under the square root.
      var twDividedByTf = twc / tfc;
      // This bracket, 1 + 3(N/d)(tw/tf)^1.5, serves both the interior case and the near-end case
      // with a short bearing length.
      var equation1 = 1.0 + 3.0 * NdivGreaterBound * Math.Pow(twDividedByTf, 1.5);
      // This bracket, 1 + (4N/d − 0.2)(tw/tf)^1.5, applies only near the column end when N/d is at
      // least 0.2.
      var equation2 = 1.0 + (4.0 * NdivGreaterBound - 0.2) * Math.Pow(twDividedByTf, 1.5);

      double C;
      string eqNum;
      double RHS;
      // Writing this as a negated "less than" sends a null distance here, to the interior case
      // with C = 0.8.
      if (!(distFromTOCtoCompressionFlange < 0.5 * dc))
      {
        C = 0.8;
        RHS = equation1;
        eqNum = "3.29";
      }
      else if (NdivGreaterBound >= 0.2)
      {
        // Near the column end with N/dc ≥ 0.2, the factor is halved to 0.4 and the second bracket
        // is used.
        C = 0.4;
        RHS = equation2;
        eqNum = "3.31";
      }
      else
      {
        // Near the end with a short bearing length, the factor is 0.4 and the interior bracket is
        // kept.
        C = 0.4;
        RHS = equation1;
        eqNum = "3.30";
      }

      // The strength is C·twc²·bracket·√(E·Fyc·tfc/twc). For example, N = 1, dc = 14, tfc = 0.75,
      // twc = 0.5 and Fyc = 50 in the interior case give 0.8·0.25·1.117·1474.8 ≈ 329.4.
      return new SpecCapacity(C * twc * twc * RHS * Math.Sqrt(ESteel * Fyc / twDividedByTf),
                              ETUnit.FORCE_UNIT,
                              $"DG 4 Section 3.2.18, Eqn {eqNum}")
                 .WithDetail("E", ETUnit.STRESS_UNIT, ESteel)
                 .WithDetail("Fyc", ETUnit.STRESS_UNIT, Fyc)
                 .WithDetail("dc", ETUnit.LENGTH_SMALL_UNIT, dc)
                 .WithDetail("tfc", ETUnit.LENGTH_SMALL_UNIT, tfc)
                 .WithDetail("twc", ETUnit.LENGTH_SMALL_UNIT, twc)
                 .WithDetail("N", ETUnit.LENGTH_SMALL_UNIT, N);
    }

    #endregion Check for Constraints

    #region Yield Line Calculations

    #region Yield Line Parameters

    /// <summary>
    /// Calculate the yield line parameter Yc.
    /// </summary>
    /// <param name="bfc">The width of the column flange.</param>
    /// <param name="g">The gage of the bolts.</param>
    private static SpecCapacity CalcColumnYieldLineParameter(Configuration configuration, bool isStiffenedColumn,
                                                             double g, double bfc, double c, double psi, double pso,
                                                             double? pb, IEnumerable<double> hi)
    {
      // s = ½√(bfc·g). For example, bfc = 10 and g = 5.5 give ½√55 ≈ 3.71.
      var s = 0.5 * Math.Sqrt(bfc * g);
      // Only the stiffened-column variants receive this min(psi, s), and they receive it in place
      // of psi. The unstiffened variants get s and c instead.
      var sLimited = Math.Min(psi, s);
      // The column tables depend only on four versus eight bolts, so both four-bolt plate
      // configurations share one case, and the column stiffener flag picks the variant.
      switch (configuration)
      {
        case Configuration.FourBoltUnstiffened:
        case Configuration.FourBoltStiffened:
          if (!isStiffenedColumn)
            return ColumnYieldLine_4BoltUnstiffened(bfc, g, c, s, hi);
          else
            return ColumnYieldLine_4BoltStiffened(bfc, g, s, sLimited, pso, hi);
        case Configuration.EightBoltStiffened:
          if (!isStiffenedColumn)
            return ColumnYieldLine_8BoltUnstiffened(bfc, g, c, s, pb, hi);
          else
            return ColumnYieldLine_8BoltStiffened(bfc, g, s, sLimited, pso, pb, hi);
        // An unknown configuration throws, unlike the input errors elsewhere, which come back as
        // messages.
        default: throw new ArgumentOutOfRangeException(nameof(configuration), configuration, Resources.AddedANewEnumValue);
      }
    }

    /// <summary>
    /// Table 3.4 4E Unstiffened
    /// </summary>
    private static SpecCapacity ColumnYieldLine_4BoltUnstiffened(double bfc, double g, double c, double s, IEnumerable<double> hi)
    {
      // The two arms arrive sorted, so h0 is the larger one and h1 the smaller.
      var rows = CheckForErrorsAndOrder(2, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.4 (unstiffened)");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      var sigmaLC = (h1 + h0) / s;
      // The c terms give the inner row 0.75c and the outer row 0.25c, plus 0.5c² for the region
      // between.
      var suum = h1 * (s + 0.75 * c) + h0 * (s + 0.25 * c) + 0.5 * c * c;
      // Yc = ½bfc·Σ(h/s) + (2/g)·sum + g/2. For example, bfc = 10, g = 5.5, s ≈ 3.71, c = 3 and h
      // = [20, 15] give about 47.2 + 63.5 + 2.75 ≈ 113.4.
      return new SpecCapacity(0.5 * bfc * sigmaLC + 2.0 * suum / g + 0.5 * g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.4 (unstiffened)")
                              .WithDetail("bfc", ETUnit.LENGTH_SMALL_UNIT, bfc)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("c", ETUnit.LENGTH_SMALL_UNIT, c)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("h0", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h1);
    }

    /// <summary>
    /// Table 3.4 4ES Stiffened
    /// </summary>
    private static SpecCapacity ColumnYieldLine_4BoltStiffened(double bfc, double g, double s, double psi, double pso, IEnumerable<double> hi)
    {
      var rows = CheckForErrorsAndOrder(2, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.4 (stiffened)");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      // Here psi is the value already limited to min(psi, s) by the caller. Each arm is divided by
      // both s and its own stiffener distance.
      var sigmaLC = h1 / s + h1 / psi + h0 / s + h0 / pso;
      var suum = h1 * (s + psi) + h0 * (s + pso);
      return new SpecCapacity(0.5 * bfc * sigmaLC + 2.0 * suum / g,
                              ETUnit.MOMENT_UNIT,
                              "DG 4 Table 3.4 (stiffened)")
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("bfc", ETUnit.LENGTH_SMALL_UNIT, bfc)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("psi", ETUnit.LENGTH_SMALL_UNIT, psi)
                              .WithDetail("pso", ETUnit.LENGTH_SMALL_UNIT, pso)
                              .WithDetail("h0", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h1);
    }

    /// <summary>
    /// Table 3.5 8E Unstiffened
    /// </summary>
    private static SpecCapacity ColumnYieldLine_8BoltUnstiffened(double bfc, double g, double c, double s, double? pb, IEnumerable<double> hi)
    {
      // A missing bolt pitch returns a message before the lever arms are checked.
      if (pb == null)
        return new SpecCapacity($"Bolt row spacing must have a value in the 8ES configuration.",
                                ETUnit.LENGTH_SMALL_UNIT,
                                "DG 4 Table 3.5 (unstiffened)");
      var rows = CheckForErrorsAndOrder(4, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.5 (unstiffened)");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      var h2 = rows.Item[2];
      var h3 = rows.Item[3];
      // In the unstiffened eight-bolt case, only the outermost and innermost arms, h0 and h3,
      // carry the bfc/s term.
      var sigmaLC = (h0 + h3) / s;
      // The pitch pb and the c terms weight the middle rows differently. The four arms are
      // reported as h1 to h4 although they are h0 to h3 here.
      var suum = h0 * (pb.Value + 0.5 * c + s) + h1 * (0.5 * pb.Value + 0.25 * c) + h2 * (0.5 * pb.Value + 0.5 * c) + h3 * s;
      return new SpecCapacity(0.5 * bfc * sigmaLC + 2.0 * suum / g + 0.5 * g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.5 (unstiffened)")
                              .WithDetail("bfc", ETUnit.LENGTH_SMALL_UNIT, bfc)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("c", ETUnit.LENGTH_SMALL_UNIT, c)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("pb", ETUnit.LENGTH_SMALL_UNIT, pb.Value)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h2", ETUnit.LENGTH_SMALL_UNIT, h1)
                              .WithDetail("h3", ETUnit.LENGTH_SMALL_UNIT, h2)
                              .WithDetail("h4", ETUnit.LENGTH_SMALL_UNIT, h3);
    }

    /// <summary>
    /// Table 3.5 8ES Stiffened
    /// </summary>
    private static SpecCapacity ColumnYieldLine_8BoltStiffened(double bfc, double g, double s, double psi, double pso, double? pb, IEnumerable<double> hi)
    {
      if (pb == null)
        return new SpecCapacity($"Bolt row spacing must have a value in the 8ES configuration.", ETUnit.LENGTH_SMALL_UNIT,
                                "DG 4 Table 3.5 (stiffened)");
      var rows = CheckForErrorsAndOrder(4, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.5 (stiffened)");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      var h2 = rows.Item[2];
      var h3 = rows.Item[3];
      var sigmaLC = h0 / s + h1 / pso + h2 / psi + h3 / s;
      // Unlike the unstiffened table, the constant pb² and a full g are added, and the h values
      // are reported with labels shifted up by one.
      var suum = h0 * (s + 0.25 * pb.Value) + h1 * (pso + 0.75 * pb.Value) + h2 * (psi + 0.25 * pb.Value) + h3 * (s + 0.75 * pb.Value) + pb.Value * pb.Value;
      return new SpecCapacity(0.5 * bfc * sigmaLC + 2.0 * suum / g + g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.5 (stiffened)")
                              .WithDetail("bfc", ETUnit.LENGTH_SMALL_UNIT, bfc)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("psi", ETUnit.LENGTH_SMALL_UNIT, psi)
                              .WithDetail("pso", ETUnit.LENGTH_SMALL_UNIT, pso)
                              .WithDetail("pb", ETUnit.LENGTH_SMALL_UNIT, pb.Value)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h2", ETUnit.LENGTH_SMALL_UNIT, h1)
                              .WithDetail("h3", ETUnit.LENGTH_SMALL_UNIT, h2)
                              .WithDetail("h4", ETUnit.LENGTH_SMALL_UNIT, h3);
    }

    /// <summary>
    /// DG 4 Section 3.2.14.
    /// </summary>
    /// <param name="de">The distance between the end plate edge and the center of the bolt row.</param>
    /// <param name="bp">The end plate width.</param>
    private static SpecCapacity CalcYieldLineParameter(double g, double bp, double bf, double de, double pfi, double pfo,
                                                       Configuration configuration, double? pb, IEnumerable<double> hi)
    {
      // The effective width, min(bp, bf + 1), is used both for s and for the bp term in every
      // table.
      var bpEffective = EffectiveEndPlateWidth(bp, bf);

      var s = 0.5 * Math.Sqrt(bpEffective * g);
      // This min(pfi, s) is passed on as pfi, so each table below uses the limited inner pitch.
      // For example, pfi = 2 and s = 3.5 pass 2.
      var sLimited = Math.Min(pfi, s);
      switch (configuration)
      {
        case Configuration.FourBoltUnstiffened: return YieldLineParameter_4E(g, bpEffective, s, sLimited, pfo, hi);
        case Configuration.FourBoltStiffened: return YieldLineParameter_4ES(g, bpEffective, de, s, sLimited, pfo, hi);
        case Configuration.EightBoltStiffened: return YieldLineParameter_8ES(g, bpEffective, de, s, sLimited, pfo, pb, hi);
        default: throw new ArgumentOutOfRangeException(nameof(configuration), configuration, Resources.AddedANewEnumValue);
      }
    }

    /// <summary>
    /// Table 3.1
    /// </summary>
    private static SpecCapacity YieldLineParameter_4E(double g, double bp, double s, double pfi, double pfo, IEnumerable<double> hi)
    {
      var rows = CheckForErrorsAndOrder(2, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.1");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      // The −0.5 constant is part of the σ bracket, so it is scaled by ½bp along with the h terms.
      var sigmaLC = h1 * (1.0 / pfi + 1.0 / s) + h0 / pfo - 0.5;
      // Only the inner arm h1 appears in the g term for the four-bolt unstiffened plate.
      var suum = h1 * (pfi + s);
      return new SpecCapacity(0.5 * bp * sigmaLC + 2.0 * suum / g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.1")
                              .WithDetail("bp (effective)", ETUnit.LENGTH_SMALL_UNIT, bp)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("pfi", ETUnit.LENGTH_SMALL_UNIT, pfi)
                              .WithDetail("pfo", ETUnit.LENGTH_SMALL_UNIT, pfo)
                              .WithDetail("h0", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h1);
    }

    /// <summary>
    /// Table 3.2
    /// </summary>
    private static SpecCapacity YieldLineParameter_4ES(double g, double bp, double de, double s, double pfi, double pfo, IEnumerable<double> hi)
    {
      var rows = CheckForErrorsAndOrder(2, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.2");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      // Case 1 applies when the edge distance de is at most s; the outer yield line then lies at
      // the plate edge, 1/(2de) in place of 1/s, and de takes the place of s in the sum.
      bool case1 = de <= s;
      var term1 = case1 ? 0.5 / de : 1.0 / s;
      // sMin equals de in Case 1 and s in Case 2, so the outer row's sum term matches the chosen
      // pattern.
      var sMin = Math.Min(de, s);
      // For example, de = 1.5 and s = 3.5 select Case 1, making the outer term h0·(1/3 + 1/pfo)
      // instead of h0·(1/3.5 + 1/pfo).
      var sigmaLC = h1 * (1.0 / pfi + 1.0 / s) + h0 * (term1 + 1.0 / pfo);
      var suum = h1 * (pfi + s) + h0 * (sMin + pfo);
      return new SpecCapacity(0.5 * bp * sigmaLC + 2.0 * suum / g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.2")
                              .WithDetail(new TextDetail($"Yield line pattern: Case {(case1 ? "1" : "2")}"))
                              .WithDetail("bp (effective)", ETUnit.LENGTH_SMALL_UNIT, bp)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("de", ETUnit.LENGTH_SMALL_UNIT, de)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("pfi", ETUnit.LENGTH_SMALL_UNIT, pfi)
                              .WithDetail("pfo", ETUnit.LENGTH_SMALL_UNIT, pfo)
                              .WithDetail("h0", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h1);
    }

    /// <summary>
    /// Table 3.3
    /// </summary>
    private static SpecCapacity YieldLineParameter_8ES(double g, double bp, double de, double s, double pfi, double pfo, double? pb, IEnumerable<double> hi)
    {
      if (pb == null)
        return new SpecCapacity($"Bolt row spacing must have a value in the 8ES configuration.",
                                ETUnit.LENGTH_SMALL_UNIT,
                                "DG 4 Table 3.3");
      var rows = CheckForErrorsAndOrder(4, hi);
      if (rows.Error != null)
        return new SpecCapacity(rows.Error, ETUnit.LENGTH_SMALL_UNIT, "DG 4 Table 3.3");
      var h0 = rows.Item[0];
      var h1 = rows.Item[1];
      var h2 = rows.Item[2];
      var h3 = rows.Item[3];
      // The same edge test as for the four-bolt stiffened plate chooses between 1/(2de) and 1/s
      // for the outermost arm.
      var case1 = de <= s;
      var termI = case1 ? 0.5 / de : 1.0 / s;
      var sMin = Math.Min(de, s);
      var sigmaLC = h0 * termI + h1 * (1.0 / pfo) + h2 * (1.0 / pfi) + h3 * (1.0 / s);
      // The pb/4 and 0.75pb weights alternate between rows, and pb² is added as a constant.
      var suum = h0 * (sMin + pb.Value / 4.0) + h1 * (pfo + 0.75 * pb.Value) + h2 * (pfi + pb.Value / 4.0) + h3 * (s + 0.75 * pb.Value) + pb.Value * pb.Value;
      // A full g is added here, where the four-bolt unstiffened column table adds g/2.
      return new SpecCapacity(0.5 * bp * sigmaLC + 2.0 * suum / g + g,
                              ETUnit.LENGTH_SMALL_UNIT,
                              "DG 4 Table 3.3")
                              .WithDetail(new TextDetail($"Yield line pattern: Case {(case1 ? "1" : "2")}"))
                              .WithDetail("bp (effective)", ETUnit.LENGTH_SMALL_UNIT, bp)
                              .WithDetail("g", ETUnit.LENGTH_SMALL_UNIT, g)
                              .WithDetail("de", ETUnit.LENGTH_SMALL_UNIT, de)
                              .WithDetail("s", ETUnit.LENGTH_SMALL_UNIT, s)
                              .WithDetail("pfi", ETUnit.LENGTH_SMALL_UNIT, pfi)
                              .WithDetail("pfo", ETUnit.LENGTH_SMALL_UNIT, pfo)
                              .WithDetail("pb", ETUnit.LENGTH_SMALL_UNIT, pb.Value)
                              .WithDetail("h1", ETUnit.LENGTH_SMALL_UNIT, h0)
                              .WithDetail("h2", ETUnit.LENGTH_SMALL_UNIT, h1)
                              .WithDetail("h3", ETUnit.LENGTH_SMALL_UNIT, h2)
                              .WithDetail("h4", ETUnit.LENGTH_SMALL_UNIT, h3);
    }

    #endregion Yield Line Parameters

    #region Utility Functions

    /// <summary>
    /// The checks run in this order: null, sort, count, sign. Returning a string gives an error
    /// result, and the caller then reads rows.Error.
    /// </summary>
    private static Return<IReadOnlyList<double>> CheckForErrorsAndOrder(int expectedLength, IEnumerable<double> hi)
    {
      if (hi == null) return "Must define bolt distance lever arm values.";
      // Sorting before any use fixes the meaning of each index, so h0 is the largest arm. For
      // example, [15, 20] becomes [20, 15]. Duplicates are kept.
      IReadOnlyList<double> sorted = hi.OrderByDescending(i => i).Execute();
      // The count must match exactly; for example, three arms for a four-bolt layout are rejected,
      // with the count reported.
      if (sorted.Count != expectedLength)
        return $"Expecting {expectedLength} bolt distance lever arms but got {sorted.Count} instead.";
      // Only values below zero are rejected here.
      if (sorted.Any(i => i < 0))
        return $"All bolt distance lever arms must be positive.";
      return new Return<IReadOnlyList<double>>(sorted);
    }

    #endregion Utility Functions

    #endregion Yield Line Calculations

    #region Bolt Row Capacity

    /// <summary>
    /// Holds one bolt row's shear, bearing and optional tearout results, each tagged with the row's
    /// name.
    /// </summary>
    public class BoltRowCapacity
    {
      public string RowName { get; }
      public double? TearoutLc { get; }
      public SpecCapacity Shear { get; }
      public SpecCapacity Bearing { get; }
      public SpecCapacity Tearout { get; }
      /// <summary>
      /// The pick is made by SpecCapacityComparer.Controlling among the three results, and Tearout
      /// may be null when no lc was given.
      /// </summary>
      public SpecCapacity Controlling => SpecCapacityComparer.Controlling(Shear, Bearing, Tearout);
      /// <summary>
      /// Doubles the capacity of the controlling mode to give the capacity of the whole row.
      /// </summary>
      public double Capacity => 2.0 * Controlling.Capacity;

      /// <summary>
      /// Whether lc is present decides whether a tearout result must be supplied, as the assertions
      /// below enforce.
      /// </summary>
      public BoltRowCapacity(int row, double? lc, SpecCapacity shear, SpecCapacity bearing, SpecCapacity tearout)
      {
        Debugging.AssertObject(shear, nameof(shear) + " capacity must be defined");
        Debugging.AssertObject(bearing, nameof(bearing) + " capacity must be defined");
        if (lc != null)
          Debugging.AssertObject(tearout, nameof(tearout) + " capacity must be defined");
        else
          Debugging.AssertCondition(tearout == null, nameof(tearout) + " should not be defined without lc");
        RowName = $"Row {row}";
        TearoutLc = lc;
        // Each result's reference is replaced with the row name and mode, so whichever one
        // controls reports where it came from. Tearout is renamed only when it exists.
        Shear = shear.WithReference($"{RowName}: Shear Controls");
        Bearing = bearing.WithReference($"{RowName}: Bearing Controls");
        Tearout = tearout?.WithReference($"{RowName}: Tearout Controls");
      }
    }

    #endregion Bolt Row Capacity
  }
}

/*
 * Checks flexural buckling of one or more rectangular plates in compression. The constructor
 * derives r, KL/r, Fe and Fcr from thickness, width, K and unbraced length, then sets the nominal
 * capacity. Read-only properties expose each intermediate value to the report. Whether the check
 * applies decides both the capacity and which report template mLocalReportPath returns, and every
 * result is fixed at construction.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.ComponentModel;
using static IXRARIX.Core.Units.ETUnitFormat;
using static IXRARIX.Core.Units.ETUnit;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VAConnect
{
  [Summary("LoadKey", "PlateCount", "SlendernessRatio", "Fe", "Fcr", "Ru", "PhiTimesCapacity", "Equation", "UnityValue")]
  [DisplayName("Plate Compression Buckling")]
  public class PlateCompressionBucklingLS : BaseLS
  {
    /// <summary>
    /// The detailed report is chosen only when the check applies, because otherwise every
    /// intermediate field below is left at its default.
    /// </summary>
    protected override string mLocalReportPath
    {
      get
      {
        if (Applies)
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateCompressionBucklingLS.rdlc";
        }
        else
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                    }
      }
    }

    private readonly double k;
    private readonly double unbracedLength;

    private readonly double mThickness;
    private readonly int mPlateCount;
    private readonly double mR;
    private readonly double mSlendernessRatio;
    private readonly double mFy;
    private readonly double mFe;
    private readonly double mFcr;
    private readonly double mAg;
    private readonly string mEquation;
    private readonly string element;

    public PlateCompressionBucklingLS(string element, double fy, double t, double width, double unbracedLength, double k, double ru, string set, string combo, int key)
      : this(element, fy, t, 1, width, unbracedLength, k, ru, set, combo, key)
    {
      
    }
    public PlateCompressionBucklingLS(string element, double fy, double t, int plateCount, double width, double unbracedLength, double k, double ru, string set, string combo, int key)
      : base(set, combo, key)
    {
      Debugging.AssertCondition(fy > 0.0, "Fy must be greater than zero in PlateCompressionBucklingLS");
      Debugging.AssertCondition(t > 0.0, "plate thickness must be greater than zero in PlateCompressionBucklingLS");
      Debugging.AssertCondition(width > 0.0, "plate width must be greater than zero in PlateCompressionBucklingLS");
      Debugging.AssertCondition(ru >= 0.0, "pu sent to PlateCompressionBucklingLS should be positive");
      Debugging.AssertCondition(k > 0.0, "k sent to PlateCompressionBucklingLS needs to be between 0 and 1");
      Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");
      this.element = element;
      // A zero demand or a negative unbraced length turns the check off. In that case k, L, r, Fe,
      // Fcr, Ag and the equation label are never assigned and keep zero or null.
      this.Applies = ru > 0.0 && unbracedLength >= 0.0;

      if (Applies)
      {
        this.k = k;
        // A zero length is raised to the tolerance so KL/r stays above zero and Fe does not come
        // from a division by zero.
        this.unbracedLength = DoubleUtility.IsZero(unbracedLength) ? DoubleUtility.Tolerance : unbracedLength;
        this.mThickness = t;
        this.mPlateCount = plateCount;
        mAg = t * width;
        // t/√12 is the radius of gyration of a rectangle about its thin direction; the width
        // cancels out, so only thickness matters here.
        mR = Thickness / Math.Sqrt(12.0);
        // This reads through the K, L and R properties, so k, unbracedLength and mR must already
        // be assigned; moving these lines down would feed zeros into the slenderness.
        mSlendernessRatio = K * L / R;
        mFy = fy;
        mFe = Math.Pow(Math.PI, 2.0) * 29000 / Math.Pow(SlendernessRatio, 2.0);
        // Fcr switches on Fy/Fe ≤ 2.25, and the next line records the matching label. Example: t =
        // 0.5, K = 0.65, L = 6 gives r = 0.1443, KL/r = 27.02, and Fe = π²·29000/27.02² ≈ 392.
        // With Fy = 36, Fy/Fe ≈ 0.092, so Fcr = 0.658^0.092·36 ≈ 34.6 and the label is E3-2.
        mFcr = Fy / Fe <= 2.25 ? Math.Pow(0.658, Fy / Fe) * Fy : 0.877 * Fe;
        mEquation = Fy / Fe <= 2.25 ? "E3-2" : "E3-3";
        Debugging.AssertCondition(SlendernessRatio > 0.0, "SlendernessRatio ratio must be greater than zero PlateCompressionBucklingLS");
        Debugging.AssertCondition(Fcr <= Fy + DoubleUtility.Tolerance, "Fcr shouldn't be greater than Fy in PlateCompressionBucklingLS calculations");
        Debugging.AssertCondition(Fe > 0.0, "Fe must be greater than zero in PlateCompressionBucklingLS");
        // Each plate contributes the same Ag·Fcr, so capacity scales linearly with the plate
        // count.
        NominalCapacity = Ag * Fcr * PlateCount;
      }
      else
      {
        // A check that does not apply gets the largest double as its nominal capacity rather than
        // zero.
        NominalCapacity = double.MaxValue;
      }
      // Phi, demand and code text are set on both branches, so they are present whether or not the
      // check applies. Unlike the tension yield check, demand is stored as passed, without taking
      // its magnitude.
      Phi = 0.9;
      Demand = ru;
      CodeText = "Plate Flexural Buckling";
    }


    [Units(UNITLESS_UNIT)]
    [Format(FIXED_UNIT, 2)]
    public double K
    {
      get
      {
        return k;
      }
    }
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double L
    {
      get
      {
        return unbracedLength;
      }
    }
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Thickness
    {
      get
      {
        return mThickness;
      }
    }
    [DisplayName("Plate Count")]
    public int PlateCount
    {
      get
      {
        return mPlateCount;
      }
    }
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    [DisplayName("r")]
    public double R
    {
      get
      {
        return mR;
      }
    }
    [Format(FIXED_UNIT, 3)]
    [Units(UNITLESS_UNIT)]
    [DisplayName("KL/r")]
    public double SlendernessRatio
    {
      get
      {
        return mSlendernessRatio;
      }
    }
    [Units(STRESS_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Fy
    {
      get
      {
        return mFy;
      }
    }
    [Units(STRESS_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Fe
    {
      get
      {
        return mFe;
      }
    }
    [Units(STRESS_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Fcr
    {
      get
      {
        return mFcr;
      }
    }
    [Units(AREA_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Ag
    {
      get
      {
        return mAg;
      }
    }
    [DisplayName("AISC Eq.")]
    public string Equation
    {
      get
      {
        return mEquation;
      }
    }
    [Units(FORCE_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Ru
    {
      get
      {
        return Demand;
      }
    }
    [Units(FORCE_UNIT)]
    [Format(NICE_UNIT, -1)]
    [DisplayName("ϕRn")]
    public double PhiTimesCapacity
    {
      get
      {
        return Strength;
      }
    }
    public string Element
    {
      get
      {
        return element;
      }
    }
    public override string Title
    {
      // The title joins the fixed heading with the element name, for example "Compression Buckling
      // - Gusset".
      get { return BuildTitle(Element); }
    }

    public static string BuildTitle()
    {
      return "Compression Buckling";
    }
    public static string BuildTitle(string element)
    {
      return BuildTitle() + " - " + element;
    }
  }
}

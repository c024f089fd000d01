/*
 * Checks gross tension yielding of one or more plates. Nominal capacity is Fy times length times
 * thickness times plate count, with phi 0.9, and the properties expose those inputs plus the
 * resulting strength for the report. The check applies only to positive demand, yet the demand is
 * stored as a magnitude either way. An optional Whitmore message is carried through to WhitmoreMsg
 * unchanged.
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
  [Summary("LoadKey", "Length", "Thickness", "PlateCount", "Fy", "Ru", "PhiTimesCapacity", "UnityValue")]
  [DisplayName("Plate Tension Yield")]
  public class PlateTensionYieldLS : BaseLS
  {
    /// <summary>
    /// The detailed report is used only when demand is positive; otherwise the does-not-apply
    /// template is used.
    /// </summary>
    protected override string mLocalReportPath
    {
      get
      {
        if (Applies)
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateTensionYieldLS.rdlc";
        }
        else
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                    }
      }
    }

    private readonly double fy;

    private readonly double thickness;
    private readonly int plateCount;

    private readonly double length;
    readonly string element;
    readonly string whitmoreMsg;


    public PlateTensionYieldLS(string element, double fy, double t, double length,
      double demand, string loadset, string loadcombo, int loadkey, string whitmoreMsg = " ")
    : this(element, fy, t, 1, length, demand, loadset, loadcombo, loadkey, whitmoreMsg)
    {

    }
    /// <summary>
    /// whitmoreMsg defaults to a single space, not an empty string.
    /// </summary>
    public PlateTensionYieldLS(string element, double fy, double t, int plateCount, double length,
      double demand, string loadset, string loadcombo, int loadkey, string whitmoreMsg = " ")
      : base(loadset, loadcombo, loadkey)
    {
      Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");
      this.element = element;
      this.fy = fy;
      this.thickness = t;
      this.plateCount = plateCount;
      this.length = length;
      // Zero or negative demand turns the check off. Demand still holds the absolute value, so an
      // input of −50 is stored and reported as 50.
      this.Applies = demand > 0.0;
      Demand = Math.Abs(demand);
      this.whitmoreMsg = whitmoreMsg;
      // This reads the Fy, Length, Thickness and PlateCount properties, so their fields must be
      // assigned above it. Example: Fy = 36, length 10, t = 0.5 and two plates give 36·10·0.5·2 =
      // 360. The capacity is computed even when the check does not apply.
      NominalCapacity = Fy * Length * Thickness * PlateCount;
      Phi = 0.9;
      CodeText = "Plate Tension Yielding";
    }

    [Units(STRESS_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Fy
    {
      get
      {
        return fy;
      }
    }

    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Thickness
    {
      get
      {
        return thickness;
      }
    }
    [DisplayName("Plate Count")]
    public int PlateCount
    {
      get
      {
        return plateCount;
      }
    }

    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Length
    {
      get
      {
        return length;
      }
    }
    [Format(NICE_UNIT, -1)]
    [Units(FORCE_UNIT)]
    [DisplayName("ϕRn")]
    public double PhiTimesCapacity
    {
      get
      {
        return Strength;
      }
    }
    /// <summary>
    /// Returns the same value as NominalCapacity, under the name Fn with force units attached.
    /// </summary>
    [Format(NICE_UNIT, -1)]
    [Units(FORCE_UNIT)]
    public double Fn
    {
      get
      {
        return NominalCapacity;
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

    public string Element
    {
      get
      {
        return element;
      }
    }
    public string WhitmoreMsg
    {
      get
      {
        return whitmoreMsg;
      }
    }
    public override string Title
    {
      // The title joins the fixed heading with the element name, for example "Tension Yield -
      // Gusset".
      get { return BuildTitle(Element); }
    }

    public static string BuildTitle()
    {
      return "Tension Yield";
    }
    public static string BuildTitle(string element)
    {
      return BuildTitle() + " - " + element;
    }
  }
}

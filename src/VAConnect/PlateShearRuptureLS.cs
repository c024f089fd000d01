/*
 * Sets up a shear rupture check along the plate's Y length, deducting one standard hole per bolt
 * row. It passes the per-plate net shear area, with Fu and the plate count, to
 * ElementShearRuptureLS. The plate and bolt group are kept so the report can show thickness, plate
 * length, bolt count, bolt size and hole size.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Units.ETUnitFormat;
using static IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.VAConnect
{
  [Summary("LoadKey", "NumBoltsY", "BoltDia", "HoleSize", "Anv", "Fu", "Ru", "PhiTimesCapacity", "UnityValue")]
  [DisplayName("Plate Shear Rupture")]
  public partial class PlateShearRuptureLS : ElementShearRuptureLS
  {
    /// <summary>
    /// The detailed report is used only when the check applies; otherwise the shared does-not-apply
    /// template is used.
    /// </summary>
    protected override string mLocalReportPath
    {
      get
      {
        if (Applies)
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateShearRuptureLS.rdlc";
        }
        else
                {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
        }
      }
    }
    private readonly SteelPlate mPlate;
    private readonly BoltGroup mBolts;
    private readonly double lengthRupture;

    [Format(NICE_UNIT, -1)]
    [Units(LENGTH_SMALL_UNIT)]
    public double Thickness
    {
      get
      {
        return mPlate.Thickness;
      }
    }

    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double LengthRupture
    {
      get
      {
        return lengthRupture;
      }
    }

    [DisplayName("Bolts")] public string NumBoltsY => mBolts.CountY.ToString();

    [DisplayName("Bolt Size")]
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double BoltDia => mBolts.Typical.Diameter;

    [DisplayName("Hole Size")]
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double HoleSize => mHoleSize;
    private readonly double mHoleSize;

    [Format(NICE_UNIT, -1)]
    [Units(LENGTH_SMALL_UNIT)]
    public double PlateLength => mPlate.LengthY;

    /// <summary>
    /// Both the base area and the reported hole size use this standard hole diameter, so the two
    /// always agree.
    /// </summary>
    private static double HSize(BoltDiameter size)
    {
      return Spec.CalcStandardHoleDiameter(size, true);
    }
    /// <summary>
    /// Net length times thickness. For LengthY = 12, CountY = 4, a 0.9375 hole and t = 0.375, Anv =
    /// (12 − 3.75)·0.375 = 3.094.
    /// </summary>
    private static double AnvPerPlate(double lenght, int boltCount, BoltDiameter size, double thickness)
    {
      return (lenght - (boltCount * HSize(size))) * thickness;
    }

    /// <summary>
    /// Net shear rupture along the plate length through one hole per bolt row.
    /// </summary>
    public PlateShearRuptureLS(string element, SteelPlate _plate, int plateCount, BoltGroup _bolts, double _demandY,
      string loadset, string loadcombo, int loadkey)
    : base(element, _demandY, _plate.Fu, plateCount, AnvPerPlate(_plate.LengthY, _bolts.CountY, _bolts.Typical.Size, _plate.Thickness),
      loadset, loadcombo, loadkey)
    {
      mPlate = _plate;
      mBolts = _bolts;
      mHoleSize = HSize(_bolts.Typical.Size);
      // Same net length that AnvPerPlate uses, kept without thickness for the report; 8.25 in the
      // example above.
      lengthRupture = _plate.LengthY - _bolts.CountY * mHoleSize;
    }

    /// <summary>
    /// Single-plate form, forwarding a plate count of 1.
    /// </summary>
    public PlateShearRuptureLS(string element, SteelPlate _plate, BoltGroup _bolts, double _demandY,
      string loadset, string loadcombo, int loadkey)
    :this(element, _plate, 1, _bolts, _demandY,
      loadset, loadcombo, loadkey)
    {

    }
  }
}

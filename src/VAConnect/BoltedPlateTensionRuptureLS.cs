/*
 * Sets up a tension rupture check for one or more bolted plates. It derives gross and net areas
 * from the bolt group's effective length and passes them to ElementTensionRuptureLS with Fu and U
 * fixed at 1. The helpers each call Spec.LeffectiveBolts on their own, so it runs three times per
 * construction: once for Ag, once again inside An, and once for the message.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using static IXRARIX.Core.Units.ETUnitFormat;
using static IXRARIX.Core.Units.ETUnit;

namespace IXRARIX.VAConnect
{
  [Summary(
    "LoadKey",
    "BoltDia",
    "NumBoltsY",
    "Ag",
    "An",
    "U",
    "Ae",
    "Fu",
    "Ru",
    "PhiTimesCapacity",
    "UnityValue")]
  [DisplayName("Plate Tension Rupture")]
  public partial class BoltedPlateTensionRuptureLS: ElementTensionRuptureLS
  {
    /// <summary>
    /// The bolt count and diameter columns read this after construction; the area math uses the
    /// group only inside the static helpers.
    /// </summary>
    private readonly BoltGroup mBolts;

    /// <summary>
    /// Single-plate form; it forwards with a plate count of 1.
    /// </summary>
    public BoltedPlateTensionRuptureLS(string element, SteelPlate plate, BoltGroup group,
                                         double tu, Cartesian loadDirection, 
                                         string loadset, string loadcombo, int loadkey)
      : this(element, plate, 1, group, tu, loadDirection,
             loadset, loadcombo, loadkey)
    {

    }

    /// <summary>
    /// All of a plate's tension passes through the bolts, so U is 1 (Table D3.1 Case 1).
    /// </summary>
    public BoltedPlateTensionRuptureLS(string element, SteelPlate plate, int plateCount, BoltGroup group,
                                         double tu, Cartesian loadDirection,
                                         string loadset, string loadcombo, int loadkey)
      : base(element, tu, plate.Fu, plateCount, CalcAg(plate, group, loadDirection), CalcAn(plate, group, loadDirection),
             1, "Case 1", loadset, loadcombo, loadkey, null, MSG(plate, group, loadDirection))
    {
      mBolts = group;
    }

    /// <summary>
    /// Item1 of the effective-length tuple is a length, so multiplying by thickness gives the gross
    /// area of the rupture path.
    /// </summary>
    private static double CalcAg(SteelPlate plate, BoltGroup group, Cartesian loadDirection)
    {
      return Spec.LeffectiveBolts(plate, group, loadDirection).Item1 * plate.Thickness;
    }
    private static string MSG(SteelPlate plate, BoltGroup group, Cartesian loadDirection)
    {
      // Item3 of the same tuple is the text handed to the base as the message.
      return Spec.LeffectiveBolts(plate, group, loadDirection).Item3;
    }
    private static double CalcAn(SteelPlate plate, BoltGroup group, Cartesian loadDirection)
    {
      var diaMax = Spec.CalcStandardHoleDiameter(group.Typical.Size, true);
      // Deducts one standard hole per bolt row along Y from Ag. For t = 0.5, Ag = 6, a 0.9375 hole
      // and 3 rows, An = 6 − 0.5·0.9375·3 = 4.594.
      return CalcAg(plate, group, loadDirection) - plate.Thickness * diaMax * group.CountY;
    }

    [DisplayName("Bolts")]
    public string NumBoltsY => mBolts.CountY.ToString();

    [DisplayName("Bolt Dia.")]
    [Units(LENGTH_SMALL_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double BoltDia
    {
      get
      {
        return mBolts.Typical.Diameter;
      }
    }
  }
}

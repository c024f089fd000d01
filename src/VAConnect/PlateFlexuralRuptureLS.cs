/*
 * Checks flexural rupture of one or more bolted plates from the net plastic section modulus: the
 * full plate modulus minus the bolt-hole deduction, passed with Fu to FlexuralRuptureBaseLS. The
 * plate-based CalcZnet first runs CheckZnetEquationAssumptions and keeps one bolt per row. It then
 * hands plain numbers to the second overload, which does the arithmetic. The constructor calls
 * CalcZnet twice: once for the base argument, and once to keep the full and hole values for the
 * report.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;
using static IXRARIX.Core.Utility.DoubleUtility;
using static IXRARIX.Core.Units.ETUnit;
using static IXRARIX.Core.Utility.Debugging;
using static IXRARIX.VAConnect.ElementShearRuptureLS;
using static IXRARIX.Core.Utility.MoreLinq;
using static IXRARIX.Core.Units.ETUnitFormat;

namespace IXRARIX.VAConnect
{
  public partial class PlateFlexuralRuptureLS : FlexuralRuptureBaseLS
  {
    protected override string mLocalReportPath { get
      {
        if (Applies)
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateFlexuralRuptureLS.rdlc";
        }
        else
        {
          return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                }
      }
    }

    private readonly double mZsolid;
    private readonly double mZholes;
    public PlateFlexuralRuptureLS(string element, SteelPlate plate, BoltGroup boltGroup, double eccentricity, double ruy, string set, string combo, int key)
      : this(element, plate, 1, boltGroup, eccentricity, ruy, set, combo, key)
    {

    }

    public PlateFlexuralRuptureLS(string element, SteelPlate plate, int plateCount, BoltGroup boltGroup, double eccentricity, double ruy, string set, string combo, int key)
      : base(element, plateCount, eccentricity, ruy, CalcZnet(plate, boltGroup).znet, plate.Fu, set, combo, key)
    {
      (_, mZsolid, mZholes) = CalcZnet(plate, boltGroup);
    }

    /// <summary>
    /// Calculates the net plastic section modulus of the affected plate as the section modulus
    /// of the full plate minus that of the removed bolt holes
    /// NOTE that this calc is to be used in PlateFlexuralRuptureLS ONLY and only when the plate
    /// is under a moment that is perpendicular to the bolts and only if the bolt group is centered
    /// in the Y direction on the plate centroid
    /// </summary>
    static (double znet, double Zfull, double Zholes) CalcZnet(SteelPlate plate, BoltGroup group)
    {
      CheckZnetEquationAssumptions(plate, group);
      // The neutral axis is taken at the plate's Y location, which the assumption check requires
      // to match the bolt group centroid.
      double yPNA = plate.Location.Y;
      //only using a single bolt per axis
      IEnumerable<ImmutablePoint3D> bolts = group.Bolts.DistinctBy(b => b.Location.Y).ToList().Select(b => b.Location);
      return CalcZnet(plate.Thickness, plate.LengthY, group.Typical.Size, bolts, yPNA);
    }
    static (double znet, double Zfull, double Zholes) CalcZnet(double t, double h, BoltDiameter boltDia, IEnumerable<IPoint3D> boltCenters, double yPNA)
    {
      Debugging.AssertCondition(t * h * boltDia.Diameter() > 0.0, "zero check in CalcZnet");
      // t·h²/4 is the plastic section modulus of a solid t by h rectangle.
      double Zfull = t * Math.Pow(h, 2.0) / 4.0;
      double Zholes = 0.0;

      double boltDiameter = Spec.CalcStandardHoleDiameter(boltDia, true);
      double max = yPNA + h / 2;
      double min = yPNA - h / 2;
      foreach (var bolt in boltCenters)
      {
        AssertCondition(bolt.Y < max && bolt.Y > min, "bolt locations don't make sense in FlexuralRuptureLS.CalcZnet");
        // Each row's lever arm from the neutral axis is summed here; thickness and hole diameter
        // are applied once, after the loop.
        Zholes += Math.Abs(bolt.Y - yPNA);
      }
      // With equal spacing and the group centered, an odd row count puts one hole on the neutral
      // axis. Its distance term is zero, so that hole's own modulus t·dh²/4 is added instead.
      double dTimesSigmaY = t * boltDiameter * Zholes;

      //odd number of bolts
      if (boltCenters.Count() % 2 != 0)
        dTimesSigmaY += t * Math.Pow(boltDiameter, 2) / 4.0;

      // Example: t = 0.5, h = 12, rows at −3, 0 and 3 from the axis, dh = 0.9375. Then Zfull = 18,
      // the deduction is 0.5·0.9375·6 + 0.5·0.9375²/4 ≈ 2.922, and znet ≈ 15.08.
      double znet = Zfull - dTimesSigmaY;
      return (znet, Zfull, dTimesSigmaY);
    }

    /// <summary>
    /// Verifies the assumptions of the znet equation in one place
    /// </summary>
    static void CheckZnetEquationAssumptions(SteelPlate plate, BoltGroup group)
    {
      // The assertion fails unless the bolt group and the plate share the same centroid Y.
      AssertCondition(DoubleUtility.Equals(group.Centroid.Y, plate.Location.Y),
        "znet calculation needs bolt group centroid at plate centroid");
      double diameter = 0.0;
      double boltSpacing = 0.0;
      // Rows are collapsed to one bolt per Y and sorted, so the spacing check compares consecutive
      // rows. With fewer than two rows the loop never runs, and only the centroid is checked.
      var boltsOrderedByDepth = group.Bolts.DistinctBy(b => b.Location.Y).ToList().OrderBy(b => b.Location.Y).ToList();
      for (int i = 0; i < boltsOrderedByDepth.Count - 1; i++)
      {
        DesignBolt b1 = boltsOrderedByDepth[i];
        DesignBolt b2 = boltsOrderedByDepth[i + 1];
        // The first pair sets the reference spacing and diameter that every later pair is compared
        // against.
        if (i == 0)
        {
          diameter = b1.Diameter;
          boltSpacing = b2.Location.Y - b1.Location.Y;
        }
        else
        {
          AssertCondition(DoubleUtility.Equals(boltSpacing, b2.Location.Y - b1.Location.Y),
                       "znet calculation needs all bolts to have the same spacing");
        }
        // Each consecutive pair of row representatives must share X, so the kept bolts lie on a
        // single line along Y.
        AssertCondition(DoubleUtility.Equals(b1.Location.X, b2.Location.X),
                     "b1 centroid X should be equal to b2 centroid X");
        AssertCondition(DoubleUtility.Equals(b2.Diameter, diameter),
                     "znet calculation needs all bolts to have the same diameter");
      }
    }

    [Units(SECTION_MODULUS_UNIT)]
    [Format(NICE_UNIT, -1)]
    public double Zsolid
    {
      get
      {
        return mZsolid;
      }
    }

    [Format(NICE_UNIT, -1)]
    [Units(SECTION_MODULUS_UNIT)]
    public double Zholes
    {
      get
      {
        return mZholes;
      }
    }
  }
}

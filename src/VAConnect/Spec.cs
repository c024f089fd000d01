/*
 * Computes steel connection limits and capacities from fixed formulas: bolt stresses, weld and
 * bolt-spacing limits, hole sizes, bearing, tearout, block shear, element yield and rupture,
 * prying, web local checks, and effective lengths. Most capacity methods return a SpecCapacity
 * that holds the value, a code reference and named detail values added through chained WithDetail
 * calls. Composite checks such as FastenerShearCapacity, BlockShearCapacity and
 * BoltTensionPryoutStrength call the simpler methods and merge their details. Geometry helpers
 * reduce a bolt group or weld outline to a bounding min/max point pair and pass it to
 * LeffectiveBase, which the coped-beam area helpers also reuse through CopedBeamWeb. The only
 * shared value is the constant ESteel.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Steel;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect;

public static class Spec
{
    #region Property Getters

    /// <summary>
    /// Used as E in WebLocalCrippling and WebCompressionBuckling, so Fyw and the other stresses
    /// passed to those methods must be in the same ksi units.
    /// </summary>
    public const double ESteel = 29000.0; //ksi, Manual pg 1-85, following J3-1

    /// <summary>
    /// Looks up nominal shear stress by bolt material. For the grouped materials, Threads.N gets
    /// the lower value and every other thread type gets the higher one. For example, Group144 with
    /// N gives 65 and with any other thread type gives 81. A307 ignores threads, and any material
    /// not listed throws.
    /// </summary>
    public static double Fnv(DesignBolt bolt)
    {
        // Equation J3-1
        return bolt.BoltType switch
        {
            BoltMaterial.A307 => 27.0,
            BoltMaterial.Group120 => bolt.ThreadType == Threads.N ? 54.0 : 68.0,
            BoltMaterial.Group144 => bolt.ThreadType == Threads.N ? 65.0 : 81.0,
            BoltMaterial.Group150 => bolt.ThreadType == Threads.N ? 68.0 : 84.0,
            BoltMaterial.Group200 => bolt.ThreadType == Threads.N ? 90.0 : 113.0,
            _ => throw new IXRARIXException("Add a new Bolt Material?"),
        };
    }

    /// <summary>
    /// Same material lookup as Fnv, but thread type has no effect on the tensile value.
    /// </summary>
    public static double Fnt(DesignBolt bolt)
    {
        // Eqn J3-1 Table J3.2
        return bolt.BoltType switch
        {
            BoltMaterial.A307 => 45.0,
            BoltMaterial.Group120 => 90.0,
            BoltMaterial.Group144 => 108.0,
            BoltMaterial.Group150 => 113.0,
            BoltMaterial.Group200 => 150.0,
            _ => throw new IXRARIXException("Add a new Bolt Material?"),
        };
    }

    /// <summary>
    /// Piecewise scaling: values up to 70 pass unchanged, values above 70 through 90 are multiplied
    /// by 0.9, and values above 90 by 0.85. For example, 80 gives 72 and 100 gives 85. The steps
    /// are not continuous: 90 gives 81, while 90.5 gives about 76.9.
    /// </summary>
    public static double CalcFexxEffective(double fexx)
    {
        // AISC 360-16 J2.4
        if (fexx <= 70.0) return fexx;
        if (fexx > 90.0) return .85 * fexx;
        return .9*fexx;
    }

    #endregion

    #region Limits

    /// <summary>
    /// Each threshold is inclusive. A thickness of exactly 0.5 gives 0.1875 (3/16), and anything
    /// thicker than 0.75 gives 0.3125.
    /// </summary>
    public static double MinimumFilletWeldSize(double thinnestPartThickness, out String code)
    {
        // AISC 15th Ed. Table J2.4
        code = "Table J2.4";
        if (thinnestPartThickness <= .25) return .125;
        if (thinnestPartThickness <= .50) return .1875;
        if (thinnestPartThickness <= .75) return .25;
        return .3125;
    }

    /// <summary>
    /// Below 0.25 the weld may equal the thickness. From 0.25 up, it is the thickness less 0.0625,
    /// so 0.25 gives 0.1875 and 0.375 gives 0.3125.
    /// </summary>
    public static double MaximumFilletWeldSize(double thickness, out String code)
    {
        // AISC 15th Ed. Section J2.2b(a)(b)
        code = "section J2.2b";
        if (thickness < .25) return thickness;
        return thickness - .0625;
    }

    /// <summary>
    /// Length is four times the leg size, so a 0.25 weld needs at least 1.0.
    /// </summary>
    public static double MinimumFilletWeldLength(double size,out String code)
    {
        // AISC 15th Ed. Section J2.2b
        code = "section J2.2b";
        return 4.0 * size;
    }


    /// <summary>
    /// Two and two-thirds diameters, so a 0.75 bolt gives 2.0.
    /// </summary>
    public static double MinimumBoltSpacing(Bolt bolt, out string code)
    {
        // AISC 15th Ed. Section J3.3
        code = "section J3.4";
        return (8.0 / 3.0) * bolt.Diameter;
    }

    public static double MinimumBoltHoleClearDistance(Bolt bolt, out string code)
    {
        // AISC 15th Ed. Section J3.3
        code = "section J3.4";
        return bolt.Diameter;
    }

    /// <summary>
    /// Takes the smaller of a thickness multiple and an absolute cap. For a 0.375 part, the
    /// uncorroded limit is min(9.0, 12) = 9.0 and the corroded limit is min(5.25, 7) = 5.25.
    /// </summary>
    public static double MaximumBoltSpacing(double thinnestPart, bool isSubjectToCorrosion, out string code)
    {
        // AISC 15th Ed. Section J3.5
        code = "section J3.6";
        if (isSubjectToCorrosion) return Math.Min(14.0 * thinnestPart, 7.0);
        return Math.Min(24.0 * thinnestPart, 12.0);
    }

    /// <summary>
    /// Each bound is inclusive, so a 0.75 bolt gets 1.0. Diameters above 1.25 switch to 1.25·D, so
    /// 1.5 gives 1.875.
    /// </summary>
    public static double MinimumBoltEdgeDistance(Bolt bolt, out string code)
    {
        // AISC 15th Table J3.4
        code = "Table J3.4";
        var D = bolt.Diameter;
        if (D <= .5) return .75;
        if (D <= .625) return .875;
        if (D <= .75) return 1.0;
        if (D <= .875) return 1.125;
        if (D <= 1.0) return 1.25;
        if (D <= 1.125) return 1.5;
        if (D <= 1.25) return 1.625;
        return 1.25 * D;
    }

    /// <summary>
    /// Twelve times the thickness, capped at 6: a 0.5 part already reaches the cap, and a 0.25 part
    /// gives 3.
    /// </summary>
    public static double MaximumBoltEdgeDistance(double thickness, out string code)
    {
        //Section J3.5 The maximum edge distance shall not exceed 12 times the thickness of the connected part under consideration, and shall in no case exceed 6 in.
        code = "section J3.6";
        return Math.Min(12 * thickness, 6);
    }

    #endregion

    #region Safety

    /// <summary>
    /// Sizes up to D0875 add 0.0625 to the diameter from BoltUtilities.Diameter, and all other
    /// sizes add 0.125. The optional allowance adds another 0.0625. For example, D0750 gives
    /// 0.8125, or 0.875 with the allowance.
    /// </summary>
    public static double CalcStandardHoleDiameter(BoltDiameter size, bool considerMaterialDamage = false)
    {
        // In this class only BlockShearCapacity passes true. Lc, PryingFactor and IsConventional's
        // callers use the plain hole size.
        double materialDamageAllowance = considerMaterialDamage ? 0.0625 : 0;
        return size switch
        {
            // Table J3.3 Bolt hole dimensions
            BoltDiameter.D0250 or
            BoltDiameter.D0375 or
            BoltDiameter.D0500 or
            BoltDiameter.D0625 or
            BoltDiameter.D0750 or
            BoltDiameter.D0875
                => BoltUtilities.Diameter(size) + 0.0625 + materialDamageAllowance,

            _ => BoltUtilities.Diameter(size) + 0.125 + materialDamageAllowance
        };
    }

    /// <summary>
    /// Nominal strength Fnv·Ab·planes, with no resistance factor applied here. For example,
    /// Group120 with N threads, Ab = 0.442 and one plane gives 54 × 0.442 ≈ 23.9.
    /// </summary>
    public static SpecCapacity SingleBoltShearCapacity(DesignBolt bolt, int planes)
    {
        Debugging.AssertCondition(planes > 0, "planes must be positive");
        return new SpecCapacity(Fnv(bolt) * bolt.Area * planes, ETUnit.FORCE_UNIT, "J3-1")
            .WithDetail("Ab", ETUnit.LENGTH_SMALL_UNIT, bolt.Area)
            .WithDetail("Fnv", ETUnit.STRESS_UNIT, Fnv(bolt));
    }

    /// <summary>
    /// Nominal tension Fnt·Ab, with no reduction for shear; SingleBoltWithShearTensileCapacity
    /// handles that case.
    /// </summary>
    public static SpecCapacity SingleBoltTensileCapacity(DesignBolt bolt)
    {
        return new SpecCapacity(Fnt(bolt) * bolt.Area, ETUnit.FORCE_UNIT, "J3-1")
            .WithDetail("Ab", ETUnit.LENGTH_SMALL_UNIT, bolt.Area)
            .WithDetail("Fnt", ETUnit.STRESS_UNIT, Fnt(bolt));
    }

    /// <summary>
    /// frv is the shear stress acting on the bolt. The interaction uses Fnv already multiplied by
    /// 0.75, so frv must be compared at that level. For example, Group120 with N threads gives ϕFnv
    /// = 40.5 and Fnt = 90. With frv = 20, the result is 117 − 44.4 = 72.6.
    /// </summary>
    public static SpecCapacity SingleBoltWithShearTensileCapacity(DesignBolt bolt, double frv)
    {
        // Eqn J3-3a
        double fnv = 0.75 * Fnv(bolt);
        double fnt0 = Fnt(bolt);
        // The result is clamped between 0 and Fnt. frv = 0 gives 117, capped to 90, and a large
        // enough frv drives the value to 0 instead of going negative.
        double fnt = Math.Max(0, Math.Min(1.3 * fnt0 - fnt0 / fnv * frv, fnt0));

        return new SpecCapacity(fnt*bolt.Area, ETUnit.FORCE_UNIT, "J3-2")
            .WithDetail("Ab", ETUnit.LENGTH_SMALL_UNIT, bolt.Area)
            .WithDetail("Fnt", ETUnit.STRESS_UNIT, fnt0)
            .WithDetail("Fnt'", ETUnit.STRESS_UNIT, fnt)
            .WithDetail("ϕFnv", ETUnit.STRESS_UNIT, fnv)
            .WithDetail("frv", ETUnit.STRESS_UNIT, frv);
    }

    /// <summary>
    /// Capacity is multiplier·d·t·Fu·plateCount. For example, d = 0.75, t = 0.5, Fu = 65 with
    /// deformation considered gives 2.4 × 0.75 × 0.5 × 65 = 58.5.
    /// </summary>
    public static SpecCapacity BoltHoleBearingCapacity(Bolt bolt, double t, double fu, bool considerDeformation, int plateCount = 1)
    {
        double multiplier;
        string code;
        if(!considerDeformation)
        {
            multiplier = 3.0; //J3-6b 
            code = "J3-6b";
        } else
        {
            multiplier = 2.4; //J3-6a is lesser value
            code = "J3-6a";
        }

        return new SpecCapacity(multiplier * bolt.Diameter * t * fu * plateCount, ETUnit.FORCE_UNIT, code)
            .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, bolt.Diameter)
            .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
            .WithDetail("Fu", ETUnit.STRESS_UNIT, fu);
    }

    //Geometric Distance of edge to center
    public static double Lc(double le, BoltDiameter boltSize, bool isTearoutBetweenBolts)
    {
        // For an edge bolt, half a hole diameter is subtracted; between bolts, a full diameter is
        // subtracted. The hole has no damage allowance here. With le = 3 and D0750 (hole 0.8125),
        // the edge case gives 2.594 and the between-bolts case gives 2.1875.
        return le - (isTearoutBetweenBolts ? 2.0 : 1.0) * 0.5 * CalcStandardHoleDiameter(boltSize);
    }

    /// <summary>
    /// Same shape as bearing but uses clear distance lc instead of diameter. For example, lc =
    /// 2.1875, t = 0.5, Fu = 65 without deformation gives 1.5 × 2.1875 × 0.5 × 65 ≈ 106.6.
    /// </summary>
    public static SpecCapacity BoltHoleTearoutCapacity(double lc, double t, double fu, bool considerDeformation, int plateCount = 1)
    {
        // AISC 15th Ed.: J3.10 Eq. J3-6c, J3-6d
        double multiplier;
        string code;
        if (!considerDeformation)
        {
            multiplier = 1.5; //J3-6d
            code = "J3-6d";
        }
        else
        {
            multiplier = 1.2; // J3-6c is lesser value
            code = "J3-6c";
        }

        return new SpecCapacity(multiplier * lc * t * fu * plateCount, ETUnit.FORCE_UNIT, code)
            .WithDetail("lc", ETUnit.LENGTH_SMALL_UNIT, lc)
            .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
            .WithDetail("Fu", ETUnit.STRESS_UNIT, fu);
    }

    /// <summary>
    /// Immutable description of one block-shear failure path: how many parallel shear and tension
    /// lines it has, the gross length of each line, and how many bolt holes cross each line.
    /// BlockShearCapacity reads every field except PatternID, PatternName and AppliedForce.
    /// </summary>
    public class BlockShearPattern
    {
        public int PatternID { get; }
        public string PatternName { get; } 
        public double AppliedForce { get; }
        public int ShearBoltsPerLine { get; }
        public double ShearLengthPerLine { get; }
        public int ShearLines { get; }
        public int TensionBoltsPerLine { get; }
        public double TensionLengthPerLine { get; }
        public int TensionLines { get; }
        public bool UniformTensionStress { get; }

        public BlockShearPattern(int patternID, double appliedForce, int shearBoltsPerLine, double shearLengthPerLine,
            int shearLines, int tensionBoltsPerLine, double tensionLengthPerLine, int tensionLines, bool uniformTensionStress)
        {
            PatternID = patternID;
            PatternName = $"Pattern {patternID}";
            this.AppliedForce = appliedForce;
            this.ShearBoltsPerLine = shearBoltsPerLine;
            this.ShearLengthPerLine = shearLengthPerLine;
            this.ShearLines = shearLines;
            this.TensionBoltsPerLine = tensionBoltsPerLine;
            this.TensionLengthPerLine = tensionLengthPerLine;
            this.TensionLines = tensionLines;
            this.UniformTensionStress = uniformTensionStress;
        }
    }

    public static SpecCapacity BlockShearCapacity(double fy, double fu, double t, BoltDiameter boltSize,
        BlockShearPattern p)
    {
        // Unlike the other hole calculations here, this one includes the 0.0625 damage allowance.
        var dh = CalcStandardHoleDiameter(boltSize, true);
        // Counting (n − 0.5) holes treats the last hole on each line as a half hole at the block
        // edge. Despite the variable names, both values are areas, because the thickness t is
        // already multiplied in.
        var netShearLength = p.ShearLines * t * (p.ShearLengthPerLine - (p.ShearBoltsPerLine - 0.5) * dh);
        var netTensionLength = p.TensionLines * t * (p.TensionLengthPerLine - (p.TensionBoltsPerLine - 0.5) * dh);
        // Ubs is 1.0 for uniform tension stress and 0.5 otherwise, and it scales the tension term
        // in both forms.
        var ubs = p.UniformTensionStress ? 1.0 : 0.5;
        return SpecCapacityComparer.Controlling(
            new SpecCapacity(
                0.6 * fu * netShearLength + ubs * fu * netTensionLength,
                ETUnit.FORCE_UNIT, "AISC 360-22 J4-5 (shear rupture)"),
            new SpecCapacity(
                0.6 * fy * p.ShearLines * t * p.ShearLengthPerLine + ubs * fu * netTensionLength,
                ETUnit.FORCE_UNIT, "AISC 360-22 J4-5 (shear yield)"))
            .WithDetail("Agv", ETUnit.AREA_SMALL_UNIT, p.ShearLines * t * p.ShearLengthPerLine)
            .WithDetail("Anv", ETUnit.AREA_SMALL_UNIT, netShearLength)
            .WithDetail("Ant", ETUnit.AREA_SMALL_UNIT, netTensionLength)
            .WithDetail("Ubs", ETUnit.UNITLESS_UNIT, ubs);
    }

    /// <summary>
    /// Per-bolt strength is the smallest of bolt shear, hole bearing and tearout. Bearing and
    /// tearout are scaled by plateCount, while shear is scaled by planes. Details from all three
    /// checks are merged into the result, so the report shows every input.
    /// </summary>
    public static SpecCapacity FastenerShearCapacity(DesignBolt bolt, int planes, double lc, double t, double fu, 
        bool considerDeformation, bool isTearoutApplicable, int plateCount)
    {
        var sf = SingleBoltShearCapacity(bolt, planes);
        var bearing = BoltHoleBearingCapacity(bolt, t, fu, considerDeformation, plateCount);
        var tearout = BoltHoleTearoutCapacity(lc, t, fu, considerDeformation, plateCount);

        // double.MaxValue removes tearout from the minimum when isTearoutApplicable is false.
        return new SpecCapacity(DoubleUtility.Min(sf.Capacity, bearing.Capacity,
                                              isTearoutApplicable ? tearout.Capacity : double.MaxValue),
                            ETUnit.FORCE_UNIT, 
                            "Comm. J3.10")
               .WithDetails(sf.Details)
               .WithDetails(bearing.Details)
               .WithDetails(tearout.Details);
    }

    #region Fillet Welds

    /// <summary>
    /// The angle is in radians, and Abs makes its sign irrelevant. For Fexx = 70, the result is 42
    /// at angle 0 and 42 × 1.5 = 63 at π/2.
    /// </summary>
    public static double FilletWeldFnwTimesKds(double fexx, double weldAngle)
    {
        //AISC Eqn 8-2.0c
        return .6 * fexx * (1.0 + .5 * Math.Pow(Math.Sin(Math.Abs(weldAngle)), 1.5));
    }

    /// <summary>
    /// The √2/2 factor turns leg size into throat, so a 0.25 weld 10 long gives about 1.768.
    /// </summary>
    public static double FilletWeldEffectiveArea(double size, double length)
    {
        // AISC 15th Ed. Table 8-2, Item A
        return Math.Sqrt(2.0) / 2.0 * size * length; // Equation 8-3
    }

    #endregion

    #endregion 

    #region Shear Tab

    /// <summary>
    /// Every test must pass. There must be one column of 2 to 12 bolts at a spacing of exactly 3.0
    /// (an exact floating-point comparison). A must be at most 3.5, and the vertical edge distance
    /// must meet the table minimum.
    /// </summary>
    public static bool IsConventional(ShearTab.ShearTab tab, Beam beam)
    {
        //for single plate ShearTab, returns whether a connection meets the standards for single plate connections
        bool isOneBoltOneColumn = tab.Bolts.CountX == 1 && tab.Bolts.CountY >= 2 && tab.Bolts.CountY <= 12 &&
                                                           tab.Bolts.SpacingY == 3.0;
        bool isTabWithinLengthLimits = tab.A <= 3.5;
        bool isEvMin = tab.Ev >= MinimumBoltEdgeDistance(tab.Bolts.Typical, out _);
        // The horizontal edge distance and the gap A − beam.Offset must both be at least two bolt
        // diameters.
        bool isEhMin = Math.Min(tab.Eh, tab.A - beam.Offset) >= 2 * tab.Bolts.Typical.Diameter;

        // The thinner of tab and beam web may be at most d/2 + 1/16 for up to 5 rows, and d/2 −
        // 1/16 for more. With a 0.75 bolt this is 0.4375 at 4 rows and 0.3125 at 7 rows.
        bool tabThicknessLimit = Math.Min(tab.Thickness, beam.WebThickness) <=
                                 0.5 * tab.Bolts.Typical.Diameter + (tab.Bolts.CountY <= 5 ? 1 : -1) * 0.0625;

        return isOneBoltOneColumn && isTabWithinLengthLimits && isEvMin && isEhMin && tabThicknessLimit;
    }

    public static double DesignEccentricity(ShearTab.ShearTab tab, Beam beam, double fau)
    {
        // DoubleUtility.IsZero decides what counts as zero load, so a tiny nonzero fau still takes
        // the full-eccentricity path.
        bool axialOrTorsionIsZero = DoubleUtility.IsZero(fau);
        bool isConventional = IsConventional(tab, beam);
        //EccrefA from Table 10, by colunn count of bolts
        double eccRefA = tab.A + tab.Bolts.BoltGroupWidth / 2; // add half of bolt group width to plate-to-face-of-support dimension
        // The reference eccentricity is halved only for a conventional tab with zero fau and at
        // most 5 rows. For example, A = 3 with zero group width gives 3, or 1.5 when halved.
        return ((isConventional && axialOrTorsionIsZero && tab.Bolts.CountY <= 5) ? 0.5 : 1.0) * eccRefA;
    }

    #endregion ShearTab

    #region Geometry/Area Calculations

    // l_effective for load at a distance away from plate end
    public static double LLDesignEccentricity(double a,int boltCountX,double boltGroupWidth)
    {
        // If single vertical group, then zero up to 3, otherwise distance from plate end
        if (boltCountX == 1) return a <= 3 ? 0 : a;

        // Otherwise, add half the width of the bolt group
        return a + boltGroupWidth / 2;
    }

    /// <summary>
    /// Reduces the bolt group to the bounding corners of the bolt X/Y locations. An empty bolt list
    /// makes the LINQ Min/Max calls throw.
    /// </summary>
    public static (double Length, bool IsWhitmore, string Name) LeffectiveBolts(SteelPlate plate, BoltGroup group, Cartesian loadDirection)
    {
        return LeffectiveBase(plate,
            new Point3D(group.Bolts.Min(b => b.Location.X), group.Bolts.Min(b => b.Location.Y)),
            new Point3D(group.Bolts.Max(b => b.Location.X), group.Bolts.Max(b => b.Location.Y)),
            loadDirection);
    }

    /// <summary>
    /// Same reduction as LeffectiveBolts, using the weld polygon's corner points.
    /// </summary>
    public static (double Length, bool IsWhitmore, string Name) LeffectiveWeld(SteelPlate plate, Polygon3D weldBoundary, Cartesian loadDirection)
    {
        return LeffectiveBase(plate,
            new Point3D(weldBoundary.CornerPoints.Min(s => s.X), weldBoundary.CornerPoints.Min(s => s.Y)),
            new Point3D(weldBoundary.CornerPoints.Max(s => s.X), weldBoundary.CornerPoints.Max(s => s.Y)),
            loadDirection);
    }

    #region Beam Coping

    // calculates AG for the connected portion of the shear tab for a bolted connection
    public static (double Length, string Name) AgCopedBmBolted(CopedBeam beam, BoltGroup group, double shearConnectorLengthY)
    {
        // Uses the bolt group's bounding box with the coped-web model to get the web gross area
        // plus any flange contribution.
        return AgCopedBmBase(beam,
            new Point3D(group.Bolts.Min(b => b.Location.X), group.Bolts.Min(b => b.Location.Y)),
            new Point3D(group.Bolts.Max(b => b.Location.X), group.Bolts.Max(b => b.Location.Y)),
            shearConnectorLengthY);
    }

    // calculates AG for the connected portion of the shear tab for a welded connection
    public static (double Length, string Name) AgCopedBmWelded(CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY)
    {
        // Weld variant of AgCopedBmBolted: uses the weld outline's bounding box instead of bolt
        // locations.
        return AgCopedBmBase(beam,
            new Point3D(weldBoundary.CornerPoints.Min(s => s.X), weldBoundary.CornerPoints.Min(s => s.Y)),
            new Point3D(weldBoundary.CornerPoints.Max(s => s.X), weldBoundary.CornerPoints.Max(s => s.Y)),
            shearConnectorLengthY);
    }

    // returns the gross area of the coped beam web
    public static (double Length, string Name) AgCopedBmBase(CopedBeam beam, Point3D minPoint, Point3D maxPoint, double shearConnectorLengthY)
    {
        // y coordinates here is relative within the shear tab's local coordinates where Y = 0 at the center of the shear tab
        SteelPlate web = CopedBeamWeb(beam, shearConnectorLengthY);
        // The effective length is always measured along X on the web plate that CopedBeamWeb
        // builds, which has the cope depths removed.
        var (leffective, isWhitmore, name) = LeffectiveBase(web, minPoint, maxPoint, Cartesian.X);

        // Area of one flange outside the web: (bf − tw)·tf. For example, bf = 6, tw = 0.25, tf =
        // 0.4 gives 2.3.
        double flangecut = (beam.FlangeWidth - beam.WebThickness) * beam.FlangeThickness;

        // do not add the flange area if the effective length is due to the Whitmore section
        if (beam.IsDoubleCoped) return (leffective * beam.WebThickness, name);
        // A double-coped beam has no flange left to add. A single cope adds one flange and an
        // uncoped beam adds two, but only when LeffectiveBase reports neither a Whitmore nor a
        // reduced Whitmore length. The ax ≈ 0 case reports false, so flanges are added there.
        if (beam.IsCoped) return (leffective * beam.WebThickness + (isWhitmore ? 0 : flangecut), name);
        return (leffective * beam.WebThickness + (isWhitmore ? 0 : 2 * flangecut), name);
    }

    // returns the Net to of the beam web with coping w/ bolts
    public static double AgCopedBmConnectedBolted(CopedBeam beam, BoltGroup group, double shearConnectorLengthY)
    {
        // Unlike AgCopedBmBase, this never adds flange area: it is the effective length on the
        // coped web times web thickness.
        return LeffectiveBolts(CopedBeamWeb(beam, shearConnectorLengthY), group, Cartesian.X).Length * beam.WebThickness;
    }

    // returns the Net to of the beam web with coping w/ fillet weld
    public static double AgCopedBmConnectedWelded(CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY)
    {
        // Weld counterpart of AgCopedBmConnectedBolted, with no flange area added.
        return LeffectiveWeld(CopedBeamWeb(beam, shearConnectorLengthY), weldBoundary, Cartesian.X).Length * beam.WebThickness;
    }

    // returns the IXRARIX representation of the beam web with coping
    public static SteelPlate CopedBeamWeb(CopedBeam beam, double shearConnectorLengthY)
    {
        // The plate height is depth minus both cope depths: 18 deep with a 2 top cope and no
        // bottom cope gives 16. The final argument combines half the connector length with half of
        // Dcb minus Dct; connector 9 with Dct = 2 and Dcb = 0 gives 3.5.
        return new(false, "web",
            100,
            (beam.Depth - beam.Dct - beam.Dcb),
            beam.WebThickness,
            beam.Fy,
            beam.Fu,
            (50 + beam.Offset),
            shearConnectorLengthY/2 - beam.Dct/2 + beam.Dcb/2);
    }

    #endregion

    #endregion

    #region Steel Crushing, Yielding & Stress

    /// <summary>
    /// Nominal gross yielding, Fy·Ag, with no resistance factor.
    /// </summary>
    public static SpecCapacity ElementTensionYield(double Fy, double Ag)
    {
        return new SpecCapacity(Fy * Ag, ETUnit.FORCE_UNIT, "AISC 360-22 J4.1 (a)")
            .WithDetail("Fy", ETUnit.STRESS_UNIT, Fy)
            .WithDetail("Ag", ETUnit.AREA_SMALL_UNIT, Ag);
    }

    /// <summary>
    /// Nominal rupture on the effective area, Fu·Ae.
    /// </summary>
    public static SpecCapacity ElementTensionRupture(double Fu, double Ae)
    {
        return new SpecCapacity(Fu * Ae, ETUnit.FORCE_UNIT, "AISC 360-22 J4.1 (b)")
            .WithDetail("Fu", ETUnit.STRESS_UNIT, Fu)
            .WithDetail("Ae", ETUnit.AREA_SMALL_UNIT, Ae);
    }

    /// <summary>
    /// 0.6·Fy·Agv. For example, Fy = 36 and Agv = 3.75 gives 81, matching the shear-yield term of
    /// the block-shear example.
    /// </summary>
    public static SpecCapacity ElementShearYield(double Fy, double Agv)
    {
        return new SpecCapacity(0.6 * Fy * Agv, ETUnit.FORCE_UNIT, "AISC 360-22 J4.2 (a)")
            .WithDetail("Fy", ETUnit.STRESS_UNIT, Fy)
            .WithDetail("Agv", ETUnit.AREA_SMALL_UNIT, Agv);
    }

    /// <summary>
    /// 0.6·Fu·Anv; BlockShearCapacity builds the same term inline rather than calling this.
    /// </summary>
    public static SpecCapacity ElementShearRupture(double Fu, double Anv)
    {
        return new SpecCapacity(0.6 * Fu * Anv, ETUnit.FORCE_UNIT, "AISC 360-22 J4.2 (b)")
            .WithDetail("Fu", ETUnit.STRESS_UNIT, Fu)
            .WithDetail("Anv", ETUnit.AREA_SMALL_UNIT, Anv);
    }


    /// <summary>
    /// Returns the prying factor Q as a unitless capacity. Q = 1 when t ≥ tc. Otherwise δ' = 1 −
    /// dh/p and α' = ((tc/t)² − 1)/(δ'(1 + ρ)). For example, t = 0.5, tc = 0.7, D0750 (dh =
    /// 0.8125), p = 3, ρ = 0.5 gives δ' ≈ 0.729, α' ≈ 0.878 and Q ≈ 0.510 × 1.640 ≈ 0.837.
    /// </summary>
    private static SpecCapacity PryingFactor(ref double t, ref double tc, ref DesignBolt blt, ref double p, ref double rho)
    {
        // if (t >= tc) 1.0 else (t / tc) ^ 2 * (1 + δ'α') with α' limited to 1
        if (t >= tc)
            return new SpecCapacity(1.0, ETUnit.UNITLESS_UNIT, "No Pry");

        var dh = CalcStandardHoleDiameter(blt.Size);
        var deltap = 1 - dh / p;
        var alphap = (Math.Pow(tc / t, 2) - 1) / (deltap * (1 + rho));
        // Because t < tc here, the numerator is positive, so α' ≤ 0 happens only when δ'(1 + ρ) ≤
        // 0, that is, when the hole diameter is at least p or ρ ≤ −1.
        if (alphap <= 0) // use tc = t, limit to 1
            return new SpecCapacity(1.0, ETUnit.UNITLESS_UNIT, "α' < 0")
                .WithDetail("α'", ETUnit.UNITLESS_UNIT, alphap);
        
        if (alphap <= 1) // reduce t and tc
            return new SpecCapacity(Math.Pow(t / tc, 2) * (1 + deltap * alphap), ETUnit.UNITLESS_UNIT, "0 <= α' <= 1")
                .WithDetail("α'", ETUnit.UNITLESS_UNIT, alphap)
                .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
                .WithDetail("δ'", ETUnit.UNITLESS_UNIT, deltap);
        else // use full prying; t < tc means t /tc is < 1 for this result
            return new SpecCapacity(Math.Pow(t/tc,2) * (1 + deltap), ETUnit.UNITLESS_UNIT, "α' > 1")
                .WithDetail("α'", ETUnit.UNITLESS_UNIT, alphap) 
                .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
                .WithDetail("δ'", ETUnit.UNITLESS_UNIT, deltap);
    }

    /// <summary>
    /// Shapes other than Rectangle or Tube return a message capacity instead of a number. S and Z
    /// are chosen per axis, and C is 1.5 for a rectangle or 1.6 for a tube. Fy·Z is always a
    /// candidate.
    /// </summary>
    public static SpecCapacity PlateMnYieldRectangle(SteelShape shape, double lb, bool isWeak)
    {
        //per AISC Manual Steel Construction 15th Ed. 9-26
        //parameters must be given from strong axis to pass to spec

        if (shape.Type is not SteelShape.ShapeType.Rectangle and not SteelShape.ShapeType.Tube)
            return new SpecCapacity("Bad shape type when calculating the weak axis flexural yielding of the column splice plates.",
                                    ETUnit.MOMENT_UNIT, "AISC 360-22 F11.1");

        var S = isWeak ? shape.SyMinimum : shape.SzMinimum;
        var Z = isWeak ? shape.ZSecY : shape.ZSecX;
        var C = shape.Type == SteelShape.ShapeType.Rectangle ? 1.5 : 1.6;

        // C·Fy·S becomes a candidate for weak-axis bending, or for strong-axis bending when
        // lb·d/b² < 0.08·E_Fy; otherwise M0 is null. For example, lb = 12, d = 12, b = 1 gives
        // 144; with E_Fy = 580 the limit is 46.4, so M0 is omitted.
        var M0 = isWeak || lb * shape.Depth / Math.Pow(shape.Width, 2) < 0.08 * shape.E_Fy
               ? new SpecCapacity(C * shape.Fy * S, ETUnit.MOMENT_UNIT, "AISC 360-22 F11.1")
                   .WithDetail("S", ETUnit.SECTION_MODULUS_UNIT, S)
               : null;
        var M = new SpecCapacity(shape.Fy * Z, ETUnit.MOMENT_UNIT, "AISC 360-22 F11.1")
                .WithDetail("Z", ETUnit.SECTION_MODULUS_UNIT, Z);

        return SpecCapacityComparer.Controlling(M0, M)
               .WithDetail("Fy", ETUnit.STRESS_UNIT, shape.Fy);
    }

    // AISC 16e 9.1.1.10a pg 9-22 Eqn 9-40
    public static SpecCapacity BoltTensionPryoutStrength(double a, double b, double t, double p, double fu, DesignBolt blt, double boltShearStress)
    {
        // Available bolt tension is first reduced by the acting shear stress, then multiplied by
        // 0.75 to give ϕTn.
        var boltTension = SingleBoltWithShearTensileCapacity(blt, boltShearStress);
        var phiTn = 0.75 * boltTension.Capacity;

        // a is capped at 1.25·b before a' is formed. a' and b' shift each distance by half a bolt
        // diameter, and ρ = b'/a'.
        a = Math.Min(a, 1.25 * b);
        var ap = a + 0.5 * blt.Diameter;
        var bprime = b - 0.5 * blt.Diameter;
        var rho = bprime / ap;

        // tc is the plate thickness at which no prying occurs. For example, ϕTn = 30, b' = 1.125,
        // p = 3, Fu = 58 gives √(135/156.6) ≈ 0.928. The result is ϕTn·Q, so Q from PryingFactor
        // scales the bolt strength directly.
        var tc = Math.Sqrt(4 * phiTn * bprime / (.9 * p * fu)); // tc = tprime
        var qC = PryingFactor(ref t, ref tc, ref blt, ref p, ref rho);

        // AISC Manual 15th Ed. Equation 9-40
        return new SpecCapacity(phiTn * qC.Capacity, ETUnit.FORCE_UNIT, "AISC Manual 16th Eqn 9-40")
            .WithDetail("Q", qC.Unit, qC.Capacity)
            .WithDetails(qC.Details)
            .WithDetail("tc", ETUnit.LENGTH_SMALL_UNIT, tc)
            .WithDetail("ϕTn", ETUnit.FORCE_UNIT, phiTn)
            .WithDetail("Fu", ETUnit.STRESS_UNIT, fu)
            .WithDetail("a", ETUnit.LENGTH_SMALL_UNIT, a)
            .WithDetail("b", ETUnit.LENGTH_SMALL_UNIT, b)
            .WithDetail("a'", ETUnit.LENGTH_SMALL_UNIT, ap)
            .WithDetail("b'", ETUnit.LENGTH_SMALL_UNIT, bprime)
            .WithDetail("p", ETUnit.LENGTH_SMALL_UNIT, p)
            .WithDetail("ρ", ETUnit.LENGTH_SMALL_UNIT, rho)
            .WithDetails(boltTension.Details);
    }

    // AISC 360-22 9.1.1.9
    public static SpecCapacity WebLocalYielding(double Fyw, double d, double tw, double lb, double distToEnd, double k, string addCodeRef = "")
    {
        // Within d of the end, only 2.5k is added to lb; otherwise 5k is added. For example, k =
        // 1, lb = 4, Fyw = 50, tw = 0.3 gives 97.5 near the end and 135 elsewhere.
        var multiplier = distToEnd < d ? 0.5 : 1.0;
        var refCode = distToEnd < d ? "AISC 360-22 Eqn J10-3" : "AISC 360-22 Eqn J10-2";
        var primaryValue = (multiplier * (5 * k) + lb) * Fyw * tw;
        return new SpecCapacity(primaryValue, ETUnit.FORCE_UNIT, refCode + addCodeRef)
            .WithDetail("k", ETUnit.LENGTH_SMALL_UNIT, k)
            .WithDetail("lb", ETUnit.LENGTH_SMALL_UNIT, lb)
            .WithDetail("Fyw", ETUnit.STRESS_UNIT, Fyw)
            .WithDetail("tw", ETUnit.LENGTH_SMALL_UNIT, tw)
            .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, d);
    }

    // AISC 360-22 9.1.1.8
    public static SpecCapacity WebLocalCrippling(double Fyw, double d, double tw, double tf, double lb, double distToEnd, string addCodeRef = "")
    {
        // Both bracket forms are computed every time, and the branch below picks one of them.
        var primaryLbdDividedByD =
            1 + 3 * (lb / d) * Math.Pow(tw / tf, 1.5); // J10-4 minimum: + when lb/d <= 0.2, - when lb/d > 0.2
        var secondaryLbdDividedByD =
            1 + (4 * (lb / d) - 0.2) * Math.Pow(tw / tf, 1.5); // J10-4 minimum: + when lb/d <= 0.2, - when lb/d > 0.2
        double multiplier;
        string refCode;
        double leftoverMultiplier;
        // At least d/2 from the end uses 0.8 with the first bracket. Closer to the end, the
        // multiplier is 0.4, and lb/d decides which bracket applies.
        if (distToEnd >= (0.5 * d))
        {
            multiplier = 0.8;
            leftoverMultiplier = primaryLbdDividedByD;
            refCode = "AISC 360-22 Eqn J10-4";
        }
        else
        {
            if (lb / d <= .2)
            {
                multiplier = 0.4; //from table next to Eqn J10-4
                leftoverMultiplier = primaryLbdDividedByD;
                refCode = "AISC 360-22 Eqn J10-5a";
            }
            else
            {
                multiplier = 0.4; //from table next to Eqn J10-4
                leftoverMultiplier = secondaryLbdDividedByD;
                refCode = "AISC 360-22 Eqn J10-5b";
            }
        }

        // For example, tw = 0.3, tf = 0.5, lb = 6, d = 20, Fyw = 50 gives a bracket of 1.418 and a
        // root of ≈1554.6. The result is ≈158.7 away from the end, or ≈82.0 near the end, using
        // the second bracket 1.465.
        var primaryValue = (multiplier * tw * tw *
                            leftoverMultiplier *
                            Math.Sqrt((ESteel * Fyw * tf) / tw));
        return new SpecCapacity(primaryValue, ETUnit.FORCE_UNIT, refCode + addCodeRef)
            .WithDetail("lb", ETUnit.LENGTH_SMALL_UNIT, lb)
            .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, d)
            .WithDetail("tw", ETUnit.LENGTH_SMALL_UNIT, tw)
            .WithDetail("tf", ETUnit.LENGTH_SMALL_UNIT, tf)
            .WithDetail("E", ETUnit.STRESS_UNIT, ESteel)
            .WithDetail("Fyw", ETUnit.STRESS_UNIT, Fyw);
    }

    public static SpecCapacity WebCompressionBuckling(double Fyw, 
        double d, double tw, double tDimension, double distToEnd, string addCodeRef = "")
    {
        // Halved within d/2 of the end. For example, tw = 0.3, Fyw = 50, h = 18 gives 24 × 0.027 ×
        // 1204.2 / 18 ≈ 43.4, or about 21.7 near the end.
        var multiplier = distToEnd < .5 * d ? 0.5 : 1.0;
        var refCode = "AISC 360-22 Eqn J10-8";
        return new SpecCapacity(multiplier * 24 * Math.Pow(tw, 3) * Math.Sqrt(ESteel * Fyw) / (tDimension),
                                ETUnit.FORCE_UNIT, refCode + addCodeRef)
            .WithDetail("E", ETUnit.STRESS_UNIT, ESteel)
            .WithDetail("Fyw", ETUnit.STRESS_UNIT, Fyw)
            .WithDetail("tw", ETUnit.LENGTH_SMALL_UNIT, tw)
            .WithDetail("h", ETUnit.LENGTH_SMALL_UNIT, tDimension);
    }

    #endregion

    #region Effective Length

    /// <summary>
    /// Measures the connector's bounding box against the plate's bounding box. ax is the
    /// connector's X extent, cy its Y extent, and by and dy the plate clearance above and below it.
    /// The length is cy + 2·min(by, dy, ax·tan30°).
    /// </summary>
    public static (double Length, bool IsWhitmore, string Name) LeffectiveBase(SteelPlate plate, Point3D minPoint, Point3D maxPoint, Cartesian loadDirection)
    {
        // assuming whole bolt design is on the X axis
        (double Length, bool IsWhitmore, string Name) res;
        Debugging.AssertCondition(loadDirection == Cartesian.X, "Leffective currently only works for X direction loads");

        //extensions on top and bottom don't do anything here, so just use the plate boundaries
        Point3D pmin = new(plate.Boundary.CornerPoints.Min(s => s.X), plate.Boundary.CornerPoints.Min(s => s.Y));
        Point3D pmax = new(plate.Boundary.CornerPoints.Max(s => s.X), plate.Boundary.CornerPoints.Max(s => s.Y));

        //distances from bolt/weld edges to plate edges and the two bolt distance in-between
        var ax = maxPoint.X - minPoint.X;
        var cy = maxPoint.Y - minPoint.Y;
        var by = pmax.Y - maxPoint.Y;
        var dy = minPoint.Y - pmin.Y;

        //diagnostic info variable
        string diagnostic = " ";

        // handle weird cases where bolts are directly vertical or if there's only one bolt   
        // don't change these calculations
        if (DoubleUtility.IsZeroWithTolerance(ax, 0.001))
        {
            // A connector with no X extent (one column or one bolt) returns the whole plate
            // height, flagged as not Whitmore, with a blank name.
            return (plate.LengthY, false, diagnostic);
        }

        var bolts = cy; //group length, not full shear tab length
        var part1 = DoubleUtility.Min(by, dy, ax * Math.Tan(MathUtility.ToRadians(30)));
        // For example, cy = 6, ax = 3, by = dy = 2 gives part1 = 1.732 and leff ≈ 9.46 (Whitmore).
        // With by = 1 and dy = 2, part1 = 1 and leff = 8 (reduced).
        var leff = bolts + 2 * part1;

        // The 30° spread controls when it is smaller than both plate clearances.
        var isWhitmore = part1 < DoubleUtility.Min(by, dy);
        // When a clearance controls and the two clearances differ (compared with
        // DoubleUtility.Equals), the result is labelled reduced. Equal clearances that control
        // give neither label, and the name stays blank.
        var isReduced = !isWhitmore && !DoubleUtility.Equals(by, dy);

        //diagnostics tell which Whitmore form was used
        if (isWhitmore) diagnostic = "(Whitmore Section Controls)";
        if (isReduced)  diagnostic = "(Reduced Whitmore Section Controls)";

        // The returned flag is true for both Whitmore and reduced cases, which is what
        // AgCopedBmBase uses to skip flange area.
        res = (leff, isWhitmore || isReduced, diagnostic);
        return res;
    }

    #endregion
}

/*
 * Runs the strength design of a double-angle connection that is bolted to a support and welded to
 * a coped beam. DesignThread is a lazily created singleton. DoIt takes a DesignInput, builds one
 * Check per design load through the static Check method, and wraps them with a single detailing
 * check into a DesignResult. Check splits each load into shear Vu and axial Nu and builds plates
 * and a weld region from the model. It then evaluates bolt, weld, angle and beam limit states and
 * combines yield, buckling and rupture results through interaction checks.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System;
using System.Linq;
using System.Threading;
using static System.Math;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
  {
    /// <summary>
    /// Lazy&lt;T&gt; defaults to thread-safe initialization, so concurrent first calls to Instance
    /// share one DesignThread.
    /// </summary>
    private static readonly Lazy<DesignThread> mInstance = new Lazy<DesignThread>(() => new DesignThread());
    public static DesignThread Instance { get { return mInstance.Value; } }
    private DesignThread() : base() { }
    /// <summary>
    /// Produces a result whose Design is null and whose TaskInfo records the error.
    /// </summary>
    protected override DesignResult MakeFaultedTask(PipelineError error) { return new DesignResult(error); }
    protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
    {
      Model model = input.Model;
      DoubleAngleBoltedWelded dabw = model.DoubleAngleBoltedWelded;
      // Detailing is checked once for the model, independent of the loads.
      DoubleAngleBoltedWeldedDetailingLS detailing = new DoubleAngleBoltedWeldedDetailingLS(model);
      // Deformation is always considered here; an empty load list gives a CheckSet with the
      // detailing check and no per-load checks.
      Check[] check = input.DesignLoads.Select(l => Check(model, l, true)).ToArray();
      return new DesignResult(new CheckSet(detailing, check));
    }

    /// <summary>
    /// Builds every limit state for one load; isDeformationConsidered reaches only the two bolt
    /// group capacity checks.
    /// </summary>
    public static Check Check(Model model, UltimateLoad load, bool isDeformationConsidered)
    {
      string combo = load.LoadCombination;
      string dc = load.LoadSet;
      int lc = load.Key;
      double Vu = load.Fyu;
      double Nu = load.Fxu;
      // Resultant of shear and axial force, e.g. Vu 30 and Nu 40 give Ru 50; it replaces Vu only
      // in the angle shear checks at the support, and only when Nu is positive.
      double Ru = Sqrt(Pow(Vu, 2) + Pow(Nu, 2));
      CopedBeam cb = model.Beam;
      DoubleAngleBoltedWelded dabw = model.DoubleAngleBoltedWelded;
      // The beam web plate's height is the beam depth less the cope depths Dct and Dcb; its
      // vertical position shifts by half their difference from the angle mid-length.
      SteelPlate beamWeb = new SteelPlate(false, "web", 100, cb.Depth - cb.Dct - cb.Dcb, cb.WebThickness, cb.Fy, cb.Fu,
        50 + cb.Offset, model.DoubleAngleBoltedWelded.Length / 2 - cb.Dct / 2 + cb.Dcb / 2);
      SteelPlate supportWeb = new SteelPlate(false, "support", 100, 100, 2 * model.Support.Thickness, model.Support.Fy, model.Support.Fu, 50, 50);

      // Positive Nu counts as tension, and at most one of Nut and Nuc is nonzero, e.g. Nu -12
      // gives Nut 0 and Nuc 12, while Nu 0 gives both 0.
      bool tension = Nu > 0;
      double Nut = tension ? Abs(Nu) : 0;
      double Nuc = !tension ? Abs(Nu) : 0;
      string beam = "Beam";
      string beamWebName = "Beam Web";
      string copedBeamName = "Coped Beam";
      string lLAtBeam = "2L @ Beam";
      string lLAtSupport = "2L @ Support";
      string support = "Support";

      SteelPlate lLTogether = dabw.LLTogether;
      SteelPlate lLOutstanding = dabw.LLOutstanding;
      BoltGroup boltsOutstanding = dabw.BoltsOutstanding;
      // Rectangle from x = beam Offset to TogetherLegLength and y = 0 to the angle length; the web
      // block shear and both coped beam tension checks reuse it.
      IXRARIX.Core.Geometry.Polygon3D rect = new IXRARIX.Core.Geometry.Polygon3D(new IXRARIX.Core.Geometry.Point3D(cb.Offset, dabw.Length),
          new IXRARIX.Core.Geometry.Point3D(dabw.TogetherLegLength, dabw.Length),
          new IXRARIX.Core.Geometry.Point3D(dabw.TogetherLegLength, 0),
          new IXRARIX.Core.Geometry.Point3D(cb.Offset, 0));

      //Bolts
      BoltShearTensionPryingLS boltShearTension = new BoltShearTensionPryingLS(support, dabw, boltsOutstanding, Nu, Vu, dc, combo, lc);
      // The support and angle bolt group checks receive Vu as their only nonzero force; Nu reaches
      // the bolts only through boltShearTension above.
      BoltGroupBaseLS boltGroupSupport = BoltGroupCapacity.Check(support, supportWeb, 1, boltsOutstanding, 1, isDeformationConsidered, 0, 0, Vu,
        true, true, false, false, dc, combo, lc);
      BoltGroupBaseLS boltGroupAngle = BoltGroupCapacity.Check(lLAtSupport, lLOutstanding, 1, boltsOutstanding, 1, isDeformationConsidered, 0, 0, Vu,
        false, false, false, false, dc, combo, lc);
      PlateBSLS boltGroupAngleBS = new PlateBSLS(lLOutstanding, boltsOutstanding, 0, -Vu, true, true, false, false, false, false, false, true, lLAtSupport, dc, combo, lc);

      //Welds
      EccentricFilletWeldBaseLS lLWeld = new EccentricFilletWeldCShapeLS(lLAtBeam, dabw.BeamFilletWeld, dabw.Length, dabw.TogetherLegLength - cb.Offset,
        Vu, Nu, dabw.TogetherLegLength, true, dc, combo, lc);
      // Both base metal checks reuse the weld's capacity, unit capacity, count and demand; the
      // angle check passes 2 and the single beam web check passes 1.
      BaseMetalLS baseAngle = new BaseMetalLS(lLWeld.Capacity, lLWeld.WeldUnitCapacity, lLWeld.WeldCount, lLWeld.Demand,
        lLAtBeam, dabw.Thickness, dabw.Fu, dabw.Fy, 2, dc, combo, lc);
      BaseMetalLS baseWeb = new BaseMetalLS(lLWeld.Capacity, lLWeld.WeldUnitCapacity, lLWeld.WeldCount, lLWeld.Demand,
        beamWebName, cb.WebThickness, cb.Fu, cb.Fy, 1, dc, combo, lc);
      // Nu and Vu are passed negated; the two flags after them depend on whether Ct and Cb are
      // zero.
      WeldedPlateBSLS lLWebWeld = new WeldedPlateBSLS(beamWeb, 1, rect, false, false, -Nu, -Vu, true, false, cb.Ct.IsZero(), cb.Cb.IsZero(),
        false, true, false, false, beamWebName, dc, combo, lc);

      //Plate
      PlateShearYieldLS lLAtClipAngle = new PlateShearYieldLS(lLAtSupport, lLTogether, 2, Nu > 0 ? Ru : Vu, Cartesian.Y, dc, combo, lc);
      PlateShearYieldLS lLAtBeamVyLS = new PlateShearYieldLS(lLAtBeam, lLTogether, 2, Vu, Cartesian.Y, dc, combo, lc);
      PlateTensionYieldLS lLAtBeamTyLS = new PlateTensionYieldLS(lLAtBeam, dabw.Fy, dabw.Thickness, 2, dabw.Length, Nut, dc, combo, lc, " ");
      PlateCompressionBucklingLS lLAtBeamCyLS = new PlateCompressionBucklingLS(lLAtBeam, dabw.Fy, dabw.Thickness, 2, dabw.Length,
        cb.Offset, 1.2, Nuc, dc, combo, lc);
      PlateFlexuralCapacityLS lLFlexLS = new PlateFlexuralCapacityLS(lLAtBeam, lLTogether, 2, cb.Offset, cb.Offset, cb.Depth,
        Vu, dc, combo, lc);
      // Uses the magnitudes of Vu and Nu, and picks the tension or compression capacity and its
      // Applies flag by the sign of Nu, so only the matching axial check feeds the interaction.
      PlateInteractionLS angleYieldBuck = new PlateInteractionLS(lLAtBeam, Abs(Vu), Abs(Nu), lLFlexLS.Demand,
        lLAtBeamVyLS.PhiTimesCapacity, tension ? lLAtBeamTyLS.PhiTimesCapacity : lLAtBeamCyLS.PhiTimesCapacity, lLFlexLS.PhiTimesCapacity,
        lLAtBeamVyLS.Applies, tension ? lLAtBeamTyLS.Applies : lLAtBeamCyLS.Applies, lLFlexLS.Applies, "Yielding/Buckling", dc, combo, lc);
      PlateShearRuptureLS lLAtClipAngleShearRupture = new PlateShearRuptureLS(lLAtSupport, lLTogether, 2, dabw.BoltsOutstanding, Nu > 0 ? Ru : Vu, dc, combo, lc);
      ElementShearRuptureLS lLWebShearRupture = new ElementShearRuptureLS(lLAtBeam, Vu, dabw.Fu, 2, dabw.Thickness * dabw.Length, dc, combo, lc);
      ElementTensionRuptureLS lLWebTensionRupture = new ElementTensionRuptureLS(lLAtBeam, Nut, dabw.Fu, 2,
        dabw.Thickness * dabw.Length, dabw.Thickness * dabw.Length, 1, "Case 1", dc, combo, lc, null, " ");
      FlexuralRuptureBaseLS lLBendingRupture = new FlexuralRuptureBaseLS(lLAtBeam, 2, cb.Offset, Vu, dabw.Thickness *
        Pow(dabw.Length, 2) / 4, dabw.Fu, dc, combo, lc);
      // This rupture interaction takes Nut, so a compressive axial load adds nothing here.
      PlateInteractionLS lLRuptureInteraction = new PlateInteractionLS(lLAtBeam, Vu, Nut, lLBendingRupture.Demand, lLWebShearRupture.PhiTimesCapacity,
        lLWebTensionRupture.PhiTimesCapacity, lLBendingRupture.PhiTimesCapacity, lLWebShearRupture.Applies, lLWebTensionRupture.Applies,
        lLBendingRupture.Applies, "Rupture", dc, combo, lc);

      //Beam
      CopedBeamShearYieldLS beamShearYield = new CopedBeamShearYieldLS(beamWebName, model.Beam, Vu, true, dc, combo, lc);
      CopedBeamTensionYieldLS beamTensionYield = new CopedBeamTensionYieldLS(beam, model.Beam, rect, model.DoubleAngleBoltedWelded.Length,
        Nut, true, dc, combo, lc);
      // Beam web buckling under Nuc over the web depth less the copes; it supplies the axial
      // capacity in beamYieldBuck when Nu is not positive.
      PlateCompressionBucklingLS copedTensionYield = new PlateCompressionBucklingLS(copedBeamName, model.Beam.Fy, model.Beam.WebThickness,
        model.Beam.Depth - model.Beam.Dct - model.Beam.Dcb, model.Beam.Offset + DoubleUtility.Max(model.Beam.Ct, model.Beam.Cb) - dabw.TogetherLegLength,
        1.2, Nuc, dc, combo, lc);
      CopedFlexuralCapacityBaseLS beamFlexLS = CopedFlexuralCapacity.Check(copedBeamName, model.Beam, Vu, dc, combo, lc);
      PlateInteractionLS beamYieldBuck = new PlateInteractionLS(beam, Abs(Vu), Abs(Nu), beamFlexLS.Demand, beamShearYield.PhiTimesCapacity,
        tension ? beamTensionYield.PhiTimesCapacity : copedTensionYield.PhiTimesCapacity, beamFlexLS.PhiTimesCapacity,
        beamShearYield.Applies, tension ? beamTensionYield.Applies : copedTensionYield.Applies, beamFlexLS.Applies, "Yielding/Buckling", dc, combo, lc);
      // Shear rupture demand is zero for an uncoped beam.
      ElementShearRuptureLS beamCopedShearRupture = new ElementShearRuptureLS(copedBeamName, cb.IsCoped ? Vu : 0, beamWeb.Fu, 1, beamWeb.LengthY * beamWeb.Thickness, dc, combo, lc);
      CopedBeamTensionRuptureLS beamTensionRupture = new CopedBeamTensionRuptureLS(beam, model.Beam, rect, model.DoubleAngleBoltedWelded.Length,
        Nut, Cartesian.X, true, true, dc, combo, lc);
      FlexuralRuptureBaseLS beamCopedFlexLS = CopedFlexuralRupture.Check(copedBeamName, model.Beam, dabw.Length, cb.Offset + DoubleUtility.Max(cb.Cb, cb.Ct), Vu, dc, combo, lc);
      PlateInteractionLS beamRuptureInteraction = new PlateInteractionLS(copedBeamName, Vu, Nut, beamCopedFlexLS.Demand, beamCopedShearRupture.PhiTimesCapacity,
        beamTensionRupture.PhiTimesCapacity, beamCopedFlexLS.PhiTimesCapacity, beamCopedShearRupture.Applies, beamTensionRupture.Applies, beamCopedFlexLS.Applies, "Rupture", dc, combo, lc);

      // Every limit state goes into the Check, including both tension and compression variants
      // even though one of them carries zero axial demand.
      return new Check(boltShearTension, boltGroupSupport, boltGroupAngle, boltGroupAngleBS, lLWeld,
        baseAngle, baseWeb, lLWebWeld, lLAtClipAngle, lLAtBeamVyLS, lLAtBeamTyLS, lLAtBeamCyLS, lLFlexLS,
        angleYieldBuck, lLAtClipAngleShearRupture, lLWebShearRupture, lLWebTensionRupture, lLBendingRupture, lLRuptureInteraction,
        beamShearYield, beamTensionYield, copedTensionYield, beamFlexLS, beamYieldBuck,
        beamCopedShearRupture, beamTensionRupture, beamCopedFlexLS, beamRuptureInteraction);
    }
  }
}

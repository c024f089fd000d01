/*
 * Runs the bolted double-angle connection design for each factored load and packages the results
 * for the pipeline. DoIt builds the detailing check and the design eccentricity once from the
 * model, then calls Check for each load in input order. It wraps the detailing check and all
 * per-load Check objects in one CheckSet. Check splits the load into axial and vertical parts and
 * models the beam web and the support as SteelPlate objects. It then builds each limit state and
 * hands them to the Check constructor in LS order. The interaction states read values from states
 * built earlier, so the construction order inside Check matters.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System;
using System.Linq;
using System.Threading;
using static System.Math;
using static IXRARIX.Core.Utility.DoubleUtility;
using static IXRARIX.Core.Units.ETUnit;
using static IXRARIX.Core.Interfaces.Cartesian;
using static IXRARIX.VAConnect.DoubleAngleBoltedDetailingLS;
using static IXRARIX.VAConnect.Spec;
using IXRARIX.Core.Pipeline;

namespace IXRARIX.VAConnect.DoubleAngleBolted {

  internal class DesignThread : ConnectionThread<DesignInput, DesignResult> {
    /// <summary>
    /// One shared instance is created on the first read of Instance; the private constructor keeps
    /// other classes from creating more.
    /// </summary>
    private static readonly Lazy<DesignThread> mInstance =
      new Lazy<DesignThread>(() => new DesignThread());
    public static DesignThread Instance => mInstance.Value;
    private DesignThread() { }
    /// <summary>
    /// Builds the result returned when the run fails with a pipeline error; it carries the error
    /// and no CheckSet.
    /// </summary>
    protected override DesignResult MakeFaultedTask(PipelineError error) {
      return new DesignResult(error);
    }
    protected override DesignResult DoIt(
      DesignInput input,
      EventTaskProgress progress,
      CancellationToken cancel) {
      // Passed to every bolt-group check as its isDeformationConsidered argument.
      const bool considerDeformation = true;
      var model = input.Model;
      var m = model.DoubleAngleBolted;
      var detailing = new DoubleAngleBoltedDetailingLS(model);
      // Depends only on the model, so it is computed once per run and shared by every load's bolt
      // and flexure checks.
      var ecc = LLDesignEccentricity(m.A, m.Bolts.CountX, m.Bolts.BoltGroupWidth);
      // ToArray evaluates every load here and keeps the results in DesignLoads order; an empty
      // load list passes an empty array to CheckSet.
      var checks = input.DesignLoads.Select(l => Check(model, l, ecc, considerDeformation)).ToArray();
      return new DesignResult(new CheckSet(detailing, checks));
    }
    /// <summary>
    /// Evaluates every limit state of the connection for one load and returns them as a Check. It
    /// is public and static, so it can be called with any eccentricity and deformation setting.
    /// </summary>
    public static Check Check(
      Model model,
      UltimateLoad load,
      double ecc,
      bool isDeformationConsidered) {
      var lc = load.LoadCombination;
      var ls = load.LoadSet;
      var k = load.Key;
      var fyu = load.Fyu;
      var fxu = load.Fxu;
      // Resultant of the two components; for example, fyu 30 and fxu 40 give fu 50.
      var fu = Sqrt(Pow(fyu, 2) + Pow(fxu, 2));
      var beam = model.Beam;
      var member = model.DoubleAngleBolted;
      // The beam web as a plate: its height is Depth - Dct - Dcb, and its thickness and strengths
      // come from the beam.
      var web = new SteelPlate(
        false,
        "web",
        100.0,
        beam.Depth - beam.Dct - beam.Dcb,
        beam.WebThickness,
        beam.Fy,
        beam.Fu,
        50.0 + beam.Offset,
        model.DoubleAngleBolted.Length / 2 - beam.Dct / 2 + beam.Dcb / 2);
      // The support as a plate: its thickness is twice the support thickness, and its strengths
      // come from the support.
      var support = new SteelPlate(
        false,
        "support",
        100.0,
        100.0,
        2.0 * model.Support.Thickness,
        model.Support.Fy,
        model.Support.Fu,
        50.0,
        50.0);
      // A positive fxu counts as tension and anything else as compression. fxu 25 gives tens 25
      // and comp 0; fxu -25 gives tens 0 and comp 25; fxu 0 leaves both at 0.
      var atmos = fxu > 0;
      var tens = atmos ? Abs(fxu) : 0.0;
      var comp = !atmos ? Abs(fxu) : 0.0;
      // Sum of A and the bolt group width. It gives the coped-beam compression length below, and
      // the lever of the coped-beam flexural rupture when Bolts.CountX is not 1.
      var x = member.A + member.Bolts.BoltGroupWidth;

      const string SUPPORT = "Support";
      const string BEAM = "Beam";
      const string BEAMWEB = "Beam Web";
      const string COPEDBEAM = "Coped Beam";
      const string DOUBLE_ANGLE = "2L";
      const string DOUBLE_ANGLE_BEAM = DOUBLE_ANGLE + " @ " + BEAM;
      const string DOUBLE_ANGLE_SUPPORT = DOUBLE_ANGLE + " @ " + SUPPORT;

      var together = member.LLTogether;
      var bolts = member.Bolts;
      var outstanding = member.LLOutstanding;
      var boltsOutstanding = member.BoltsOutstanding;
      // Only this support-side check receives both force components. The two support-side
      // bolt-group checks below get eccentricity 0 and fxu 0, so they see fyu alone.
      var supportBoltTensionCapacity = new BoltShearTensionPryingLS(
        SUPPORT,
        member,
        boltsOutstanding,
        fxu,
        fyu,
        ls,
        lc,
        k);
      var llBeamBoltCapacity = BoltGroupCapacity.Check(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        bolts,
        2,
        isDeformationConsidered,
        ecc,
        fxu,
        fyu,
        false,
        false,
        true,
        false,
        ls,
        lc,
        k);
      // The beam web gets the components negated, -fxu and -fyu, as does the web block shear
      // below. It also gets flags set by whether beam.Ct and beam.Cb are zero.
      var beamBoltCapacity = BoltGroupCapacity.Check(
        BEAMWEB,
        web,
        1,
        bolts,
        2,
        isDeformationConsidered,
        ecc,
        -fxu,
        -fyu,
        IsZero(beam.Ct),
        IsZero(beam.Cb),
        false,
        true,
        ls,
        lc,
        k);
      var llSupportBoltCapacity = BoltGroupCapacity.Check(
        DOUBLE_ANGLE_SUPPORT,
        outstanding,
        1,
        boltsOutstanding,
        1,
        isDeformationConsidered,
        0.0,
        0.0,
        fyu,
        false,
        false,
        false,
        false,
        ls,
        lc,
        k);
      var supportBoltCapacity = BoltGroupCapacity.Check(
        SUPPORT,
        support,
        1,
        boltsOutstanding,
        1,
        isDeformationConsidered,
        0.0,
        0.0,
        fyu,
        true,
        true,
        false,
        false,
        ls,
        lc,
        k);
      var llBeamBlockShear = new PlateBSLS(
        together,
        2,
        bolts,
        fxu,
        fyu,
        true,
        false,
        false,
        false,
        true,
        false,
        false,
        false,
        DOUBLE_ANGLE_BEAM,
        ls,
        lc,
        k);
      var webBlockShear = new PlateBSLS(
        web,
        bolts,
        -fxu,
        -fyu,
        true,
        false,
        IsZero(beam.Ct),
        IsZero(beam.Cb),
        false,
        true,
        false,
        false,
        BEAMWEB,
        ls,
        lc,
        k);
      var llSupportBlockShear = new PlateBSLS(
        outstanding,
        boltsOutstanding,
        0.0,
        -fyu,
        true,
        true,
        false,
        false,
        false,
        false,
        false,
        true,
        DOUBLE_ANGLE_SUPPORT,
        ls,
        lc,
        k);
      // Demand is the resultant fu when fxu is positive and fyu otherwise: fyu 30 with fxu 40
      // gives 50, and with fxu -40 gives 30. llSupportShearRupture uses the same choice.
      var llSupportShearYielding = new PlateShearYieldLS(
        DOUBLE_ANGLE_SUPPORT,
        together,
        2,
        fxu > 0 ? fu : fyu,
        Y,
        ls,
        lc,
        k);
      var llBeamShearYielding = new PlateShearYieldLS(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        fyu,
        Y,
        ls,
        lc,
        k);
      // tens and comp are zero on the side that is not loaded, so for a given load only one of the
      // tension-yield and compression checks carries demand.
      var llBeamTensionYield = new PlateTensionYieldLS(
        DOUBLE_ANGLE_BEAM,
        member.Fy,
        member.Thickness,
        2,
        member.Length,
        tens,
        ls,
        lc,
        k);
      var llBeamCompression = new PlateCompressionBucklingLS(
        DOUBLE_ANGLE_BEAM,
        member.Fy,
        member.Thickness,
        2,
        member.Length,
        member.A,
        1.2,
        comp,
        ls,
        lc,
        k);
      // Eccentricity is capped at A, so ecc 80 with A 60 uses 60; the flexural rupture check uses
      // the same cap.
      var llBeamFlexure = new PlateFlexuralCapacityLS(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        bolts,
        Min(ecc, model.DoubleAngleBolted.A),
        model.Beam.Depth,
        fyu,
        ls,
        lc,
        k);
      // Must be built after the shear, axial and flexure states it reads. The axial term switches
      // with atmos between tension yield and compression, both for capacity and for whether it
      // applies. The shear and axial demands are passed as absolute values.
      var llBeamYieldInteraction = new PlateInteractionLS(
        DOUBLE_ANGLE_BEAM,
        Abs(fyu),
        Abs(fxu),
        llBeamFlexure.Demand,
        llBeamShearYielding.PhiTimesCapacity,
        atmos ? llBeamTensionYield.PhiTimesCapacity : llBeamCompression.PhiTimesCapacity,
        llBeamFlexure.PhiTimesCapacity,
        llBeamShearYielding.Applies,
        atmos ? llBeamTensionYield.Applies : llBeamCompression.Applies,
        llBeamFlexure.Applies,
        "Yielding/Buckling",
        ls,
        lc,
        k);
      var llSupportShearRupture = new PlateShearRuptureLS(
        DOUBLE_ANGLE_SUPPORT,
        together,
        2,
        bolts,
        fxu > 0 ? fu : fyu,
        ls,
        lc,
        k);
      var llBeamShearRupture = new PlateShearRuptureLS(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        bolts,
        fyu,
        ls,
        lc,
        k);
      var llBeamTensionRupture = new BoltedPlateTensionRuptureLS(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        bolts,
        tens,
        X,
        ls,
        lc,
        k);
      var llBeamFlexuralRupture = new PlateFlexuralRuptureLS(
        DOUBLE_ANGLE_BEAM,
        together,
        2,
        bolts,
        Min(ecc, model.DoubleAngleBolted.A),
        fyu,
        ls,
        lc,
        k);
      // The rupture interaction passes fyu with its sign and uses tens as the axial demand, which
      // is zero under compression.
      var llBeamRuptureInteraction = new PlateInteractionLS(
        DOUBLE_ANGLE_BEAM,
        fyu,
        tens,
        llBeamFlexuralRupture.Demand,
        llBeamShearRupture.PhiTimesCapacity,
        llBeamTensionRupture.PhiTimesCapacity,
        llBeamFlexuralRupture.PhiTimesCapacity,
        llBeamShearRupture.Applies,
        llBeamTensionRupture.Applies,
        llBeamFlexuralRupture.Applies,
        "Rupture",
        ls,
        lc,
        k);
      // The coped-beam states take the Beam model directly, not the web plate built above.
      var copedBeamShearYielding = new CopedBeamShearYieldLS(
        BEAMWEB,
        model.Beam,
        fyu,
        true,
        ls,
        lc,
        k);
      var copedBeamTensionYielding = new CopedBeamTensionYieldLS(
        BEAM,
        model.Beam,
        bolts,
        model.DoubleAngleBolted.Length,
        tens,
        true,
        ls,
        lc,
        k);
      // Receives Depth - Dct - Dcb and Offset + max(Ct, Cb) - x. For example, Offset 20, Ct 100,
      // Cb 0, A 30 and bolt group width 60 give x 90, so the second value is 20 + 100 - 90 = 30.
      var copedBeamCompression = new PlateCompressionBucklingLS(
        COPEDBEAM,
        model.Beam.Fy,
        model.Beam.WebThickness,
        model.Beam.Depth - model.Beam.Dct - model.Beam.Dcb,
        model.Beam.Offset + DoubleUtility.Max(model.Beam.Ct, model.Beam.Cb) - x,
        1.2,
        comp,
        ls,
        lc,
        k);
      var copedBeamFlexure = CopedFlexuralCapacity.Check(
        COPEDBEAM,
        model.Beam,
        fyu,
        ls,
        lc,
        k);
      var copedBeamYieldInteraction = new PlateInteractionLS(
        BEAM,
        Abs(fyu),
        Abs(fxu),
        copedBeamFlexure.Demand,
        copedBeamShearYielding.PhiTimesCapacity,
        atmos ? copedBeamTensionYielding.PhiTimesCapacity : copedBeamCompression.PhiTimesCapacity,
        copedBeamFlexure.PhiTimesCapacity,
        copedBeamShearYielding.Applies,
        atmos ? copedBeamTensionYielding.Applies : copedBeamCompression.Applies,
        copedBeamFlexure.Applies,
        "Yielding/Buckling",
        ls,
        lc,
        k);
      var copedBeamShearRupture = new CopedBeamShearRuptureLS(
        COPEDBEAM,
        model.Beam,
        bolts,
        fyu,
        ls,
        lc,
        k);
      var copedBeamTensionRupture = new CopedBeamTensionRuptureLS(
        BEAM,
        model.Beam,
        bolts,
        model.DoubleAngleBolted.Length,
        tens,
        X,
        true,
        true,
        ls,
        lc,
        k);
      // The lever is ecc when Bolts.CountX is 1 and x otherwise; with A 30 and bolt group width
      // 60, a group with more columns uses 90.
      var copedBeamFlexuralRupture = CopedFlexuralRupture.Check(
        COPEDBEAM,
        model.Beam,
        bolts,
        member.Length,
        (member.Bolts.CountX == 1) ? ecc : x,
        fyu,
        ls,
        lc,
        k);
      var copedBeamRuptureInteraction = new PlateInteractionLS(
        COPEDBEAM,
        fyu,
        tens,
        copedBeamFlexuralRupture.Demand,
        copedBeamShearRupture.PhiTimesCapacity,
        copedBeamTensionRupture.PhiTimesCapacity,
        copedBeamFlexuralRupture.PhiTimesCapacity,
        copedBeamShearRupture.Applies,
        copedBeamTensionRupture.Applies,
        copedBeamFlexuralRupture.Applies,
        "Rupture",
        ls,
        lc,
        k);
      // The argument order must follow LS exactly, because the Check constructor assigns keys by
      // position.
      var check = new Check(
        supportBoltTensionCapacity,
        llBeamBoltCapacity,
        beamBoltCapacity,
        llSupportBoltCapacity,
        supportBoltCapacity,
        llBeamBlockShear,
        webBlockShear,
        llSupportBlockShear,
        llSupportShearYielding,
        llBeamShearYielding,
        llBeamTensionYield,
        llBeamCompression,
        llBeamFlexure,
        llBeamYieldInteraction,
        llSupportShearRupture,
        llBeamShearRupture,
        llBeamTensionRupture,
        llBeamFlexuralRupture,
        llBeamRuptureInteraction,
        copedBeamShearYielding,
        copedBeamTensionYielding,
        copedBeamCompression,
        copedBeamFlexure,
        copedBeamYieldInteraction,
        copedBeamShearRupture,
        copedBeamTensionRupture,
        copedBeamFlexuralRupture,
        copedBeamRuptureInteraction);
      return check;
    }
  }

}

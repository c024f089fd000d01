/*
 * Runs the beam-over-HSS design on one shared ConnectionThread instance. DoIt builds the detailing
 * checks once for the whole design. It then runs one set of limit-state checks for each design
 * load and wraps them all in a BOHDesignSet inside a successful DesignResult. When a task faults,
 * the error is wrapped in an error DesignResult so the pipeline still gets a result.
 */
using System;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS;

/// <summary>
/// A Singleton class to design the BOH connection.
/// </summary>
internal class DesignThread : ConnectionThread<DesignInput, DesignResult>
{
    #region singleton

    /// <summary>
    /// Lazy&lt;T&gt; with the default mode creates the instance once, on first access, even when
    /// several threads access it at the same time.
    /// </summary>
    private static readonly Lazy<DesignThread> mInstance = new(() => new DesignThread());

    /// <summary>
    /// Gets the Singleton
    /// </summary>
    public static DesignThread Instance => mInstance.Value;

    /// <summary>
    /// private constructor
    /// </summary>
    private DesignThread()
    {
    }

    #endregion


    #region ConnectionThread overrides
    protected override DesignResult MakeFaultedTask(PipelineError error)
    {
        return new DesignResult(error);
    }

    protected override DesignResult DoIt(DesignInput input, EventTaskProgress progress, CancellationToken cancel)
    {
        // Detailing is shared by all loads, and its seismic flag is set if any design load
        // contains seismic effects. With no loads, the flag is false and the designs array is
        // empty.
        var detailing = new BOHDetailing(input.DesignLoads.Any(l => l.ContainsSeismic), input.Model);
        // One BOHDesign is made for each load, in the same order as DesignLoads.
        var designs = input.DesignLoads.Select(l => Check(l, input.Model)).ToArray();
        var overall = new BOHDesignSet(detailing, designs);

        return new DesignResult(overall);
    }
    #endregion

    #region design methods

    /// <summary>
    /// Builds every limit-state check for a single ultimate load against the same model.
    /// </summary>
    private static BOHDesign Check(UltimateLoad l, Model model)
    {
        // The HSS wall capacities depend only on geometry and material, not on the load. They are
        // computed here and passed into the wall checks, so they are recalculated for each load.
        IXRARIX.Design.Results.SpecCapacity platecapa = HSSWallLocalYieldStrength(model);
        IXRARIX.Design.Results.SpecCapacity platecapc = HSSWallLocalCrippling(model);

        BoltTensionPrying tension = new BoltTensionPrying(l, model);
        WeldHSSToCap cap = new WeldHSSToCap(l, model);

        BeamWebYield yield = new BeamWebYield(l, model);
        BeamWebCrippling crippling = new BeamWebCrippling(l, model);
        BeamWebBuckling bucking = new BeamWebBuckling(l, model);

        HSSWallYield hssy = new HSSWallYield(l, model, platecapa);
        HSSWallCrippling hssc = new HSSWallCrippling(l, model, platecapc);

        return new BOHDesign(tension, cap, yield, crippling, bucking, hssy, hssc);
    }

    #region cap plate checks

    /// <summary>
    /// Both capacity helpers pass the same beam, cap plate and HSS arguments to their DG24
    /// routines.
    /// </summary>
    private static IXRARIX.Design.Results.SpecCapacity HSSWallLocalYieldStrength(Model m)
    {
        return DG24.HSSWallLocalYielding(m.WShape.Depth, m.WShape.TDimension,
            m.WShape.WebThickness, m.WShape.FlangeThickness, m.WShape.FlangeWidth, m.CapPlate.Thickness, m.HSS.Thickness,
            m.HSS.Width, m.HSS.Fy);
    }

    private static IXRARIX.Design.Results.SpecCapacity HSSWallLocalCrippling(Model m)
    {
        return DG24.HSSWallLocalCrippling(m.WShape.Depth, m.WShape.TDimension,
            m.WShape.WebThickness, m.WShape.FlangeThickness, m.WShape.FlangeWidth, m.CapPlate.Thickness, m.HSS.Thickness,
            m.HSS.Width, m.HSS.Fy);
    }
    #endregion


    #endregion

}

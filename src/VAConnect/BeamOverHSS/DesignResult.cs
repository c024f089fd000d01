using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BeamOverHSS;

/// <summary>
/// A BeamOverHSS capacity design result.
/// It can also represent an error. Check TaskInfo for the status of the result
/// Immutable.
/// </summary>
internal class DesignResult : IPipelineResult
{
    /// <summary>
    /// Null only when the result was built from an error; the success constructor always sets it.
    /// </summary>
    private readonly BOHDesignSet? mDesign;
    private readonly TaskInfo mTaskInfo;

    /// <summary>
    /// Constructor for errors, so we have something to show as error.
    /// </summary>
    public DesignResult(PipelineError error)
    {
        Debugging.AssertObject(error, "error sent to DesignResult");

        mDesign = null;
        // An error result carries its error in TaskInfo, so callers check TaskInfo before reading
        // Design.
        mTaskInfo = new TaskInfo(error);
    }

    /// <summary>
    /// Contructor for a successful design.
    /// </summary>
    public DesignResult(BOHDesignSet design)
    {
        Debugging.AssertObject(design, "design sent to DesignResult");

        mDesign = design;
        // A successful design starts with the default task info; log entries are added later
        // through WithLog.
        mTaskInfo = TaskInfo.Default;
    }

    /// <summary>
    /// Returns a design result with the new steps added.
    /// </summary>
    private DesignResult(DesignResult toCopy, PipelineLog log)
    {
        mDesign = toCopy.Design;
        mTaskInfo = toCopy.TaskInfo.WithLog(log);
    }

    /// <summary>
    /// Get's the design, if there is one. Null if there is an error during the task.
    /// </summary>
    public BOHDesignSet? Design => mDesign;

    #region IPipelineResult

    public TaskInfo TaskInfo => mTaskInfo;

    public IPipelineResult WithLog(PipelineLog log)
    {
        return new DesignResult(this, log);
    }

    #endregion
}

/*
 * Carries a design run's outcome: either a CheckSet with default task info, or a null design with
 * task info built from a pipeline error.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  internal class DesignResult : IPipelineResult
  {
    private readonly CheckSet mDesign;
    private readonly TaskInfo mTaskInfo;
    public DesignResult(PipelineError error)
    {
      Debugging.AssertObject(error, "error sent to DesignResult");
      this.mDesign = null;
      this.mTaskInfo = new TaskInfo(error);
    }
    public DesignResult(CheckSet design)
    {
      Debugging.AssertObject(design, "design sent to DesignResult");
      this.mDesign = design;
      this.mTaskInfo = TaskInfo.Default;
    }
    /// <summary>
    /// Backs WithLog: it keeps the same design and derives a new TaskInfo with the log attached,
    /// leaving the original result unchanged.
    /// </summary>
    private DesignResult(DesignResult toCopy, PipelineLog log)
    {
      this.mDesign = toCopy.Design;
      this.mTaskInfo = toCopy.TaskInfo.WithLog(log);
    }
    public CheckSet Design { get { return this.mDesign; } }
    public TaskInfo TaskInfo { get { return this.mTaskInfo; } }
    public IPipelineResult WithLog(PipelineLog log)
    {
      return new DesignResult(this, log);
    }
  }
}

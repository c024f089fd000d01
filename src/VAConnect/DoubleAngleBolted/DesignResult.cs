/*
 * Wraps the outcome of a design run as either a CheckSet with TaskInfo.Default, or a pipeline
 * error with Design left null. WithLog attaches a log by building a new result that shares the
 * same CheckSet, leaving this instance unchanged.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleBolted {

  internal class DesignResult : IPipelineResult {
    private readonly CheckSet uou;
    private readonly TaskInfo uov;
    public DesignResult(PipelineError error) {
      Debugging.AssertObject(error, "error sent to DesignResult");
      uou = null;
      uov = new TaskInfo(error);
    }
    public DesignResult(CheckSet design) {
      Debugging.AssertObject(design, "design sent to DesignResult");
      uou = design;
      uov = TaskInfo.Default;
    }
    private DesignResult(DesignResult toCopy, PipelineLog log) {
      uou = toCopy.Design;
      uov = toCopy.TaskInfo.WithLog(log);
    }
    public CheckSet Design => uou;
    public TaskInfo TaskInfo => uov;
    public IPipelineResult WithLog(PipelineLog log) {
      return new DesignResult(this, log);
    }
  }

}

/*
 * Pipeline result for one design: on success, a CheckSet with default task info; on failure, a
 * PipelineError wrapped in task info with null Checks. WithLog returns a new result with the same
 * checks and task info from TaskInfo.WithLog, leaving this one unchanged.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	internal class DesignResult : IPipelineResult
	{
		private readonly CheckSet mChecks;
		private readonly TaskInfo mTaskInfo;

		public DesignResult(PipelineError error)
		{
			Debugging.AssertObject(error, "error sent to DesignResult");
			mChecks = null;
			mTaskInfo = new TaskInfo(error);
		}

		public DesignResult(CheckSet checks)
		{
			Debugging.AssertObject(checks, "design sent to DesignResult");
			mChecks = checks;
			mTaskInfo = TaskInfo.Default;
		}

		private DesignResult(DesignResult toCopy, PipelineLog log)
		{
			mChecks = toCopy.Checks;
			mTaskInfo = toCopy.TaskInfo.WithLog(log);
		}

		public CheckSet Checks => mChecks;
		public TaskInfo TaskInfo => mTaskInfo;

		public IPipelineResult WithLog(PipelineLog log)
		{
			return new DesignResult(this, log);
		}
	}
}

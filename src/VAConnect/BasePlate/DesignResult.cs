/*
 * Carries the plate and anchorage design sets or, on failure, a pipeline error in TaskInfo with
 * both sets null. WithLog returns a new result that shares the same sets and holds a logged copy
 * of the task info.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BasePlate
{
	public class DesignResult : IPipelineResult
	{
		private readonly BasePlateDesignSet mPlateDesign;

		public BasePlateDesignSet PlateDesign { get { return mPlateDesign; } }

		private readonly AnchorageDesignSet mAnchorageDesign;

		public AnchorageDesignSet AnchorageDesign { get { return mAnchorageDesign; } }

		private readonly TaskInfo mTaskInfo;

		public TaskInfo TaskInfo { get { return mTaskInfo; } }

		public DesignResult(PipelineError error)
		{
			Debugging.AssertObject(error, "error sent to DesignResult");

			mPlateDesign = null;
			mAnchorageDesign = null;
			mTaskInfo = new TaskInfo(error);
		}

		public DesignResult(BasePlateDesignSet plate, AnchorageDesignSet anchorage)
		{
			Debugging.AssertObject(plate, "plate sent to DesignResult");
			Debugging.AssertObject(anchorage, "anchorage sent to DesignResult");

			mPlateDesign = plate;
			mAnchorageDesign = anchorage;
			mTaskInfo = TaskInfo.Default;
		}

		private DesignResult(DesignResult toCopy, PipelineLog log)
		{
			mPlateDesign = toCopy.PlateDesign;
			mAnchorageDesign = toCopy.AnchorageDesign;
			mTaskInfo = toCopy.TaskInfo.WithLog(log);
		}

		public IPipelineResult WithLog(PipelineLog log)
		{
			return new DesignResult(this, log);
		}
	}
}

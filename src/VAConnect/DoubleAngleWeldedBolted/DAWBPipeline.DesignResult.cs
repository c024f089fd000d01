/*
 * Carries the outcome of a design run: either a CheckSet with default task info, or, on failure, a
 * null design with task info built from the error.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	internal class DesignResult : IPipelineResult
	{
		#region Fields

		readonly CheckSet mDesign;
		readonly TaskInfo mTaskInfo;
		#endregion
		#region Functions

		public DesignResult(PipelineError error)
		{
			Debugging.AssertObject(error, $"{nameof(error)} sent to {nameof(DesignResult)}");
			mDesign = null;
			mTaskInfo = new TaskInfo(error);
		}

		public DesignResult(CheckSet design)
		{
			Debugging.AssertObject(design, $"{nameof(design)} sent to {nameof(DesignResult)}");
			mDesign = design;
			mTaskInfo = TaskInfo.Default;
		}

		/// <summary>
		/// WithLog uses this constructor, so adding a log makes a new result and leaves the design
		/// and the original object as they were.
		/// </summary>
		DesignResult(DesignResult toCopy, PipelineLog log)
		{
			mDesign = toCopy.Design;
			mTaskInfo = toCopy.TaskInfo.WithLog(log);
		}
		#endregion
		#region Properties

		public CheckSet Design => mDesign;
		public TaskInfo TaskInfo => mTaskInfo;
		#endregion
		#region Interfaces

		public IPipelineResult WithLog(PipelineLog log)
		{
			return new DesignResult(this, log);
		}
		#endregion
    }
}

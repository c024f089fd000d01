/*
 * Carries either the plate and anchorage results of an analysis or, on failure, a pipeline error
 * held in TaskInfo. WithLog returns a new result that keeps the same result lists and attaches a
 * log to a copy of the task info.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BasePlate
{
	public class AnalysisResult : IPipelineResult
	{
		private readonly IReadOnlyList<IBPAnalysisResult> mPlateResults;

		public IReadOnlyList<IBPAnalysisResult> PlateResults { get { return mPlateResults; } }

		private readonly IReadOnlyList<IAnchorBoltAnalysisResult> mAnchorageResults;

		public IReadOnlyList<IAnchorBoltAnalysisResult> AnchorageResults { get { return mAnchorageResults; } }

		private readonly TaskInfo mTaskInfo;

		public TaskInfo TaskInfo { get { return mTaskInfo; } }

		/// <summary>
		/// Failure form: both result lists stay null, so readers must check TaskInfo before using
		/// PlateResults or AnchorageResults.
		/// </summary>
		public AnalysisResult(PipelineError error)
		{
			Debugging.AssertObject(error, "error sent to AnalysisResult");

			mPlateResults = null;
			mAnchorageResults = null;
			mTaskInfo = new TaskInfo(error);
		}

		public AnalysisResult(IEnumerable<IBPAnalysisResult> plate, IEnumerable<IAnchorBoltAnalysisResult> anchor)
		{
			Debugging.AssertObject(plate, "plate sent to AnalysisResult");
			Debugging.AssertObject(anchor, "anchor sent to AnalysisResult");

			mPlateResults = plate.ToImmutableArray();
			mAnchorageResults = anchor.ToImmutableArray();
			mTaskInfo = TaskInfo.Default;
		}

		/// <summary>
		/// The lists are already immutable arrays, so the copy shares them instead of copying them
		/// again.
		/// </summary>
		private AnalysisResult(AnalysisResult toCopy, PipelineLog log)
		{
			mPlateResults = toCopy.PlateResults;
			mAnchorageResults = toCopy.AnchorageResults;
			mTaskInfo = toCopy.TaskInfo.WithLog(log);
		}

		public IPipelineResult WithLog(PipelineLog log)
		{
			return new AnalysisResult(this, log);
		}
	}
}

/*
 * ColSplicePipeline runs the column splice design step through the base Pipeline's Run. It passes
 * in the project's DesignInput and hands the outcome to DesignDone. DesignInput carries the model
 * and a fixed copy of the design loads. DesignResult holds either a ColSpliceDesignSet or a
 * PipelineError, plus TaskInfo, and its log can be attached later as a new result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;
using System.Collections.Immutable;
using System.Threading;

namespace IXRARIX.VAConnect.ColumnSplice
{
    internal class ColSplicePipeline: Pipeline
    {
        private readonly ColumnSpliceProject mProject;

        public ColSplicePipeline(ColumnSpliceProject project)
        {
            mProject = project;
        }

       protected override Task<bool> Design(CancellationTokenSource source)
       {
           // The input and result types fix what flows through Run. The cancellation source is
           // passed straight through, and the title string names the step.
           return Run<DesignInput, DesignResult>(DesignThread.Instance, "Column Splice Design", mProject.DesignInput, mProject.DesignDone, source);
        }
    }

    /// <summary>
    /// Information needed for the design step.
    /// </summary>
    internal class DesignInput
    {
        public Model Model => mModel;

        public IReadOnlyList<UltimateLoad> DesignLoads => mLoads;

        public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
        {
            model.AssertObject("model sent to DesignInput");
            loads.AssertObject("loads sent to DesignInput");
            mModel = model;
            // ToImmutableArray enumerates the loads once and stores a copy. Later changes to the
            // caller's collection therefore do not alter this input.
            mLoads = loads.ToImmutableArray();
        }

        private readonly Model mModel;
        private readonly IReadOnlyList<UltimateLoad> mLoads;
    }


    /// <summary>
    /// Returned data from the design step.
    /// </summary>
    internal class DesignResult: IPipelineResult
    {
        /// <summary>
        /// In the error case Design stays null, so callers must check TaskInfo before using the
        /// design.
        /// </summary>
        public DesignResult(PipelineError error)
        {
            error.AssertObject("error sent to DesignResult");
            mDesign = null;
            mInfo = new TaskInfo(error);
        }

        /// <summary>
        /// A successful design starts with the default TaskInfo, which carries no error.
        /// </summary>
        public DesignResult(ColSpliceDesignSet design)
        {
            design.AssertObject("design sent to DesignResult");
            mDesign    = design;
            mInfo = TaskInfo.Default;
        }

        /// <summary>
        /// Used only by WithLog. The design reference is shared with the original, while TaskInfo
        /// is replaced by one that includes the log.
        /// </summary>
        private DesignResult(DesignResult toCopy, PipelineLog log)
        {
            mDesign = toCopy.Design;
            mInfo = toCopy.TaskInfo.WithLog(log);
        }

        public ColSpliceDesignSet Design => mDesign;

        public TaskInfo TaskInfo => mInfo;

        /// <summary>
        /// Returns a new result instead of changing this one, which keeps every field read-only
        /// after construction.
        /// </summary>
        public IPipelineResult WithLog(PipelineLog log)
        {
            return new DesignResult(this, log);
        }

        private readonly ColSpliceDesignSet mDesign;
        private readonly TaskInfo mInfo;
    }
}

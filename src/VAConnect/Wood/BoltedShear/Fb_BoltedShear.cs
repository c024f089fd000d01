using IXRARIX.VAConnect.Design.Wood;

using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// Defines inputs to the bolted shear connection design engine.
    /// </summary>
    internal class DesignInput
    {
        /// <summary>
        /// Creates a new <see cref="DesignInput"/>.
        /// </summary>
        /// <param name="parameters">The compiler or software parameters.</param>
        /// <param name="model">The connection model.</param>
        /// <param name="loads">The design strength loads to solve.</param>
        public DesignInput(CParameters parameters, Model model, IEnumerable<DesignLoad> loads)
        {
            // All three inputs are asserted non-null because the engine reads them without further
            // checks.
            Core.Utility.Debugging.AssertObject(parameters, "parameters sent to DesignInput");
            Core.Utility.Debugging.AssertObject(model, "model sent to DesignInput");
            Core.Utility.Debugging.AssertObject(loads, "loads sent to DesignInput");

            Parameters = parameters;
            Model = model;
            // The loads are copied into an immutable array, so later changes to the passed
            // sequence do not affect this input.
            DesignLoads = loads.ToImmutableArray();
        }

        /// <summary>
        /// The compiler and design parameters.
        /// </summary>
        public CParameters Parameters { get; }

        /// <summary>
        /// The model to solve.
        /// </summary>
        public Model Model { get; }

        /// <summary>
        /// The design strength loads to solve.
        /// </summary>
        public IReadOnlyList<DesignLoad> DesignLoads { get; }
    }

    /// <summary>
    /// Defines outputs from the bolted shear connection design engine.
    /// </summary>
    internal class DesignResult : Core.Pipeline.IPipelineResult
    {
        /// <summary>
        /// Creates a new <see cref="DesignResult"/> from a pipeline error.
        /// </summary>
        /// <param name="error">The error reported in the pipeline.</param>
        public DesignResult(Core.Pipeline.PipelineError error)
        {
            Core.Utility.Debugging.AssertObject(error, "error sent to DesignResult");

            // An error result carries no design; check TaskInfo for the error before reading
            // Design.
            Design = null;
            TaskInfo = new Core.Pipeline.TaskInfo(error);
        }

        /// <summary>
        /// Creates a new <see cref="DesignResult"/>.
        /// </summary>
        /// <param name="design">The output from the WBS operator, to emit.</param>
        public DesignResult(WBSDesignSet design)
        {
            Core.Utility.Debugging.AssertObject(design, "design sent to DesignResult");

            Design = design;
            // A successful design uses the default task info, which has no error attached.
            TaskInfo = Core.Pipeline.TaskInfo.Default;
        }


        private DesignResult(DesignResult toCopy, Core.Pipeline.PipelineLog log)
        {
            Design = toCopy.Design;
            // The design is shared with the source and only the task info gets the new log,
            // leaving the original result unchanged.
            TaskInfo = toCopy.TaskInfo.WithLog(log);
        }

        /// <summary>
        /// The output set of design loads calculated, which must all be solved together because they share the same
        /// strength check values.
        /// </summary>
        public WBSDesignSet Design { get; }

        /// <summary>
        /// The task information this object was constructed with.
        /// </summary>
        public Core.Pipeline.TaskInfo TaskInfo { get; }

        /// <summary>
        /// Emits a new copy of this output from the operator with the provided log output.
        /// </summary>
        /// <param name="log">The log to report.</param>
        public Core.Pipeline.IPipelineResult WithLog(Core.Pipeline.PipelineLog log) => new DesignResult(this, log);
    }
}

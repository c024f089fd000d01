/*
 * Connects a base plate project to the shared pipeline. The analysis and design stages each run on
 * their own worker instance, take their input from the project and hand results back through its
 * completion callbacks.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VAConnect.BasePlate
{
    class BPPipeline : Pipeline
    {
        private readonly BasePlateProject mProject;

        public BPPipeline(BasePlateProject project) { mProject = project; }

        protected override Task<bool> Analysis(CancellationTokenSource source) =>
            Run(AnalysisThread.Instance, "Base Plate Analysis", mProject.AnalysisInput, mProject.AnalysisDone, source);

        protected override Task<bool> Design(CancellationTokenSource source) =>
            Run(DesignThread.Instance, "Plate and Anchorage Design", mProject.DesignInput, mProject.DesignDone, source);
    }
}

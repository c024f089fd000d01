/*
 * Runs Beam Over HSS design through the pipeline: Design hands the project's current design input
 * and its DesignDone member to the shared design thread.
 */
using System.Threading.Tasks;
using System.Threading;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    internal class BOHPipeline : Pipeline
    {
        private readonly BOHProject mProject;

        public BOHPipeline(BOHProject project)
        {
            mProject = project;
        }

        /// <summary>
        /// The returned bool task comes from Run, and the cancellation source is passed on as
        /// given.
        /// </summary>
        protected override Task<bool> Design(CancellationTokenSource source)
        {
            return Run<DesignInput, DesignResult>(
                DesignThread.Instance,
                "Beam Over HSS Design",
                mProject.DesignInput,
                mProject.DesignDone,
                source);
        }
    }
}

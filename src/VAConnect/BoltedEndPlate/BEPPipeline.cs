/*
 * Runs the bolted end plate design on the shared design thread, taking input from the project and
 * handing the result back to it.
 */
namespace IXRARIX.VAConnect.BoltedEndPlate
{
    using System.Threading;
    using System.Threading.Tasks;
    internal class BEPPipeline : Pipeline
    {
        private readonly BEPProject mProject;
        public BEPPipeline(BEPProject project) => mProject = project;
        protected override Task<bool> Design(CancellationTokenSource source) =>
            Run(DesignThread.Instance, "Bolted End Plate Design", mProject.DesignInput, mProject.DesignDone, source);
    }
}

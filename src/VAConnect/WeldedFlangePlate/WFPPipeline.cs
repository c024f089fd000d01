/*
 * Links a welded flange plate project to the shared pipeline. Design runs DesignThread on the
 * project's DesignInput, titled "Welded Flange Plate Design", and hands the DesignResult to
 * DesignDone.
 */
using IXRARIX.Core.Utility;
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    class WFPPipeline : Pipeline
    {
        private readonly WeldedFlangePlateProject mProject;

        public WFPPipeline(WeldedFlangePlateProject project)
        {
            mProject = project;
        }
        // ------------------------------------------------------------------------------------------------------------
        protected override Task<bool> Design(CancellationTokenSource source)
        {
            return Run<DesignInput, DesignResult>(DesignThread.Instance, "Welded Flange Plate Design", mProject.DesignInput, mProject.DesignDone, source);
        }
    }
}

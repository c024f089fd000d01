/*
 * Pipeline for a shear tab project whose design step runs the singleton DesignThread on the
 * project's DesignInput and hands the result to the project's DesignDone.
 */
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.ShearTab
{
    internal class STPipeline : Pipeline
    {
        private readonly ShearTabProject mProject;

        public STPipeline(ShearTabProject project)
        {
            mProject = project;
        }

        protected override Task<bool> Design(CancellationTokenSource source)
        {
            return Run(DesignThread.Instance, "Shear Tab Design", mProject.DesignInput, mProject.DesignDone, source);
        }
    }
}

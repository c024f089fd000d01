/*
 * Ties the generic Pipeline to one project: its design stage runs DesignThread.Instance on input
 * built by the project and hands the result back to the project's DesignDone.
 */
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	internal class DABPipeline : Pipeline
	{
        #region Fields
        private readonly DoubleAngleBoltedProject mProject;
        #endregion
		#region Life Cycle
		public DABPipeline(DoubleAngleBoltedProject project)
		{
			mProject = project;
		}
        #endregion

        protected override Task<bool> Design(CancellationTokenSource source)
		{
			return Run<DesignInput, DesignResult>(DesignThread.Instance, "Double Angle Bolted Design", mProject.DesignInput, mProject.DesignDone, source);
		}
	}
}

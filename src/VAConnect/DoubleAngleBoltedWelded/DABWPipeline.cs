/*
 * Runs the double angle bolted/welded design through the shared pipeline, passing the project's
 * design input to the design thread and its results to the project's completion callback.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
	internal class DABWPipeline : Pipeline
	{
		private readonly DoubleAngleBoltedWeldedProject mProject;

		public DABWPipeline(DoubleAngleBoltedWeldedProject project)
		{
			mProject = project;
		}

		protected override Task<bool> Design(CancellationTokenSource source) =>
			Run<DesignInput, DesignResult>(DesignThread.Instance, "Double Angle Bolted/Welded Design",
				mProject.DesignInput, mProject.DesignDone, source);
	}
}

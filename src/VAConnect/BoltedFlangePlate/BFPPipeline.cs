/*
 * Runs bolted flange plate design through the base pipeline's Run, handing the shared DesignThread
 * the project's DesignInput and DesignDone with the cancellation source.
 */
using System.Threading.Tasks;
using System.Threading;


namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	internal class BFPPipeline : Pipeline
	{
		private readonly BoltedFlangePlateProject mProject;

		public BFPPipeline(BoltedFlangePlateProject project)
		{
			mProject = project;
		}

		protected override Task<bool> Design(CancellationTokenSource source)
		{
			return this.Run(DesignThread.Instance, "Bolted Flange Plate Design", mProject.DesignInput, mProject.DesignDone, source);
		}
	}
}

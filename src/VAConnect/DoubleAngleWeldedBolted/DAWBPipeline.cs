/*
 * Hooks the double angle welded/bolted design into the pipeline: Design hands the project's design
 * input and its DesignDone member to the base Run, which runs them on the shared DesignThread.
 */
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	/// <summary>
	/// Runs the Double Angle Welded/Bolted design.
	/// </summary>
	internal class DAWBPipeline : Pipeline
	{
		#region Fields

		readonly DoubleAngleWeldedBoltedProject mProject;
		#endregion
		#region Functions

		public DAWBPipeline(DoubleAngleWeldedBoltedProject project)
		{
			mProject = project;
		}

		protected override Task<bool> Design(CancellationTokenSource source)
		{
			// The type arguments fix the input and result types, DesignInput and DesignResult.
			return Run<DesignInput, DesignResult>(DesignThread.Instance, "Double Angle Welded/Bolted Design", mProject.DesignInput, mProject.DesignDone, source);
		}
		#endregion
	}
}

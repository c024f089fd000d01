/*
 * Single shared worker that runs base plate analysis, choosing finite element analysis when
 * Settings.FEA is set and the design guide method otherwise. RunTask picks the async runner for
 * FEA and the sync runner for the design guide path. DoIt makes the same choice, and its design
 * guide path returns an error result as soon as any load fails.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VAConnect.BasePlate
{
	public class AnalysisThread : ConnectionThread<AnalysisInput, AnalysisResult>
	{
		/// <summary>
		/// Lazy creates the one instance on first access to Instance; its default mode lets only
		/// one thread run the factory.
		/// </summary>
		private static Lazy<AnalysisThread> mInstance = new Lazy<AnalysisThread>(() => new AnalysisThread());

		public static AnalysisThread Instance { get { return mInstance.Value; } }

		private AnalysisThread()
		{
		}

		protected override AnalysisResult MakeFaultedTask(PipelineError error)
		{
			return new AnalysisResult(error);
		}

		protected override Task<AnalysisResult> RunTask(EventTaskProgress progress, AnalysisInput input, CancellationToken cancelToken)
		{
			if (input.Settings.FEA)
				return RunTaskAsync(progress, input, cancelToken);
			return RunTaskSync(progress, input, cancelToken);
		}

		protected override AnalysisResult DoIt(AnalysisInput input, EventTaskProgress progress, CancellationToken cancel)
		{
			if (input.Settings.FEA)
			{
				return FEABasePlate.Analyze(input, progress, cancel);
			}

			return DG1(input);
		}

		/// <summary>
		/// Builds one concrete bearing limit state shared by every load, then runs a
		/// DGAnalysisEngine for each design load in order.
		/// </summary>
		private AnalysisResult DG1(AnalysisInput input)
		{
			var conn = new DesignGuideConnection(input.Model);
			double A1 = input.Model.Pedestal.EffectiveSupportStrength;
			double phi = 1.0;
			String ls = "dummy";
			String loadSet = "dummy";
			IPolygon3D boundary = input.Model.PedestalBoundary;
			// With grout, the plate boundary replaces the pedestal boundary as the second bearing
			// area.
			if (input.Model.Pedestal.HasGrout)
				boundary = input.Model.PlateBoundary;

			ConcreteBearingLS bearing = new ConcreteBearingLS(A1, input.Model.PlateBoundary, boundary, phi, loadSet, ls, 1);

			List<DGAnalysisResult> results = new List<DGAnalysisResult>();

			foreach (var load in input.DesignLoads)
			{
				var loads = new DesignGuideLoad(load, input.Model.Column.StrongDirection);
				var engine = new DGAnalysisEngine(conn, loads, bearing);
				var result = engine.DoTheCalcs();
				// The first load that reports an error message ends the run, and the results
				// gathered so far are discarded.
				if (result.ErrorMessage != null)
					return new AnalysisResult((PipelineError)result.ErrorMessage);
				results.Add(result);
			}

			// The same list is passed twice, so each DGAnalysisResult serves as both the plate
			// result and the anchor bolt result.
			return new AnalysisResult(results, results);
		}
	}
}

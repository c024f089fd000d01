/*
 * Bundles the settings, model and ultimate loads that one base plate analysis run reads, so the
 * analysis thread receives a single input object.
 */
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BasePlate
{
	public class AnalysisInput
	{
		private readonly BasePlateSettings mSettings;

		public BasePlateSettings Settings { get { return mSettings; } }

		private readonly Model mModel;

		public Model Model { get { return mModel; } }

		private readonly IReadOnlyList<UltimateLoad> mDesignLoads;

		public IReadOnlyList<UltimateLoad> DesignLoads { get { return mDesignLoads; } }

		public AnalysisInput(BasePlateSettings settings, Model model, IEnumerable<UltimateLoad> loads)
		{
			Debugging.AssertObject(settings, "settings sent to AnalysisInput");
			Debugging.AssertObject(model, "model sent to AnalysisInput");
			Debugging.AssertObject(loads, "loads sent to AnalysisInput");

			mSettings = settings;
			mModel = model;
			// The loads are copied into an immutable array, so later changes to the caller's
			// sequence do not reach a running analysis.
			mDesignLoads = loads.ToImmutableArray();
		}
	}
}

/*
 * Bundles the model and the ultimate loads for one design run, asserts that neither is null, and
 * copies the loads into an immutable array so later changes to the caller's sequence do not reach
 * the run.
 */
using System.Collections.Immutable;
using System.Collections.Generic;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{

	internal class DesignInput
	{
        public Model Model { get; }
		public IReadOnlyList<UltimateLoad> DesignLoads { get; }

        public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
		{
			Debugging.AssertObject(model, $"{nameof(model)} sent to {nameof(DesignInput)}");
			Debugging.AssertObject(loads, $"{nameof(loads)} sent to {nameof(DesignInput)}");

			Model = model;
			DesignLoads = loads.ToImmutableArray();
		}
	}
}

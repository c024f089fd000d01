/*
 * Carries one design request, the connection model and its ultimate loads, to DesignThread; both
 * are asserted non-null on construction.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
	internal class DesignInput
	{
		private readonly Model mModel;
		private readonly IReadOnlyList<UltimateLoad> mDesignLoads;


		public Model Model => mModel;
		public IReadOnlyList<UltimateLoad> DesignLoads => mDesignLoads;

		public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
		{
			Debugging.AssertObject(model, "model sent to DesignInput");
			Debugging.AssertObject(loads, "loads sent to DesignInput");
			mModel = model;
			// Copying to an immutable array fixes the load list, so later edits to the source
			// sequence don't reach the design.
			mDesignLoads = loads.ToImmutableArray();
		}
	}
}

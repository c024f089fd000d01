/*
 * Holds the model and the ultimate loads that one Beam Over HSS design run reads.
 */
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    internal class DesignInput

    {
        private readonly Model model;
        private readonly IReadOnlyList<UltimateLoad> designLoads;

        public Model Model => model;

        public IReadOnlyList<UltimateLoad> DesignLoads => designLoads;

        public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
        {
            Debugging.AssertObject(model, "model sent to DesignInput");
            Debugging.AssertObject(loads, "loads sent to DesignInput");

            this.model = model;
            // ToImmutableArray enumerates the loads once and copies them, so later changes to the
            // caller's collection don't reach DesignLoads.
            this.designLoads = loads.ToImmutableArray();

        }
    }
}

/*
 * Carries one design request: the connection model and its factored loads. The loads are copied
 * into an immutable array, so later changes to the caller's collection do not reach the design
 * run.
 */
using IXRARIX.Core.Utility;

using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.DoubleAngleBolted {

  internal class DesignInput {
    private readonly Model uos;
    private readonly IReadOnlyList<UltimateLoad> uot;
    public Model Model => uos;
    public IReadOnlyList<UltimateLoad> DesignLoads => uot;
    public DesignInput(Model model, IEnumerable<UltimateLoad> loads) {
      Debugging.AssertObject(model, "model sent to DesignInput");
      Debugging.AssertObject(loads, "loads sent to DesignInput");
      uos = model;
      uot = loads.ToImmutableArray();
    }
  }

}

/*
 * Bundles the model and its design loads into one immutable input for a design run; both are
 * asserted non-null.
 */
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  internal class DesignInput
  {
    private readonly Model mModel;
    private readonly IReadOnlyList<UltimateLoad> mLoads;
    public Model Model { get { return this.mModel; } }
    public IReadOnlyList<UltimateLoad> DesignLoads { get { return this.mLoads; } }
    public DesignInput(Model model, IEnumerable<UltimateLoad> loads)
    {
      Debugging.AssertObject(model, "model sent to DesignInput");
      Debugging.AssertObject(loads, "loads sent to DesignInput");
      this.mModel = model;
      // ToImmutableArray enumerates loads once and copies the items, so later changes to the
      // caller's collection do not reach the design.
      this.mLoads = loads.ToImmutableArray();
    }
  }
}

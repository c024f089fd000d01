/*
 * Bundles the parameters, connection model and design loads that the withdrawal design thread
 * reads as its single input, asserting each is present. The loads are copied into an immutable
 * array, so the input cannot change after it is built.
 */
using System.Collections;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.Design.Wood;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
   class DesignInput
   {
      readonly CParameters mParameters;
      public CParameters Parameters => mParameters;

      readonly Model mModel;
      public Model Model => mModel;

      readonly IReadOnlyList<DesignLoad> cDesignLoads;
      public IReadOnlyList<DesignLoad> DesignLoads => cDesignLoads;

      public DesignInput(CParameters parameters, Model model, IEnumerable<DesignLoad> loads)
      {
         Debugging.AssertObject(parameters, "parameters sent to DesignInput");
         Debugging.AssertObject(model, "model sent to DesignInput");
         Debugging.AssertObject(loads, "loads sent to DesignInput");

         mParameters = parameters;
         mModel = model;
         cDesignLoads = loads.ToImmutableArray();
      }
   }
}

/*
 * Extends an ultimate connection load with the combination cases that make up its equation; the
 * withdrawal check reads these cases to pick the load duration factor.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Model;

namespace IXRARIX.VAConnect.Wood
{
   public class DesignLoad : UltimateLoad
   {
      readonly IReadOnlyList<CombinationCase> cCase;
      public IReadOnlyList<CombinationCase> Case => cCase;

      public DesignLoad(int key,
         string effectiveEquation,
         bool containsSeismic,
         ConnectionLoad reaction,
         IEnumerable<CombinationCase> equ) : base(key, effectiveEquation, containsSeismic, reaction)
      {
         Debugging.AssertObject(equ, "equation sent to DesignLoad");
         // The cases are copied into an immutable array, so later changes to the caller's sequence
         // do not reach this load.
         cCase = equ.ToImmutableArray();
      }
   }
}

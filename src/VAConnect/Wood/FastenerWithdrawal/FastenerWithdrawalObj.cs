/*
 * Models one load's fastener withdrawal result as two limit-state checks, withdrawal and
 * pull-through, plus the C factors used to adjust them. Static helpers map each LS value to its
 * result type and display title. FWDesignSet groups the detailing with the per-load designs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Immutable;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Model;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
   public class FWDesign : ConnectionCheck<FWDesign.LS>
   {
      /// <summary>
      /// Built on first use from the LS enum, giving the list of limit states without a hand-kept
      /// copy.
      /// </summary>
      static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
      public static IReadOnlyList<LS> FWLimitStates => mLS.Value;
      public static string Title(LS limit)
      {
         switch (limit)
         {
            case LS.Withdrawal: return Type(limit).DisplayName();
            case LS.PullThrough: return Type(limit).DisplayName();

            // Any LS value without a case throws; a new LS member needs cases here and in Type.
            default: throw new IXRARIXException("Added a new FWDesign LS.");
         }
      }

      public static Type Type(LS limit)
      {
         switch (limit)
         {
            case LS.Withdrawal: return typeof(FWWithdrawal);
            case LS.PullThrough: return typeof(FWPullThrough);

            default: throw new IXRARIXException("Added a new FWDesign LS.");
         }
      }

      readonly WoodLoadDurationFactor mLoadFactor;

      readonly ImmutableDictionary<ConnectionCFactor, WoodBaseFactor> mFactors;

      /// <summary>
      /// The limit states are stored in LS order; the C factors are keyed for the indexer below.
      /// </summary>
      public FWDesign(FWWithdrawal withdrawal, FWPullThrough pullThrough, WoodLoadDurationFactor cd, params (ConnectionCFactor, WoodBaseFactor)[] factors)
         : base((LS.Withdrawal, withdrawal), (LS.PullThrough, pullThrough))
      {
         mLoadFactor = cd;
         // Converts the factor pairs into a lookup; two pairs with the same ConnectionCFactor make
         // ToImmutableDictionary throw.
         mFactors = factors.ToImmutableDictionary(f => f.Item1, f => f.Item2);
      }

      public FWWithdrawal FWWithdrawal => (FWWithdrawal)this[LS.Withdrawal];
      public FWPullThrough FWPullThrough => (FWPullThrough)this[LS.PullThrough];

      public WoodLoadDurationFactor WoodLoadDurationFactor => mLoadFactor; 

      /// <summary>
      /// Each typed accessor casts the stored factor and throws if the factor was not supplied or
      /// has another type.
      /// </summary>
      public WoodWetServiceFactor WoodWetServiceFactor => (WoodWetServiceFactor)this[ConnectionCFactor.CM];
      public WoodWetServiceFactor WoodWetServiceFactorPullThrough => (WoodWetServiceFactor)this[ConnectionCFactor.CM2];
      public WoodTemperatureFactor WoodTemperatureFactor => (WoodTemperatureFactor)this[ConnectionCFactor.Ct];
      public WoodEndGrainFactor WoodEndGrainFactor => (WoodEndGrainFactor)this[ConnectionCFactor.Ceg];
      public WoodToeNailFactor WoodToeNailFactor => (WoodToeNailFactor)this[ConnectionCFactor.Ctn];

      /// <summary>
      /// Throws KeyNotFoundException for a factor that was not passed to the constructor.
      /// </summary>
      public WoodBaseFactor this[ConnectionCFactor c] => mFactors[c];

      public enum LS
      {
         Withdrawal,
         PullThrough
      }
   }

   public class FWDesignSet : Set<FWDetailing, FWDesign, FWDesign.LS>
   {
      public FWDesignSet(FWDetailing detailing, IEnumerable<FWDesign> results) : base(detailing, results)
      {
      }
   }
}

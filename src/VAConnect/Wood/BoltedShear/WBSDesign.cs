/*
 * Collects the results of every bolted shear limit state for one design, with one checker object
 * per LS value, along with the load-duration factor and the other connection C factors. Title and
 * Type map each limit state to its checker class. The main-member and side-member variants of the
 * net-section and tearout checks share one class. Typed properties cast entries from the base LS
 * indexer and from the C-factor dictionary. WBSDesignSet pairs a detailing with a set of these
 * designs, and WBSPipeline starts the design thread for a project.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.BoltedShear {
  public class WBSDesign : ConnectionCheck<WBSDesign.LS> {
    public enum LS {
      ModeIm,
      ModeIs,
      ModeII,
      ModeIIIm,
      ModeIIIs,
      ModeIV,
      NetSectionTension_Main,
      NetSectionTension_Side,
      RowTearout_Main,
      RowTearout_Side,
      GroupTearout_Main,
      GroupTearout_Side,
    }

    /// <summary>
    /// Built lazily from the LS enum on first access through mLS.
    /// </summary>
    public static IReadOnlyList<LS> WBSLimitStates => mLS.Value;

    /// <summary>
    /// Main and side variants share one checker type and so one display name, so the suffix tells
    /// them apart; for example, RowTearout_Side gives the WBSRowTearout display name followed by ",
    /// Side".
    /// </summary>
    public static string Title(LS limit) {
      string type = ReflectionUtility.DisplayName(Type(limit));

      switch (limit) {
        case LS.NetSectionTension_Main:
        case LS.RowTearout_Main:
        case LS.GroupTearout_Main:
          return type + ", Main";
        case LS.NetSectionTension_Side:
        case LS.RowTearout_Side:
        case LS.GroupTearout_Side:
          return type + ", Side";
      }

      return type;
    }

    public static Type Type(LS limit) {
      switch (limit) {
        case LS.ModeIm:
          return typeof(WBSModeI_Main);
        case LS.ModeIs:
          return typeof(WBSModeI_Side);
        case LS.ModeII:
          return typeof(WBSModeII);
        case LS.ModeIIIm:
          return typeof(WBSModeIII_Main);
        case LS.ModeIIIs:
          return typeof(WBSModeIII_Side);
        case LS.ModeIV:
          return typeof(WBSModeIV);
        case LS.NetSectionTension_Main:
        case LS.NetSectionTension_Side:
          return typeof(WBSNetSectionTension);
        case LS.RowTearout_Main:
        case LS.RowTearout_Side:
          return typeof(WBSRowTearout);
        case LS.GroupTearout_Main:
        case LS.GroupTearout_Side:
          return typeof(WBSGroupTearout);
      }

      // Reached only when an LS value has no case above, so each new enum member needs a mapping
      // here.
      throw new IXRARIXException("Added a new WBSDesign LS.");
    }

    /// <summary>
    /// Each cast relies on the constructor having stored that exact checker type under the LS key.
    /// </summary>
    public WBSModeI_Main WBSModeIm => (WBSModeI_Main) this[LS.ModeIm];
    public WBSModeI_Side WBSModeIs => (WBSModeI_Side) this[LS.ModeIs];
    public WBSModeII WBSModeII => (WBSModeII) this[LS.ModeII];
    public WBSModeIII_Main WBSModeIIIm => (WBSModeIII_Main) this[LS.ModeIIIm];
    public WBSModeIII_Side WBSModeIIIs => (WBSModeIII_Side) this[LS.ModeIIIs];
    public WBSModeIV WBSModeIV => (WBSModeIV) this[LS.ModeIV];

    public WBSNetSectionTension NetSectionTensionMain => (WBSNetSectionTension) this[LS.NetSectionTension_Main];
    public WBSNetSectionTension NetSectionTensionSide => (WBSNetSectionTension) this[LS.NetSectionTension_Side];
    public WBSRowTearout RowTearoutMain => (WBSRowTearout) this[LS.RowTearout_Main];
    public WBSRowTearout RowTearoutSide => (WBSRowTearout) this[LS.RowTearout_Side];
    public WBSGroupTearout GroupTearoutMain => (WBSGroupTearout)this[LS.GroupTearout_Main];
    public WBSGroupTearout GroupTearoutSide => (WBSGroupTearout)this[LS.GroupTearout_Side];

    private static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();

    /// <summary>
    /// The limit states are stored in LS order; the C factors are keyed for the indexer below.
    /// </summary>
    public WBSDesign(WBSModeI_Main modeIm, WBSModeI_Side modeIs, WBSModeII modeII, WBSModeIII_Main modeIIIm, WBSModeIII_Side modeIIIs, WBSModeIV modeIV,
      WBSNetSectionTension netSectionMain, WBSNetSectionTension netSectionSide, WBSRowTearout rowTearoutMain, WBSRowTearout rowTearoutSide,
      WBSGroupTearout groupTearoutMain, WBSGroupTearout groupTearoutSide, WoodLoadDurationFactor cd, params (ConnectionCFactor, WoodBaseFactor)[] factors)
      : base((LS.ModeIm, modeIm), (LS.ModeIs, modeIs), (LS.ModeII, modeII), (LS.ModeIIIm, modeIIIm), (LS.ModeIIIs, modeIIIs), (LS.ModeIV, modeIV),
        (LS.NetSectionTension_Main, netSectionMain), (LS.NetSectionTension_Side, netSectionSide), (LS.RowTearout_Main, rowTearoutMain),
        (LS.RowTearout_Side, rowTearoutSide), (LS.GroupTearout_Main, groupTearoutMain), (LS.GroupTearout_Side, groupTearoutSide)) {
      mLodFact = cd;
      // Each factor is keyed by its ConnectionCFactor; the load-duration factor is kept apart in
      // mLodFact rather than in this dictionary.
      mFactors = factors.ToImmutableDictionary(f => f.Item1, f => f.Item2);
    }

    private readonly WoodLoadDurationFactor mLodFact;
    private readonly ImmutableDictionary<ConnectionCFactor, WoodBaseFactor> mFactors;

    public WoodLoadDurationFactor WoodLoadDurationFactor => mLodFact;
    /// <summary>
    /// Each cast fails if the factor stored under that key is not of the named type.
    /// </summary>
    public WoodWetServiceFactor WoodWetServiceFactor => (WoodWetServiceFactor) this[ConnectionCFactor.CM];
    public WoodTemperatureFactor WoodTemperatureFactor => (WoodTemperatureFactor) this[ConnectionCFactor.Ct];
    
    public WoodGroupFactor WoodGroupFactor => (WoodGroupFactor)this[ConnectionCFactor.Cg];
    public WoodGeometryFactor WoodGeometryFactor => (WoodGeometryFactor)this[ConnectionCFactor.Cdelta];
    public WoodEndGrainFactor WoodEndGrainFactor => (WoodEndGrainFactor)this[ConnectionCFactor.Ceg];
    public WoodDiaphragmFactor WoodDiaphragmFactor => (WoodDiaphragmFactor)this[ConnectionCFactor.Cdi];
    public WoodToeNailFactor WoodToeNailFactor => (WoodToeNailFactor)this[ConnectionCFactor.Ctn];
    /// <summary>
    /// A plain dictionary lookup, so it throws KeyNotFoundException for a factor that was not
    /// passed to the constructor.
    /// </summary>
    public WoodBaseFactor this[ConnectionCFactor c] => mFactors[c];
  }

  /// <summary>
  /// Groups the designs produced for one detailing, keyed by the same LS enum.
  /// </summary>
  public class WBSDesignSet : Set<WBSDetailing, WBSDesign, WBSDesign.LS> {
    public WBSDesignSet(WBSDetailing detailing, IEnumerable<WBSDesign> results)
      : base(detailing, results) {}
  }

  internal class WBSPipeline : Pipeline {
    private readonly WBSProject mProject;

    public WBSPipeline(WBSProject project) {
      mProject = project;
    }

    /// <summary>
    /// Runs the design on the shared DesignThread instance, taking input from the project and
    /// handing results back through its DesignDone callback, with the caller's token source passed
    /// along.
    /// </summary>
    protected override System.Threading.Tasks.Task<bool> Design(CancellationTokenSource source) {
      return Run<DesignInput, DesignResult>(DesignThread.Instance, "Wood Bolted Shear Design", mProject.DesignInput, mProject.DesignDone, source);
    }
  }
}

/*
 * Lists the limit states checked for a bolted double-angle connection and holds one computed
 * result per state for a single load. LS fixes both the set and the order of the states. The
 * constructor pairs the states it receives with LS values by position, and the typed properties
 * read them back through the base indexer with a cast. The static Title, Type and Unit lookups map
 * each LS value to its display title, its result class and its reporting unit, so a report can be
 * laid out from the LS list alone. A value that matches no switch case makes these lookups throw
 * IXRARIXException.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBolted {
  public class Check : ConnectionCheck<Check.LS> {
    /// <summary>
    /// Members rely on their implicit values 0 through 27, because the constructor turns each
    /// argument's position into an LS by casting. Inserting, removing or reordering a member shifts
    /// which result lands under which key. The argument order in DesignThread.Check and the cases
    /// in Title, Type and Unit must change with it.
    /// </summary>
    public enum LS {
      SupportBoltTensionCapacity,
      LLBeamBoltCapacity,
      BeamBoltCapacity,
      LLSupportBoltCapacity,
      SupportBoltCapacity,
      LLBeamBlockShear,
      WebBlockShear,
      LLSupportBlockShear,
      LLSupportShearYielding,
      LLBeamShearYielding,
      LLBeamTensionYield,
      LLBeamCompression,
      LLBeamFlexure,
      LLBeamYieldInteraction,
      LLSupportShearRupture,
      LLBeamShearRupture,
      LLBeamTensionRupture,
      LLBeamFlexuralRupture,
      LLBeamRuptureInteraction,
      CopedBeamShearYielding,
      CopedBeamTensionYielding,
      CopedBeamCompression,
      CopedBeamFlexure,
      CopedBeamYieldInteraction,
      CopedBeamShearRupture,
      CopedBeamTensionRupture,
      CopedBeamFlexuralRupture,
      CopedBeamRuptureInteraction
    }
    /// <summary>
    /// Lazy&lt;T&gt; builds the list on the first read of DoubleAngleBoltedLimitStates and returns
    /// that same instance on every later read.
    /// </summary>
    private static readonly Lazy<IReadOnlyList<LS>> mLS =
      EnumHelpers.BuildLazyCollection<LS>();
    public static IReadOnlyList<LS> DoubleAngleBoltedLimitStates => mLS.Value;

    /// <summary>
    /// One limit state per LS member, passed in the order of LS.
    /// </summary>
    public Check(params BaseLS[] states)
      : base(states.Select((s, i) => ((LS)i, s)).ToArray())
    {
    }

    /// <summary>
    /// Subject labels that are combined into titles. DOUBLE_ANGLE_BEAM evaluates to "2L @ Beam" and
    /// DOUBLE_ANGLE_SUPPORT to "2L @ Support". DesignThread.Check declares local constants with the
    /// same text and passes them to each limit state.
    /// </summary>
    public const string SUPPORT = "Support";
    public const string BEAM = "Beam";
    public const string BEAMWEB = "Beam Web";
    public const string COPEDBEAM = "Coped Beam";
    public const string DOUBLE_ANGLE = "2L";
    public const string DOUBLE_ANGLE_BEAM = DOUBLE_ANGLE + " @ " + BEAM;
    public const string DOUBLE_ANGLE_SUPPORT = DOUBLE_ANGLE + " @ " + SUPPORT;
    /// <summary>
    /// Interaction labels, passed as the first argument of PlateInteractionLS.BuildTitle ahead of
    /// any subject.
    /// </summary>
    public const string YIELD_INTERACTION = "Yielding/Buckling";
    public const string RUPTURE_INTERACTION = "Rupture";
    /// <summary>
    /// Builds the display title by handing a subject label to the BuildTitle of the class that
    /// computes the state. isSummary only matters for the coped-beam states: true calls the
    /// overload without a subject, or, for the interactions, with the interaction label alone.
    /// Every other case ignores it. For example, Title(LS.CopedBeamCompression) passes "Coped
    /// Beam", while Title(LS.CopedBeamCompression, true) passes nothing.
    /// </summary>
    public static string Title(LS limit, bool isSummary = false) {
      switch (limit) {
        // Bolt tension with prying is titled against the support. The four bolt-group capacities
        // that follow share one builder and differ only in their subject label.
        case LS.SupportBoltTensionCapacity:
          return BoltShearTensionPryingLS.BuildTitle(SUPPORT);
        case LS.LLBeamBoltCapacity:
          return BoltGroupCapacity.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.BeamBoltCapacity:
          return BoltGroupCapacity.BuildTitle(BEAMWEB);
        case LS.LLSupportBoltCapacity:
          return BoltGroupCapacity.BuildTitle(DOUBLE_ANGLE_SUPPORT);
        case LS.SupportBoltCapacity:
          return BoltGroupCapacity.BuildTitle(SUPPORT);
        case LS.LLBeamBlockShear:
          return PlateBSLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.WebBlockShear:
          return PlateBSLS.BuildTitle(BEAMWEB);
        case LS.LLSupportBlockShear:
          return PlateBSLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
        case LS.LLSupportShearYielding:
          return PlateShearYieldLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
        case LS.LLBeamShearYielding:
          return PlateShearYieldLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamTensionYield:
          return PlateTensionYieldLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamCompression:
          return PlateCompressionBucklingLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamFlexure:
          return PlateFlexuralCapacityLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamYieldInteraction:
          return PlateInteractionLS.BuildTitle(YIELD_INTERACTION,
            DOUBLE_ANGLE_BEAM);
        case LS.LLSupportShearRupture:
          return ElementShearRuptureLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
        case LS.LLBeamShearRupture:
          return ElementShearRuptureLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamTensionRupture:
          return ElementTensionRuptureLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        case LS.LLBeamFlexuralRupture:
          return FlexuralRuptureBaseLS.BuildTitle(DOUBLE_ANGLE_BEAM);
        // The yield and rupture interactions share PlateInteractionLS and differ only in the
        // interaction label passed first.
        case LS.LLBeamRuptureInteraction:
          return PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION,
            DOUBLE_ANGLE_BEAM);
        // From here on, each case picks between the subject-free summary title and the full title
        // with a subject.
        case LS.CopedBeamShearYielding:
          return isSummary
            ? PlateShearYieldLS.BuildTitle()
            : PlateShearYieldLS.BuildTitle(BEAMWEB);
        case LS.CopedBeamTensionYielding:
          return isSummary
            ? CopedBeamTensionYieldLS.BuildTitle()
            : CopedBeamTensionYieldLS.BuildTitle(BEAM);
        case LS.CopedBeamCompression:
          return isSummary
            ? PlateCompressionBucklingLS.BuildTitle()
            : PlateCompressionBucklingLS.BuildTitle(COPEDBEAM);
        case LS.CopedBeamFlexure:
          return isSummary
            ? CopedFlexuralCapacity.BuildTitle()
            : CopedFlexuralCapacity.BuildTitle(COPEDBEAM);
        case LS.CopedBeamYieldInteraction:
          return isSummary
            ? PlateInteractionLS.BuildTitle(YIELD_INTERACTION)
            : PlateInteractionLS.BuildTitle(YIELD_INTERACTION, BEAM);
        case LS.CopedBeamShearRupture:
          return isSummary
            ? ElementShearRuptureLS.BuildTitle()
            : ElementShearRuptureLS.BuildTitle(COPEDBEAM);
        case LS.CopedBeamTensionRupture:
          return isSummary
            ? ElementTensionRuptureLS.BuildTitle()
            : ElementTensionRuptureLS.BuildTitle(BEAM);
        case LS.CopedBeamFlexuralRupture:
          return isSummary
            ? CopedFlexuralRupture.BuildTitle()
            : CopedFlexuralRupture.BuildTitle(COPEDBEAM);
        case LS.CopedBeamRuptureInteraction:
          return isSummary
            ? PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION)
            : PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, COPEDBEAM);
        // Reached for an integer cast to LS that matches no case, or for a member added to LS
        // without a case here.
        default:
          throw new IXRARIXException("Add a new DoubleAngleBoltedDesign LS?");
      }
    }
    /// <summary>
    /// Gives the result class for each state. Several states share a class; for example, all four
    /// bolt-group capacities map to BoltGroupCapacity and all four interactions map to
    /// PlateInteractionLS.
    /// </summary>
    public static Type Type(LS limit) {
      switch (limit) {
        case LS.SupportBoltTensionCapacity:
          return typeof(BoltShearTensionPryingLS);
        case LS.LLBeamBoltCapacity:
        case LS.BeamBoltCapacity:
        case LS.LLSupportBoltCapacity:
        case LS.SupportBoltCapacity:
          return typeof(BoltGroupCapacity);
        case LS.LLBeamBlockShear:
        case LS.WebBlockShear:
        case LS.LLSupportBlockShear:
          return typeof(PlateBSLS);
        case LS.LLSupportShearYielding:
        case LS.LLBeamShearYielding:
        case LS.CopedBeamShearYielding:
          return typeof(PlateShearYieldLS);
        case LS.LLBeamTensionYield:
          return typeof(PlateTensionYieldLS);
        case LS.LLBeamCompression:
        case LS.CopedBeamCompression:
          return typeof(PlateCompressionBucklingLS);
        case LS.LLBeamFlexure:
          return typeof(PlateFlexuralCapacityLS);
        case LS.LLSupportShearRupture:
        case LS.LLBeamShearRupture:
        case LS.CopedBeamShearRupture:
          return typeof(ElementShearRuptureLS);
        case LS.LLBeamTensionRupture:
          return typeof(ElementTensionRuptureLS);
        case LS.LLBeamFlexuralRupture:
          return typeof(FlexuralRuptureBaseLS);
        case LS.LLBeamYieldInteraction:
        case LS.LLBeamRuptureInteraction:
        case LS.CopedBeamYieldInteraction:
        case LS.CopedBeamRuptureInteraction:
          return typeof(PlateInteractionLS);
        case LS.CopedBeamTensionYielding:
          return typeof(CopedBeamTensionYieldLS);
        case LS.CopedBeamTensionRupture:
          return typeof(CopedBeamTensionRuptureLS);
        case LS.CopedBeamFlexure:
          return typeof(CopedFlexuralCapacityBaseLS);
        case LS.CopedBeamFlexuralRupture:
          return typeof(CopedFlexuralRupture);
        default:
          throw new IXRARIXException("Add a new DoubleAngleBoltedDesign LS?");
      }
    }
    /// <summary>
    /// Gives the unit a state reports in: 20 states use force, the four flexure and
    /// flexural-rupture states use moment, and the four interaction states are unitless. Every LS
    /// member has exactly one case, so the default branch only catches values outside the enum's
    /// members.
    /// </summary>
    public static ETUnit Unit(LS limit) {
      switch (limit) {
        case LS.SupportBoltTensionCapacity:
        case LS.LLBeamBoltCapacity:
        case LS.BeamBoltCapacity:
        case LS.LLSupportBoltCapacity:
        case LS.SupportBoltCapacity:
        case LS.LLBeamBlockShear:
        case LS.WebBlockShear:
        case LS.LLSupportBlockShear:
        case LS.LLSupportShearYielding:
        case LS.LLBeamShearYielding:
        case LS.LLBeamTensionYield:
        case LS.LLBeamCompression:
        case LS.LLSupportShearRupture:
        case LS.LLBeamShearRupture:
        case LS.LLBeamTensionRupture:
        case LS.CopedBeamShearYielding:
        case LS.CopedBeamTensionYielding:
        case LS.CopedBeamCompression:
        case LS.CopedBeamShearRupture:
        case LS.CopedBeamTensionRupture:
          return ETUnit.FORCE_UNIT;
        case LS.LLBeamYieldInteraction:
        case LS.LLBeamRuptureInteraction:
        case LS.CopedBeamYieldInteraction:
        case LS.CopedBeamRuptureInteraction:
          return ETUnit.UNITLESS_UNIT;
        case LS.LLBeamFlexure:
        case LS.LLBeamFlexuralRupture:
        case LS.CopedBeamFlexure:
        case LS.CopedBeamFlexuralRupture:
          return ETUnit.MOMENT_UNIT;
        default:
          throw new IXRARIXException("Add a new DoubleAngleBoltedDesign LS?");
      }
    }

    /// <summary>
    /// Typed accessors. Each one reads the base indexer by its LS key and casts the result, so a
    /// state of another class stored under that key throws InvalidCastException when it is read,
    /// not when Check is constructed.
    /// </summary>
    public BoltShearTensionPryingLS SupportBoltTensionCapacity =>
          (BoltShearTensionPryingLS)this[LS.SupportBoltTensionCapacity];
    public BoltGroupBaseLS LLBeamBoltCapacity =>
          (BoltGroupBaseLS)this[LS.LLBeamBoltCapacity];
    public BoltGroupBaseLS BeamBoltCapacity =>
          (BoltGroupBaseLS)this[LS.BeamBoltCapacity];
    public BoltGroupBaseLS LLSupportBoltCapacity =>
          (BoltGroupBaseLS)this[LS.LLSupportBoltCapacity];
    public BoltGroupBaseLS SupportBoltCapacity =>
          (BoltGroupBaseLS)this[LS.SupportBoltCapacity];
    public PlateBSLS LLBeamBlockShear => (PlateBSLS)this[LS.LLBeamBlockShear];
    public PlateBSLS WebBlockShear => (PlateBSLS)this[LS.WebBlockShear];
    public PlateBSLS LLSupportBlockShear =>
          (PlateBSLS)this[LS.LLSupportBlockShear];
    public PlateShearYieldLS LLSupportShearYielding =>
          (PlateShearYieldLS)this[LS.LLSupportShearYielding];
    public PlateShearYieldLS LLBeamShearYielding =>
          (PlateShearYieldLS)this[LS.LLBeamShearYielding];
    public PlateTensionYieldLS LLBeamTensionYield =>
          (PlateTensionYieldLS)this[LS.LLBeamTensionYield];
    public PlateCompressionBucklingLS LLBeamCompression =>
          (PlateCompressionBucklingLS)this[LS.LLBeamCompression];
    public PlateFlexuralCapacityLS LLBeamFlexure =>
          (PlateFlexuralCapacityLS)this[LS.LLBeamFlexure];
    /// <summary>
    /// YieldInteraction reads the LLBeamYieldInteraction entry; the property name drops the LLBeam
    /// prefix that the key carries.
    /// </summary>
    public PlateInteractionLS YieldInteraction =>
          (PlateInteractionLS)this[LS.LLBeamYieldInteraction];
    public PlateShearRuptureLS LLSupportShearRupture =>
          (PlateShearRuptureLS)this[LS.LLSupportShearRupture];
    public PlateShearRuptureLS LLBeamShearRupture =>
          (PlateShearRuptureLS)this[LS.LLBeamShearRupture];
    public BoltedPlateTensionRuptureLS LLBeamTensionRupture =>
          (BoltedPlateTensionRuptureLS)this[LS.LLBeamTensionRupture];
    public PlateFlexuralRuptureLS LLBeamFlexuralRupture =>
          (PlateFlexuralRuptureLS)this[LS.LLBeamFlexuralRupture];
    /// <summary>
    /// Likewise, RuptureInteraction reads the LLBeamRuptureInteraction entry.
    /// </summary>
    public PlateInteractionLS RuptureInteraction =>
          (PlateInteractionLS)this[LS.LLBeamRuptureInteraction];
    public PlateShearYieldLS CopedBeamShearYielding =>
          (PlateShearYieldLS)this[LS.CopedBeamShearYielding];
    public CopedBeamTensionYieldLS CopedBeamTensionYielding =>
          (CopedBeamTensionYieldLS)this[LS.CopedBeamTensionYielding];
    public PlateCompressionBucklingLS CopedBeamCompression =>
          (PlateCompressionBucklingLS)this[LS.CopedBeamCompression];
    public CopedFlexuralCapacityBaseLS CopedBeamFlexure =>
          (CopedFlexuralCapacityBaseLS)this[LS.CopedBeamFlexure];
    public PlateInteractionLS CopedBeamYieldInteraction =>
          (PlateInteractionLS)this[LS.CopedBeamYieldInteraction];
    public PlateShearRuptureLS CopedBeamShearRupture =>
          (PlateShearRuptureLS)this[LS.CopedBeamShearRupture];
    public CopedBeamTensionRuptureLS CopedBeamTensionRupture =>
          (CopedBeamTensionRuptureLS)this[LS.CopedBeamTensionRupture];
    public FlexuralRuptureBaseLS CopedBeamFlexuralRupture =>
          (FlexuralRuptureBaseLS)this[LS.CopedBeamFlexuralRupture];
    public PlateInteractionLS CopedBeamRuptureInteraction =>
          (PlateInteractionLS)this[LS.CopedBeamRuptureInteraction];
  }
}

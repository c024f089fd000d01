/*
 * Lists the limit states checked for a double angle bolted/welded connection and maps each one to
 * its display title, its limit-state class and its result unit. A Check is built from limit-state
 * objects supplied in enum order and stores them keyed by LS through the ConnectionCheck base.
 * Each stored state is exposed through a typed accessor that casts the entry. Title, Type and Unit
 * are static lookups that switch on the same LS values, so a member added to the enum needs a case
 * in all three. CheckSet pairs a detailing object with a sequence of Checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

#nullable disable warnings
namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
	public class Check : ConnectionCheck<Check.LS>
	{
		/// <summary>
		/// Declaration order matters here. The constructor maps argument index i to (LS)i, so the
		/// first state passed is filed under SupportBoltTensionCapacity and the last under
		/// CopedBeamRuptureInteraction. Reordering or inserting a member shifts which state each
		/// argument is stored under, and changes what Title, Type, Unit and the accessors return
		/// for it.
		/// </summary>
		public enum LS
		{
			SupportBoltTensionCapacity,
			SupportBoltCapacity,
			LLSupportBoltCapacity,
			LLSupportBlockShear,
			BeamWeldShear,
			LLBeamBaseMetal,
			BeamBaseMetal,
			WebBlockShear,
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
			CopedBeamRuptureInteraction,
		}

		/// <summary>
		/// Element labels that Title passes to each limit state's BuildTitle to name the part a
		/// check applies to; editing the text changes every title built with it.
		/// </summary>
		public const string SUPPORT = "Support";
		public const string BEAM = "Beam";
		public const string BEAMWEB = "Beam Web";
		public const string COPEDBEAM = "Coped Beam";


		public const string DOUBLE_ANGLE = "2L";
		/// <summary>
		/// Tag the angle checks in Title, separating those on the beam side from those on the
		/// support side.
		/// </summary>
		public const string DOUBLE_ANGLE_BEAM = "2L @ Beam";
		public const string DOUBLE_ANGLE_SUPPORT = "2L @ Support";

		/// <summary>
		/// Group names passed as the first argument to PlateInteractionLS.BuildTitle, which
		/// separates the yielding/buckling interaction checks from the rupture interaction checks.
		/// </summary>
		public const string YIELD_INTERACTION = "Yielding/Buckling";
		public const string RUPTURE_INTERACTION = "Rupture";
		/// <summary>
		/// Lazy builds the list through EnumHelpers on the first read of
		/// DoubleAngleBoltedWeldedLimitStates, and every later read reuses that same instance.
		/// </summary>
		private static readonly Lazy<IReadOnlyList<Check.LS>> mLS = IXRARIX.Core.Utility.EnumHelpers.BuildLazyCollection<Check.LS>();
		public static IReadOnlyList<Check.LS> DoubleAngleBoltedWeldedLimitStates => mLS.Value;

		/// <summary>
		/// One limit state per LS member, passed in the order of LS.
		/// </summary>
		public Check(params BaseLS[] states)
			: base(states.Select((s, i) => ((LS)i, s)).ToArray())
		{
		}

		/// <summary>
		/// Builds a title by calling the static BuildTitle of the matching limit-state class with
		/// an element label. States of the same class are told apart only by that label, for
		/// example LLSupportShearYielding gives "2L @ Support" and LLBeamShearYielding gives "2L @
		/// Beam". isSummary affects only the coped-beam cases.
		/// </summary>
		public static string Title(Check.LS limit, bool isSummary = false)
		{
			switch (limit)
			{
				case LS.SupportBoltTensionCapacity: return BoltShearTensionPryingLS.BuildTitle(SUPPORT);
				case LS.SupportBoltCapacity: return BoltGroupCapacity.BuildTitle(SUPPORT);
				case LS.LLSupportBoltCapacity: return BoltGroupCapacity.BuildTitle(DOUBLE_ANGLE_SUPPORT);
				case LS.LLSupportBlockShear: return PlateBSLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
				case LS.BeamWeldShear: return EccentricFilletWeldBaseLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamBaseMetal: return BaseMetalLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.BeamBaseMetal: return BaseMetalLS.BuildTitle(BEAMWEB);
				case LS.WebBlockShear: return PlateBSLS.BuildTitle(BEAMWEB);
				case LS.LLSupportShearYielding: return PlateShearYieldLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
				case LS.LLBeamShearYielding: return PlateShearYieldLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamTensionYield: return PlateTensionYieldLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamCompression: return PlateCompressionBucklingLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamFlexure: return PlateFlexuralCapacityLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamYieldInteraction: return PlateInteractionLS.BuildTitle(YIELD_INTERACTION, DOUBLE_ANGLE_BEAM);
				case LS.LLSupportShearRupture: return ElementShearRuptureLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
				case LS.LLBeamShearRupture: return ElementShearRuptureLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamTensionRupture: return ElementTensionRuptureLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamFlexuralRupture: return FlexuralRuptureBaseLS.BuildTitle(DOUBLE_ANGLE_BEAM);
				case LS.LLBeamRuptureInteraction: return PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, DOUBLE_ANGLE_BEAM);
				// With isSummary set, the coped-beam titles are built without the element label.
				// CopedBeamShearYielding then calls PlateShearYieldLS.BuildTitle() instead of
				// BuildTitle("Beam Web"). The interaction cases still pass the group name.
				case LS.CopedBeamShearYielding: return isSummary ? PlateShearYieldLS.BuildTitle() : PlateShearYieldLS.BuildTitle(BEAMWEB);
				case LS.CopedBeamTensionYielding: return isSummary ? CopedBeamTensionYieldLS.BuildTitle() : CopedBeamTensionYieldLS.BuildTitle(BEAM);
				case LS.CopedBeamCompression: return isSummary ? PlateCompressionBucklingLS.BuildTitle() : PlateCompressionBucklingLS.BuildTitle(COPEDBEAM);
				case LS.CopedBeamFlexure: return isSummary ? CopedFlexuralCapacity.BuildTitle() : CopedFlexuralCapacity.BuildTitle(COPEDBEAM);
				case LS.CopedBeamYieldInteraction: return isSummary ? PlateInteractionLS.BuildTitle(YIELD_INTERACTION) : PlateInteractionLS.BuildTitle(YIELD_INTERACTION, BEAM);
				case LS.CopedBeamShearRupture: return isSummary ? ElementShearRuptureLS.BuildTitle() : ElementShearRuptureLS.BuildTitle(COPEDBEAM);
				case LS.CopedBeamTensionRupture: return isSummary ? ElementTensionRuptureLS.BuildTitle() : ElementTensionRuptureLS.BuildTitle(BEAM);
				case LS.CopedBeamFlexuralRupture: return isSummary ? CopedFlexuralRupture.BuildTitle() : CopedFlexuralRupture.BuildTitle(COPEDBEAM);
				case LS.CopedBeamRuptureInteraction: return isSummary ? PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION) : PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, COPEDBEAM);
				// Reached only by a value outside the declared members, such as an integer cast to
				// LS, so an enum member without a case here fails at run time rather than at
				// compile time.
				default: throw new IXRARIXException("Add a new DoubleAngleBoltedWeldedDesign LS?");
			}
		}

		/// <summary>
		/// Returns the limit-state class for each LS. States of the same kind share one return
		/// through case fall-through; for example, all four interaction states give
		/// PlateInteractionLS.
		/// </summary>
		public static Type Type(Check.LS limit)
		{
			switch (limit)
			{
				case LS.SupportBoltTensionCapacity: return typeof(BoltGroupBaseLS);
				case LS.SupportBoltCapacity:
				case LS.LLSupportBoltCapacity: return typeof(BoltGroupCapacity);
				case LS.LLSupportBlockShear: return typeof(PlateBSLS);
				case LS.BeamWeldShear: return typeof(EccentricFilletWeldBaseLS);
				case LS.LLBeamBaseMetal:
				case LS.BeamBaseMetal: return typeof(BaseMetalLS);
				case LS.WebBlockShear: return typeof(WeldedPlateBSLS);
				case LS.LLSupportShearYielding:
				case LS.LLBeamShearYielding:
				case LS.CopedBeamShearYielding: return typeof(PlateShearYieldLS);
				case LS.LLBeamTensionYield: return typeof(PlateTensionYieldLS);
				case LS.LLBeamCompression:
				case LS.CopedBeamCompression: return typeof(PlateCompressionBucklingLS);
				case LS.LLBeamFlexure: return typeof(PlateFlexuralCapacityLS);
				case LS.LLSupportShearRupture: return typeof(PlateShearRuptureLS);
				case LS.LLBeamShearRupture:
				case LS.CopedBeamShearRupture: return typeof(ElementShearRuptureLS);
				case LS.LLBeamTensionRupture: return typeof(ElementTensionRuptureLS);
				case LS.LLBeamFlexuralRupture: return typeof(FlexuralRuptureBaseLS);
				case LS.LLBeamYieldInteraction:
				case LS.LLBeamRuptureInteraction:
				case LS.CopedBeamYieldInteraction:
				case LS.CopedBeamRuptureInteraction: return typeof(PlateInteractionLS);
				case LS.CopedBeamTensionYielding: return typeof(CopedBeamTensionYieldLS);
				case LS.CopedBeamTensionRupture: return typeof(CopedBeamTensionRuptureLS);
				case LS.CopedBeamFlexure: return typeof(CopedFlexuralCapacityBaseLS);
				case LS.CopedBeamFlexuralRupture: return typeof(FlexuralRuptureBaseLS);
				default: throw new IXRARIXException("Add a new DoubleAngleBoltedWeldedDesign LS?");
			}
		}

		/// <summary>
		/// Selects the unit for each state's result. Bolt, weld, block shear, yielding, rupture and
		/// compression states give a force. The interaction states give a unitless value. The
		/// flexure and flexural rupture states give a moment.
		/// </summary>
		public static ETUnit Unit(Check.LS limit)
		{
			switch (limit)
			{
				case LS.SupportBoltTensionCapacity:
				case LS.SupportBoltCapacity:
				case LS.LLSupportBoltCapacity:
				case LS.LLSupportBlockShear:
				case LS.BeamWeldShear:
				case LS.LLBeamBaseMetal:
				case LS.BeamBaseMetal:
				case LS.WebBlockShear:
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
				case LS.CopedBeamTensionRupture: return ETUnit.FORCE_UNIT;

				case LS.LLBeamYieldInteraction:
				case LS.LLBeamRuptureInteraction:
				case LS.CopedBeamYieldInteraction:
				case LS.CopedBeamRuptureInteraction: return ETUnit.UNITLESS_UNIT;

				case LS.LLBeamFlexure:
				case LS.LLBeamFlexuralRupture:
				case LS.CopedBeamFlexure:
				case LS.CopedBeamFlexuralRupture: return ETUnit.MOMENT_UNIT;

				// Same guard as in Title: a member missing from this switch throws when its unit
				// is requested.
				default: throw new IXRARIXException("Add a new DoubleAngleBoltedWeldedDesign LS?");
			}
		}

		/// <summary>
		/// Each accessor reads the base indexer by LS and casts the result to a concrete type. If
		/// the stored object is not of that type, the cast throws InvalidCastException, so the
		/// states passed to the constructor must match these types position by position.
		/// </summary>
		public BoltShearTensionPryingLS SupportBoltTensionCapacity => (BoltShearTensionPryingLS)this[LS.SupportBoltTensionCapacity];
		public BoltGroupBaseLS SupportBoltCapacity => (BoltGroupBaseLS)this[LS.SupportBoltCapacity];
		public BoltGroupBaseLS LLSupportBoltCapacity => (BoltGroupBaseLS)this[LS.LLSupportBoltCapacity];
		public PlateBSLS LLSupportBlockShear => (PlateBSLS)this[LS.LLSupportBlockShear];
		public EccentricFilletWeldBaseLS BeamWeldShear => (EccentricFilletWeldBaseLS)this[LS.BeamWeldShear];
		public BaseMetalLS LLBeamBaseMetal => (BaseMetalLS)this[LS.LLBeamBaseMetal];
		public BaseMetalLS BeamBaseMetal => (BaseMetalLS)this[LS.BeamBaseMetal];
		public WeldedPlateBSLS WebBlockShear => (WeldedPlateBSLS)this[LS.WebBlockShear];
		public PlateShearYieldLS LLSupportShearYielding => (PlateShearYieldLS)this[LS.LLSupportShearYielding];
		public PlateShearYieldLS LLBeamShearYielding => (PlateShearYieldLS)this[LS.LLBeamShearYielding];
		public PlateTensionYieldLS LLBeamTensionYield => (PlateTensionYieldLS)this[LS.LLBeamTensionYield];
		public PlateCompressionBucklingLS LLBeamCompression => (PlateCompressionBucklingLS)this[LS.LLBeamCompression];
		public PlateFlexuralCapacityLS LLBeamFlexure => (PlateFlexuralCapacityLS)this[LS.LLBeamFlexure];
		/// <summary>
		/// YieldInteraction and RuptureInteraction return the LLBeam interaction entries; the
		/// coped-beam interaction states have their own accessors below.
		/// </summary>
		public PlateInteractionLS YieldInteraction => (PlateInteractionLS)this[LS.LLBeamYieldInteraction];
		public PlateShearRuptureLS LLSupportShearRupture => (PlateShearRuptureLS)this[LS.LLSupportShearRupture];
		public ElementShearRuptureLS LLBeamShearRupture => (ElementShearRuptureLS)this[LS.LLBeamShearRupture];
		public ElementTensionRuptureLS LLBeamTensionRupture => (ElementTensionRuptureLS)this[LS.LLBeamTensionRupture];
		public FlexuralRuptureBaseLS LLBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.LLBeamFlexuralRupture];
		public PlateInteractionLS RuptureInteraction => (PlateInteractionLS)this[LS.LLBeamRuptureInteraction];
		public PlateShearYieldLS CopedBeamShearYielding => (PlateShearYieldLS)this[LS.CopedBeamShearYielding];
		public CopedBeamTensionYieldLS CopedBeamTensionYielding => (CopedBeamTensionYieldLS)this[LS.CopedBeamTensionYielding];
		public PlateCompressionBucklingLS CopedBeamCompression => (PlateCompressionBucklingLS)this[LS.CopedBeamCompression];
		public CopedFlexuralCapacityBaseLS CopedBeamFlexure => (CopedFlexuralCapacityBaseLS)this[LS.CopedBeamFlexure];
		public PlateInteractionLS CopedBeamYieldInteraction => (PlateInteractionLS)this[LS.CopedBeamYieldInteraction];
		public ElementShearRuptureLS CopedBeamShearRupture => (ElementShearRuptureLS)this[LS.CopedBeamShearRupture];
		public CopedBeamTensionRuptureLS CopedBeamTensionRupture => (CopedBeamTensionRuptureLS)this[LS.CopedBeamTensionRupture];
		public FlexuralRuptureBaseLS CopedBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.CopedBeamFlexuralRupture];
		public PlateInteractionLS CopedBeamRuptureInteraction => (PlateInteractionLS)this[LS.CopedBeamRuptureInteraction];
	}

	/// <summary>
	/// Binds one detailing object to a sequence of Check results through the Set base, typed on
	/// Check.LS.
	/// </summary>
	public class CheckSet : Set<DoubleAngleBoltedWeldedDetailingLS, Check, Check.LS>
	{
		public CheckSet(DoubleAngleBoltedWeldedDetailingLS detailing, IEnumerable<Check> results) : base(detailing, results)
		{
		}
	}
}

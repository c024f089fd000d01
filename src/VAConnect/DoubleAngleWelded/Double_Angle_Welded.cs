/*
 * Sets out the limit-state checks for a double-angle connection welded to both the support and the
 * beam, keyed by the LS enum. Each LS value maps to three things through the static switches: a
 * display title, the limit-state class expected in that slot, and the unit of its result. Each
 * switch throws when a value has no case. The constructor pairs the i-th passed state with the LS
 * numbered i, so the typed accessor properties only cast correctly when callers pass states in
 * enum order. CheckSet groups several such checks with one detailing limit state.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	/// <summary>
	/// Each slot is read through the base indexer with an LS key. Casting an int to LS does not
	/// check that the value is a defined member, so the count and order of the constructor
	/// arguments alone decide which key each state is stored under.
	/// </summary>
	public class Check : ConnectionCheck<Check.LS>
	{
		/// <summary>
		/// Assigned in the static constructor. Being Lazy, its list is only built the first time
		/// DoubleAngleWeldedLimitStates is read.
		/// </summary>
		private static readonly System.Lazy<IReadOnlyList<LS>> mLS;
		public static IReadOnlyList<Check.LS> DoubleAngleWeldedLimitStates => mLS.Value;

		/// <summary>
		/// One limit state per LS member, passed in the order of LS.
		/// </summary>
		public Check(params BaseLS[] states)
			: base(states.Select((s, i) => ((LS)i, s)).ToArray())
		{
		}

		/// <summary>
		/// Subject labels passed to each limit-state class's BuildTitle, naming the element a check
		/// concerns.
		/// </summary>
		public const string SUPPORT = "Support";
		public const string BEAM = "Beam";

		public const string BEAMWEB = "Beam Web";
		public const string COPEDBEAM = "Coped Beam";

		public const string DOUBLE_ANGLE = "2L";
		public const string DOUBLE_ANGLE_BEAM = "2L @ Beam";

		public const string DOUBLE_ANGLE_SUPPORT = "2L @ Support";
		/// <summary>
		/// Passed as the first BuildTitle argument for interaction checks, so the yielding
		/// interaction title differs from the rupture one.
		/// </summary>
		public const string YIELD_INTERACTION = "Yielding/Buckling";
		public const string RUPTURE_INTERACTION = "Rupture";

		/// <summary>
		/// Builds a title by giving a subject label to the BuildTitle of the class that runs that
		/// limit state. Only the coped-beam cases read isSummary; with it true they drop their
		/// label. For example, CopedBeamShearRupture gives ElementShearRuptureLS.BuildTitle() in a
		/// summary and ElementShearRuptureLS.BuildTitle(COPEDBEAM) otherwise.
		/// </summary>
		public static string Title(LS limit, bool isSummary = false)
		{
			switch (limit)
			{
				case LS.SupportWeldShear: return EccentricFilletWeldBaseLS.BuildTitle(Check.DOUBLE_ANGLE_SUPPORT);
				case LS.LLSupportBaseMetal: return BaseMetalLS.BuildTitle(Check.DOUBLE_ANGLE_SUPPORT);
				// The support's own base metal uses the bare support label, while
				// LLSupportBaseMetal is labelled as the angles at the support.
				case LS.SupportBaseMetal: return BaseMetalLS.BuildTitle(Check.SUPPORT);

				case LS.BeamWeldShear: return EccentricFilletWeldBaseLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamBaseMetal: return BaseMetalLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				// The beam's own base metal and the block shear below are labelled with the beam
				// web, not the angles.
				case LS.BeamBaseMetal: return BaseMetalLS.BuildTitle(Check.BEAMWEB);

				case LS.WebBlockShear: return WeldedPlateBSLS.BuildTitle(Check.BEAMWEB);

				case LS.LLBeamShearYielding: return PlateShearYieldLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamFlexure: return PlateFlexuralCapacityLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamYieldInteraction: return PlateInteractionLS.BuildTitle(Check.YIELD_INTERACTION, Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamShearRupture: return ElementShearRuptureLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamFlexuralRupture: return FlexuralRuptureBaseLS.BuildTitle(Check.DOUBLE_ANGLE_BEAM);
				case LS.LLBeamRuptureInteraction: return PlateInteractionLS.BuildTitle(Check.RUPTURE_INTERACTION, Check.DOUBLE_ANGLE_BEAM);

				case LS.CopedBeamShearYielding: return isSummary ? PlateShearYieldLS.BuildTitle() : PlateShearYieldLS.BuildTitle(Check.BEAMWEB);
				case LS.CopedBeamFlexure: return isSummary ? CopedFlexuralCapacity.BuildTitle() : CopedFlexuralCapacity.BuildTitle(Check.COPEDBEAM);
				case LS.CopedBeamYieldInteraction: return isSummary ? PlateInteractionLS.BuildTitle(Check.YIELD_INTERACTION) : PlateInteractionLS.BuildTitle(Check.YIELD_INTERACTION, Check.COPEDBEAM);
				case LS.CopedBeamShearRupture: return isSummary ? ElementShearRuptureLS.BuildTitle() : ElementShearRuptureLS.BuildTitle(Check.COPEDBEAM);
				case LS.CopedBeamFlexuralRupture: return isSummary ? CopedFlexuralRupture.BuildTitle() : CopedFlexuralRupture.BuildTitle(Check.COPEDBEAM);
				case LS.CopedBeamRuptureInteraction: return isSummary ? PlateInteractionLS.BuildTitle(Check.RUPTURE_INTERACTION) : PlateInteractionLS.BuildTitle(Check.RUPTURE_INTERACTION, Check.COPEDBEAM);
			}
			// Every LS member has a case above, so this is reached only for an undefined value
			// such as an arbitrary int cast to LS. The same guard ends Type and Unit.
			throw new IXRARIXException("Add a new DoubleAngleWeldedDesign LS?");
		}

		/// <summary>
		/// Gives the class expected in each slot, and it matches the casts in the accessor
		/// properties below. Several LS values share one class; for example, all four interaction
		/// checks are PlateInteractionLS.
		/// </summary>
		public static System.Type Type(LS limit)
		{
			switch (limit)
			{
				case LS.SupportWeldShear:
				case LS.BeamWeldShear:
					return typeof(EccentricFilletWeldBaseLS);

				case LS.LLSupportBaseMetal:
				case LS.SupportBaseMetal:
				case LS.LLBeamBaseMetal:
				case LS.BeamBaseMetal:
					return typeof(BaseMetalLS);

				case LS.WebBlockShear: return typeof(WeldedPlateBSLS);

				case LS.LLBeamShearYielding:
				case LS.CopedBeamShearYielding:
					return typeof(PlateShearYieldLS);

				case LS.LLBeamFlexure:
					return typeof(PlateFlexuralCapacityLS);

				case LS.LLBeamShearRupture:
				case LS.CopedBeamShearRupture:
					return typeof(ElementShearRuptureLS);

				case LS.LLBeamFlexuralRupture:
					return typeof(FlexuralRuptureBaseLS);

				case LS.LLBeamYieldInteraction:
				case LS.LLBeamRuptureInteraction:
				case LS.CopedBeamYieldInteraction:
				case LS.CopedBeamRuptureInteraction:
					return typeof(PlateInteractionLS);

				case LS.CopedBeamFlexure:
					return typeof(CopedFlexuralCapacityBaseLS);

				case LS.CopedBeamFlexuralRupture:
					return typeof(FlexuralRuptureBaseLS);
			}
			throw new IXRARIXException("Add a new DoubleAngleWeldedDesign LS?");
		}

		/// <summary>
		/// Shear, weld, base-metal and block-shear checks report forces. The flexure checks report
		/// moments. The four interaction checks are unitless.
		/// </summary>
		public static ETUnit Unit(LS limit)
		{
			switch (limit)
			{
				// The empty cases fall through, so every label from here to the first return
				// yields FORCE_UNIT.
				case LS.SupportWeldShear:
				case LS.LLSupportBaseMetal:
				case LS.SupportBaseMetal:

				case LS.BeamWeldShear:
				case LS.LLBeamBaseMetal:
				case LS.BeamBaseMetal:
					
				case LS.WebBlockShear:

				case LS.LLBeamShearYielding:
				case LS.LLBeamShearRupture:
				case LS.CopedBeamShearYielding:
				case LS.CopedBeamShearRupture:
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
			}
			throw new IXRARIXException("Add a new DoubleAngleWeldedDesign LS?");
		}

		/// <summary>
		/// Runs before any static member is first used, so mLS is set before
		/// DoubleAngleWeldedLimitStates can read it.
		/// </summary>
		static Check()
		{
			mLS = EnumHelpers.BuildLazyCollection<Check.LS>();
		}

		/// <summary>
		/// The numbers are the argument positions the constructor maps to keys. Reordering or
		/// renumbering members changes which passed state each key receives.
		/// </summary>
		public enum LS
		{
			// 2L x Support

			SupportWeldShear = 0,
			LLSupportBaseMetal = 1,
			SupportBaseMetal = 2,

			// 2L x Beam

			BeamWeldShear = 3,
			LLBeamBaseMetal = 4,
			BeamBaseMetal = 5,
			WebBlockShear = 6,
			LLBeamShearYielding = 7,
			LLBeamFlexure = 8,
			LLBeamYieldInteraction = 9,
			LLBeamShearRupture = 10,
			LLBeamFlexuralRupture = 11,
			LLBeamRuptureInteraction = 12,
			
			// Coped Beam
			
			CopedBeamShearYielding = 13,
			CopedBeamFlexure = 14,
			CopedBeamYieldInteraction = 15,
			CopedBeamShearRupture = 16,
			CopedBeamFlexuralRupture = 17,
			CopedBeamRuptureInteraction = 18
		}

		/// <summary>
		/// Each accessor casts its slot to the class Type reports for that key. If the state passed
		/// in that position is of another class, the cast throws InvalidCastException.
		/// </summary>
		public EccentricFilletWeldBaseLS SupportWeldShear => (EccentricFilletWeldBaseLS)this[LS.SupportWeldShear];
		public BaseMetalLS LLSupportBaseMetal => (BaseMetalLS)this[LS.LLSupportBaseMetal];
		public BaseMetalLS SupportBaseMetal => (BaseMetalLS)this[LS.SupportBaseMetal];
		public EccentricFilletWeldBaseLS BeamWeldShear => (EccentricFilletWeldBaseLS)this[LS.BeamWeldShear];
		public BaseMetalLS LLBeamBaseMetal => (BaseMetalLS)this[LS.LLBeamBaseMetal];
		public BaseMetalLS BeamBaseMetal => (BaseMetalLS)this[LS.BeamBaseMetal];
		public WeldedPlateBSLS WebBlockShear => (WeldedPlateBSLS)this[LS.WebBlockShear];
		public PlateShearYieldLS LLBeamShearYielding => (PlateShearYieldLS)this[LS.LLBeamShearYielding];
		public PlateFlexuralCapacityLS LLBeamFlexure => (PlateFlexuralCapacityLS)this[LS.LLBeamFlexure];
		/// <summary>
		/// YieldInteraction and RuptureInteraction read the angles-at-beam interaction slots; the
		/// coped-beam interactions have their own accessors below.
		/// </summary>
		public PlateInteractionLS YieldInteraction => (PlateInteractionLS)this[LS.LLBeamYieldInteraction];
		public ElementShearRuptureLS LLBeamShearRupture => (ElementShearRuptureLS)this[LS.LLBeamShearRupture];
		public FlexuralRuptureBaseLS LLBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.LLBeamFlexuralRupture];
		public PlateInteractionLS RuptureInteraction => (PlateInteractionLS)this[LS.LLBeamRuptureInteraction];
		
		public PlateShearYieldLS CopedBeamShearYielding => (PlateShearYieldLS)this[LS.CopedBeamShearYielding];
		public CopedFlexuralCapacityBaseLS CopedBeamFlexure => (CopedFlexuralCapacityBaseLS)this[LS.CopedBeamFlexure];
		public PlateInteractionLS CopedBeamYieldInteraction => (PlateInteractionLS)this[LS.CopedBeamYieldInteraction];
		public ElementShearRuptureLS CopedBeamShearRupture => (ElementShearRuptureLS)this[LS.CopedBeamShearRupture];
		public FlexuralRuptureBaseLS CopedBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.CopedBeamFlexuralRupture];
		public PlateInteractionLS CopedBeamRuptureInteraction => (PlateInteractionLS)this[LS.CopedBeamRuptureInteraction];
	}

	/// <summary>
	/// Pairs one detailing limit state with the results of several Check instances, passing both
	/// straight to the base Set.
	/// </summary>
	public class CheckSet : Set<DoubleAngleWeldedDetailingLS, Check, Check.LS>
	{
		public CheckSet(DoubleAngleWeldedDetailingLS detailing, IEnumerable<Check> results) : base(detailing, results)
		{
		}
	}
}

/*
 * Holds the result of every limit state of a double angle welded/bolted connection, keyed by the
 * LS enum. The constructor takes the states in LS order and pairs each with its LS by position.
 * Title, Type and Unit are static lookups that turn an LS into a display heading, the limit-state
 * class it is checked with, and the unit of its values, and each throws for a value it does not
 * list. The typed properties fetch an entry through the base indexer and cast it to its concrete
 * limit-state class.
 */
using System;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	/// <summary>
	/// A generic connection check
	/// </summary>
	public class Check : ConnectionCheck<Check.LS>
	{
        #region LimitStates
        /// <summary>
        /// These labels name the part being checked; Title passes them to each limit-state
        /// BuildTitle as a location, such as "2L @ Beam".
        /// </summary>
        public const string SUPPORT = "Support";
        public const string BEAM = "Beam";
        public const string BEAMWEB = "Beam Web";
        public const string COPEDBEAM = "Coped Beam";
        public const string DOUBLE_ANGLE = "2L";
        public const string DOUBLE_ANGLE_BEAM = "2L @ Beam";
        public const string DOUBLE_ANGLE_SUPPORT = "2L @ Support";
        public const string YIELD_INTERACTION = "Yielding/Buckling";
        public const string RUPTURE_INTERACTION = "Rupture";
        #endregion
        #region Class members
        /// <summary>
        /// The position of each member matters: the constructor maps argument i to (LS)i, so
        /// adding, removing or reordering members changes which state is filed under which key, and
        /// Title, Type and Unit need a matching case.
        /// </summary>
        public enum LS
		{
            WeldShear,
            LLBaseMetal,
            SupportBaseMetal,
            LLBeamBoltCapacity,
            BeamBoltCapacity,
            LLBeamBlockShear,
            WebBlockShear,
            LLBeamShearYielding,
            LLBeamFlexure,
            LLBeamYieldInteraction,
            LLBeamShearRupture,
            LLBeamFlexuralRupture,
            LLBeamRuptureInteraction,
            CopedBeamShearYielding,
            CopedBeamFlexure,
            CopedBeamYieldInteraction,
            CopedBeamShearRupture,
            CopedBeamFlexuralRupture,
            CopedBeamRuptureInteraction

        }

        /// <summary>
        /// The list is built only once, on first access, by EnumHelpers from the members of LS.
        /// </summary>
        private static readonly Lazy<System.Collections.Generic.IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
        #endregion
        #region Overrides
        /// <summary>
        /// Exposes that cached list so callers can go over every limit state of this connection
        /// without rebuilding it.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<LS> DoubleAngleWeldedBoltedLimitStates => mLS.Value;

        /// <summary>
        /// One limit state per LS member, passed in the order of LS.
        /// </summary>
        public Check(params BaseLS[] states)
            : base(states.Select((s, i) => ((LS)i, s)).ToArray())
        {
        }

		/// <summary>
		/// isSummary only matters for WeldShear and the CopedBeam cases, where it drops the
		/// location label; the other cases give the same title either way. For example,
		/// CopedBeamFlexure gives CopedFlexuralCapacity.BuildTitle() when isSummary is true and
		/// BuildTitle("Coped Beam") when it is false.
		/// </summary>
		public static string Title(LS limit, bool isSummary = false)
		{
			switch (limit)
			{
				case LS.WeldShear:
                    // The full title places the weld at the support side of the angles, "2L @
                    // Support".
                    return isSummary ? EccentricFilletWeldBaseLS.BuildTitle() : EccentricFilletWeldBaseLS.BuildTitle(DOUBLE_ANGLE_SUPPORT);
                
                case LS.LLBaseMetal:
                    return BaseMetalLS.BuildTitle(DOUBLE_ANGLE);
                
                case LS.SupportBaseMetal:
                    return BaseMetalLS.BuildTitle(SUPPORT);
                
                case LS.LLBeamBoltCapacity:
                    return BoltGroupCapacity.BuildTitle(DOUBLE_ANGLE_BEAM);
                
                case LS.BeamBoltCapacity:
                    return BoltGroupCapacity.BuildTitle(BEAMWEB);
                
                case LS.LLBeamBlockShear:
                    return PlateBSLS.BuildTitle(DOUBLE_ANGLE_BEAM);
                
                case LS.WebBlockShear:
                    return PlateBSLS.BuildTitle(BEAMWEB);
                
                case LS.LLBeamShearYielding:
                    return PlateShearYieldLS.BuildTitle(DOUBLE_ANGLE_BEAM);
                
                case LS.LLBeamFlexure:
                    return PlateFlexuralCapacityLS.BuildTitle(DOUBLE_ANGLE_BEAM);
                
                case LS.LLBeamYieldInteraction:
                    // Interaction titles take two labels: first the kind of interaction
                    // ("Yielding/Buckling" or "Rupture"), then the location.
                    return PlateInteractionLS.BuildTitle(YIELD_INTERACTION, DOUBLE_ANGLE_BEAM);
                
                case LS.LLBeamShearRupture:
                    return ElementShearRuptureLS.BuildTitle(DOUBLE_ANGLE_BEAM);
                
                case LS.LLBeamFlexuralRupture:
                    return FlexuralRuptureBaseLS.BuildTitle(DOUBLE_ANGLE_BEAM);

                case LS.LLBeamRuptureInteraction:
                    return PlateInteractionLS .BuildTitle(RUPTURE_INTERACTION, DOUBLE_ANGLE_BEAM);
                
                case LS.CopedBeamShearYielding:
                    // The coped-beam shear yielding title uses the "Beam Web" label, while the
                    // other coped-beam titles below use "Coped Beam", except the yield
                    // interaction, which uses "Beam".
                    return isSummary ? PlateShearYieldLS.BuildTitle() : PlateShearYieldLS.BuildTitle(BEAMWEB);
                
                case LS.CopedBeamFlexure:
                    return isSummary ? CopedFlexuralCapacity.BuildTitle() : CopedFlexuralCapacity.BuildTitle(COPEDBEAM);
                
                case LS.CopedBeamYieldInteraction:
                    return isSummary ? PlateInteractionLS.BuildTitle(YIELD_INTERACTION) : PlateInteractionLS.BuildTitle(YIELD_INTERACTION, BEAM);
                
                case LS.CopedBeamShearRupture:
                    return isSummary ? ElementShearRuptureLS.BuildTitle() : ElementShearRuptureLS.BuildTitle(COPEDBEAM);
                
                case LS.CopedBeamFlexuralRupture:
                    return isSummary ? CopedFlexuralRupture.BuildTitle() : CopedFlexuralRupture.BuildTitle(COPEDBEAM);
                
                case LS.CopedBeamRuptureInteraction:
                    return isSummary ? PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION) : PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, COPEDBEAM);
                
                // This is reached only by an LS value that has no case above, such as an integer
                // cast to LS.
                default:
					throw new IXRARIXException($"Add a new DoubleAngleWeldedBoltedDesign LS?");
			}
		}

		/// <summary>
		/// Several limit states share one class, so the returned Type does not single out an LS;
		/// LLBaseMetal and SupportBaseMetal, for example, both return BaseMetalLS.
		/// </summary>
		public static Type Type(LS limit)
		{
			switch (limit)
			{
				case LS.WeldShear:
					return typeof(EccentricFilletWeldBaseLS);

				case LS.LLBaseMetal:
                case LS.SupportBaseMetal:
                    return typeof(BaseMetalLS);

                case LS.LLBeamBoltCapacity:
                case LS.BeamBoltCapacity:
                    return typeof(BoltGroupCapacity);
                case LS.LLBeamBlockShear:
                case LS.WebBlockShear:
                    return typeof(PlateBSLS);
                case LS.LLBeamShearYielding:
                case LS.CopedBeamShearYielding:
                    return typeof(PlateShearYieldLS);
                case LS.LLBeamFlexure:
                    return typeof(PlateFlexuralCapacityLS);
                case LS.LLBeamShearRupture:
                case LS.CopedBeamShearRupture:
                    return typeof(PlateShearRuptureLS);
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

                default:
					throw new IXRARIXException($"Add a new DoubleAngleWeldedBoltedDesign LS?");
			}
		}

		/// <summary>
		/// The unit follows from what each state measures: shear and bolt checks are forces,
		/// flexural checks are moments, and the interaction checks are ratios with no unit.
		/// </summary>
		public static ETUnit Unit(LS limit)
		{
			switch (limit)
			{
				case LS.WeldShear:
                case LS.LLBaseMetal:
                case LS.SupportBaseMetal:
                case LS.LLBeamBoltCapacity:
                case LS.BeamBoltCapacity:
                case LS.LLBeamBlockShear:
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
                default:
					throw new IXRARIXException($"Add a new DoubleAngleWeldedBoltedDesign LS?");
			}
		}
		#endregion
		#region Properties

		/// <summary>
		/// Each property casts the entry stored under its LS, so the cast throws
		/// InvalidCastException if the constructor was given a state of another class at that
		/// position.
		/// </summary>
		public EccentricFilletWeldBaseLS WeldShear => (EccentricFilletWeldBaseLS)this[LS.WeldShear];

        public BaseMetalLS LLBaseMetal => (BaseMetalLS)this[LS.LLBaseMetal];

        public BaseMetalLS SupportBaseMetal => (BaseMetalLS)this[LS.SupportBaseMetal];

        public BoltGroupBaseLS LLBeamBoltCapacity => (BoltGroupBaseLS)this[LS.LLBeamBoltCapacity];

		public BoltGroupBaseLS BeamBoltCapacity => (BoltGroupBaseLS)this[LS.BeamBoltCapacity];

		public PlateBSLS LLBeamBlockShear => (PlateBSLS)this[LS.LLBeamBlockShear];

		public PlateBSLS WebBlockShear => (PlateBSLS)this[LS.WebBlockShear];

		public PlateShearYieldLS LLBeamShearYielding => (PlateShearYieldLS)this[LS.LLBeamShearYielding];

        public PlateFlexuralCapacityLS LLBeamFlexure => (PlateFlexuralCapacityLS)this[LS.LLBeamFlexure];

		/// <summary>
		/// Despite its shorter name, this property reads the LLBeamYieldInteraction entry;
		/// RuptureInteraction below reads LLBeamRuptureInteraction.
		/// </summary>
		public PlateInteractionLS YieldInteraction => (PlateInteractionLS)this[LS.LLBeamYieldInteraction];

		public PlateShearRuptureLS LLBeamShearRupture => (PlateShearRuptureLS)this[LS.LLBeamShearRupture];

		public PlateFlexuralRuptureLS LLBeamFlexuralRupture => (PlateFlexuralRuptureLS)this[LS.LLBeamFlexuralRupture];

		public PlateInteractionLS RuptureInteraction => (PlateInteractionLS)this[LS.LLBeamRuptureInteraction];

        public PlateShearYieldLS CopedBeamShearYielding => (PlateShearYieldLS)this[LS.CopedBeamShearYielding];

        public CopedFlexuralCapacityBaseLS CopedBeamFlexure => (CopedFlexuralCapacityBaseLS)this[LS.CopedBeamFlexure];

		public PlateInteractionLS CopedBeamYieldInteraction => (PlateInteractionLS)this[LS.CopedBeamYieldInteraction];

		public PlateShearRuptureLS CopedBeamShearRupture => (PlateShearRuptureLS)this[LS.CopedBeamShearRupture];

		public FlexuralRuptureBaseLS CopedBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.CopedBeamFlexuralRupture];
        
        public PlateInteractionLS CopedBeamRuptureInteraction => (PlateInteractionLS)this[LS.CopedBeamRuptureInteraction];
        #endregion
    }
}

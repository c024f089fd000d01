/*
 * Defines the set of checks for one shear tab connection design. It has 25 limit-state keys, and
 * the constructor pairs each key with one check object, which a typed property then returns. Three
 * static switches describe any key without an instance: Title builds its display label, Type names
 * the check class stored under it, and Unit says whether its result is a force, a moment or a
 * unitless ratio. Most titles come from the check class's own BuildTitle, given a location such as
 * the tab, the support or the beam web, and leave that location out for summary views.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;


namespace IXRARIX.VAConnect.ShearTab
{
    /// <summary>
    /// Stores each check in the base ConnectionCheck under its LS key, so the typed properties
    /// below are casts of the base indexer.
    /// </summary>
    public class ShearTabDesign : ConnectionCheck<ShearTabDesign.LS>
    {
        /// <summary>
        /// Each member keys one check. Title, Type and Unit each switch over all 25 members and
        /// throw on any other value, so a new member needs a case in all three and a pair in the
        /// constructor's base call.
        /// </summary>
        public enum LS
        {
            WeldShear,
            PlateBaseMetal,
            SupportBaseMetal,
            PlateBoltCapacity,
            BeamBoltCapacity,
            PlateBlockShear,
            WebBlockShear,
            PlateShearYielding,
            PlateTensionYield,
            PlateCompression,
            PlateFlexure,
            YieldInteraction,
            PlateShearRupture,
            TensionRupture,
            FlexuralRupture,
            RuptureInteraction,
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
        /// Built once, on the first read of ShearTabLimitStates, and reused after that.
        /// </summary>
        static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
        public static IReadOnlyList<LS> ShearTabLimitStates => mLS.Value;

        // TItles
        public const string SUPPORT = "Support";
        /// <summary>
        /// These location strings become the qualifier part of a title, for example the "Tab" in a
        /// tab flexure label.
        /// </summary>
        public const string BEAMWEB = "Beam Web";
        public const string BEAM = "Beam";
        public const string COPEDBEAM = "Coped Beam";
        public const string SHEAR_TAB = "Tab";
        public const string TAB2SUPPORT = "Tab to Support";
        /// <summary>
        /// These two name the kind of interaction. They are always passed as the first BuildTitle
        /// argument, even in summary form, so yielding and rupture interaction stay
        /// distinguishable.
        /// </summary>
        public const string YIELD_INTERACTION = "Yielding/Buckling";
        public const string RUPTURE_INTERACTION = "Rupture";

        // Create the title reference here
        public static string Title(LS limit, bool isSummary = false)
        {
            // For most keys, isSummary drops the location argument. For example, PlateFlexure
            // gives PlateFlexuralCapacityLS.BuildTitle("Tab") normally and BuildTitle() in
            // summary. Base metal, bolt capacity and block shear always pass their location, so
            // isSummary has no effect on them.
            switch (limit)
            {
                case LS.WeldShear:
                    // Gives "Tab to Support" as the weld's location in the full title.
                    return isSummary ?
                        EccentricFilletWeldBaseLS.BuildTitle():
                        EccentricFilletWeldBaseLS.BuildTitle(ShearTabDesign.TAB2SUPPORT);
                // Plate and support base metal share one builder, and only the location tells them
                // apart, so these two never drop it.
                case LS.PlateBaseMetal:
                    return BaseMetalLS.BuildTitle(SHEAR_TAB);
                case LS.SupportBaseMetal:
                    return BaseMetalLS.BuildTitle(SUPPORT);
                // Bolt capacity on the tab and on the beam web differ only by location, so the
                // summary flag is ignored here as well.
                case LS.PlateBoltCapacity:
                    return BoltGroupCapacity.BuildTitle(SHEAR_TAB);
                case LS.BeamBoltCapacity:
                    return BoltGroupCapacity.BuildTitle(ShearTabDesign.BEAMWEB);
                case LS.PlateBlockShear:
                    return PlateBSLS.BuildTitle(SHEAR_TAB);
                case LS.WebBlockShear:
                    return PlateBSLS.BuildTitle(ShearTabDesign.BEAMWEB);
                case LS.PlateShearYielding:
                    return isSummary ?
                        PlateShearYieldLS.BuildTitle() :
                        PlateShearYieldLS.BuildTitle(ShearTabDesign.SHEAR_TAB);
                case LS.PlateTensionYield:
                    return isSummary ?
                        PlateTensionYieldLS.BuildTitle() :
                        PlateTensionYieldLS.BuildTitle(SHEAR_TAB);
                case LS.PlateCompression:
                    return isSummary ?
                        PlateCompressionBucklingLS.BuildTitle() :
                        PlateCompressionBucklingLS.BuildTitle(SHEAR_TAB);
                case LS.PlateFlexure:
                    return isSummary ?
                        PlateFlexuralCapacityLS.BuildTitle() :
                        PlateFlexuralCapacityLS.BuildTitle(SHEAR_TAB);
                case LS.YieldInteraction:
                    return isSummary ?
                        PlateInteractionLS.BuildTitle(YIELD_INTERACTION) :
                        PlateInteractionLS.BuildTitle(YIELD_INTERACTION, SHEAR_TAB);
                case LS.PlateShearRupture:
                    return isSummary ?
                        ElementShearRuptureLS.BuildTitle() :
                        ElementShearRuptureLS.BuildTitle(SHEAR_TAB);
                case LS.TensionRupture:
                    return isSummary ?
                        ElementTensionRuptureLS.BuildTitle() :
                        ElementTensionRuptureLS.BuildTitle(SHEAR_TAB);
                case LS.FlexuralRupture:
                    return isSummary ?
                        FlexuralRuptureBaseLS.BuildTitle() :
                        FlexuralRuptureBaseLS.BuildTitle(SHEAR_TAB);
                case LS.RuptureInteraction:
                    return isSummary ?
                        PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION) :
                        PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, SHEAR_TAB);
                // Coped beam titles use different location strings: the beam web for shear
                // yielding, "Beam" for tension yielding, yield interaction and tension rupture,
                // and "Coped Beam" for the rest.
                case LS.CopedBeamShearYielding:
                    return isSummary ?
                        PlateShearYieldLS.BuildTitle() :
                        PlateShearYieldLS.BuildTitle(BEAMWEB);
                case LS.CopedBeamTensionYielding:
                    return isSummary ?
                        CopedBeamTensionYieldLS.BuildTitle() :
                        CopedBeamTensionYieldLS.BuildTitle(BEAM);
                case LS.CopedBeamCompression:
                    return isSummary ?
                        PlateCompressionBucklingLS.BuildTitle() :
                        PlateCompressionBucklingLS.BuildTitle(COPEDBEAM);
                case LS.CopedBeamFlexure:
                    return isSummary ?
                        CopedFlexuralCapacity.BuildTitle() :
                        CopedFlexuralCapacity.BuildTitle(COPEDBEAM);
                // Shares PlateInteractionLS with the tab interaction checks. Only the location
                // ("Beam" here, "Tab" there) separates the two in full titles, and the summary
                // titles are identical.
                case LS.CopedBeamYieldInteraction:
                    return isSummary ?
                        PlateInteractionLS.BuildTitle(YIELD_INTERACTION) :
                        PlateInteractionLS.BuildTitle(YIELD_INTERACTION, BEAM);
                case LS.CopedBeamShearRupture:
                    return isSummary ?
                        ElementShearRuptureLS.BuildTitle() :
                        ElementShearRuptureLS.BuildTitle(COPEDBEAM);
                case LS.CopedBeamTensionRupture:
                    return isSummary ?
                        ElementTensionRuptureLS.BuildTitle() :
                        ElementTensionRuptureLS.BuildTitle(BEAM);
                case LS.CopedBeamFlexuralRupture:
                    return isSummary ?
                        CopedFlexuralRupture.BuildTitle() :
                        CopedFlexuralRupture.BuildTitle(COPEDBEAM);
                case LS.CopedBeamRuptureInteraction:
                    return isSummary ?
                        PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION) :
                        PlateInteractionLS.BuildTitle(RUPTURE_INTERACTION, COPEDBEAM);
                default:
                    // Reached only by a value outside the declared members, such as an integer
                    // cast to LS.
                    throw new IXRARIXException("Add a new ShearTabDesign LS?");
            }
        }

        /// <summary>
        /// Returns the class stored under a key. Each result equals the constructor parameter type
        /// and the property type for that key, so callers can rely on it when casting a looked-up
        /// check. Several keys share a class, for example every interaction key maps to
        /// PlateInteractionLS.
        /// </summary>
        public static Type Type(LS limit)
        {
            switch (limit)
            {
                case LS.WeldShear:
                    return typeof(EccentricFilletWeldBaseLS);
                case LS.PlateBaseMetal:
                case LS.SupportBaseMetal:
                    return typeof(BaseMetalLS);
                case LS.PlateBoltCapacity:
                case LS.BeamBoltCapacity:
                    // Both bolt keys return the base type, because the constructor accepts any
                    // BoltGroupBaseLS for them.
                    return typeof(BoltGroupBaseLS);
                case LS.PlateBlockShear:
                case LS.WebBlockShear:
                    return typeof(PlateBSLS);
                case LS.PlateShearYielding:
                case LS.CopedBeamShearYielding:
                    return typeof(PlateShearYieldLS);
                case LS.PlateTensionYield:
                    return typeof(PlateTensionYieldLS);
                case LS.PlateCompression:
                case LS.CopedBeamCompression:
                    return typeof(PlateCompressionBucklingLS);
                case LS.PlateFlexure:
                    return typeof(PlateFlexuralCapacityLS);
                case LS.PlateShearRupture:
                case LS.CopedBeamShearRupture:
                    // Tab and coped beam shear rupture are both stored as PlateShearRuptureLS,
                    // even though Title builds their labels through ElementShearRuptureLS.
                    return typeof(PlateShearRuptureLS);
                case LS.TensionRupture:
                    return typeof(BoltedPlateTensionRuptureLS);
                case LS.FlexuralRupture:
                    return typeof(PlateFlexuralRuptureLS);
                case LS.YieldInteraction:
                case LS.RuptureInteraction:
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
                    return typeof(FlexuralRuptureBaseLS);
                default:
                    throw new IXRARIXException("Add a new ShearTabDesign LS?");
            }
        }

        /// <summary>
        /// Partitions the 25 keys into three groups: the 17 strength checks are in force, the 4
        /// flexural checks are in moment, and the 4 interaction checks give a unitless ratio.
        /// Callers use this to format each result.
        /// </summary>
        public static Core.Units.ETUnit Unit(LS limit)
        {
            switch (limit)
            {
                case LS.WeldShear:
                case LS.PlateBaseMetal:
                case LS.SupportBaseMetal:
                case LS.PlateBoltCapacity:
                case LS.BeamBoltCapacity:
                case LS.PlateBlockShear:
                case LS.WebBlockShear:
                case LS.PlateShearYielding:
                case LS.PlateTensionYield:
                case LS.PlateCompression:
                case LS.PlateShearRupture:
                case LS.TensionRupture:
                case LS.CopedBeamShearYielding:
                case LS.CopedBeamTensionYielding:
                case LS.CopedBeamCompression:
                case LS.CopedBeamShearRupture:
                case LS.CopedBeamTensionRupture:
                    return Core.Units.ETUnit.FORCE_UNIT;
                // Interaction results combine several checks into one ratio, so they carry no
                // unit.
                case LS.YieldInteraction:
                case LS.RuptureInteraction:
                case LS.CopedBeamYieldInteraction:
                case LS.CopedBeamRuptureInteraction:
                    return Core.Units.ETUnit.UNITLESS_UNIT;
                // Flexure and flexural rupture, for both the tab and the coped beam, report
                // moments.
                case LS.PlateFlexure:
                case LS.FlexuralRupture:
                case LS.CopedBeamFlexure:
                case LS.CopedBeamFlexuralRupture:
                    return Core.Units.ETUnit.MOMENT_UNIT;
                default:
                    throw new IXRARIXException("Add a new ShearTabDesign LS?");
            }
        }

        /// <summary>
        /// One check per limit state, keyed in the order of LS.
        /// </summary>
        public ShearTabDesign(EccentricFilletWeldBaseLS weldShear, BaseMetalLS supportBaseMetal, BaseMetalLS plateBaseMetal,
            BoltGroupBaseLS beamBoltCapacity, BoltGroupBaseLS plateBoltCapacity, PlateBSLS webBlockShear, PlateBSLS plateBlockShear,
            PlateShearYieldLS plateShearYielding, PlateTensionYieldLS plateTensionYield, PlateCompressionBucklingLS plateCompression,
            PlateFlexuralCapacityLS plateFlexure, PlateInteractionLS yieldInteraction, PlateShearRuptureLS plateShearRupture,
            BoltedPlateTensionRuptureLS tensionRupture, PlateFlexuralRuptureLS flexuralRupture, PlateInteractionLS ruptureInteraction,
            PlateShearYieldLS copedBeamShearYielding, CopedBeamTensionYieldLS copedBeamTensionYielding, PlateCompressionBucklingLS copedBeamCompression,
            CopedFlexuralCapacityBaseLS copedBeamFlexure, PlateInteractionLS copedBeamYieldInteraction, PlateShearRuptureLS copedBeamShearRupture,
            CopedBeamTensionRuptureLS copedBeamTensionRupture, FlexuralRuptureBaseLS copedBeamFlexuralRupture, PlateInteractionLS copedBeamRuptureInteraction)
            : base((LS.WeldShear, weldShear), (LS.PlateBaseMetal, plateBaseMetal), (LS.SupportBaseMetal, supportBaseMetal),
                (LS.PlateBoltCapacity, plateBoltCapacity), (LS.BeamBoltCapacity, beamBoltCapacity), (LS.PlateBlockShear, plateBlockShear),
                (LS.WebBlockShear, webBlockShear), (LS.PlateShearYielding, plateShearYielding), (LS.PlateTensionYield, plateTensionYield),
                (LS.PlateCompression, plateCompression), (LS.PlateFlexure, plateFlexure), (LS.YieldInteraction, yieldInteraction),
                (LS.PlateShearRupture, plateShearRupture), (LS.TensionRupture, tensionRupture), (LS.FlexuralRupture, flexuralRupture),
                (LS.RuptureInteraction, ruptureInteraction), (LS.CopedBeamShearYielding, copedBeamShearYielding),
                (LS.CopedBeamTensionYielding, copedBeamTensionYielding), (LS.CopedBeamCompression, copedBeamCompression),
                (LS.CopedBeamFlexure, copedBeamFlexure), (LS.CopedBeamYieldInteraction, copedBeamYieldInteraction),
                (LS.CopedBeamShearRupture, copedBeamShearRupture), (LS.CopedBeamTensionRupture, copedBeamTensionRupture),
                (LS.CopedBeamFlexuralRupture, copedBeamFlexuralRupture), (LS.CopedBeamRuptureInteraction, copedBeamRuptureInteraction))
        { }
        /// <summary>
        /// Each cast matches the parameter type the constructor paired with that key. The
        /// constructor takes some parameters out of LS order (support before plate base metal, beam
        /// before plate bolts, web before plate block shear) but keys each one by name, so a
        /// positional caller must follow the parameter list, not the LS order.
        /// </summary>
        public EccentricFilletWeldBaseLS WeldShear => (EccentricFilletWeldBaseLS)this[LS.WeldShear];

        public BaseMetalLS SupportBaseMetal => (BaseMetalLS)this[LS.SupportBaseMetal];

        public BaseMetalLS PlateBaseMetal => (BaseMetalLS)this[LS.PlateBaseMetal];

        public BoltGroupBaseLS BeamBoltCapacity => (BoltGroupBaseLS)this[LS.BeamBoltCapacity];

        public BoltGroupBaseLS PlateBoltCapacity => (BoltGroupBaseLS)this[LS.PlateBoltCapacity];

        public PlateBSLS WebBlockShear => (PlateBSLS)this[LS.WebBlockShear];

        public PlateBSLS PlateBlockShear => (PlateBSLS)this[LS.PlateBlockShear];

        public PlateShearYieldLS PlateShearYielding => (PlateShearYieldLS)this[LS.PlateShearYielding];

        public PlateTensionYieldLS PlateTensionYield => (PlateTensionYieldLS)this[LS.PlateTensionYield];

        public PlateCompressionBucklingLS PlateCompression => (PlateCompressionBucklingLS)this[LS.PlateCompression];

        public PlateFlexuralCapacityLS PlateFlexure => (PlateFlexuralCapacityLS)this[LS.PlateFlexure];

        /// <summary>
        /// Yielding interaction for the tab, separate from the coped beam's yielding interaction
        /// below even though both are PlateInteractionLS.
        /// </summary>
        public PlateInteractionLS YieldInteraction => (PlateInteractionLS)this[LS.YieldInteraction];

        public PlateShearRuptureLS PlateShearRupture => (PlateShearRuptureLS)this[LS.PlateShearRupture];

        /// <summary>
        /// Tension rupture here is the bolted tab's check; the coped beam has its own key and
        /// class.
        /// </summary>
        public BoltedPlateTensionRuptureLS TensionRupture => (BoltedPlateTensionRuptureLS)this[LS.TensionRupture];

        public PlateFlexuralRuptureLS FlexuralRupture => (PlateFlexuralRuptureLS)this[LS.FlexuralRupture];

        public PlateInteractionLS RuptureInteraction => (PlateInteractionLS)this[LS.RuptureInteraction];

        /// <summary>
        /// The coped beam reuses the plate shear yield and compression check classes, applied to
        /// the beam instead of the tab.
        /// </summary>
        public PlateShearYieldLS CopedBeamShearYielding => (PlateShearYieldLS)this[LS.CopedBeamShearYielding];

        public CopedBeamTensionYieldLS CopedBeamTensionYielding => (CopedBeamTensionYieldLS)this[LS.CopedBeamTensionYielding];

        public PlateCompressionBucklingLS CopedBeamCompression => (PlateCompressionBucklingLS)this[LS.CopedBeamCompression];

        /// <summary>
        /// Typed as the coped flexural base class, so any subclass passed to the constructor is
        /// returned here.
        /// </summary>
        public CopedFlexuralCapacityBaseLS CopedBeamFlexure => (CopedFlexuralCapacityBaseLS)this[LS.CopedBeamFlexure];

        public PlateInteractionLS CopedBeamYieldInteraction => (PlateInteractionLS)this[LS.CopedBeamYieldInteraction];

        public PlateShearRuptureLS CopedBeamShearRupture => (PlateShearRuptureLS)this[LS.CopedBeamShearRupture];

        public CopedBeamTensionRuptureLS CopedBeamTensionRupture => (CopedBeamTensionRuptureLS)this[LS.CopedBeamTensionRupture];

        public FlexuralRuptureBaseLS CopedBeamFlexuralRupture => (FlexuralRuptureBaseLS)this[LS.CopedBeamFlexuralRupture];

        /// <summary>
        /// Last key in LS order, closing the coped beam rupture group.
        /// </summary>
        public PlateInteractionLS CopedBeamRuptureInteraction => (PlateInteractionLS)this[LS.CopedBeamRuptureInteraction];
    }
}

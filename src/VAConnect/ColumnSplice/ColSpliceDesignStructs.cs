/*
 * ColSpliceDesign gathers thirteen column splice limit-state checks, each passed to the
 * ConnectionCheck base as an (LS, check) pair. The LS enum is the single key for the rest of the
 * file. Static helpers map each key to its check type, its display title (taken from that type)
 * and the unit its result is reported in. Typed properties read each check back through the base
 * indexer. ColSpliceDesignSet groups several of these designs under one ColSpliceDetailing.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;
using System.Collections.Immutable;

namespace IXRARIX.VAConnect.ColumnSplice
{
    /// <summary>
    /// The generic argument LS makes the enum the key type for the base class's indexer, which the
    /// LS0 to LS12 properties rely on.
    /// </summary>
    public class ColSpliceDesign: ConnectionCheck<ColSpliceDesign.LS>
    {
        /// <summary>
        /// One check per limit state, in the order of LS.
        /// </summary>
        public ColSpliceDesign(SpliceShearYield shearYield, SpliceShearRupture shearRupture, SpliceTensionYield tensionYield,
            SpliceTensionRupture tensionRupture, SpliceBoltShearBearingTear boltShearBearingTear, SpliceBlockShearRupture blockShearRupture,
            SpliceBlockShearInteraction blockShearInteraction, SpliceFlexuralYield flexuralYield, SpliceBoltPryout boltPryout,
            UpperColumnBoltShearBearingTear ucBoltShearBearingTear, UpperColumnBlockShearRupture ucBlockShearRupture,
            LowerColumnBoltShearBearingTear lcBoltShearBearingTear, LowerColumnBlockShearRupture lcBlockShearRupture)
            : base((LS.SpliceShearYield, shearYield), (LS.SpliceShearRupture, shearRupture), (LS.SpliceTensionYield, tensionYield),
                (LS.SpliceTensionRupture, tensionRupture), (LS.SpliceBoltShearBearingTear, boltShearBearingTear), (LS.SpliceBlockShearRupture, blockShearRupture),
                (LS.SpliceBlockShearInteraction, blockShearInteraction), (LS.SpliceFlexuralYield, flexuralYield), (LS.SpliceBoltPryout, boltPryout),
                (LS.UCBoltShearBearingTear, ucBoltShearBearingTear), (LS.UCBlockShearRupture, ucBlockShearRupture),
                (LS.LCBoltShearBearingTear, lcBoltShearBearingTear), (LS.LCBlockShearRupture, lcBlockShearRupture))
        { }

        /// <summary>
        /// Returns all limit states associated with the columnsplice.
        /// </summary>
        public static IReadOnlyList<LS> ColSpliceLimitStates => mLS.Value; // Assigned in static constructor.

        /// <summary>
        /// Returns the limit state title.
        /// </summary>
        public static string Title(LS limit) => Type(limit).DisplayName();

        /// <summary>
        /// Returns the limit state type.
        /// </summary>
        public static Type Type(LS limit)
        {
            // Each LS member needs its own case here, and Title depends on it through DisplayName.
            // A member added to LS without a case makes both Type and Title throw.
            switch (limit)
            {
                case LS.SpliceShearYield:
                    return typeof(SpliceShearYield);

                case LS.SpliceShearRupture:
                    return typeof(SpliceShearRupture);

                case LS.SpliceTensionYield:
                    return typeof(SpliceTensionYield);

                case LS.SpliceTensionRupture:
                    return typeof(SpliceTensionRupture);

                case LS.SpliceBoltShearBearingTear:
                    return typeof(SpliceBoltShearBearingTear);

                case LS.SpliceBlockShearRupture:
                    return typeof(SpliceBlockShearRupture);

                case LS.SpliceBlockShearInteraction:
                    return typeof(SpliceBlockShearInteraction);

                case LS.SpliceFlexuralYield:
                    return typeof(SpliceFlexuralYield);

                case LS.SpliceBoltPryout:
                    return typeof(SpliceBoltPryout);

                case LS.UCBoltShearBearingTear:
                    return typeof(UpperColumnBoltShearBearingTear);

                case LS.UCBlockShearRupture:
                    return typeof(UpperColumnBlockShearRupture);

                case LS.LCBoltShearBearingTear:
                    return typeof(LowerColumnBoltShearBearingTear);

                case LS.LCBlockShearRupture:
                    return typeof(LowerColumnBlockShearRupture);

                // This is reached only when LS holds a value with no case above.
                default:
                    throw new IXRARIXException("Added a new ColSpliceDesign LS.");
            }
        }

        /// <summary>
        /// Returns the limit state unit.
        /// </summary>
        public static ETUnit LSUnit(LS limit)
        {
            // Most limit states report a force. Two differ: SpliceBlockShearInteraction is
            // unitless and SpliceFlexuralYield is a moment. For example,
            // LSUnit(LS.SpliceFlexuralYield) returns MOMENT_UNIT, while
            // LSUnit(LS.SpliceBoltPryout) returns FORCE_UNIT.
            switch (limit)
            {
                case LS.SpliceShearYield:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceShearRupture:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceTensionYield:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceTensionRupture:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceBoltShearBearingTear:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceBlockShearRupture:
                    return ETUnit.FORCE_UNIT;

                case LS.SpliceBlockShearInteraction:
                    // The interaction check carries no unit, unlike the force-based checks around
                    // it.
                    return ETUnit.UNITLESS_UNIT;

                case LS.SpliceFlexuralYield:
                    return ETUnit.MOMENT_UNIT;

                case LS.SpliceBoltPryout:
                    return ETUnit.FORCE_UNIT;

                case LS.UCBoltShearBearingTear:
                    return ETUnit.FORCE_UNIT;

                case LS.UCBlockShearRupture:
                    return ETUnit.FORCE_UNIT;

                case LS.LCBoltShearBearingTear:
                    return ETUnit.FORCE_UNIT;

                case LS.LCBlockShearRupture:
                    return ETUnit.FORCE_UNIT;

                // An unmapped value raises ArgumentOutOfRangeException here, whereas Type raises
                // IXRARIXException for the same case.
                default:
                    throw new ArgumentOutOfRangeException(nameof(limit), limit, null);
            }
        }
        
        /// <summary>
        /// The declaration order, values 0 to 12, matches the constructor's parameter order and the
        /// LS0 to LS12 property numbering. Keep all three aligned when adding or reordering
        /// members.
        /// </summary>
        public enum LS
        {
            SpliceShearYield,
            SpliceShearRupture,
            SpliceTensionYield,
            SpliceTensionRupture,
            SpliceBoltShearBearingTear,
            SpliceBlockShearRupture,
            SpliceBlockShearInteraction,
            SpliceFlexuralYield,
            SpliceBoltPryout,
            UCBoltShearBearingTear,
            UCBlockShearRupture,
            LCBoltShearBearingTear,
            LCBlockShearRupture
        }


     /// <summary>
     /// Backs ColSpliceLimitStates. The list is built by EnumHelpers for LS and wrapped in Lazy, so
     /// it is created on first access rather than when the type loads.
     /// </summary>
     private static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();


     /// <summary>
     /// Each property fetches the check stored under its key and casts it to the concrete type. The
     /// constructor's typed parameters pair every key with exactly that type, so the casts match
     /// what was stored.
     /// </summary>
     public SpliceShearYield LS0 => (SpliceShearYield)this[LS.SpliceShearYield];
     public SpliceShearRupture LS1 => (SpliceShearRupture)this[LS.SpliceShearRupture];
     public SpliceTensionYield LS2 => (SpliceTensionYield)this[LS.SpliceTensionYield];
     public SpliceTensionRupture LS3 => (SpliceTensionRupture)this[LS.SpliceTensionRupture];
     public SpliceBoltShearBearingTear LS4 => (SpliceBoltShearBearingTear)this[LS.SpliceBoltShearBearingTear];
     public SpliceBlockShearRupture LS5 => (SpliceBlockShearRupture)this[LS.SpliceBlockShearRupture];
     public SpliceBlockShearInteraction LS6 => (SpliceBlockShearInteraction)this[LS.SpliceBlockShearInteraction];
     public SpliceFlexuralYield LS7 => (SpliceFlexuralYield)this[LS.SpliceFlexuralYield];
     public SpliceBoltPryout LS8 => (SpliceBoltPryout)this[LS.SpliceBoltPryout];
     /// <summary>
     /// LS9 and LS10 cover the upper column, and LS11 and LS12 cover the lower column. The LS0 to
     /// LS8 checks before them belong to the splice itself.
     /// </summary>
     public UpperColumnBoltShearBearingTear LS9 => (UpperColumnBoltShearBearingTear)this[LS.UCBoltShearBearingTear];
     public UpperColumnBlockShearRupture LS10 => (UpperColumnBlockShearRupture)this[LS.UCBlockShearRupture];
     public LowerColumnBoltShearBearingTear LS11 => (LowerColumnBoltShearBearingTear)this[LS.LCBoltShearBearingTear];
     public LowerColumnBlockShearRupture LS12 => (LowerColumnBlockShearRupture)this[LS.LCBlockShearRupture];
    }

    /// <summary>
    /// The Set base receives one detailing together with the designs for it. The LS type argument
    /// ties those designs to this file's limit-state keys.
    /// </summary>
    public class ColSpliceDesignSet: Set<ColSpliceDetailing, ColSpliceDesign, ColSpliceDesign.LS>
    {
        public ColSpliceDesignSet(ColSpliceDetailing detailing, IEnumerable<ColSpliceDesign> results) : base(detailing, results){}
    }
}

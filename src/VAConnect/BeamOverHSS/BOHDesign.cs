/*
 * Groups the seven Beam Over HSS limit-state checks into one design result keyed by the nested LS
 * enum, and maps each LS value to its check class, display title and result unit. The constructor
 * hands (LS, check) pairs to the ConnectionCheck base, and the typed properties read them back
 * through the base indexer and cast them to the matching check class. BOHDesignSet ties a
 * BOHDetailing to a collection of these results.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public partial class BOHDesign : ConnectionCheck<BOHDesign.LS>
    {
        /// <summary>
        /// Built through EnumHelpers on the first read of BOHLimitStates, then reused on every
        /// later read.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();
        public static IReadOnlyList<LS> BOHLimitStates => mLS.Value;

        /// <summary>
        /// One check per limit state, in the order of LS.
        /// </summary>
        public BOHDesign(BoltTensionPrying tension, WeldHSSToCap weld, BeamWebYield webYield, BeamWebCrippling webCrippling,
            BeamWebBuckling webBuckling, HSSWallYield wallYield, HSSWallCrippling wallCrippling)
            : base((LS.BoltTensionPrying, tension), (LS.WeldHSSToCap, weld), (LS.BeamWebYield, webYield), (LS.BeamWebCrippling, webCrippling),
                (LS.BeamWebBuckling, webBuckling), (LS.HSSWallYield, wallYield), (LS.HSSWallCrippling, wallCrippling))
        { }

        /// <summary>
        /// Title takes the display name from the check class that Type maps the limit to, so a new
        /// LS needs a case in Type before Title works for it.
        /// </summary>
        public static string Title(LS limit) => ReflectionUtility.DisplayName(Type(limit));

        /// <summary>
        /// Maps each LS to the class the constructor stores under it; any value outside the seven
        /// named members falls to the discard arm and throws IXRARIXException.
        /// </summary>
        public static Type Type(LS limit)
            => limit switch
            {
                LS.BoltTensionPrying => typeof(BoltTensionPrying),
                LS.WeldHSSToCap => typeof(WeldHSSToCap),
                LS.BeamWebYield => typeof(BeamWebYield),
                LS.BeamWebCrippling => typeof(BeamWebCrippling),
                LS.BeamWebBuckling => typeof(BeamWebBuckling),
                LS.HSSWallYield => typeof(HSSWallYield),
                LS.HSSWallCrippling => typeof(HSSWallCrippling),
                _ => throw new IXRARIXException("Added a new BOHDesign LS.")
            };

        /// <summary>
        /// Every current limit state reports in force units; an unlisted value throws
        /// ArgumentOutOfRangeException instead of falling back to a default unit.
        /// </summary>
        public static Core.Units.ETUnit LSUnit(LS limit)
            => limit switch
            {
                LS.BoltTensionPrying => Core.Units.ETUnit.FORCE_UNIT,
                LS.WeldHSSToCap => Core.Units.ETUnit.FORCE_UNIT,
                LS.BeamWebYield => Core.Units.ETUnit.FORCE_UNIT,
                LS.BeamWebCrippling => Core.Units.ETUnit.FORCE_UNIT,
                LS.BeamWebBuckling => Core.Units.ETUnit.FORCE_UNIT,
                LS.HSSWallYield => Core.Units.ETUnit.FORCE_UNIT,
                LS.HSSWallCrippling => Core.Units.ETUnit.FORCE_UNIT,
                _ => throw new ArgumentOutOfRangeException(nameof(limit), limit, null)
            };

        /// <summary>
        /// Each accessor casts the check stored under its LS, and the cast holds because the
        /// constructor stores each argument under the LS of the same name.
        /// </summary>
        public BoltTensionPrying BoltTensionPrying => (BoltTensionPrying)this[LS.BoltTensionPrying];
        public WeldHSSToCap WeldHSSToCap => (WeldHSSToCap)this[LS.WeldHSSToCap];
        public BeamWebYield BeamWebYield => (BeamWebYield)this[LS.BeamWebYield];
        public BeamWebCrippling BeamWebCrippling => (BeamWebCrippling)this[LS.BeamWebCrippling];
        public BeamWebBuckling BeamWebBuckling => (BeamWebBuckling)this[LS.BeamWebBuckling];
        public HSSWallYield HSSWallYield => (HSSWallYield)this[LS.HSSWallYield];
        public HSSWallCrippling HSSWallCrippling => (HSSWallCrippling)this[LS.HSSWallCrippling];

        /// <summary>
        /// The explicit values 0 to 6 follow the same order as the constructor's pairs.
        /// </summary>
        public enum LS
        {
            BoltTensionPrying = 0,
            WeldHSSToCap = 1,
            BeamWebYield = 2,
            BeamWebCrippling = 3,
            BeamWebBuckling = 4,
            HSSWallYield = 5,
            HSSWallCrippling = 6,
        }
    }

    /// <summary>
    /// Adds no members of its own and passes the detailing and design results straight to Set.
    /// </summary>
    public class BOHDesignSet : Set<BOHDetailing, BOHDesign, BOHDesign.LS>
    {
        public BOHDesignSet(BOHDetailing detailing, IEnumerable<BOHDesign> results) : base(detailing, results)
        {
        }
    }
}

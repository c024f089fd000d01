/*
 * Names the twenty-six limit states of a welded flange plate connection and maps each one to a
 * display title and to the limit-state class that computes it. Eight states cover the shear tab on
 * the beam web. The other eighteen repeat the same nine plate checks for the top and bottom flange
 * plates. The constructor pairs each state with a computed result and hands the pairs to
 * ConnectionCheck, so one Check holds a full set of results for a single load. Title and Type
 * switch on the same enum, so a new LS member needs a case in both, or that method throws.
 */
using IXRARIX.Core.Utility;
using System.Reflection;

using static IXRARIX.VAConnect.WeldedFlangePlate.Check;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>
    /// One instance holds the result of every LS for one design load. DesignThread builds one per
    /// load, and CheckSet gathers them.
    /// </summary>
    public class Check : ConnectionCheck<LS>
    {
        /// <summary>
        /// The collection of LS values is built on first access and reused after that.
        /// </summary>
        private static readonly System.Lazy<System.Collections.Generic.IReadOnlyList<LS>> mLS = EnumHelpers.BuildLazyCollection<LS>();

        /// <summary>
        /// Exposes the same lazily built list, so callers can iterate every welded flange plate
        /// limit state without enumerating the enum themselves.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<LS> WeldedFlangePlateLimitStates => mLS.Value;

        [System.Serializable]
        public enum LS
        {
            /// <summary>
            /// The first eight members are checks of the shear tab on the beam web, and their
            /// results come straight from the shear tab design.
            /// </summary>
            PlateBoltCapacity,
            BeamBoltCapacity,
            WeldShear,
            PlateBaseMetal,
            SupportBaseMetal,
            PlateBlockShear,
            PlateShearYielding,
            PlateShearRupture,
            /// <summary>
            /// The Top_ members and the Bottom_ members mirror each other one for one, and DoIt
            /// fills both groups from the same CheckPlate routine.
            /// </summary>
            Top_TensionYield,
            Top_TensionRupture,
            Top_CompressionBuckling,
            Top_BlockShear,
            Top_BeamWeld,
            Top_PlateBaseMetal,
            Top_BeamBaseMetal,
            Top_SupportWeld,
            Top_SupportBaseMetal,
            /// <summary>
            /// Bottom plate checks, in the same order as the Top_ group above.
            /// </summary>
            Bottom_TensionYield,
            Bottom_TensionRupture,
            Bottom_CompressionBuckling,
            Bottom_BlockShear,
            Bottom_BeamWeld,
            Bottom_PlateBaseMetal,
            Bottom_BeamBaseMetal,
            Bottom_SupportWeld,
            Bottom_SupportBaseMetal
            
        }


        /// <summary>
        /// The web's shear tab checks, then the top and bottom flange plate checks, keyed in the
        /// order of LS.
        /// </summary>
        public Check(BoltGroupBaseLS beamBoltCapacity, BoltGroupBaseLS plateBoltCapacity, EccentricFilletWeldBaseLS weldShear,
            BaseMetalLS supportBaseMetal, BaseMetalLS plateBaseMetal, PlateBSLS plateBlockShear, PlateShearYieldLS plateShearYielding,
            PlateShearRuptureLS plateShearRupture, PlateCheck top, PlateCheck bottom)
            : base((LS.PlateBoltCapacity, plateBoltCapacity), (LS.BeamBoltCapacity, beamBoltCapacity), (LS.WeldShear, weldShear),
                (LS.PlateBaseMetal, plateBaseMetal), (LS.SupportBaseMetal, supportBaseMetal), (LS.PlateBlockShear, plateBlockShear),
                (LS.PlateShearYielding, plateShearYielding), (LS.PlateShearRupture, plateShearRupture),
                (LS.Top_TensionYield, top.TensionYield), (LS.Top_TensionRupture, top.TensionRupture),
                (LS.Top_CompressionBuckling, top.CompressionBuckling), (LS.Top_BlockShear, top.BlockShear), (LS.Top_BeamWeld, top.BeamWeld),
                (LS.Top_PlateBaseMetal, top.PlateBaseMetal), (LS.Top_BeamBaseMetal, top.BeamBaseMetal), (LS.Top_SupportWeld, top.SupportWeld),
                (LS.Top_SupportBaseMetal, top.SupportBaseMetal),
                (LS.Bottom_TensionYield, bottom.TensionYield), (LS.Bottom_TensionRupture, bottom.TensionRupture),
                (LS.Bottom_CompressionBuckling, bottom.CompressionBuckling), (LS.Bottom_BlockShear, bottom.BlockShear),
                (LS.Bottom_BeamWeld, bottom.BeamWeld), (LS.Bottom_PlateBaseMetal, bottom.PlateBaseMetal),
                (LS.Bottom_BeamBaseMetal, bottom.BeamBaseMetal), (LS.Bottom_SupportWeld, bottom.SupportWeld),
                (LS.Bottom_SupportBaseMetal, bottom.SupportBaseMetal))
        { }

        /// <summary>
        /// Returns the heading for a limit state. With isSummary set, it uses the generic class
        /// title or a short joint name such as FLANGE, so the top and bottom entries of a pair read
        /// the same. Otherwise the title names the part. For example, Top_TensionYield gives
        /// PlateTensionYieldLS.BuildTitle() in a summary and BuildTitle("Top Plate") in full.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public static string Title(LS limit, bool isSummary = false)
        {
            switch (limit)
            {
                // Only the full title for a shear tab check says "Tab". The summary title is the
                // bare class title.
                case LS.PlateBoltCapacity: return isSummary ? BoltGroupCapacity.BuildTitle() : BoltGroupCapacity.BuildTitle("Tab");
                // Both branches pass "Beam Web", so this title does not change with isSummary. The
                // same holds for SupportBaseMetal.
                case LS.BeamBoltCapacity: return isSummary ? BoltGroupCapacity.BuildTitle("Beam Web") : BoltGroupCapacity.BuildTitle("Beam Web");
                case LS.WeldShear: return isSummary ? EccentricFilletWeldBaseLS.BuildTitle() : EccentricFilletWeldBaseLS.BuildTitle("Tab to Support");
                case LS.PlateBaseMetal: return isSummary ? BaseMetalLS.BuildTitle() : BaseMetalLS.BuildTitle("Tab");
                case LS.SupportBaseMetal: return isSummary ? BaseMetalLS.BuildTitle("Support") : BaseMetalLS.BuildTitle("Support");
                case LS.PlateBlockShear: return isSummary ? PlateBSLS.BuildTitle() : PlateBSLS.BuildTitle("Tab");
                case LS.PlateShearYielding: return isSummary ? PlateShearYieldLS.BuildTitle() : PlateShearYieldLS.BuildTitle("Tab");
                case LS.PlateShearRupture: return isSummary ? ElementShearRuptureLS.BuildTitle() : ElementShearRuptureLS.BuildTitle("Tab");

                // From here each Top_ case has a Bottom_ twin below that differs only in the part
                // name in its full title.
                case LS.Top_TensionYield: return isSummary ? PlateTensionYieldLS.BuildTitle() : PlateTensionYieldLS.BuildTitle("Top Plate");
                case LS.Top_TensionRupture: return isSummary ? ElementTensionRuptureLS.BuildTitle() : ElementTensionRuptureLS.BuildTitle("Top Plate");
                case LS.Top_CompressionBuckling: return isSummary ? PlateCompressionBucklingLS.BuildTitle() : PlateCompressionBucklingLS.BuildTitle("Top Plate");
                case LS.Top_BlockShear: return isSummary ? BlockShearLS.BuildTitle() : BlockShearLS.BuildTitle("Top Plate to Flange");
                // The summary titles for both beam welds pass PLATE2FLANGE, which leaves out Top
                // or Bottom.
                case LS.Top_BeamWeld: return isSummary ? FilletWeldGroupLS.BuildTitle(PLATE2FLANGE) : FilletWeldGroupLS.BuildTitle("Top Plate to Flange");
                case LS.Top_PlateBaseMetal: return isSummary ? BaseMetalLS.BuildTitle() : BaseMetalLS.BuildTitle("Top Plate");
                case LS.Top_BeamBaseMetal: return isSummary ? BaseMetalLS.BuildTitle(FLANGE) : BaseMetalLS.BuildTitle("Top Flange");
                case LS.Top_SupportWeld: return isSummary ? WeldToSupportLS.BuildTitle(PLATE2SUPPORT) : WeldToSupportLS.BuildTitle("Top Plate to Support");
                case LS.Top_SupportBaseMetal: return isSummary ? FlangeWeldBaseMetalLS.BuildTitle(PLATE2SUPPORT) : FlangeWeldBaseMetalLS.BuildTitle("Top Plate to Support");

                case LS.Bottom_TensionYield: return isSummary ? PlateTensionYieldLS.BuildTitle() : PlateTensionYieldLS.BuildTitle("Bottom Plate");
                case LS.Bottom_TensionRupture: return isSummary ? ElementTensionRuptureLS.BuildTitle() : ElementTensionRuptureLS.BuildTitle("Bottom Plate");
                case LS.Bottom_CompressionBuckling: return isSummary ? PlateCompressionBucklingLS.BuildTitle() : PlateCompressionBucklingLS.BuildTitle("Bottom Plate");
                case LS.Bottom_BlockShear: return isSummary ? BlockShearLS.BuildTitle() : BlockShearLS.BuildTitle("Bottom Plate to Flange");
                case LS.Bottom_BeamWeld: return isSummary ? FilletWeldGroupLS.BuildTitle(PLATE2FLANGE) : FilletWeldGroupLS.BuildTitle("Bottom Plate to Flange");
                case LS.Bottom_PlateBaseMetal: return isSummary ? BaseMetalLS.BuildTitle() : BaseMetalLS.BuildTitle("Bottom Plate");
                case LS.Bottom_BeamBaseMetal: return isSummary ? BaseMetalLS.BuildTitle(FLANGE) : BaseMetalLS.BuildTitle("Bottom Flange");
                case LS.Bottom_SupportWeld: return isSummary ? WeldToSupportLS.BuildTitle(PLATE2SUPPORT) : WeldToSupportLS.BuildTitle("Bottom Plate to Support");
                case LS.Bottom_SupportBaseMetal: return isSummary ? FlangeWeldBaseMetalLS.BuildTitle(PLATE2SUPPORT) : FlangeWeldBaseMetalLS.BuildTitle("Bottom Plate to Support");

                // Reached only for an LS value with no case above, such as a member added to the
                // enum later or an integer cast to LS.
                default: throw new IXRARIXException("Add a new WeldedFlangePlate LS?");
            }
        }

        /// <summary>
        /// Returns the limit-state class behind each LS. Each Top_ and Bottom_ pair shares one
        /// class, and both bolt checks share BoltGroupCapacity.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public static System.Type Type(LS limit)
        {
            switch (limit)
            {
                case LS.PlateBoltCapacity:
                case LS.BeamBoltCapacity:
                    return typeof(BoltGroupCapacity);

                case LS.WeldShear: return typeof(EccentricFilletWeldBaseLS);
                case LS.PlateBaseMetal:
                case LS.SupportBaseMetal:
                    return typeof(BaseMetalLS);

                case LS.PlateBlockShear: return typeof(PlateBSLS);

                case LS.PlateShearYielding: return typeof(PlateShearYieldLS);
                case LS.PlateShearRupture: return typeof(ElementShearRuptureLS);

                case LS.Top_TensionYield:
                case LS.Bottom_TensionYield:
                    return typeof(PlateTensionYieldLS);

                case LS.Top_TensionRupture:
                case LS.Bottom_TensionRupture:
                    return typeof(ElementTensionRuptureLS);

                case LS.Top_CompressionBuckling:
                case LS.Bottom_CompressionBuckling:
                    return typeof(PlateCompressionBucklingLS);

                case LS.Top_BlockShear:
                case LS.Bottom_BlockShear:
                    return typeof(BlockShearLS);

                case LS.Top_BeamWeld:
                case LS.Bottom_BeamWeld:
                    return typeof(FilletWeldGroupLS);

                // These four flange plate base metal checks resolve to BaseMetalLS, as do the two
                // shear tab base metal checks above.
                case LS.Top_PlateBaseMetal:
                case LS.Top_BeamBaseMetal:
                case LS.Bottom_PlateBaseMetal:
                case LS.Bottom_BeamBaseMetal:
                    return typeof(BaseMetalLS);

                case LS.Top_SupportWeld:
                case LS.Bottom_SupportWeld:
                    return typeof(WeldToSupportLS);

                case LS.Top_SupportBaseMetal:
                case LS.Bottom_SupportBaseMetal:
                    return typeof(FlangeWeldBaseMetalLS);

                // Mirrors the default in Title, so both methods fail the same way on an unhandled
                // value.
                default: throw new IXRARIXException("Add a new WeldedFlangePlate LS?");
            }
        }

        /// <summary>
        /// Part names used to build labels. DoIt passes TOP or BOTTOM as the element, and Title
        /// uses FLANGE and the two joint names in summaries.
        /// </summary>
        public const string TOP = "Top";
        public const string BOTTOM = "Bottom";
        public const string PLATE = "Plate";
        public const string FLANGE = "Flange";
        public const string PLATE2FLANGE = "Plate to Flange";
        public const string PLATE2SUPPORT = "Plate to Support";
    }
}

/*
 * Fills the parameters of an embedded RDLC summary report for a welded flange plate connection.
 * InsertReportData saves a rendered model picture to a temporary file. It then reads the project
 * from VAC.Controller and writes top plate, bottom plate, beam, support, shear tab, tab weld and
 * bolt values as text parameters named with the caller's prefix. The support, tab and bolts are
 * read through builder types from the shear tab connection. Finally it walks
 * Check.WeldedFlangePlateLimitStates, and SetParameters writes five parameters for each limit
 * state with a suffix chosen per limit state, taking results from the project's Checks rather than
 * a design set.
 */
using System;
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.VAConnect.WeldedFlangePlate;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public class WFPSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Implements both this connection's view filter and the shear tab one, so one object
        /// answers the flange plate drawing flags as well as the shared ones. All flags are on
        /// except axes, and both visible-case names are null.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter, IXRARIX.VAConnect.ShearTab.IViewFilter
        {
            public static IViewFilter Instance { get; } = new ModelOnlyFilter();
            /// <summary>
            /// Private so that Instance is the only object of this class.
            /// </summary>
            private ModelOnlyFilter() { }

            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;

            public bool DrawFlangePlates => true;
            public bool DrawFlangePlateWelds => true;

            public bool DrawBeam => true;
            public bool DrawDimensions => true;
            public bool DrawShearTab => true;
            public bool DrawSupport => true;
            public bool DrawWelds => true;
            public bool DrawAxes => false;
            public bool DrawBolts => true;
        }

        /// <summary>
        /// The layout comes from a resource embedded in this assembly; a name that does not match
        /// any resource gives a null stream.
        /// </summary>
        public Stream ReportStream =>
            GetType().Assembly.GetManifestResourceStream("IXRARIX.VAConnect.WeldedFlangePlate.WFPSummaryReport.rdlc");
        
        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            double widthForPrint = 1007.9999999999999;
            double heightForPrint = 672;
            string image = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, widthForPrint, heightForPrint, false);
            SetParameter("TheImage", @"file:///" + image);

            IWeldedFlangePlateProject project = VAC.Controller.GetProject();

            // For the top plate's weld to the column, FullPenAtColumn gives type "CJP" with Fexx
            // and size shown as "N/A"; otherwise those values come from ColumnFilletWeld. The
            // column weld length is shown in both cases.
            FlangePlateBuilder topModel = project.Model.TopPlate.ToBuilder();
            SetDisplayParameter("TPLength", topModel, "Length");
            SetDisplayParameter("TPWidth", topModel, "Width");
            SetDisplayParameter("TPThick", topModel, "Thickness");
            SetDisplayParameter("TPFy", topModel, "Fy");
            SetDisplayParameter("TPFu", topModel, "Fu");
            SetParameter("TPWeldType", topModel.FullPenAtColumn ? "CJP" : "Double Fillet");
            SetParameter("TPWeldFexx", topModel.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.STRESS_UNIT, topModel.ColumnFilletWeld.Fexx));
            SetParameter("TPWeldSize", topModel.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.LENGTH_SMALL_UNIT, topModel.ColumnFilletWeld.Size));
            SetParameter("TPWeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, topModel.ColumnWeldLength));
            // The plate-to-flange weld is always labelled "Double Fillet", while its Fexx and size
            // come from FlangeWeld.
            SetParameter("TPWeldTypeF", "Double Fillet");
            SetParameter("TPWeldFexxF", Unit.show(ETUnit.STRESS_UNIT, topModel.FlangeWeld.Fexx));
            SetParameter("TPWeldSizeF", Unit.show(ETUnit.LENGTH_SMALL_UNIT, topModel.FlangeWeld.Size));
            // WeldEnd is shown as "Yes" or "No".
            SetParameter("TPEnd", topModel.WeldEnd ? "Yes" : "No");

            // Bottom plate values follow the same rules as the top plate, under names starting
            // with "BP" instead of "TP".
            FlangePlateBuilder bottomModel = project.Model.BottomPlate.ToBuilder();
            SetDisplayParameter("BPLength", bottomModel, "Length");
            SetDisplayParameter("BPWidth", bottomModel, "Width");
            SetDisplayParameter("BPThick", bottomModel, "Thickness");
            SetDisplayParameter("BPFy", bottomModel, "Fy");
            SetDisplayParameter("BPFu", bottomModel, "Fu");
            SetParameter("BPWeldType", bottomModel.FullPenAtColumn ? "CJP" : "Double Fillet");
            SetParameter("BPWeldFexx", bottomModel.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.STRESS_UNIT, bottomModel.ColumnFilletWeld.Fexx));
            SetParameter("BPWeldSize", bottomModel.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.LENGTH_SMALL_UNIT, bottomModel.ColumnFilletWeld.Size));
            SetParameter("BPWeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, bottomModel.ColumnWeldLength));
            SetParameter("BPWeldTypeF", "Double Fillet");
            SetParameter("BPWeldFexxF", Unit.show(ETUnit.STRESS_UNIT, bottomModel.FlangeWeld.Fexx));
            SetParameter("BPWeldSizeF", Unit.show(ETUnit.LENGTH_SMALL_UNIT, bottomModel.FlangeWeld.Size));
            SetParameter("BPEnd", bottomModel.WeldEnd ? "Yes" : "No");

            BeamBuilder beamModel = project.Model.Beam.ToBuilder();
            SetDisplayParameter("BeamDepth", beamModel, "Depth");
            SetDisplayParameter("BeamTDim", beamModel, "TDimension");
            SetDisplayParameter("FlangeWidth", beamModel, "FlangeWidth");
            SetDisplayParameter("FlangeThick", beamModel, "FlangeThickness");
            SetDisplayParameter("WebThick", beamModel, "WebThickness");
            SetDisplayParameter("BeamFy", beamModel, "Fy");
            SetDisplayParameter("BeamFu", beamModel, "Fu");

            IXRARIX.VAConnect.ShearTab.SupportBuilder supportModel = project.Model.Support.ToBuilder();
            SetDisplayParameter("SupThick", supportModel, "Thickness");
            SetDisplayParameter("SupFy", supportModel, "Fy");
            SetDisplayParameter("SupFu", supportModel, "Fu");

            // Shear tab values get "ST" names so they do not collide with the beam and plate
            // parameter names.
            IXRARIX.VAConnect.ShearTab.ShearTabBuilder tabModel = project.Model.Tab.ToBuilder();
            SetDisplayParameter("STHeight", tabModel, "PlateHeight");
            SetDisplayParameter("STWidth", tabModel, "PlateWidth");
            SetDisplayParameter("STThick", tabModel, "Thickness");
            SetDisplayParameter("STYield", tabModel, "Fy");
            SetDisplayParameter("STUlt", tabModel, "Fu");

            FilletWeld tabWeld = project.Model.TabWeld;
            SetParameter("STWeldType", tabWeld.DoubleSided ? "Double Fillet" : "Single Fillet");
            SetParameter("STWeldFexx", Unit.show(ETUnit.STRESS_UNIT, tabWeld.Fexx));
            SetParameter("STWeldSize", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tabWeld.Size));
            // The tab plate height is reported as the tab weld length.
            SetParameter("STWeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tabModel.PlateHeight));

            IXRARIX.VAConnect.ShearTab.BoltBuilder boltModel = project.Model.Tab.Bolts.Typical.ToBuilder();
            SetDisplayParameter("BoltType", boltModel, "BoltType");
            SetDisplayParameter("dia", boltModel, "Size");
            SetDisplayParameter("ThreadCon", boltModel, "ThreadCondition");
            
            // For the tab, only the vertical spacing and the total bolt count are reported, not
            // separate row and column counts.
            BoltGroup tabBolts = project.Model.Tab.Bolts;
            SetParameter("STSpacing", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tabBolts.SpacingY));
            SetParameter("STCount", Unit.show(ETUnit.UNITLESS_UNIT, tabBolts.CountTotal));

            SetParameter("SteelSpec", project.SteelSpec);

            foreach (Check.LS limit in Check.WeldedFlangePlateLimitStates)
            {
                SetParameters(report, limit, prefix);
            }
            // Shows "-" when there is no Checks object or it has no detailing result.
            SetParameter("DetailingUnity", project.Checks?.Detailing?.UnityDisplay ?? "-");

            // Writes a builder property's display string, requested with the flag set to true,
            // under the prefixed name.
            void SetDisplayParameter(string parameter, UIObject o, string property)
            {
                SetParameter(parameter, o.DisplayValue(property, true));
            }

            // Every parameter from this method is named prefix + parameter, e.g. prefix "W" and
            // "TPThick" give "WTPThick".
            void SetParameter(string parameter, string value)
            {
                report.SetParameters(new ReportParameter(prefix + parameter, value));
            }
        }

        /// <summary>
        /// Writes Title, LoadKey, Ru, Rn and Unity for one limit state, named prefix + name +
        /// suffix, e.g. prefix "W" with Top_BeamWeld gives "WRuTBW". Results come from the
        /// controlling limit state in the project's Checks. A missing project, Checks object or
        /// result leaves every value except Title as "-".
        /// </summary>
        private static void SetParameters(LocalReport report, Check.LS limit, string prefix)
        {
            BaseLS limitState = VAC.Controller.GetProject()?.Checks?.ControllingLimitState(limit);
            // The suffix is found first, so an unmapped limit state throws before any of its
            // parameters is written; the model parameters set earlier in InsertReportData stay
            // set.
            string suffix = GetSuffix();

            SetParameter("Title", Check.Title(limit, true));
            SetParameter("LoadKey", FormatLoadKey());
            SetParameter("Ru", FormatDemand(limitState?.Demand));
            SetParameter("Rn", FormatDemand(limitState?.Strength));
            SetParameter("Unity", FormatUnityPass(limitState?.UnityDisplay));

            // Ru and Rn show "-" unless a result exists, applies and has a real demand. Every
            // limit state here is formatted in the force unit rather than in a unit chosen per
            // limit state.
            string FormatDemand(double? d)
            {
                if (d == null || limitState == null || !limitState.HasRealDemand || !limitState.Applies)
                {
                    return "-";
                }
                else
                {
                    return IXRARIX.Core.Units.Unit.report(ETUnit.FORCE_UNIT, d.Value, 0);
                }
            }

            // Unity needs only an applicable result with display text, not a real demand.
            string FormatUnityPass(string s)
            {
                if (s == null || limitState == null || !limitState.Applies)
                {
                    return "-";
                }
                else
                {
                    return s;
                }
            }

            // The load key is shown only when the result applies.
            string FormatLoadKey()
            {
                if (limitState != null && limitState.Applies)
                {
                    return limitState.LoadKey.ToString();
                }
                else
                {
                    return "-";
                }
            }

            void SetParameter(string parameter, string value)
            {
                report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
            }

            // Maps each limit state to its fixed parameter suffix; any value not listed falls out
            // of the switch and throws.
            string GetSuffix()
            {
                switch (limit)
                {
                    case Check.LS.BeamBoltCapacity: return "BBC";
                    case Check.LS.PlateBoltCapacity: return "PBC";
                    case Check.LS.WeldShear: return "WS";
                    case Check.LS.SupportBaseMetal: return "WBMC";
                    case Check.LS.PlateBaseMetal: return "WBMP";
                    case Check.LS.PlateBlockShear: return "PBS";
                    case Check.LS.PlateShearYielding: return "PSY";
                    case Check.LS.PlateShearRupture: return "PSR";
                    case Check.LS.Top_TensionYield: return "TTY";
                    case Check.LS.Top_TensionRupture: return "TTR";
                    case Check.LS.Top_CompressionBuckling: return "TCB";
                    case Check.LS.Top_BlockShear: return "TBS";
                    case Check.LS.Top_BeamWeld: return "TBW";
                    case Check.LS.Top_BeamBaseMetal: return "TBBM";
                    case Check.LS.Top_PlateBaseMetal: return "TPBM";
                    case Check.LS.Top_SupportWeld: return "TSW";
                    case Check.LS.Top_SupportBaseMetal: return "TSBM";
                    case Check.LS.Bottom_TensionYield: return "BTY";
                    case Check.LS.Bottom_TensionRupture: return "BTR";
                    case Check.LS.Bottom_CompressionBuckling: return "BCB";
                    case Check.LS.Bottom_BlockShear: return "BBS";
                    case Check.LS.Bottom_BeamWeld: return "BBW";
                    case Check.LS.Bottom_BeamBaseMetal: return "BBBW";
                    case Check.LS.Bottom_PlateBaseMetal: return "BPBM";
                    case Check.LS.Bottom_SupportWeld: return "BSW";
                    case Check.LS.Bottom_SupportBaseMetal: return "BSBM";
                }
                throw new IXRARIXException("Add a new ShearTabDesign LS?");
            }
        }
    }
}

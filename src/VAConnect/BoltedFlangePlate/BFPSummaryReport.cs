/*
 * Fills an RDLC bolted flange plate summary report with parameters taken from the current project.
 * InsertReportData first renders a model-only drawing to a temporary image and passes its file
 * URI, then writes the flange plate, beam, support, shear tab, bolt and weld properties, and then
 * one group of parameters per limit state. Every parameter name is the caller's prefix plus a
 * fixed name, and limit-state parameters also get a per-state suffix from GetSuffix. ReportStream
 * supplies the matching report definition embedded in the assembly.
 */
using System;

using IXRARIX.Core.Utility;

using IXRARIX.Core.Units;

using IXRARIX.Data;

using IXRARIX.UI;
using IXRARIX.UI.Inspector;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Reporting.WinForms;
using System.IO;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// Each value is sent to the report as a string parameter, so formatting and units are settled
    /// here and not in the report definition.
    /// </summary>
    public class BFPSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Common Report
        /// </summary>
        public Stream ReportStream
        {
            get
            {
                // The resource name is the namespace plus the class name, so the embedded file
                // must be named IXRARIX.VAConnect.BoltedFlangePlate.BFPSummaryReport.rdlc or this
                // returns no stream.
                return GetType().Assembly.GetManifestResourceStream(typeof(BFPSummaryReport).Namespace + "." + typeof(BFPSummaryReport).Name + ".rdlc");
            }
        }

        /// <summary>
        /// A single shared filter for the report drawing: it draws every model part and dimension
        /// but leaves out axes.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter
        {
            public static IViewFilter Instance { get; } = new ModelOnlyFilter();
            private ModelOnlyFilter() { }
            /// <summary>
            /// Null load set and service case are passed through to the drawing code as they are,
            /// and the visible set is not tied to any one load.
            /// </summary>
            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            public bool DrawPlanView => true;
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
        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            var image = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 1007.9999999999999, 672, false);
            Set(report, "TheImage", "file:///" + image, prefix);
            var project = Extensions.GetProject(VAC.Controller);
            // Builder values go through DisplayValue(property, true), so they come out already
            // formatted the way the inspector shows them, and the report needs no unit handling of
            // its own.
            var fp = project.Model.FlangePlate.ToBuilder();
            SetBuilderParameter(report, "FPLength", fp, nameof(fp.Length), prefix);
            SetBuilderParameter(report, "FPWidth", fp, nameof(fp.Width), prefix);
            SetBuilderParameter(report, "FPThick", fp, nameof(fp.Thickness), prefix);
            SetBuilderParameter(report, "FPFy", fp, nameof(fp.Fy), prefix);
            SetBuilderParameter(report, "FPFu", fp, nameof(fp.Fu), prefix);
            var beam = project.Model.Beam.ToBuilder();
            SetBuilderParameter(report, "BeamDepth", beam, nameof(beam.Depth), prefix);
            SetBuilderParameter(report, "BeamTDim", beam, nameof(beam.TDimension), prefix);
            SetBuilderParameter(report, "FlangeWidth", beam, nameof(beam.FlangeWidth), prefix);
            SetBuilderParameter(report, "FlangeThick", beam, nameof(beam.FlangeThickness), prefix);
            SetBuilderParameter(report, "WebThick", beam, nameof(beam.WebThickness), prefix);
            SetBuilderParameter(report, "BeamFy", beam, nameof(beam.Fy), prefix);
            SetBuilderParameter(report, "BeamFu", beam, nameof(beam.Fu), prefix);
            var support = project.Model.Support.ToBuilder();
            SetBuilderParameter(report, "SupThick", support, nameof(support.Thickness), prefix);
            SetBuilderParameter(report, "SupFy", support, nameof(support.Fy), prefix);
            SetBuilderParameter(report, "SupFu", support, nameof(support.Fu), prefix);
            var tab = project.Model.Tab.ToBuilder();
            SetBuilderParameter(report, "STHeight", tab, nameof(tab.PlateHeight), prefix);
            SetBuilderParameter(report, "STWidth", tab, nameof(tab.PlateWidth), prefix);
            SetBuilderParameter(report, "STThick", tab, nameof(tab.Thickness), prefix);
            SetBuilderParameter(report, "STYield", tab, nameof(tab.Fy), prefix);
            SetBuilderParameter(report, "STUlt", tab, nameof(tab.Fu), prefix);
            var tabBolt = project.Model.Tab.Bolts.Typical.ToBuilder();
            SetBuilderParameter(report, "STBoltType", tabBolt, nameof(tabBolt.BoltType), prefix);
            SetBuilderParameter(report, "STdia", tabBolt, nameof(tabBolt.Size), prefix);
            SetBuilderParameter(report, "STThreadCon", tabBolt, nameof(tabBolt.ThreadCondition), prefix);
            var tbg = project.Model.Tab.Bolts;
            // Bolt group and weld values that are not read through a builder are formatted
            // directly with Unit.show for their unit kind.
            Set(report, "STSpacing", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tbg.SpacingY), prefix);
            Set(report, "STCount", Unit.show(ETUnit.UNITLESS_UNIT, tbg.CountTotal), prefix);
            var stweld = project.Model.TabWeld;
            // The weld type text depends only on DoubleSided, which reads as "Double Fillet" or
            // "Single Fillet".
            Set(report, "STWeldType", stweld.DoubleSided ? "Double Fillet" : "Single Fillet", prefix);
            Set(report, "STFexx", Unit.show(ETUnit.STRESS_UNIT, stweld.Fexx), prefix);
            Set(report, "STWeldSize", Unit.show(ETUnit.LENGTH_SMALL_UNIT, stweld.Size), prefix);
            // The reported shear tab weld length is the tab plate height, not a separate weld
            // property.
            Set(report, "STWeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tab.PlateHeight), prefix);
            var fpBolt = project.Model.FlangePlate.Bolts.Typical.ToBuilder();
            SetBuilderParameter(report, "FPBoltType", fpBolt, nameof(fpBolt.BoltType), prefix);
            SetBuilderParameter(report, "FPdia", fpBolt, nameof(fpBolt.Size), prefix);
            SetBuilderParameter(report, "FPThreadCon", fpBolt, nameof(fpBolt.ThreadCondition), prefix);
            var fpbg = project.Model.FlangePlate.Bolts;
            Set(report, "FPSpacing", Unit.show(ETUnit.LENGTH_SMALL_UNIT, fpbg.SpacingX), prefix);
            Set(report, "FPGauge", Unit.show(ETUnit.LENGTH_SMALL_UNIT, fpbg.SpacingY), prefix);
            Set(report, "FPCount", Unit.show(ETUnit.UNITLESS_UNIT, fpbg.CountTotal), prefix);
            var fpweld = project.Model.FlangePlate;
            // With a full-penetration column weld, the weld type reads "CJP", and Fexx and size
            // show "N/A" because no fillet weld values apply; the weld length is reported either
            // way.
            Set(report, "FPWeldType", fpweld.FullPenAtColumn ? "CJP" : "Double Fillet", prefix);
            Set(report, "FPFexx", fpweld.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.STRESS_UNIT, fpweld.ColumnFilletWeld.Fexx), prefix);
            Set(report, "FPWeldSize", fpweld.FullPenAtColumn ? "N/A" : Unit.show(ETUnit.LENGTH_SMALL_UNIT, fpweld.ColumnFilletWeld.Size), prefix);
            Set(report, "FPWeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, fpweld.ColumnWeldLength), prefix);
            Set(report, "SteelSpec", project.SteelSpec, prefix);
            // Every state in this list must have a suffix in GetSuffix, or the exception there
            // stops the report part way through.
            foreach (var limit in Check.BoltedFlangePlateLimitStates)
            {
                SetParameters(report, limit, prefix);
            }
            // Shows "-" when either the checks or the detailing result is null.
            Set(report, "DetailingUnity", project.Checks?.Detailing?.UnityDisplay ?? "-", prefix);
        }

        /// <summary>
        /// Writes the title, load key, demand (Ru), strength (Rn) and unity for one limit state.
        /// For prefix "A" and WeldShear, the demand parameter is "ARuWS".
        /// </summary>
        private static void SetParameters(LocalReport report, Check.LS limit, string prefix)
        {
            // The project is fetched again for each limit state, and a null project or null checks
            // leave controllingLS null, so every value becomes "-".
            var controllingLS = Extensions.GetProject(VAC.Controller)?.Checks?.ControllingLimitState(limit);
            var suffix = GetSuffix(limit);
            Set(report, "Title", Check.Title(limit, true), prefix, suffix);
            Set(report, "LoadKey", GetLoadKey(), prefix, suffix);
            Set(report, "Ru", GetForce(controllingLS?.Demand), prefix, suffix);
            Set(report, "Rn", GetForce(controllingLS?.Strength), prefix, suffix);
            Set(report, "Unity", GetValue(controllingLS?.UnityDisplay), prefix, suffix);

            // A force is shown only when the state applies and has a real demand, so a state that
            // applies with no real demand still shows its unity and load key but "-" for both
            // forces.
            string GetForce(double? d)
            {
                if (d == null || controllingLS == null || !controllingLS.HasRealDemand || !controllingLS.Applies) return "-";
                return Unit.report(ETUnit.FORCE_UNIT, d.Value);
            }

            // Unity needs only that the state applies; HasRealDemand is not checked here.
            string GetValue(string s)
            {
                if (s == null || controllingLS == null || !controllingLS.Applies) return "-";
                return s;
            }

            string GetLoadKey()
            {
                if (controllingLS == null || !controllingLS.Applies) return "-";
                return controllingLS.LoadKey.ToString();
            }
        }

        private static void Set(LocalReport report, string parameter, string value, string prefix, string suffix = "")
        {
            // Each call sets one parameter by its full name, prefix + parameter + suffix.
            report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
        }

        private static void SetBuilderParameter(LocalReport report, string parameter, UIObject o, string property, string prefix)
        {
            // The second argument of DisplayValue is true for every builder value in this report.
            Set(report, parameter, o.DisplayValue(property, true), prefix);
        }

        /// <summary>
        /// Maps a limit state to the short suffix that tells its report parameters apart; top and
        /// bottom plate states start with T or B, for example Top_TensionYield gives "TTY".
        /// </summary>
        private static string GetSuffix(Check.LS limit)
        {
            switch (limit)
            {
                case Check.LS.BeamBoltCapacity: return "BBB";
                case Check.LS.PlateBoltCapacity: return "PBB";
                case Check.LS.WeldShear: return "WS";
                case Check.LS.SupportBaseMetal: return "WBMC";
                case Check.LS.PlateBaseMetal: return "WBMP";
                case Check.LS.PlateBlockShear: return "PBS";
                case Check.LS.PlateShearYielding: return "PSY";
                case Check.LS.PlateShearRupture: return "PSR";

                case Check.LS.Top_TensionYield: return "TTY";
                case Check.LS.Top_TensionRupture: return "TTR";
                case Check.LS.Top_FlangeTensionRupture: return "TBTR";
                case Check.LS.Top_CompressionBuckling: return "TCB";
                case Check.LS.Top_BeamBlockShear: return "TBBS";
                case Check.LS.Top_PlateBlockShear: return "TPBS";
                case Check.LS.Top_BeamBoltCapacity: return "TBBB";
                case Check.LS.Top_PlateBoltCapacity: return "TPBB";
                case Check.LS.Top_SupportWeld: return "TSW";
                case Check.LS.Top_SupportBaseMetal: return "TSBM";

                case Check.LS.Bottom_TensionYield: return "BTY";
                case Check.LS.Bottom_TensionRupture: return "BTR";
                case Check.LS.Bottom_FlangeTensionRupture: return "BBTR";
                case Check.LS.Bottom_CompressionBuckling: return "BCB";
                case Check.LS.Bottom_BeamBlockShear: return "BBBS";
                case Check.LS.Bottom_PlateBlockShear: return "BPBS";
                case Check.LS.Bottom_BeamBoltCapacity: return "BBBB";
                case Check.LS.Bottom_PlateBoltCapacity: return "BPBB";
                case Check.LS.Bottom_SupportWeld: return "BSW";
                case Check.LS.Bottom_SupportBaseMetal: return "BSBM";
            }
            // Any limit state not listed above ends up here and throws.
            throw new IXRARIXException("Add a new ShearTabDesign LS?");
        }
    }
}

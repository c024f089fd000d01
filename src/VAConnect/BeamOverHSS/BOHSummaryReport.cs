using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using System.Reflection;
using Microsoft.Reporting.WinForms;
using System.Xml.Linq;
using IXRARIX.Data.Shapes;
using System.Collections.Concurrent;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public static class Extensions
    {
        public static IProject GetProject(this VAC controller) => controller.Project as IProject;
    }

    /// <summary>
    /// Fills the parameters of the embedded summary report with a picture, member dimensions,
    /// materials, bolts and limit-state results.
    /// </summary>
    public class BOHSummaryReport: IRDLCReportObject
    {
        /// <summary>
        /// The resource name is this class's namespace plus ".BOHSummaryReport.rdlc". Renaming the
        /// namespace or the file breaks the lookup.
        /// </summary>
        public Stream ReportStream => GetType().Assembly.GetManifestResourceStream(typeof(BOHSummaryReport).Namespace + ".BOHSummaryReport.rdlc");

        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // The picture is drawn through a fixed filter that shows every part, so the report
            // never depends on what the user hid on screen.
            var bitmap = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 940.8, 672, false);
            Set(report, "TheImage", "file:///" + bitmap, prefix);
            var project = VAC.Controller.GetProject();
            var model = project.Model;
            setWS(model.WShape.ToBuilder(), report, prefix);
            setHSS(model.HSS.ToBuilder(), report, prefix);
            setCapPlate(model.CapPlate.ToBuilder(), report, prefix);
            setBolts(new BoltGroupBuilder( model.BoltGroup), report, prefix);
            Set(report, "Specification", project.SteelSpec, prefix);
            // Each limit state fills its own parameter set, named with a suffix of the limit's
            // integer value. The report must declare one set per value in BOHLimitStates.
            foreach(var limit in BOHDesign.BOHLimitStates)
            {
                SetLimitStates(report, limit, prefix);
            }
            Set(report, "DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay??"-", prefix);
        }

        private static void SetLimitStates(LocalReport report,
            BOHDesign.LS limit, string prefix)
        {
            // A controlling limit state that does not apply is mapped to null, so its demand,
            // capacity, unity and load key all show "-".
            var controllingLS = VAC.Controller.GetProject()?.DesignSet?
                .ControllingLimitState(limit).Map(l => l?.Applies == true ? l : null);
            var unit = BOHDesign.LSUnit(limit);
            Set(report, "LSTitle", BOHDesign.Title(limit), prefix, $"{(int)limit}");
            Set(report, "LSLoadKey", getLs_LoadKey(), prefix, $"{(int)limit}");
            Set(report, "LSDemand", getLs_DemandCapacity(controllingLS?.Demand), prefix, $"{(int)limit}");
            Set(report, "LSCapacity", getLs_DemandCapacity(controllingLS?.Strength), prefix, $"{(int)limit}");
            Set(report, "LSUnity", controllingLS?.UnityDisplay??"-", prefix, $"{(int)limit}");
            string getLs_DemandCapacity(double? d) => d is null || controllingLS is null ?"-":
                Unit.report(unit, d.Value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            // The load key is shown only when there is a real demand. Otherwise it shows "-" even
            // if a controlling state exists.
            string getLs_LoadKey() => controllingLS is null || !controllingLS.HasRealDemand?
                "-"  : controllingLS.LoadKey.ToString();
        }

        class ModelOnlyFilter : IViewFilter
        {
            public static ModelOnlyFilter Instance => S_Instance;
            static readonly ModelOnlyFilter S_Instance = new ModelOnlyFilter();
            private ModelOnlyFilter() { }
            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            public bool DrawDimensions => true;
            public bool DrawAxes => false;
            public bool DrawBeam => true;
            public bool DrawStiffener => true;
            public bool DrawColumn => true;
            public bool DrawCapPlate => true;
            public bool DrawBolts => true;
            public bool DrawWelds => true;
            public bool DrawEndView => true;
        }

        static void setWS(WShapeBuilder ws, LocalReport report, string prefix)
        {
            Set(report, "WsDepth", ws.DisplayValue("Depth", true), prefix);
            Set(report, "WsTdim", ws.DisplayValue("TDimension", true), prefix);
            Set(report, "WsBf", ws.DisplayValue("FlangeWidth", true), prefix);
            Set(report, "WsTf", ws.DisplayValue("FlangeThickness", true), prefix);
            Set(report, "WsTw", ws.DisplayValue("WebThickness", true), prefix);
            Set(report, "WsFy", ws.DisplayValue("Fy", true), prefix);
            Set(report, "WsFu", ws.DisplayValue("Fu", true), prefix);
            Set(report, "WsIsColumnAtEnd", ws.DisplayValue("IsColumnAtEnd", true), prefix);
            // The distance and side fields are read only when the column is at the end. Otherwise
            // the text "N/A" is shown in their place.
            Set(report, "WsDistToEndOfBeam", ws.IsColumnAtEnd ? ws.DisplayValue("DistToEndOfBeam", true) : "N/A", prefix);
            Set(report, "WsColumnAtRightEnd", ws.IsColumnAtEnd ? ws.DisplayValue("ColumnAtRightEnd", true) : "N/A", prefix);
        }

        static void setHSS(HSSBuilder hss, LocalReport report, string prefix)
        {
            Set(report, "HSSDepth", hss.DisplayValue("Depth", true), prefix);
            Set(report, "HSSWidth", hss.DisplayValue("Width", true), prefix);
            Set(report, "HSSThickness", hss.DisplayValue("Thickness", true), prefix);
            Set(report, "HSSFy", hss.DisplayValue("Fy", true), prefix);
            Set(report, "HSSFu", hss.DisplayValue("Fu", true), prefix);
        }

        static void setCapPlate(CapPlateBuilder cp, LocalReport report, string prefix)
        {
            Set(report, "CapLength", cp.DisplayValue("LengthX", true), prefix);
            Set(report, "CapWidth", cp.DisplayValue("LengthY", true), prefix);
            Set(report, "CapThickness", cp.DisplayValue("Thickness", true), prefix);
            Set(report, "CapFy", cp.DisplayValue("Fy", true), prefix);
            Set(report, "CapFu", cp.DisplayValue("Fu", true), prefix);
            Set(report, "WeldFexx", cp.DisplayValue("Fexx", true), prefix);
            Set(report, "WeldSize", cp.DisplayValue("WeldSize", true), prefix);
        }

        static void setBolts(BoltGroupBuilder group, LocalReport report, string prefix)
        {
            Set(report, "BoltSpacing", group.DisplayValue("Spacing", true), prefix);
            Set(report, "BoltGauge", group.DisplayValue("Gauge", true), prefix);
            Set(report, "BoltSize", group.Typical.DisplayValue("Size", true), prefix);
            Set(report, "BoltDiaHole", group.Typical.DisplayValue("HoleDiameter", true), prefix);
            Set(report, "BoltType", group.Typical.DisplayValue("BoltType", true), prefix);
        }

        /// <summary>
        /// The parameter name is prefix + name + suffix. For example, prefix "P_", "LSUnity" and
        /// limit 2 give "P_LSUnity2", which must exist in the report.
        /// </summary>
        static void Set(LocalReport report, string parameter, string value, string prefix, string suffix = "")
        {
            report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
        }
    }
}

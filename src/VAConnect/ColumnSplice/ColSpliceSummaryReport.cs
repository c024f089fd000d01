/*
 * Fills the column splice summary report. It renders a square model-only image, writes the upper
 * column, lower column, flange plate and bolt group properties through builders, and then writes
 * five parameters for each column splice limit state. Every name starts with the caller's prefix.
 * Limit-state names end in the state's integer enum value, so the report definition must use those
 * same numbers.
 */
using System.IO;
using System.Reflection;

using IXRARIX.Data;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

using Microsoft.Reporting.WinForms;

using System.Drawing.Imaging;
using System.Drawing;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ColSpliceSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Common Report
        /// </summary>
        public Stream ReportStream
        {
            get
            {
                return this.GetType().Assembly.GetManifestResourceStream(typeof(ColSpliceSummaryReport).Namespace + "." + typeof(ColSpliceSummaryReport).Name + ".rdlc");
            }
        }

        private class ModelOnlyFilter : IViewFilter
        {
            /// <summary>
            /// A shared filter that draws both columns, the flange plates, the bolts and the
            /// dimensions, but no axes.
            /// </summary>
            public static ModelOnlyFilter Instance { get; } = new ModelOnlyFilter();
            private ModelOnlyFilter() { }
            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            public bool DrawDimensions => true;
            public bool DrawAxes => false;
            public bool DrawUpperColumn => true;
            public bool DrawLowerColumn => true;
            public bool DrawFlangePlates => true;
            public bool DrawBolts => true;
        }


        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // Unlike the flange plate report, the image here is square at 672 by 672.
            var image = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 672, 672, false);
            Set(report, "TheImage", "file:///" + image, prefix);

            var project = Extensions.GetProject(VAC.Controller);
            var model = project.Model;

            // The column builders are made by constructor, while the flange plate uses ToBuilder;
            // all three give values through DisplayValue.
            SetUpperColumn(report, new UpperColumnBuilder(model.UpperColumn), prefix);
            SetLowerColumn(report, new LowerColumnBuilder(model.LowerColumn), prefix);
            SetFlangePlate(report, model.FlangePlate.ToBuilder(), prefix);
            Set(report, "Specification", project.SteelSpec, prefix);

            foreach (var limit in ColSpliceDesign.ColSpliceLimitStates)
            {
                SetLimitStates(report, limit, prefix);
            }

            // Shows "-" when either the design set or its detailing result is null.
            Set(report, "DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-", prefix);
        }

        private static void SetLimitStates(LocalReport report, ColSpliceDesign.LS limit, string prefix)
        {
            // Map turns a controlling state that does not apply into null, so every later check
            // treats "not applicable" the same as "missing" and writes "-".
            var controllingLS = Extensions.GetProject(VAC.Controller)?.DesignSet?.ControllingLimitState(limit).Map(l => ((l?.Applies == true) ? l : null));

            // Each limit state chooses its own unit, so demand and capacity need not be forces.
            var lsUnit = ColSpliceDesign.LSUnit(limit);

            // The suffix is the enum's integer value: a state whose value is 3 fills "LSTitle3",
            // "LSDemand3" and so on.
            Set(report, "LSTitle", ColSpliceDesign.Title(limit), prefix, $"{(int)limit}");
            Set(report, "LSLoadKey", GetLoadKey(), prefix, $"{(int)limit}");
            Set(report, "LSDemand", GetForce(controllingLS?.Demand, lsUnit), prefix, $"{(int)limit}");
            Set(report, "LSCapacity", GetForce(controllingLS?.Strength, lsUnit), prefix, $"{(int)limit}");
            Set(report, "LSUnity", controllingLS?.UnityDisplay ?? "-", prefix, $"{(int)limit}");

            string GetForce(double? d, ETUnit u)
            {
                // Demand and capacity are shown whenever the state applies, even without a real
                // demand.
                if (d == null || controllingLS == null) return "-";
                return Unit.report(u, d.Value);
            }

            string GetLoadKey()
            {
                // Only the load key also needs HasRealDemand, so a state with no real demand still
                // shows its numbers but "-" as its key.
                if (controllingLS != null && controllingLS.HasRealDemand) return controllingLS.LoadKey.ToString();
                return "-";
            }
        }

        private static void Set(LocalReport report, string parameter, string value, string prefix, string suffix = "")
        {
            report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
        }

        private static void SetUpperColumn(LocalReport report, UpperColumnBuilder uc, string prefix)
        {
            SetBuilderParameter(report, "UCDepth", uc, nameof(uc.Depth), prefix);
            SetBuilderParameter(report, "UCTdim", uc, nameof(uc.TDimension), prefix);
            SetBuilderParameter(report, "UCBf", uc, nameof(uc.FlangeWidth), prefix);
            SetBuilderParameter(report, "UCTf", uc, nameof(uc.FlangeThickness), prefix);
            SetBuilderParameter(report, "UCTw", uc, nameof(uc.WebThickness), prefix);
            SetBuilderParameter(report, "UCFy", uc, nameof(uc.Fy), prefix);
            SetBuilderParameter(report, "UCFu", uc, nameof(uc.Fu), prefix);
        }

        private static void SetLowerColumn(LocalReport report, LowerColumnBuilder lc, string prefix)
        {
            SetBuilderParameter(report, "LCDepth", lc, nameof(lc.Depth), prefix);
            SetBuilderParameter(report, "LCTdim", lc, nameof(lc.TDimension), prefix);
            SetBuilderParameter(report, "LCBf", lc, nameof(lc.FlangeWidth), prefix);
            SetBuilderParameter(report, "LCTf", lc, nameof(lc.FlangeThickness), prefix);
            SetBuilderParameter(report, "LCTw", lc, nameof(lc.WebThickness), prefix);
            SetBuilderParameter(report, "LCFy", lc, nameof(lc.Fy), prefix);
            SetBuilderParameter(report, "LCFu", lc, nameof(lc.Fu), prefix);
        }

        private static void SetFlangePlate(LocalReport report, FlangePlateBuilder fp, string prefix)
        {
            SetBuilderParameter(report, "FPW", fp, nameof(fp.LengthX), prefix);
            SetBuilderParameter(report, "FPH", fp, nameof(fp.LengthY), prefix);
            SetBuilderParameter(report, "FPT", fp, nameof(fp.Thickness), prefix);
            SetBuilderParameter(report, "FPFy", fp, nameof(fp.Fy), prefix);
            SetBuilderParameter(report, "FPFu", fp, nameof(fp.Fu), prefix);
            // Bolt group parameters use the same prefix with no extra suffix, since a splice has
            // one flange plate bolt group here.
            SetBoltGroup(report, fp.BoltGroup, prefix);
        }

        private static void SetBoltGroup(LocalReport report, BoltGroupBuilder bg, string prefix)
        {
            SetBuilderParameter(report, "BGN", bg, nameof(bg.NRows), prefix);
            SetBuilderParameter(report, "BGRS", bg, nameof(bg.RowSpacing), prefix);
            SetBuilderParameter(report, "BGInnerOffset", bg, nameof(bg.InnerRowOffset), prefix);
            SetBuilderParameter(report, "BGEdgeDist", bg, nameof(bg.OuterRowEdgeDistance), prefix);
            SetBuilderParameter(report, "BGUCG", bg, nameof(bg.UpperGauge), prefix);
            SetBuilderParameter(report, "BGLCG", bg, nameof(bg.LowerGauge), prefix);
            // nameof yields only "Size", which is then read from the Typical bolt builder passed
            // as the object.
            SetBuilderParameter(report, "BoltDia", bg.Typical, nameof(bg.Typical.Size), prefix);
            SetBuilderParameter(report, "BoltDiaHole", bg.Typical, nameof(bg.Typical.HoleDiameter), prefix);
            SetBuilderParameter(report, "BoltType", bg.Typical, nameof(bg.Typical.BoltType), prefix);
            SetBuilderParameter(report, "BoltThreads", bg.Typical, nameof(bg.Typical.ThreadCondition), prefix);
        }

        private static void SetBuilderParameter(LocalReport report, string parameter, UIObject builder, string property, string prefix)
        {
            Set(report, parameter, builder.DisplayValue(property, true), prefix);
        }
    }
}

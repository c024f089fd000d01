/*
 * Fills the parameters of an embedded RDLC summary report for the current bolted end plate
 * project. It first renders a model image through a filter that turns off load display. It then
 * reads the column, beam, end plate, stiffener, bolt group and welds as builders and writes their
 * display strings as report parameters. Local functions capture the report and prefix, so every
 * value ends up in Set, named prefix + parameter (+ suffix). Each limit state gets its own
 * numbered set of parameters.
 */
using System;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Defines the Summary Report for BEP.
    /// </summary>
    public class BEPSummaryReport : IRDLCReportObject
    {
        // We have to fake the view filter in order to display only the model without any forces or results
        private class ModelOnlyFilter : IViewFilter
        {
            /// <summary>
            /// A single shared filter instance; the private constructor means Instance is the only
            /// way to get one.
            /// </summary>
            static readonly ModelOnlyFilter instance = new ModelOnlyFilter();
            public static ModelOnlyFilter Instance { get { return instance; } }
            ModelOnlyFilter() { }
            // --- IViewFilter
            public string VisibleLoadSet { get { return null; } }
            public string VisibleServiceCase { get { return null; } }
            public bool DrawDimensions { get { return true; } }
            public bool DrawAxes { get { return false; } } // Default off
            public bool DrawBeam { get { return true; } } // Bare minimum #1
            public bool DrawEndPlate { get { return true; } } // Bare minimum #2
            public bool DrawBolts { get { return true; } }
            public bool DrawWelds { get { return true; } }
            public bool DrawColumn { get { return true; } }
            public bool DrawEndView { get { return true; } }
        }

        public System.IO.Stream ReportStream
        {
            get
            {
                // The resource name must match the embedded .rdlc's manifest name (namespace plus
                // file name), or GetManifestResourceStream returns null.
                return this.GetType().Assembly.GetManifestResourceStream("IXRARIX.VAConnect.BoltedEndPlate.BEPSummaryReport.rdlc");
            }
        }

        /// <summary>
        /// Each call to Set pushes one parameter to the report at once, so the report gets them in
        /// the order listed here. Image, model parts, specification, limit states and detailing
        /// unity all carry the same prefix.
        /// </summary>
        public void InsertReportData(Microsoft.Reporting.WinForms.LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // -- URI of the model image using a temp file
            string tempFilePath = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 672, 672, false);
            Set(report, "TheImage", "file:///" + tempFilePath, prefix);

            // Beam and Column
            var project = VAC.Controller.GetProject();
            var bepModel = project.Model;
            // The column design data builder takes the end plate extension, which it uses to build
            // its values.
            SetColumn(bepModel.Column.ToBuilder(), bepModel.ColumnDesignData.ToBuilder(bepModel.EndPlateExtension));
            SetBeam(bepModel.Beam.ToBuilder());
            SetEndPlate(bepModel.EndPlate.ToBuilder(bepModel.EndPlateConfiguration));
            // The raw stiffener is passed rather than a builder because it may be null, and
            // SetStiffener handles that case.
            SetStiffener(bepModel.EndPlate.Stiffener);
            SetBoltGroup(bepModel.BoltGroup.ToBuilder());
            // --- Flange and Web Welds
            SetWeld("FlangeWeld", bepModel.FlangeWeld.ToBuilder());
            SetWeld("WebWeld", bepModel.WebWeld.ToBuilder());
            // --- Specification
            Set(report, "Specification", project.SteelSpec, prefix);
            // --- Limit States
            foreach (var limit in BEPDesign.BEPLimitStates)
            {
                // Runs once per entry in BEPLimitStates. Each entry writes its own suffixed LS
                // parameters.
                SetLimitStates(report, limit, prefix);
            }
            // --- Detailing Unity
            Set(report, "DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-", prefix);

            void SetColumn(BeamBuilder column, ColumnDesignDataBuilder dsgnData)
            {
                SetProperty("ColumnDepth", column, "Depth");
                SetProperty("ColumnTdim", column, "TDimension");
                SetProperty("ColumnBf", column, "FlangeWidth");
                SetProperty("ColumnTf", column, "FlangeThickness");
                SetProperty("ColumnTw", column, "WebThickness");
                SetProperty("ColumnFy", column, "Fy");
                SetProperty("ColumnFu", column, "Fu");
                SetProperty("ColumnBeamAtTop", dsgnData, "BeamAtTop");
                // The distance to top of beam is reported only when BeamAtTop is true; otherwise
                // the field reads "N/A".
                SetValue("ColumnDistanceToTOB", dsgnData.BeamAtTop ? dsgnData.DisplayValue("DistToTopOfBeam", true) : "N/A");
                SetProperty("ColumnHasContinuityPlates", dsgnData, "HasContinuityPlates");
            }

            void SetBeam(BeamBuilder beam)
            {
                SetProperty("BeamDepth", beam, "Depth");
                SetProperty("BeamTdim", beam, "TDimension");
                SetProperty("BeamBf", beam, "FlangeWidth");
                SetProperty("BeamTf", beam, "FlangeThickness");
                SetProperty("BeamTw", beam, "WebThickness");
                SetProperty("BeamFy", beam, "Fy");
                SetProperty("BeamFu", beam, "Fu");
            }

            void SetEndPlate(EndPlateBuilder ep)
            {
                SetProperty("EndPlateConfig", ep, "Configuration");
                SetProperty("EndPlateW", ep, "LengthX");
                SetProperty("EndPlateH", ep, "LengthY");
                SetProperty("EndPlateT", ep, "Thickness");
                SetProperty("EndPlateFy", ep, "Fy");
                SetProperty("EndPlateFu", ep, "Fu");
                // The extension is a plain model value with no builder property, so it is
                // formatted directly in small length units with the unit shown.
                SetValue("EndPlateExt", Unit.report(ETUnit.LENGTH_SMALL_UNIT, bepModel.EndPlateExtension, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
            }

            void SetStiffener(Stiffener s)
            {
                // With no stiffener the builder is null, and all eight stiffener parameters are
                // still set to "N/A" so the report receives every one of them.
                var stiffener = s?.ToBuilder();
                if (stiffener == null)
                {
                    SetValue("EndPlateLStiff", "N/A");
                    SetValue("EndPlateTStiff", "N/A");
                    SetValue("StiffBeamWeldType", "N/A");
                    SetValue("StiffBeamWeldFexx", "N/A");
                    SetValue("StiffBeamWeldSize", "N/A");
                    SetValue("StiffPlateWeldType", "N/A");
                    SetValue("StiffPlateWeldFexx", "N/A");
                    SetValue("StiffPlateWeldSize", "N/A");
                    return;
                }
                // The stiffener length is taken from the model object with the end plate
                // extension, not from the builder.
                SetValue("EndPlateLStiff", Unit.report(ETUnit.LENGTH_SMALL_UNIT, s.LengthX(bepModel.EndPlateExtension), 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT));
                SetProperty("EndPlateTStiff", stiffener, "Thickness");
                // CJP welds show no Fexx or size, so those fields become "N/A" while the type
                // reads "CJP".
                SetValue("StiffBeamWeldType", stiffener.BeamWeld.IsCJP ? "CJP" : "Double Fillet");
                SetValue("StiffBeamWeldFexx", stiffener.BeamWeld.IsCJP ? "N/A" : stiffener.BeamWeld.DisplayValue("Fexx", true));
                SetValue("StiffBeamWeldSize", stiffener.BeamWeld.IsCJP ? "N/A" : stiffener.BeamWeld.DisplayValue("Size", true));
                SetValue("StiffPlateWeldType", stiffener.PlateWeld.IsCJP ? "CJP" : "Double Fillet");
                SetValue("StiffPlateWeldFexx", stiffener.PlateWeld.IsCJP ? "N/A" : stiffener.PlateWeld.DisplayValue("Fexx", true));
                SetValue("StiffPlateWeldSize", stiffener.PlateWeld.IsCJP ? "N/A" : stiffener.PlateWeld.DisplayValue("Size", true));
            }

            void SetBoltGroup(BoltGroupBuilder group)
            {
                SetProperty("BoltGauge", group, "Gauge");
                SetProperty("BoltPitch", group, "Pitch");
                // Row spacing is reported only for the eight-bolt stiffened configuration.
                SetValue("BoltRowSpacing", bepModel.EndPlateConfiguration == Model.Configuration.EightBoltStiffened ? group.DisplayValue("RowSpacing", true) : "N/A");
                // Diameter, hole, type and threads all come from the group's Typical bolt.
                SetProperty("BoltDia", group.Typical, "Size");
                SetProperty("BoltDiaHole", group.Typical, "HoleDiameter");
                SetProperty("BoltType", group.Typical, "BoltType");
                SetProperty("BoltThreads", group.Typical, "ThreadCondition");
            }

            void SetWeld(string name, WeldBuilder weld)
            {
                // Parameter names are built from the weld name; "FlangeWeld" gives FlangeWeldType,
                // FlangeWeldFexx and FlangeWeldSize.
                SetValue(name + "Type", weld.IsCJP ? "CJP" : "Double Fillet");
                SetValue(name + "Fexx", weld.IsCJP ? "N/A" : weld.DisplayValue("Fexx", true));
                SetValue(name + "Size", weld.IsCJP ? "N/A" : weld.DisplayValue("Size", true));
            }

            void SetProperty(string parameter, UIObject builder, string property)
            {
                // The second argument to DisplayValue is passed as true, the same as in the direct
                // DisplayValue calls above.
                SetValue(parameter, builder.DisplayValue(property, true));
            }

            void SetValue(string parameter, string value)
            {
                Set(report, parameter, value, prefix);
            }
        }

        private static void SetLimitStates(Microsoft.Reporting.WinForms.LocalReport report, BEPDesign.LS limit, string prefix)
        {
            // Map turns a limit state that does not apply into null. Every field for it then falls
            // back to "-", the same as when there is no project or design set.
            var controllingLS = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState(limit)
                                .Map((l) => l?.Applies == true ? l : null); // Only show Limit States that Applies
            var unit = BEPDesign.LSUnit(limit);

            // The suffix is the enum's integer value. With prefix "P_" and a limit whose value is
            // 3, this sets P_LSTitle3.
            Set(report, "LSTitle", BEPDesign.Title(limit), prefix, suffix: $"{(int)limit}");
            // The load key is shown only when the controlling state has a real demand; otherwise
            // "-".
            Set(report, "LSLoadKey", (controllingLS?.HasRealDemand ?? false) ? controllingLS.LoadKey.ToString() : "-",
                                     prefix, suffix: $"{(int)limit}");
            Set(report, "LSDemand", ReportValue(controllingLS?.Demand, unit, controllingLS), prefix, suffix: $"{(int)limit}");
            Set(report, "LSCapacity", ReportValue(controllingLS?.Strength, unit, controllingLS), prefix, suffix: $"{(int)limit}");
            Set(report, "LSUnity", controllingLS?.UnityDisplay ?? "-", prefix, suffix: $"{(int)limit}");
        }

        private static string ReportValue(double? value, ETUnit unit, BaseLS controllingLS)
        {
            // A missing value or a missing controlling state gives "-". Otherwise the value is
            // formatted in the limit state's unit with the unit shown.
            if (!value.HasValue || controllingLS == null)
            {
                return "-";
            }
            return Unit.report(unit, value.Value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }

        private static void Set(Microsoft.Reporting.WinForms.LocalReport report, string parameter, string value, string prefix, string suffix = "")
        {
            // The report parameter name is the plain concatenation prefix + parameter + suffix.
            report.SetParameters(new Microsoft.Reporting.WinForms.ReportParameter(prefix + parameter + suffix, value));
        }
    }
}

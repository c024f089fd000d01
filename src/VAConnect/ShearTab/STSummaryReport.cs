/*
 * Fills the parameters of an embedded RDLC summary report for a shear tab connection.
 * InsertReportData first saves a rendered picture of the model to a temporary file. It then reads
 * the current project from VAC.Controller and writes plate, beam, support, bolt and weld values as
 * text parameters, each named with the caller's prefix. Next it walks
 * ShearTabDesign.ShearTabLimitStates, and SetParameters writes five parameters for each limit
 * state, with names ending in a suffix chosen per limit state. The report layout therefore has to
 * define a parameter for every prefix, name and suffix combination written here.
 */
using System;
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VAConnect.ShearTab;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.ShearTab
{
    public class STSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Fixed view settings for the report picture: every drawing flag is on except axes, and
        /// both visible-case names are null.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter
        {
            public static IViewFilter Instance { get; } = new ModelOnlyFilter();
            /// <summary>
            /// Private so that Instance is the only object of this class.
            /// </summary>
            private ModelOnlyFilter() { }

            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            public bool DrawBeam => true;
            public bool DrawDimensions => true;
            public bool DrawShearTab => true;
            public bool DrawSupport => true;
            public bool DrawWelds => true;
            public bool DrawAxes => false;
            public bool DrawBolts => true;
        }

        /// <summary>
        /// Reads the report layout from a resource embedded in this class's own assembly; if the
        /// name does not match a resource, the stream is null.
        /// </summary>
        public Stream ReportStream =>
            GetType().Assembly.GetManifestResourceStream("IXRARIX.VAConnect.ShearTab.STSummaryReport.rdlc");

        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            double widthForPrint = 725.7600000000001;
            double heightForPrint = 672;
            string image = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, widthForPrint, heightForPrint, false);
            SetParameter("TheImage", @"file:///" + image);

            IShearTabProject project = VAC.Controller.GetProject();

            // Each model part is turned into a builder so its formatted values can be read by
            // property name through DisplayValue.
            ShearTabBuilder tabModel = project.Model.Tab.ToBuilder();
            SetParameter("ShearTabName", tabModel.Name);
            SetDisplayParameter("HeightT", tabModel, "PlateHeight");
            SetDisplayParameter("WidthT", tabModel, "PlateWidth");
            SetDisplayParameter("ThicknessT", tabModel, "Thickness");
            SetDisplayParameter("YieldStress", tabModel, "Fy");
            SetDisplayParameter("UltimateStress", tabModel, "Fu");

            CopedBeamBuilder beamModel = project.Model.Beam.ToBuilder();
            SetDisplayParameter("BeamDepth", beamModel, "Depth");
            SetDisplayParameter("BeamTDim", beamModel, "TDimension");
            SetDisplayParameter("FlangeWidth", beamModel, "FlangeWidth");
            SetDisplayParameter("FlangeThick", beamModel, "FlangeThickness");
            SetDisplayParameter("WebThick", beamModel, "WebThickness");
            SetDisplayParameter("BeamFy", beamModel, "Fy");
            SetDisplayParameter("BeamFu", beamModel, "Fu");

            SupportBuilder supportModel = project.Model.Support.ToBuilder();
            SetDisplayParameter("SupThick", supportModel, "Thickness");
            SetDisplayParameter("SupFy", supportModel, "Fy");
            SetDisplayParameter("SupFu", supportModel, "Fu");

            BoltBuilder boltModel = project.Model.Tab.Bolts.Typical.ToBuilder();
            SetDisplayParameter("BoltType", boltModel, "BoltType");
            SetDisplayParameter("dia", boltModel, "Size");
            SetDisplayParameter("ThreadCon", boltModel, "ThreadCondition");

            // RC and CC show CountY and CountX with no unit; RS and CS show SpacingY and SpacingX
            // as small lengths.
            BoltGroup bolts = project.Model.Tab.Bolts;
            SetParameter("RC", Unit.show(ETUnit.UNITLESS_UNIT, bolts.CountY));
            SetParameter("RS", Unit.show(ETUnit.LENGTH_SMALL_UNIT, bolts.SpacingY));
            SetParameter("CC", Unit.show(ETUnit.UNITLESS_UNIT, bolts.CountX));
            SetParameter("CS", Unit.show(ETUnit.LENGTH_SMALL_UNIT, bolts.SpacingX));

            FilletWeld weld = project.Model.Weld;
            SetParameter("WeldType", weld.DoubleSided ? "Double Fillet" : "Single Fillet");
            SetParameter("Fexx", Unit.show(ETUnit.STRESS_UNIT, weld.Fexx));
            SetParameter("WeldSize", Unit.show(ETUnit.LENGTH_SMALL_UNIT, weld.Size));
            // The plate height is reported as the weld length.
            SetParameter("WeldLength", Unit.show(ETUnit.LENGTH_SMALL_UNIT, tabModel.PlateHeight));

            SetParameter("SteelSpec", project.SteelSpec);

            foreach (ShearTabDesign.LS limit in ShearTabDesign.ShearTabLimitStates)
            {
                SetParameters(report, limit, prefix);
            }
            // Shows "-" when the project has no design set or the set has no detailing result.
            SetParameter("DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-");

            void SetDisplayParameter(string parameter, UIObject o, string property)
            {
                SetParameter(parameter, o.DisplayValue(property, true));
            }

            // Every parameter from this method is named prefix + parameter, e.g. prefix "S" and
            // "BeamFy" give "SBeamFy".
            void SetParameter(string parameter, string value)
            {
                report.SetParameters(new ReportParameter(prefix + parameter, value));
            }
        }

        /// <summary>
        /// Writes Title, LoadKey, Ru, Rn and Unity for one limit state, each named prefix + name +
        /// suffix, e.g. prefix "S" with WeldShear gives "STitleWS". Values come from the design
        /// set's controlling limit state for this limit. A missing project, design set or result
        /// leaves every value except Title as "-".
        /// </summary>
        private static void SetParameters(LocalReport report, ShearTabDesign.LS limit, string prefix)
        {
            BaseLS limitState = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState(limit);
            // The suffix is found before any parameter is written, so an unmapped limit state
            // throws without writing any of its five parameters.
            string suffix = GetSuffix();

            SetParameter("Title", ShearTabDesign.Title(limit, true));
            SetParameter("LoadKey", FormatLoadKey());
            SetParameter("Ru", FormatDemand(limitState?.Demand));
            SetParameter("Rn", FormatDemand(limitState?.Strength));
            SetParameter("Unity", FormatUnityPass(limitState?.UnityDisplay));

            // Demand and strength become "-" unless a result exists, applies and has a real
            // demand, and they are formatted in the unit that ShearTabDesign.Unit gives for this
            // limit. E.g. a result that applies but has no real demand shows "-" for Ru and Rn,
            // while LoadKey and Unity still show values.
            string FormatDemand(double? d)
            {
                if (d == null || limitState == null || !limitState.HasRealDemand || !limitState.Applies)
                {
                    return "-";
                }
                else
                {
                    return IXRARIX.Core.Units.Unit.report(ShearTabDesign.Unit(limit), d.Value, 0);
                }
            }

            // Unity shows the result's own display text when the result applies; unlike Ru and Rn,
            // it does not need a real demand.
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

            // Maps each limit state to the fixed suffix its report parameters end with; any value
            // not listed falls out of the switch and throws.
            string GetSuffix()
            {
                switch (limit)
                {
                    case ShearTabDesign.LS.BeamBoltCapacity: return "BBC";
                    case ShearTabDesign.LS.PlateBoltCapacity: return "PBC";
                    case ShearTabDesign.LS.WeldShear: return "WS";
                    case ShearTabDesign.LS.SupportBaseMetal: return "WBMC";
                    case ShearTabDesign.LS.PlateBaseMetal: return "WBMP";
                    case ShearTabDesign.LS.WebBlockShear: return "BBS";
                    case ShearTabDesign.LS.PlateBlockShear: return "PBS";
                    case ShearTabDesign.LS.PlateShearYielding: return "PSY";
                    case ShearTabDesign.LS.PlateTensionYield: return "PTY";
                    case ShearTabDesign.LS.PlateCompression: return "PCB";
                    case ShearTabDesign.LS.PlateFlexure: return "FYB";
                    case ShearTabDesign.LS.YieldInteraction: return "YI";
                    case ShearTabDesign.LS.PlateShearRupture: return "PSR";
                    case ShearTabDesign.LS.TensionRupture: return "PTR";
                    case ShearTabDesign.LS.FlexuralRupture: return "PFR";
                    case ShearTabDesign.LS.RuptureInteraction: return "RI";
                    case ShearTabDesign.LS.CopedBeamShearYielding: return "WSY";
                    case ShearTabDesign.LS.CopedBeamTensionYielding: return "BTY";
                    case ShearTabDesign.LS.CopedBeamCompression: return "CBC";
                    case ShearTabDesign.LS.CopedBeamFlexure: return "CBF";
                    case ShearTabDesign.LS.CopedBeamYieldInteraction: return "BYI";
                    case ShearTabDesign.LS.CopedBeamShearRupture: return "CBSR";
                    case ShearTabDesign.LS.CopedBeamTensionRupture: return "BTR";
                    case ShearTabDesign.LS.CopedBeamFlexuralRupture: return "CBFR";
                    case ShearTabDesign.LS.CopedBeamRuptureInteraction: return "CBRI";
                }
                throw new IXRARIXException("Add a new ShearTabDesign LS?");
            }
        }
    }
}

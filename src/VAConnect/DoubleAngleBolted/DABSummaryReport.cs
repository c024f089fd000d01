/*
 * Fills the parameters of an embedded RDLC summary report for a bolted double-angle connection.
 * InsertReportData first renders a model image to a temporary file with a fixed filter. It then
 * copies display strings from the project's angle, beam, support and bolt builders, the steel
 * spec, five values per limit state and the detailing unity. Every value passes through the
 * private four-argument SetParameters, which names the report parameter prefix plus name, so these
 * names and the limit suffixes must match those declared in the .rdlc. Results that are missing or
 * do not apply are written as "-".
 */
using System;
using System.IO;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.VAConnect.ShearTab;
using Microsoft.Reporting.WinForms;
using System.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    /// <summary>
    /// Holds no fields: every call reads the current project from VAC.Controller, so one instance
    /// can fill any number of reports.
    /// </summary>
    public class DABSummaryReport : IRDLCReportObject
    {
        public Stream ReportStream
        {
            // GetManifestResourceStream returns null when no resource is embedded under exactly
            // this name.
            get { return GetType().Assembly.GetManifestResourceStream( "IXRARIX.VAConnect.DoubleAngleBolted.DABSummaryReport.rdlc" ); }
        }

        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // 7.57 * 96 = 726.72 and 7.0 * 96 = 672.0 are passed as the width and height of the
            // rendered image.
            double imageWidth = 7.57 * 96;
            double imageHeight = 7.0 * 96;
            // The image is drawn with ModelOnlyFilter rather than ViewFilter.Filter, so its
            // content does not follow the user's show/hide toggles; the returned path becomes a
            // file URI for the TheImage parameter.
            String modelImageFilePath = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, imageWidth, imageHeight, false);
            SetParameters( report, prefix, "TheImage", "file:///" + modelImageFilePath );

            // required parameters
            IDoubleAngleBoltedProject project = VAC.Controller.GetProject();
            // An open project of this type is required here: Model is read without a null check,
            // so a missing project throws at this point.
            DoubleAngleBoltedBuilder daw = project.Model.DoubleAngleBolted.ToBuilder();
            SetParameters( report, prefix, "DoubleAngleBoltedName", daw.Name );
            // Builder properties are named by string and formatted by DisplayValue, so the names
            // are not checked at compile time; e.g. parameter LegBm receives the displayed
            // TogetherLegLength.
            SetParameters( report, prefix, "LegBm", daw, "TogetherLegLength" );
            SetParameters( report, prefix, "LegSup", daw, "OutstandingLegLength" );
            SetParameters( report, prefix, "ThickLL", daw, "Thickness" );
            SetParameters( report, prefix, "Length", daw, "AngleLength" );
            SetParameters( report, prefix, "Separation", daw, "Separation" );
            SetParameters( report, prefix, "YieldStress", daw, "Fy" );
            SetParameters( report, prefix, "UltimateStress", daw, "Fu" );

            CopedBeamBuilder beam = project.Model.Beam.ToBuilder();
            SetParameters( report, prefix, "BeamDepth", beam, "Depth" );
            SetParameters( report, prefix, "BeamTDim", beam, "TDimension" );
            SetParameters( report, prefix, "FlangeWidth", beam, "FlangeWidth" );
            SetParameters( report, prefix, "FlangeThick", beam, "FlangeThickness" );
            SetParameters( report, prefix, "WebThick", beam, "WebThickness" );
            SetParameters( report, prefix, "BeamFy", beam, "Fy" );
            SetParameters( report, prefix, "BeamFu", beam, "Fu" );

            var support = project.Model.Support.ToBuilder();
            SetParameters( report, prefix, "SupThick", support, "Thickness" );
            SetParameters( report, prefix, "SupFy", support, "Fy" );
            SetParameters( report, prefix, "SupFu", support, "Fu" );

            // Only the Typical bolt's size, type and thread condition are reported.
            var shear = project.Model.DoubleAngleBolted.Bolts.Typical.ToBuilder();
            SetParameters( report, prefix, "dia", shear, "Size" );
            SetParameters( report, prefix, "BoltType", shear, "BoltType" );
            SetParameters( report, prefix, "TC", shear, "ThreadCondition" );

            // The bolt layout values (edge, gauge, row and column counts and spacings) come from
            // the angle builder, not the bolt builder.
            SetParameters( report, prefix, "A", daw, "A" );
            SetParameters( report, prefix, "Gauge", daw, "Gauge" );
            SetParameters( report, prefix, "RC", daw, "BoltRowCount" );
            SetParameters( report, prefix, "RS", daw, "BoltRowSpacing" );
            SetParameters( report, prefix, "CC", daw, "BoltColumnCount" );
            SetParameters( report, prefix, "CS", daw, "BoltColumnSpacing" );

            // SteelSpec goes to the string overload directly, without DisplayValue formatting.
            SetParameters( report, prefix, "SteelSpec", project.SteelSpec );

            // Each state in Check.DoubleAngleBoltedLimitStates adds five parameters; a state there
            // with no case in GetLimitSuffix makes this loop throw.
            foreach ( Check.LS limit in Check.DoubleAngleBoltedLimitStates )
            {
                SetParameters( report, limit, prefix );
            }

            // Falls back to "-" when there is no design set, no detailing result, or its
            // UnityDisplay is null.
            var i = project.DesignSet?.Detailing?.UnityDisplay ?? "-";
            SetParameters( report, prefix, "DetailingUnity", i );
        }

        /// <summary>
        /// Writes Title, LoadKey, Ru, Rn and Unity for one limit state, each named with that
        /// state's suffix; e.g. WebBlockShear gives TitleBBS, LoadKeyBBS, RuBBS, RnBBS and
        /// UnityBBS. The title is always written, while the other four fall back to "-" when no
        /// controlling state exists or it does not apply.
        /// </summary>
        private static void SetParameters( LocalReport report, Check.LS limit, string prefix )
        {
            // The null-conditional chain leaves limitState null when there is no project or no
            // design set, and the Display and HasDemand helpers below all handle that null.
            var limitState = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState( limit );
            var suffix = GetLimitSuffix( limit );

            SetParameters( report, prefix, "Title" + suffix, Check.Title( limit, true ) );

            // HasDemand is true only for a non-null state, so LoadKey is never read through null.
            var key = HasDemand( limit, limitState ) ? limitState.LoadKey.ToString() : "-";

            SetParameters( report, prefix, "LoadKey" + suffix, key );
            // Demand and strength also require HasRealDemand, whereas the unity text needs only
            // Applies.
            SetParameters( report, prefix, "Ru" + suffix, Display( limitState?.Demand, limit, limitState ) );
            SetParameters( report, prefix, "Rn" + suffix, Display( limitState?.Strength, limit, limitState ) );
            SetParameters( report, prefix, "Unity" + suffix, Display( limitState?.UnityDisplay, limit, limitState ) );
        }

        /// <summary>
        /// Formats the named builder property through DisplayValue, with its second argument true,
        /// before storing it.
        /// </summary>
        private static void SetParameters( LocalReport report, string prefix, string parameter, UIObject o, string property )
        {
            SetParameters( report, prefix, parameter, o.DisplayValue( property, true ) );
        }

        /// <summary>
        /// Single sink for every value: the parameter name is prefix + parameter, e.g. prefix "D1"
        /// and "Gauge" give "D1Gauge".
        /// </summary>
        private static void SetParameters( LocalReport report, string prefix, string parameter, string value )
        {
            report.SetParameters( new ReportParameter( prefix + parameter, value ) );
        }

        /// <summary>
        /// Returns "-" unless d has a value and the state exists, has real demand and applies;
        /// otherwise formats d with Unit.report in the unit Check.Unit gives for this limit.
        /// </summary>
        private static string Display(double? d, Check.LS limit, BaseLS limitState)
        {
            if ( !d.HasValue || limitState == null || !limitState.HasRealDemand || !limitState.Applies ) return "-";

            return Unit.report( Check.Unit( limit ), d.Value );
        }

        /// <summary>
        /// String counterpart used for the unity text; it returns s unchanged when the state exists
        /// and applies, and it does not test HasRealDemand.
        /// </summary>
        private static string Display(string s, Check.LS limit, BaseLS limitState)
        {
            if ( s == null || limitState == null || !limitState.Applies ) return "-";

            return s;
        }

        /// <summary>
        /// True exactly when a controlling state exists and applies; it gates the read of LoadKey.
        /// </summary>
        private static bool HasDemand(Check.LS limit, BaseLS limitState)
        {
            if ( limitState == null || !limitState.Applies ) return false;

            return true;
        }

        /// <summary>
        /// Maps each limit state to the suffix used in its five report parameter names; the strings
        /// must match those declared in the .rdlc.
        /// </summary>
        private static string GetLimitSuffix( Check.LS limit )
        {
            switch ( limit )
            {
                case Check.LS.SupportBoltTensionCapacity:
                    return "SBTC";
                case Check.LS.LLBeamBoltCapacity:
                    return "PBC";
                case Check.LS.BeamBoltCapacity:
                    return "BBC";
                case Check.LS.LLSupportBoltCapacity:
                    return "LLSBC";
                case Check.LS.SupportBoltCapacity:
                    return "SBC";
                case Check.LS.LLBeamBlockShear:
                    return "PBS";
                case Check.LS.WebBlockShear:
                    return "BBS";
                case Check.LS.LLSupportBlockShear:
                    return "SBS";
                case Check.LS.LLSupportShearYielding:
                    return "SSY";
                case Check.LS.LLBeamShearYielding:
                    return "PSY";
                case Check.LS.LLBeamTensionYield:
                    return "PTY";
                case Check.LS.LLBeamCompression:
                    return "PCB";
                case Check.LS.LLBeamFlexure:
                    return "FYB";
                case Check.LS.LLBeamYieldInteraction:
                    return "YI";
                case Check.LS.LLSupportShearRupture:
                    return "SSR";
                case Check.LS.LLBeamShearRupture:
                    return "PSR";
                case Check.LS.LLBeamTensionRupture:
                    return "PTR";
                case Check.LS.LLBeamFlexuralRupture:
                    return "PFR";
                case Check.LS.LLBeamRuptureInteraction:
                    return "RI";
                case Check.LS.CopedBeamShearYielding:
                    return "WSY";
                case Check.LS.CopedBeamTensionYielding:
                    return "BTY";
                case Check.LS.CopedBeamCompression:
                    return "CBC";
                case Check.LS.CopedBeamFlexure:
                    return "CBF";
                case Check.LS.CopedBeamYieldInteraction:
                    return "BYI";
                case Check.LS.CopedBeamShearRupture:
                    return "CBSR";
                case Check.LS.CopedBeamTensionRupture:
                    return "BTR";
                case Check.LS.CopedBeamFlexuralRupture:
                    return "CBFR";
                case Check.LS.CopedBeamRuptureInteraction:
                    return "CBRI";
            }
            // Any limit state not listed above ends here, so a state added to the limit-state list
            // needs a case before the report can be generated.
            throw new IXRARIXException("Add a new DoubleAngleBoltedDesign LS?");
        }

        /// <summary>
        /// Fixed view settings for the report image: front view, beam, dimensions, double angle,
        /// support and bolts are drawn, axes are not, and no load set or service case is selected.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter
        {
            /// <summary>
            /// Set once by the static constructor; the private instance constructor keeps other
            /// code from making more.
            /// </summary>
            static private readonly IViewFilter mInstance;
            static public IViewFilter Instance { get { return mInstance; } }
            private ModelOnlyFilter() //make instance
            {
            }
            public string VisibleLoadSet { get { return null; } }
            public string VisibleServiceCase { get { return null; } }
            public bool DrawFrontView { get { return true; } }
            public bool DrawBeam { get { return true; } }
            public bool DrawDimensions { get { return true; } }
            public bool DrawDoubleAngle { get { return true; } }
            public bool DrawSupport { get { return true; } }
            public bool DrawAxes { get { return false; } }
            public bool DrawBolts { get { return true; } }

            /// <summary>
            /// The runtime runs this once, before Instance is first read, so Instance is set
            /// whenever it is used.
            /// </summary>
            static ModelOnlyFilter() //initializing
            {
                mInstance = new ModelOnlyFilter(); //should be the only instance instantiated ever
            }
        }
    }
}

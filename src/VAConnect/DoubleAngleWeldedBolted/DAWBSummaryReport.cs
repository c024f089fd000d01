/*
 * Fills the parameters of an embedded RDLC summary report for a welded-bolted double-angle
 * connection. It takes the same path as the bolted summary: render a model image with a fixed
 * filter, then copy display strings from the angle, beam, support and bolt builders. It also adds
 * the support fillet weld, the steel spec, five values per limit state and the detailing unity,
 * all through one sink that names each parameter prefix plus name. Parameter names and limit
 * suffixes must match the .rdlc, and results that are missing or do not apply show as "-".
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

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DAWBSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Holds no fields; each call reads the current project through VAC.Controller.
        /// </summary>
        public Stream ReportStream
        {
            // GetManifestResourceStream returns null when no resource is embedded under exactly
            // this name.
            get { return GetType().Assembly.GetManifestResourceStream( "IXRARIX.VAConnect.DoubleAngleWeldedBolted.DAWBSummaryReport.rdlc" ); }
        }

        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // 7.57 * 96 = 726.72 and 7.0 * 96 = 672.0 set the rendered image size.
            double imageWidth = 7.57 * 96;
            double imageHeight = 7.0 * 96;
            // ModelOnlyFilter keeps the image independent of ViewFilter.Filter's toggles; the
            // returned path becomes a file URI for TheImage.
            String modelImageFilePath = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, imageWidth, imageHeight, false);
            SetParameters( report, prefix, "TheImage", "file:///" + modelImageFilePath );

            // required parameters
            IDoubleAngleWeldedBoltedProject project = VAC.Controller.GetProject();
            // GetProject returns null unless the open project is welded-bolted, and Model is read
            // without a null check, so this method needs such a project.
            DoubleAngleWeldedBoltedBuilder daw = project.Model.DoubleAngleWeldedBolted.ToBuilder();
            SetParameters( report, prefix, "DoubleAngleWeldedBoltedName", daw.Name );
            // Builder property names are strings resolved by DisplayValue and are not checked at
            // compile time.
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

            var shear = project.Model.DoubleAngleWeldedBolted.Bolts.Typical.ToBuilder();
            SetParameters( report, prefix, "dia", shear, "Size" );
            SetParameters( report, prefix, "BoltType", shear, "BoltType" );
            SetParameters( report, prefix, "TC", shear, "ThreadCondition" );

            // Edge distance and bolt layout come from the angle builder, not the bolt builder.
            SetParameters( report, prefix, "A", daw, "A" );            
            SetParameters( report, prefix, "RC", daw, "BoltRowCount" );
            SetParameters( report, prefix, "RS", daw, "BoltRowSpacing" );
            SetParameters( report, prefix, "CC", daw, "BoltColumnCount" );
            SetParameters( report, prefix, "CS", daw, "BoltColumnSpacing" );

            // The weld is read without a null check, and its values are formatted by Unit.show in
            // explicit stress and small-length units rather than through DisplayValue.
            var weld = project.Model.DoubleAngleWeldedBolted.SupportFilletWeld;
            
            SetParameters( report, prefix, "Fexx", Unit.show( ETUnit.STRESS_UNIT, weld.Fexx ) );
            SetParameters( report, prefix, "WeldSize", Unit.show( ETUnit.LENGTH_SMALL_UNIT, weld.Size ) );
            SetParameters( report, prefix, "SteelSpec", project.SteelSpec );

            // A state in Check.DoubleAngleWeldedBoltedLimitStates with no case in GetLimitSuffix
            // makes this loop throw.
            foreach ( Check.LS limit in Check.DoubleAngleWeldedBoltedLimitStates )
            {
                SetParameters( report, limit, prefix );
            }

            // Falls back to "-" when there is no design set, no detailing result, or a null
            // UnityDisplay.
            var i = project.DesignSet?.Detailing?.UnityDisplay ?? "-";
            SetParameters( report, prefix, "DetailingUnity", i );
        }

        /// <summary>
        /// Writes the five values for one limit state, named with its suffix; e.g. WeldShear gives
        /// TitleWS, LoadKeyWS, RuWS, RnWS and UnityWS, and only the title is written regardless of
        /// whether the state applies.
        /// </summary>
        private static void SetParameters( LocalReport report, Check.LS limit, string prefix )
        {
            // limitState stays null when there is no project or no design set, and every helper
            // below returns "-" or false for that.
            var limitState = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState( limit );
            var suffix = GetLimitSuffix( limit );

            SetParameters( report, prefix, "Title" + suffix, Check.Title( limit, true ) );

            // LoadKey is read only after HasDemand has confirmed a non-null, applicable state.
            var key = HasDemand( limit, limitState ) ? limitState.LoadKey.ToString() : "-";

            SetParameters( report, prefix, "LoadKey" + suffix, key );
            // Ru and Rn also need HasRealDemand, while the unity text needs only Applies.
            SetParameters( report, prefix, "Ru" + suffix, Display( limitState?.Demand, limit, limitState ) );
            SetParameters( report, prefix, "Rn" + suffix, Display( limitState?.Strength, limit, limitState ) );
            SetParameters( report, prefix, "Unity" + suffix, Display( limitState?.UnityDisplay, limit, limitState ) );
        }

        /// <summary>
        /// Formats the named builder property through DisplayValue with its second argument true.
        /// </summary>
        private static void SetParameters( LocalReport report, string prefix, string parameter, UIObject o, string property )
        {
            SetParameters( report, prefix, parameter, o.DisplayValue( property, true ) );
        }

        /// <summary>
        /// Every value ends here; e.g. prefix "W1" and parameter "WeldSize" produce the parameter
        /// "W1WeldSize".
        /// </summary>
        private static void SetParameters( LocalReport report, string prefix, string parameter, string value )
        {
            report.SetParameters( new ReportParameter( prefix + parameter, value ) );
        }

        /// <summary>
        /// Returns "-" unless d has a value and the state exists, has real demand and applies;
        /// otherwise formats with Unit.report in Check.Unit's unit for the limit.
        /// </summary>
        private static string Display(double? d, Check.LS limit, BaseLS limitState)
        {
            if ( !d.HasValue || limitState == null || !limitState.HasRealDemand || !limitState.Applies ) return "-";

            return Unit.report( Check.Unit( limit ), d.Value );
        }

        /// <summary>
        /// Passes the unity text through when the state exists and applies, and does not test
        /// HasRealDemand.
        /// </summary>
        private static string Display(string s, Check.LS limit, BaseLS limitState)
        {
            if ( s == null || limitState == null || !limitState.Applies ) return "-";

            return s;
        }

        /// <summary>
        /// True exactly when a controlling state exists and applies.
        /// </summary>
        private static bool HasDemand(Check.LS limit, BaseLS limitState)
        {
            if ( limitState == null || !limitState.Applies ) return false;

            return true;
        }

        /// <summary>
        /// Suffixes must match the parameter names declared in the .rdlc, and each limit state in
        /// the welded-bolted list needs a case.
        /// </summary>
        private static string GetLimitSuffix( Check.LS limit )
        {
            switch ( limit )
            {
                case Check.LS.WeldShear:
                    return "WS";
                case Check.LS.LLBaseMetal:
                    return "WBMLL";
                case Check.LS.SupportBaseMetal:
                    return "WBMS";
                case Check.LS.LLBeamBoltCapacity:
                    return "PBC";
                case Check.LS.BeamBoltCapacity:
                    return "BBC";
                case Check.LS.LLBeamBlockShear:
                    return "PBS";
                case Check.LS.WebBlockShear:
                    return "BBS";
                case Check.LS.LLBeamShearYielding:
                    return "PSY";
                case Check.LS.LLBeamFlexure:
                    return "FYB";
                case Check.LS.LLBeamYieldInteraction:
                    return "YI";
                case Check.LS.LLBeamShearRupture:
                    return "PSR";
                case Check.LS.LLBeamFlexuralRupture:
                    return "PFR";
                case Check.LS.LLBeamRuptureInteraction:
                    return "RI";
                case Check.LS.CopedBeamShearYielding:
                    return "WSY";
                case Check.LS.CopedBeamFlexure:
                    return "CBF";
                case Check.LS.CopedBeamYieldInteraction:
                    return "BYI";
                case Check.LS.CopedBeamShearRupture:
                    return "CBSR";
                case Check.LS.CopedBeamFlexuralRupture:
                    return "CBFR";
                case Check.LS.CopedBeamRuptureInteraction:
                    return "CBRI";
            }
            // Reached for any unlisted limit state, which stops report generation.
            throw new IXRARIXException("Add a new DoubleAngleWeldedBoltedDesign LS?");
        }
        /// <summary>
        /// Fixed image settings: draws the front view, beam, dimensions, double angle, support,
        /// bolts and welds, hides the axes, and selects no load set or service case.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter
        {
            /// <summary>
            /// Assigned only by the static constructor, which runs before Instance is first read.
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
            public bool DrawWelds { get { return true; } }

            static ModelOnlyFilter() //initializing
            {
                mInstance = new ModelOnlyFilter(); //should be the only instance instantiated ever
            }
        }
    }
}

/*
 * Fills a local RDLC report for a double-angle welded connection: ReportStream supplies the
 * embedded report definition and InsertReportData pushes its parameters. It renders a model-only
 * picture to a temporary file, then copies display strings from the angle, beam and support
 * builders, the two fillet welds and the steel spec. After that it writes five values for each
 * limit state in Check.DoubleAngleWeldedLimitStates. Every parameter name starts with the caller's
 * prefix, and limit-state names also end with a suffix from LimitSuffix. The project is read
 * through VAC.Controller.GetProject.
 */
using System.IO;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI;
using IXRARIX.VAConnect;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	public class DAWSummaryReport : IRDLCReportObject
	{
		/// <summary>
		/// Single shared view filter for the report picture: no load set or service case is
		/// selected, and every part is drawn except the axes.
		/// </summary>
		private class ModelOnlyFilter : IViewFilter, IBaseViewFilter
		{
			/// <summary>
			/// Created once in the static constructor; the private constructor stops any other
			/// instance from being made.
			/// </summary>
			private static readonly IViewFilter instance;

			public static IViewFilter Instance
			{
				get
				{
					return instance;
				}
			}

			public string VisibleLoadSet => null;

			public string VisibleServiceCase => null;

			public bool DrawFrontView => true;

			public bool DrawBeam => true;

			public bool DrawDimensions => true;

			public bool DrawDoubleAngle => true;

			public bool DrawSupport => true;

			public bool DrawAxes => false;

			public bool DrawWelds => true;

			private ModelOnlyFilter()
			{
			}

			static ModelOnlyFilter()
			{
				instance = new ModelOnlyFilter();
			}
		}

		/// <summary>
		/// Passed by ref to the helpers, so each call reads the same report and prefix without
		/// copying the struct.
		/// </summary>
		private struct ReportContext
		{
			public LocalReport report;
			public string prefix;
		}

		/// <summary>
		/// Holds the state for one limit. limitState is null when there is no project, no design
		/// set or no controlling state, and the Format helpers then return "-".
		/// </summary>
		private struct LimitContext
		{
			public BaseLS limitState;
			public Check.LS limit;
			public LocalReport report;
			public string prefix;
			public string suffix;
		}

		public System.IO.Stream ReportStream
		{
			get
			{
				// The resource name has to match the embedded .rdlc's namespace path exactly;
				// GetManifestResourceStream returns null when no resource has that name.
				return GetType().Assembly.GetManifestResourceStream("IXRARIX.VAConnect.DoubleAngleWelded.DAWSummaryReport.rdlc");
			}
		}

		public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
		{
			ReportContext context;
			context.report = report;
			context.prefix = prefix;
			double widthForPrint = 725.7600000000001;
			double heightForPrint = 672.0;
			string image = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, widthForPrint, heightForPrint, false);
			SetParameter("TheImage", "file:///" + image, ref context);
			IDoubleAngleWeldedProject project = VAC.Controller.GetProject();
			// The builders' DisplayValue calls return formatted text, so these parameters get
			// unit-bearing strings rather than raw numbers.
			DoubleAngleWeldedBuilder doubleAngleWeldedBuilder = project.Model.DoubleAngleWelded.ToBuilder();
			SetParameter("DoubleAngleWeldedName", doubleAngleWeldedBuilder.Name, ref context);
			SetDisplayParameter("LegBm", doubleAngleWeldedBuilder, "TogetherLegLength", ref context);
			SetDisplayParameter("LegSup", doubleAngleWeldedBuilder, "OutstandingLegLength", ref context);
			SetDisplayParameter("ThickLL", doubleAngleWeldedBuilder, "Thickness", ref context);
			SetDisplayParameter("Length", doubleAngleWeldedBuilder, "Length", ref context);
			SetDisplayParameter("Separation", doubleAngleWeldedBuilder, "Separation", ref context);
			SetDisplayParameter("YieldStress", doubleAngleWeldedBuilder, "Fy", ref context);
			SetDisplayParameter("UltimateStress", doubleAngleWeldedBuilder, "Fu", ref context);
			CopedBeamBuilder copedBeamBuilder = project.Model.Beam.ToBuilder();
			SetDisplayParameter("BeamDepth", copedBeamBuilder, "Depth", ref context);
			SetDisplayParameter("BeamTDim", copedBeamBuilder, "TDimension", ref context);
			SetDisplayParameter("FlangeWidth", copedBeamBuilder, "FlangeWidth", ref context);
			SetDisplayParameter("FlangeThick", copedBeamBuilder, "FlangeThickness", ref context);
			SetDisplayParameter("WebThick", copedBeamBuilder, "WebThickness", ref context);
			SetDisplayParameter("BeamFy", copedBeamBuilder, "Fy", ref context);
			SetDisplayParameter("BeamFu", copedBeamBuilder, "Fu", ref context);
			SupportBuilder supportBuilder = project.Model.Support.ToBuilder();
			SetDisplayParameter("SupThick", supportBuilder, "Thickness", ref context);
			SetDisplayParameter("SupFy", supportBuilder, "Fy", ref context);
			SetDisplayParameter("SupFu", supportBuilder, "Fu", ref context);
			FilletWeld supportFilletWeld = project.Model.DoubleAngleWelded.SupportFilletWeld;
			// Weld strength is shown as a stress and weld size as a small length, both with the
			// unit label attached.
			SetParameter("SupFexx", Unit.show(ETUnit.STRESS_UNIT, supportFilletWeld.Fexx, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), ref context);
			SetParameter("SupWeldSize", Unit.show(ETUnit.LENGTH_SMALL_UNIT, supportFilletWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), ref context);
			FilletWeld beamFilletWeld = project.Model.DoubleAngleWelded.BeamFilletWeld;
			SetParameter("BmFexx", Unit.show(ETUnit.STRESS_UNIT, beamFilletWeld.Fexx, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), ref context);
			SetParameter("BmWeldSize", Unit.show(ETUnit.LENGTH_SMALL_UNIT, beamFilletWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), ref context);
			SetParameter("SteelSpec", project.SteelSpec, ref context);
			// Each limit adds Title, LoadKey, Ru, Rn and Unity parameters under the same prefix,
			// with that limit's suffix appended.
			foreach (Check.LS limit in Check.DoubleAngleWeldedLimitStates)
			{
				SetParameters(context.report, limit, context.prefix);
			}
			// Shows "-" when the design set, its detailing or the unity text is null.
			SetParameter("DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-", ref context);
		}

		private static void SetParameters(LocalReport report, Check.LS limit, string prefix)
		{
			// Starts from default so limitState and suffix are null until they are assigned below.
			LimitContext context = default(LimitContext);
			context.limit = limit;
			context.report = report;
			context.prefix = prefix;
			context.limitState = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState(context.limit);
			// The suffix has to be known before any SetLimitParameter call because it is part of
			// every name. For example, prefix "A" with SupportWeldShear gives "ATitleWS". An
			// unmapped limit throws here, before any of its parameters are set.
			context.suffix = LimitSuffix(ref context);
			SetLimitParameter("Title", Check.Title(context.limit, true), ref context);
			SetLimitParameter("LoadKey", FormatLoadKey(ref context), ref context);
			SetLimitParameter("Ru", FormatValue(context.limitState?.Demand, ref context), ref context);
			SetLimitParameter("Rn", FormatValue(context.limitState?.Strength, ref context), ref context);
			SetLimitParameter("Unity", FormatUnity(context.limitState?.UnityDisplay, ref context), ref context);
		}

		private static void SetDisplayParameter(string parameter, UIObject o, string property, ref ReportContext context)
		{
			SetParameter(parameter, o.DisplayValue(property, true), ref context);
		}

		private static void SetParameter(string parameter, string value, ref ReportContext context)
		{
			context.report.SetParameters(new ReportParameter(context.prefix + parameter, value));
		}

		/// <summary>
		/// Returns "-" when the value is missing, there is no controlling state, the demand is not
		/// real, or the limit does not apply. Because of this, strength is also blanked whenever
		/// demand is not real. Otherwise the value is formatted in the unit that Check.Unit gives
		/// for this limit.
		/// </summary>
		private static string FormatValue(double? d, ref LimitContext context)
		{
			if (!d.HasValue || context.limitState == null || !context.limitState.HasRealDemand || !context.limitState.Applies)
			{
				return "-";
			}
			return Unit.report(Check.Unit(context.limit), d.Value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
		}

		/// <summary>
		/// Unlike FormatValue, this does not check HasRealDemand; a unity string is shown whenever
		/// the limit applies.
		/// </summary>
		private static string FormatUnity(string s, ref LimitContext context)
		{
			if (s == null || context.limitState == null || !context.limitState.Applies)
			{
				return "-";
			}
			return s;
		}

		/// <summary>
		/// A load key is reported only for an applicable controlling state; otherwise the result is
		/// "-".
		/// </summary>
		private static string FormatLoadKey(ref LimitContext context)
		{
			if (context.limitState != null && context.limitState.Applies)
			{
				return context.limitState.LoadKey.ToString();
			}
			return "-";
		}

		private static void SetLimitParameter(string parameter, string value, ref LimitContext context)
		{
			// The full name is prefix + parameter + suffix, and it must exist in the report
			// definition.
			context.report.SetParameters(new ReportParameter(context.prefix + parameter + context.suffix, value));
		}

		/// <summary>
		/// Maps each limit to the suffix used in the report's parameter names. Any limit listed in
		/// DoubleAngleWeldedLimitStates without a case here throws IXRARIXException and stops
		/// InsertReportData partway through.
		/// </summary>
		private static string LimitSuffix(ref LimitContext context)
		{
			switch (context.limit)
			{
			case Check.LS.SupportWeldShear:
				return "WS";
			case Check.LS.LLSupportBaseMetal:
				return "WBMLL";
			case Check.LS.SupportBaseMetal:
				return "WBMS";
			case Check.LS.BeamWeldShear:
				return "BWS";
			case Check.LS.LLBeamBaseMetal:
				return "BWBMLL";
			case Check.LS.BeamBaseMetal:
				return "BWBM";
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
			default:
				throw new IXRARIXException("Add a new DoubleAngleWeldedDesign LS?");
			}
		}
	}
}

/*
 * Fills the parameters of an embedded RDLC summary report for the open project's withdrawal
 * connection: a saved image of the model, member and fastener properties, the wood specification,
 * and demand, capacity and unity for each withdrawal limit state. Every parameter name is the
 * caller's prefix plus a fixed name, and limit-state parameters also get a per-state suffix.
 * Values come from builders of the current model formatted by DisplayValue, with N/A for
 * properties that do not apply and - for missing limit-state results.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Windows;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VAConnect.Design.Wood;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
	/// <summary>Summary report of the withdrawal and pull-through analysis.</summary>
	public class FWSummaryReport : IRDLCReportObject
	{
		/// <summary>
		/// The resource name must match the embedded .rdlc file's namespace path, or the stream is
		/// null.
		/// </summary>
		public Stream ReportStream => GetType().Assembly.GetManifestResourceStream(
			"IXRARIX.VAConnect.Wood.FastenerWithdrawal.FWSummaryReport.rdlc");

		public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
		{
			// Projected Image
			var imageFile = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 672, 672, false);
			// The image is rendered at 672 by 672 through ModelOnlyFilter, so it shows every part
			// and dimension whatever the on-screen filter, and is passed as a file URL.
			Set(report, "TheImage", "file:///" + imageFile, prefix);

			// Main Member
			var project = VAC.Controller.GetProject();
			var model = project.Model;
			// Members and fastener are read through builders so DisplayValue can format each
			// property by name.
			SetMember(model.MainMember.ToBuilder(), "Main");
			
			// Side Member
			SetMember(model.SideMember.ToBuilder(), "Side");

			// Fastener
			SetFastener(model.Fastener.ToBuilder());

			// Limit States
			Set(report, "Specification", project.WoodSpec, prefix);
			foreach (var limit in FWDesign.FWLimitStates)
				SetLimitStates(report, limit, prefix);
			Set(report, "DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-", prefix);

			// These local functions capture report and prefix, so each call only names the
			// parameter.
			void SetMember(WithdrawalMemberBuilder m, string pre)
			{
				SetDisplay(pre + "Thickness", m, nameof(m.Thickness));
				SetDisplay(pre + "Material", m, nameof(m.MaterialName));
				// Specific gravity reads N/A for steel members.
				SetValue(pre + "SG", Report(!m.Material.IsSteel(), m, nameof(m.SG)));
				// Only the main member reports FastenerInSide.
				if (pre == "Main")
					SetDisplay(pre + "FastenerInSide", m, nameof(m.FastenerInSideGrain));
			}

			void SetFastener(WithdrawalFastenerBuilder f)
			{
				SetDisplay("FastenerType", f, nameof(f.Type));
				SetDisplay("FastenerDiameter", f, nameof(f.Diameter));
				SetDisplay("FastenerHeadDiameter", f, nameof(f.HeadDiameter));
				SetDisplay("FastenerLength", f, nameof(f.Length));
				// Deformed length is reported only for types with deformations and tip length only
				// for lag screws; otherwise N/A.
				SetValue("FastenerDeformedLength", Report(f.Type.HasDeformations(), f, nameof(f.ThreadLength)));
				SetValue("FastenerTipLength", Report(f.Type == WithdrawalType.LagScrew, f, nameof(f.TipLength)));
			}

			string Report(bool value, UIObject builder, string property) =>
				!value ? "N/A" : builder.DisplayValue(property, true);

			void SetDisplay(string parameter, UIObject builder, string property)
			{
				SetValue(parameter, builder.DisplayValue(property, true));
			}

			void SetValue(string parameter, string value)
			{
				Set(report, parameter, value, prefix);
			}
		}

		private static void SetLimitStates(LocalReport report, FWDesign.LS limit, string prefix)
		{
			// A controlling limit state that does not apply counts as absent, so its load key,
			// demand, capacity and unity all print - while the title still prints.
			var controllingLS = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState(limit)
				.Map(l => l?.Applies == true ? l : null);
			// The suffix keeps the two states' parameters apart, e.g. LSDemandWD and LSDemandPT
			// with an empty prefix.
			var suffix = Suffix(limit);
			Set(report, "LSTitle", FWDesign.Title(limit), prefix, suffix);
			Set(report, "LSLoadKey", controllingLS?.LoadKey.ToString() ?? "-", prefix, suffix);
			Set(report, "LSDemand", ReportDemand(controllingLS?.Demand, controllingLS), prefix, suffix);
			Set(report, "LSCapacity", ReportDemand(controllingLS?.Strength, controllingLS), prefix, suffix);
			Set(report, "LSUnity", controllingLS?.UnityDisplay ?? "-", prefix, suffix);
		}

		private static void Set(LocalReport report, string parameter, string value, string prefix, string suffix="")
		{
			report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
		}

		private class ModelOnlyFilter : IViewFilter
		{
			public static ModelOnlyFilter Instance { get; } = new ModelOnlyFilter();
			private ModelOnlyFilter() {}
			/// <summary>
			/// Load set and service case are left null; dimensions and all three parts are on, axes
			/// off.
			/// </summary>
			public string VisibleLoadSet => null;
			public string VisibleServiceCase => null;
			public bool DrawDimensions => true;
			public bool DrawAxes => false;
			public bool DrawMainMember => true;
			public bool DrawSideMember => true;
			public bool DrawFastener => true;
		}

		private static string ReportDemand(double? d, BaseLS controllingLS)
		{
			// Prints - unless there is a value, a controlling state, and that state has a real
			// demand; capacity goes through the same test.
			return d != null && controllingLS != null && controllingLS.HasRealDemand
				? Unit.report(ETUnit.FORCE_UNIT, d.Value)
				: "-";
		}

		private static string Suffix(FWDesign.LS limit)
		{
			switch (limit) {
				case FWDesign.LS.Withdrawal: return "WD";
				case FWDesign.LS.PullThrough: return "PT";
				// Any limit state without a suffix here makes SetLimitStates throw.
				default: throw new IXRARIXException("FWDesign.LS value (" + limit + ") not recognized.");
			}
		}
	}
}

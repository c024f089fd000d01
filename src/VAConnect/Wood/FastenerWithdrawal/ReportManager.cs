/*
 * Builds the wood fastener withdrawal report and exposes its options as inspector properties on
 * one shared instance. Every option setter stores its value, flags the inspector for refresh and
 * signals that the report changed. The two load-key properties turn dropdown text into integer
 * keys, and their choices come from the current design loads. DoWork reads the stored flags and
 * appends report data items in a fixed order: summary, detailed report, adjustment-factor report,
 * then tables. It passes the finished list to the viewer's local report and then calls the
 * completion callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
	public class ReportManager : BaseReportManager
	{
		private bool mIncludeDetailedReport;
		private bool mIncludeDesignSummaryReport;
		/// <summary>
		/// Holds the chosen load key for the detailed report; -1 means the controlling load.
		/// </summary>
		private int mDetailedReportLoad;

		private bool mIncludeCFactorDetailedReport;
		/// <summary>
		/// Holds the load key whose design result feeds the adjustment-factor report; it falls to 0
		/// when the chosen text is not a number.
		/// </summary>
		private int mCFactorDetailedReportLoad;

		/// <summary>
		/// These report items are appended to the inspector properties, and their runtime type
		/// decides both their visibility and which report section they feed.
		/// </summary>
		private readonly List<ReportItem> mItems;
		/// <summary>
		/// The constructor is private, so the instance from Manager is the only one; it hands
		/// ViewFilter.Filter to the base manager.
		/// </summary>
		private ReportManager() : base(ViewFilter.Filter)
		{
		}

		[Browsable(false)]
		public static ReportManager Manager { get; } = new ReportManager();

		[Description("A single report summarizing each limit state check.")]
		[BooleanText("Included")]
		[Category("Summary")]
		[DisplayName("Design Summary")]
		public bool IncludeSummaryReport
		{
			get { return mIncludeDesignSummaryReport; }
			set
			{
				mIncludeDesignSummaryReport = value;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		[DisplayName("Detailed Reports")]
		[Description("A hand-calculation sytle report for the connection design.")]
		[Category("Detailed Reports")]
		[BooleanText("Included")]
		public bool IncludeDetailedReport
		{
			get { return mIncludeDetailedReport; }
			set
			{
				mIncludeDetailedReport = value;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		[StringComboBox]
		[Category("Detailed Reports")]
		[Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
		[DisplayName("Report Load Key")]
		public string DetailedReportLoad
		{
			get
			{
				string value = "No Results";
				if (mCurrentLimitStates.Any())
				{
					// The -1 sentinel is shown as the controlling option, so the dropdown and the
					// stored key stay matched; key 3, for example, shows as "3".
					value = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString(); 
				}
				return value;
			}
			set
			{
				// Text that is not an integer, such as the controlling option, parses to -1;
				// choosing "3" stores 3.
				mDetailedReportLoad = int.TryParse(value, out var result) ? result : -1;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		[Description("A hand-calculation sytle report for the connection design.")]
		[BooleanText("Included")]
		[Category("Adjustment Factor Reports")]
		[DisplayName("Detailed Reports")]
		public bool IncludeCFactorDetailedReport
		{
			get { return mIncludeCFactorDetailedReport; }
			set
			{
				mIncludeCFactorDetailedReport = value;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		[Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
		[StringComboBox]
		[Category("Adjustment Factor Reports")]
		[DisplayName("Report Load Key")]
		public string CFactorDetailedReportLoad
		{
			get
			{
				string value = "No Results";
				if (mCurrentLimitStates.Any())
				{
					// This property has no controlling sentinel, so the stored key is always shown
					// as a number.
					value = mCFactorDetailedReportLoad.ToString();
				}
				return value;
			}
			set
			{
				// A non-numeric choice such as "No Results" stores 0, and that key is later passed
				// to DesignResult.
				mCFactorDetailedReportLoad = int.TryParse(value, out var result) ? result : 0;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		[DisplayName("Controlling Row Only")]
		[Description("Show only the extreme result (largest unity value) in each limit state table.")]
		[Category("Tables")]
		public bool ControllingRowOnly
		{
			get { return mControllingRowOnly; }
			set
			{
				mControllingRowOnly = value;
				InspectorNeedsUpdate = true;
				NotifyReportModified();
			}
		}

		public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
		{
			// Base properties come first and report items follow them, so the items appear after
			// the standard options.
			var props = base.BrowsableProperties().ToList();
			props.AddRange(mItems);

			return props;
		}

		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if (propertyName == nameof(DetailedReportLoad) || propertyName == nameof(CFactorDetailedReportLoad))
			{
				var list = new List<string>();

				// Both dropdowns list the keys of the same design loads, and the controlling
				// option is added only for DetailedReportLoad.
				var source = DesignLoads().Select(l => l.Key.ToString()).ToList();

				// "Controlling" is only offered for the detailed report load
				if (source.Count > 0)
				{
					if (propertyName == nameof(DetailedReportLoad))
						list.Add(mControllingString);
					list.AddRange(source);
				}
				else
					list.Add("No Results");

				return list;
			}

			// Properties that are not load-key dropdowns get no option list.
			return null;
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			// A property ID that matches no item gives null from FirstOrDefault, so the type test
			// fails and the base visibility rule applies.
			if (propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<FWDesignSet>)
			{
				return mIncludeDetailedReport;
			}
			else if (propertyName == nameof(CFactorDetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<FWDesign>)
			{
				return mIncludeCFactorDetailedReport;
			}
			else
			{
				return base.Visible(propertyName, categoryName);
			}
		}

		protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
		{
			var items = new List<RDLCUtilities.ReportDataItem>();

			if (mIncludeDesignSummaryReport)
				DesignSummaryReport(items);

			if (mIncludeDetailedReport)
				DetailedReport(items);

			if (mIncludeCFactorDetailedReport)
				AdjustmentFactorDetailedReport(items);

			// Table items add their own content after the optional reports, whatever the report
			// toggles are set to.
			foreach (var table in mItems.OfType<TableItem>())
				table.Add(items);

			// A placeholder line is added so the viewer still gets a data item when every section
			// is switched off.
			if (items.Count == 0)
				items.Add(new RDLCUtilities.ReportDataItem("The report is empty.", mNextPrefix));

			RDLCUtilities.SetReportViewer(items, viewer.LocalReport);

			// The callback runs only after the data has been loaded into the viewer.
			finished(viewer);
		}

		private void DesignSummaryReport(List<RDLCUtilities.ReportDataItem> items)
		{
			var report = new FWSummaryReport();
			var item = new RDLCUtilities.ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);

			items.Add(item);
		}

		private void DetailedReport(List<RDLCUtilities.ReportDataItem> items)
		{
			items.Add(new RDLCUtilities.ReportDataItem("Wood Fastener Withdrawal: Detailed Reports", mNextPrefix, 16, true));

			// Create a list to place the design items
			var designItems = new List<IRDLCReportObject>();

			// Add the detailing information for the withdrawal connection.
			var design = VAC.Controller.GetProject().DesignSet;
			// Without a design set no detail items are collected, and the section shows "No
			// results exist" under its heading.
			if (design != null)
			{
				foreach (var detail in mItems.OfType<DetailedItem<FWDesignSet>>())
				{
					detail.Add(design, designItems);
				}
			}

			if (designItems.Count > 0)
			{
				AddReport(designItems, items);
            }
            else
			{
				items.Add(new RDLCUtilities.ReportDataItem("No results exist", mNextPrefix));
			}
		}

		private void AdjustmentFactorDetailedReport(List<RDLCUtilities.ReportDataItem> items)
		{
			items.Add(new RDLCUtilities.ReportDataItem("Design Adjustment Factors", mNextPrefix, 16, true));

			// Create a list to place the design items
			var designItems = new List<IRDLCReportObject>();

			// Add the adjustment factor information for the selected design load.
			var design = VAC.Controller.GetProject().DesignSet?.DesignResult(mCFactorDetailedReportLoad);
			if (design != null)
			{
				foreach (var detail in mItems.OfType<DetailedItem<FWDesign>>())
				{
					detail.Add(design, designItems);
				}
			}

			if (designItems.Count > 0)
			{
				AddReport(designItems, items);
			}
			else
			{
				items.Add(new RDLCUtilities.ReportDataItem("No results exist", mNextPrefix));
			}
		}

		private void LoadLegendTable(List<RDLCUtilities.ReportDataItem> items)
		{
			// Legend rows are built from the same design loads that fill the load-key dropdowns.
			var loads = DesignLoads().Select(a => new UIFWUltimateReaction(a)).ToList();
			LoadLegendTable(items, loads);
		}

		private void ModelSummaryText(List<RDLCUtilities.ReportDataItem> items)
		{
			var project = VAC.Controller.GetProject();
			// The settings cast throws InvalidCastException if the project settings are not
			// FastenerWithdrawalSettings.
			ModelSummaryText(items, new UIObject[]
			{
				project.LoadManager.Criteria.ToBuilder(), project.Model.MainMember.ToBuilder(), project.Model.SideMember.ToBuilder(),
				project.Model.Fastener.ToBuilder(), ((FastenerWithdrawalSettings)project.Settings).Parameters.ToWithdrawalBuilder()
			});
		}

		private void LoadComboTable(List<RDLCUtilities.ReportDataItem> items)
		{
			var combos = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
			this.LoadComboTable(items, combos);
		}

		private void DesignLoads(List<RDLCUtilities.ReportDataItem> items)
		{
			var rxns = DesignLoads().Select(a => new UIFWUltimateReaction(a)).ToList();
			var table = new ReflectionTable("Design Loads", typeof(UIFWUltimateReaction));

			items.Add(new RDLCUtilities.ReportDataItem(table.Title, mNextPrefix, 16, true));

			// Only the load key and withdrawal force are shown, which matches the two columns
			// sized by CalcColumnWidths(2, 0.75).
			table.SetVisiblePropertyNames(nameof(UIFWUltimateReaction.LoadKey), nameof(UIFWUltimateReaction.Fwithdrawal));

			table.SetData(rxns);
			// The table is added even when it is empty, and a footnote explains the missing rows.
			if (!rxns.Any()) table.TableData.Footnote = "No design loads exist.";
			items.Add(new RDLCUtilities.ReportDataItem(table.TableData,  mNextPrefix, CalcColumnWidths(2, 0.75)));
		}

		private void DesignTable(List<RDLCUtilities.ReportDataItem> items)
		{
			items.Add(new RDLCUtilities.ReportDataItem("Wood Fastener Withdrawal: Design Summary", mNextPrefix, 16, true));

			// A missing design set becomes an empty sequence, so the table keeps its headings and
			// has zero rows.
			var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<FWDesign>();
			// The five columns match the five headings set below, and there is one row for each
			// result.
			var table = new TableData("Wood Fastener Withdrawal Design", 5, results.Count());

			table.SetHeading("Load Key"); table.SetSubHeading("");
			table.SetHeading("Demand"); table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
			table.SetHeading("Capacity"); table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
			table.SetHeading("Unity"); table.SetSubHeading("");
			table.SetHeading("Limit State"); table.SetSubHeading("");

			foreach (var result in results)
			{
				// Each row reports only the controlling limit state of its result, with forces
				// shown in force units without unit labels.
				var ls = result.ControllingLimitState;

				string loadKey = result.LoadKey.ToString();

				table.SetData(loadKey);
				table.SetData(Unit.show(ETUnit.FORCE_UNIT, ls.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
				table.SetData(Unit.show(ETUnit.FORCE_UNIT, ls.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
				table.SetData(ls.UnityDisplay);
				table.SetData(ls.Title);
			}

			var widths = TableWidths();

			// Sanity check that the column widths span the full table width.
			Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));

			items.Add(new RDLCUtilities.ReportDataItem(table, mNextPrefix, widths));
		}

		private void LimitStateTable(List<RDLCUtilities.ReportDataItem> list, FWDesign.LS ls)
		{
			// Each result is cast to ConnectionCheck<FWDesign.LS> and indexed by ls, and only
			// checks that apply are kept; a null project or design set makes the whole array null.
			AddLimitStateTable(list, FWDesign.Type(ls), FWDesign.Title(ls), VAC.Controller.GetProject()?.DesignSet?.Results.Select(r => ((ConnectionCheck<FWDesign.LS>)r)[ls]).Where(l => l.Applies).ToArray());
		}

		internal static double[] TableWidths()
		{
			// This gives one narrow load-key column, three equal 17/12 columns for demand,
			// capacity and unity, and one wide limit-state column.
			return Enumerable.Empty<double>().Concat(MoreLinq.SequenceOne(0.55)).Concat(Enumerable.Repeat(17.0 / 12.0, 3)).Concat(MoreLinq.SequenceOne(2.53)).ToArray();
		}

		internal static bool Detailable(ConnectionCFactor c)
		{
			// Only CM, Ct, Ceg, Ctn and CM2 return true, and every other factor returns false.
			switch (c)
			{
				case ConnectionCFactor.CM:
				case ConnectionCFactor.Ct:
				case ConnectionCFactor.Ceg:
				case ConnectionCFactor.Ctn:
				case ConnectionCFactor.CM2:
					return true;
				default:
					return false;
			}
		}
	}
}

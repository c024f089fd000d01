/*
 * Builds the column splice report shown in a WinForms ReportViewer from options set in a property
 * inspector. One shared instance holds the options. Its constructor builds the report items: a
 * detailing item, then a detailed report and a table item for each limit state. These are listed
 * after the base properties, and Visible shows or hides them. DoWork gathers report data in a
 * fixed order (summary, detailed reports, tables) and hands it to RDLCUtilities. Every option
 * setter flags the inspector for refresh and signals that the report changed.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.ColumnSplice
{
    using static RDLCUtilities;

    public partial class ReportManager : BaseReportManager
    {
        #region Singleton

        private bool mIncludeDesignSummaryReport = false;
        private bool mIncludeDetailedReport = false;

        /// <summary>
        /// A value of -1 means no load key was chosen. The getter then shows the controlling
        /// option, and the detailed items pass -1 on to DetailedDesignResult.
        /// </summary>
        private int mDetailedReportLoad = -1;

        /// <summary>
        /// Built once in the constructor, so the items and their IDs stay fixed for the life of the
        /// manager.
        /// </summary>
        private readonly List<ReportItem> mItems;

        private ReportManager() : base(ViewFilter.Filter)
        {
            mItems = CreateItems();
        }

        /// <summary>
        /// The detailing report, then for each limit state its detailed report (at the selected
        /// load) and its table, with IDs Prop0, Prop1, ... in that order.
        /// </summary>
        private List<ReportItem> CreateItems()
        {
            int id = 0;
            // Detailing takes Prop0, and each loop pass takes two more IDs. For example, three
            // limit states give seven items, Prop0 to Prop6.
            var items = new List<ReportItem> { new DetailedItem<ColSpliceDesignSet>(x => x?.Detailing, this, true, $"Prop{id++}", "Detailing", "Detailed Reports") };
            // A foreach variable is fresh on each pass, so each pass's lambdas capture their own
            // limit.
            foreach(ColSpliceDesign.LS limit in ColSpliceDesign.ColSpliceLimitStates)
            {
                // mDetailedReportLoad is read when the item is evaluated, not when it is built, so
                // a new load key takes effect without rebuilding the list.
                items.Add(new DetailedItem<ColSpliceDesignSet>(x => x?.DetailedDesignResult(mDetailedReportLoad, ColSpliceDesign.ColSpliceLimitStates)?[limit], this, true, $"Prop{id++}", ColSpliceDesign.Title(limit), "Detailed Reports"));
                items.Add(new TableItem(l => LimitStateTable(l, limit), this, false, $"Prop{id++}", ColSpliceDesign.Title(limit), "Tables", "Click to include a table for this limit state with one row for each design load."));
            }
            return items;
        }

        [Browsable(false)]
        public static ReportManager Manager { get; } = new ReportManager();

        #endregion

        #region Parameters

        [DisplayName("Design Summary"), BooleanText("Included", ""), Category("Summary"),
         Description("A single report summarizing each limit state check.")]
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

        [DisplayName("Detailed Reports"), BooleanText("Included", ""), Category("Detailed Reports"),
         Description("A hand-calculation sytle report for the connection design.")]
        public bool IncludeDetailedReport
        {
            get { return mIncludeDetailedReport; }
            set
            {
                mIncludeDetailedReport = value;
                // The inspector is flagged because Visible depends on this flag for the load key
                // and all detailed items.
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [StringComboBox, DisplayName("Report Load Key"), Category("Detailed Reports"),
         Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string DetailedReportLoad
        {
            get
            {
                string result = "No Results";
                // With no current limit states, the getter returns "No Results" whatever load is
                // stored.
                if(mCurrentLimitStates.Any())
                {
                    result = (mDetailedReportLoad == -1) ? mControllingString : mDetailedReportLoad.ToString();
                }
                return result;
            }
            set
            {
                // Any text that is not an integer maps to -1, such as the controlling option or
                // "No Results". For example, "3" stores 3, while the controlling string stores -1.
                mDetailedReportLoad = int.TryParse(value, out var load) ? load : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [DisplayName("Controlling Row Only"), Category("Tables"),
         Description("Show only the extreme result (largest unity value) in each limit state table.")]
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
        #endregion

        #region Items

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // Base properties come first, followed by the report items in creation order.
            List<IXRARIXPropertyInfo> properties = base.BrowsableProperties().ToList();
            properties.AddRange(mItems);
            return properties;
        }
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // The controlling option is listed first, then each design load key. With no loads
            // there is only "No Results". Any other property gets null.
            if (propertyName == nameof(DetailedReportLoad))
            {
                List<string> options = new List<string>();
                List<string> loads = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if(loads.Count > 0)
                {
                    options.Add(mControllingString);
                    options.AddRange(loads);
                }
                else
                {
                    options.Add("No Results");
                }
                return options;
            }
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Detailed items are found by ID among mItems. Table items and unknown names fall
            // through to the base rule.
            if (propertyName == nameof(DetailedReportLoad) ||
                (mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<ColSpliceDesignSet>))
            {
                return mIncludeDetailedReport;
            }

            return base.Visible(propertyName, categoryName);
        }

        #endregion

        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            var items = new List<ReportDataItem>();
            if(mIncludeDesignSummaryReport)
            {
                DesignSummaryReport(items);
            }
            if(mIncludeDetailedReport)
            {
                DetailedReport(items);
            }
            // Table items are added whatever the two flags say; each TableItem decides for itself
            // whether it contributes.
            foreach(var tableItem in mItems.OfType<TableItem>())
            {
                tableItem.Add(items);
            }
            // The placeholder ensures the viewer always gets at least one item.
            if(items.Count == 0)
            {
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix));
            }

            RDLCUtilities.SetReportViewer(items, viewer.LocalReport);
            finished(viewer);
        }

        #region Design Summary
        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            ColSpliceSummaryReport report = new ColSpliceSummaryReport();
            var item = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(item);
        }
        #endregion

        #region Detailed Report
        private void DetailedReport(List<ReportDataItem> items)
        {
            // The heading is added even when the project has no design set, so "No results exist"
            // follows under it.
            items.Add(new ReportDataItem("Column Splice: Detailed Reports", mNextPrefix, 16, true));
            var reports = new List<IRDLCReportObject>();
            var set = VAC.Controller.GetProject().DesignSet;
            if(set != null)
            {
                foreach(var item in mItems.OfType<DetailedItem<ColSpliceDesignSet>>())
                {
                    item.Add(set, reports);
                }
            }
            if(reports.Count > 0)
            {
                // All gathered report objects are added together in one call, in item order.
                AddReport(reports, items);
            }
            else
            {
                items.Add(new ReportDataItem("No results exist", mNextPrefix));
            }
        }
        #endregion

        #region Limit State Tables
        private void LimitStateTable(List<ReportDataItem> items, ColSpliceDesign.LS limit)
        {
            // With no project or no design set, states is null and is passed on as null.
            var set = VAC.Controller.GetProject()?.DesignSet;
            IReadOnlyList<BaseLS> states = set?.Results
                .Select(r => r[limit])
                .Where(l => l.Applies)
                .Map<IEnumerable<BaseLS>, IReadOnlyList<BaseLS>>(RealDemandOrFirst);
            AddLimitStateTable(items, ColSpliceDesign.Type(limit), ColSpliceDesign.Title(limit), states);
        }

        internal static IReadOnlyList<BaseLS> RealDemandOrFirst(IEnumerable<BaseLS> initial)
        {
            // An array input is reused as is, so it is not enumerated twice.
            BaseLS[] states = initial as BaseLS[] ?? initial.ToArray();
            // If no state has real demand, only the first is kept. For example, three states with
            // no real demand give one row; an empty input stays empty; if any state has real
            // demand, all are kept.
            if(!states.Any(s => s.HasRealDemand))
            {
                return states.Take(1).ToArray();
            }
            return states;
        }
        #endregion

        #region Load Legend Table
        private void LoadLegendTable(List<ReportDataItem> items)
        {
            // One legend row is built for each design load, in DesignLoads order.
            var factored = new List<UIColSpliceUltimateReaction>(DesignLoads().Select(a => new UIColSpliceUltimateReaction(a)));
            LoadLegendTable(items, factored);
        }
        #endregion

        #region Load Combination Table
        private void ModelSummaryText(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            ModelSummaryText(items, project.LoadManager.Criteria.ToBuilder(),
                new UpperColumnBuilder(project.Model.UpperColumn),
                new LowerColumnBuilder(project.Model.LowerColumn),
                project.Model.FlangePlate.ToBuilder());
        }
        private void LoadComboTable(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            var combinations = new List<UIFactoredCombination>(
                project.LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)));
            LoadComboTable(items, combinations);
        }
        #endregion

        #region Input
        private void DesignLoads(List<ReportDataItem> items)
        {
            var table = new List<UIColSpliceUltimateReaction>(DesignLoads().Select(a => new UIColSpliceUltimateReaction(a)));
            // The table's columns come from the row type's properties; only the five named below
            // are shown, in that order.
            ReflectionTable rt = new ReflectionTable("Design Loads", typeof(UIColSpliceUltimateReaction));
            items.Add(new ReportDataItem(rt.Title, mNextPrefix, 16, true));
            rt.SetVisiblePropertyNames(new[] { nameof(UIColSpliceUltimateReaction.LoadKey), nameof(UIColSpliceUltimateReaction.Fux), nameof(UIColSpliceUltimateReaction.Fuy), nameof(UIColSpliceUltimateReaction.Fuz), nameof(UIColSpliceUltimateReaction.Mux) });
            rt.SetData(table);
            if(!table.Any())
            {
                // An empty table is still added, with this footnote in place of rows.
                rt.TableData.Footnote = "No design loads exist.";
            }
            items.Add(new ReportDataItem(rt.TableData, mNextPrefix, CalcColumnWidths(5, 3 / 4.0)));
        }
        #endregion

        #region Design Summary Table
        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Bolted End Plate: Design Summary", mNextPrefix, 16, true));
            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<ColSpliceDesign>();

            // Seven columns with one row per result. The headings and subheadings below are set in
            // pairs, and each row's SetData calls must follow the same column order.
            var table = new TableData("Bolted End Plate Design", 7, results.Count());
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Fux");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Fuy");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Fuz");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Mux");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.MOMENT_UNIT)})");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach(var result in results)
            {
                BaseLS controlling = result.ControllingLimitState;

                string loadKey = result.LoadKey.ToString();
                table.SetData(loadKey);
                // Single throws if no design load, or more than one, has this result's key.
                UltimateLoad load = DesignLoads().Single(l => l.Key == result.LoadKey);
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fzu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.MOMENT_UNIT, load.Mxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(controlling.UnityDisplay);
                table.SetData(controlling.Title);
            }

            var colWidths = CalcColumnWidths();
            // The widths must add up to TABLEWIDTH within 0.001.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, colWidths.Sum(), 0.001));
            items.Add(new ReportDataItem(table, mNextPrefix, colWidths));
        }

        internal static double[] CalcColumnWidths()
        {
            // 0.55 + 5 × 0.85 + 2.53 = 7.33, one width for each of the seven columns of
            // DesignTable.
            return MoreLinq.SequenceOne(0.55).Concat(Enumerable.Repeat(0.85, 5)).Concat(MoreLinq.SequenceOne(2.53)).ToArray();
        }
        #endregion
    }
}

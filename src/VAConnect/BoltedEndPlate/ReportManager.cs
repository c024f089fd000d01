/*
 * Generates the bolted end plate report and exposes its options as inspector properties. The
 * constructor builds a list of report items: a header detailed report, then one detailed report
 * and one table for each limit state. BrowsableProperties appends these items to the base
 * properties, and Visible shows the detailed items only while detailed reports are included.
 * DoWork collects report data in a fixed order: the optional design summary, the optional detailed
 * reports, then every limit state table. It sends the result to the viewer. Each option setter
 * flags the inspector for refresh and notifies that the report changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;

using Microsoft.Reporting.WinForms;

using static IXRARIX.VAConnect.RDLCUtilities;

namespace IXRARIX.VAConnect.BoltedEndPlate {
    using LS = BEPDesign.LS;

    public class ReportManager : BaseReportManager {
        private bool mIncludeDesignSummaryReport = false;
        private bool mIncludeDetailedReport = false;
        /// <summary>
        /// -1 selects the controlling load; any other value is a design load key.
        /// </summary>
        private int mDetailedReportLoad = -1;

        private readonly List<ReportItem> mItems;

        public ReportManager() : base(ViewFilter.Filter) {
            int id = 0;
            // Keys are handed out in creation order. The header gets Prop0. The first limit
            // state's detailed item gets Prop1 and its table gets Prop2, and so on, so each item
            // has a distinct ID for Visible to match.
            string NextKey() => $"Prop{id++}";

            // The selector reads mDetailedReportLoad only when the report is produced, so a later
            // change of load applies to items built here. A null design set or a null detailed
            // result yields null.
            DetailedItem<BEPDesignSet> Detailed(LS limit)
                => new DetailedItem<BEPDesignSet>(set => set?.DetailedDesignResult(mDetailedReportLoad, BEPDesign.BEPLimitStates)?[limit], this, true, NextKey(), BEPDesign.Title(limit), "Detailed Reports", null);

            TableItem Table(Action<List<ReportDataItem>> factory, string display, string category, string description = null)
                => new TableItem(factory, this, false, NextKey(), display, category, description);

            // Each table item calls LimitStateTable for its own limit state when the report is
            // assembled.
            TableItem LimitTable(LS limit)
                => Table(l => LimitStateTable(l, limit), BEPDesign.Title(limit), "Tables", "Click to include a table for this limit state with one row for each design load.");

            mItems = new List<ReportItem> {
                #region header
                new DetailedItem<BEPDesignSet>(x => x?.Detailing, this, true, NextKey(), "Header", "Detailed Reports", "A hand-calculation sytle report showing the design of the header plate and bolts."),
                #endregion header
            };
            // Each limit state has its detailed report and its table.
            foreach (LS limit in BEPDesign.BEPLimitStates) {
                mItems.Add(Detailed(limit));
                mItems.Add(LimitTable(limit));
            }
        }

        /// <summary>
        /// The single shared instance returned by Manager.
        /// </summary>
        private static readonly ReportManager pRManager = new ReportManager();
        #region Public
        [Browsable(false)]
        public static ReportManager Manager => pRManager;

        #region Generate Report Parameters
        [DisplayName("Design Summary")]
        [Description("A single report summarizing each limit state check.")]
        [BooleanText("Included")]
        [Category("Summary")]
        public bool IncludeSummaryReport {
            get => mIncludeDesignSummaryReport;
            set {
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [Category("Detailed Reports")]
        [BooleanText("Included")]
        [DisplayName("Detailed Reports")]
        [Description("A hand-calculation sytle report for the connection design.")]
        public bool IncludeDetailedReport {
            get => mIncludeDetailedReport;
            set {
                mIncludeDetailedReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [DisplayName("Report Load Key")]
        [StringComboBox]
        [Category("Detailed Reports")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string DetailedReportLoad {
            // Shows "No Results" when there are no current limit states. Otherwise it shows the
            // controlling label for -1, or the load key as a number.
            get {
                string value = "No Results";
                if (mCurrentLimitStates.Any()) 
                    value = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();        
                return value;
            }
            set {
                // Any text that is not an integer, including the controlling label and "No
                // Results", resets the selection to the controlling load.
                if (int.TryParse(value, out int result))
                    mDetailedReportLoad = result;
                else
                    mDetailedReportLoad = -1;

                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [Category("Tables")]
        [Description("Show only the extreme result (largest unity value) in each limit state table.")]
        [DisplayName("Controlling Row Only")]
        public bool ControllingRowOnly {
            get => mControllingRowOnly;
            set {
                mControllingRowOnly = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        #endregion Generate Report Parameters
        #endregion Public

        #region BaseReportManager
        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() {
            var result = base.BrowsableProperties().ToList();
            result.AddRange(mItems);
            return result;
        }

        /// <summary>
        /// For the load key combo, the controlling label comes first, followed by each design load
        /// key. For example, loads 1 and 2 give [controlling, "1", "2"]. With no loads the only
        /// option is "No Results". Other properties get null.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName) {
            if (propertyName == nameof(DetailedReportLoad)) {
                var result = new List<string>();
                var options = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if (options.Count > 0) {
                    result.Add(mControllingString);
                    result.AddRange(options);
                } else
                    result.Add("No Results");
                return result;
            }

            return null;
        }
        
        /// <summary>
        /// The load key property and every detailed item, including the header, are hidden unless
        /// detailed reports are included.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName) {
            var item = mItems.FirstOrDefault(i => i.ID == propertyName);
            if (propertyName == nameof(DetailedReportLoad) || (item is DetailedItem<BEPDesignSet>)) 
                return IncludeDetailedReport;
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Table items are added regardless of the two flags, since each TableItem decides in its
        /// own Add whether it contributes.
        /// </summary>
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished) {
            var items = new List<ReportDataItem>();
            if (mIncludeDesignSummaryReport) 
                DesignSummaryReport(items);
            
            if (mIncludeDetailedReport)
                DetailedReport(items);

            foreach (var item in mItems.OfType<TableItem>()) 
                item.Add(items);
          
            // A placeholder line keeps the viewer from receiving an empty list.
            if (items.Count == 0) 
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix, 9));

            SetReportViewer(items, viewer.LocalReport);
            finished(viewer);
        }
        #endregion BaseReportManager

        #region Action
        private void DesignSummaryReport(List<ReportDataItem> items) {
            var report = new BEPSummaryReport();
            var it = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(it);
        }

        /// <summary>
        /// The heading is added even when there is no design set. In that case no reports are
        /// gathered, and the "No results exist" line follows it.
        /// </summary>
        private void DetailedReport(List<ReportDataItem> items) {
            items.Add(new ReportDataItem("Bolted End Plate: Detailed Reports", mNextPrefix, 16d));
            var reports = new List<IRDLCReportObject>();
            var set = VAC.Controller.GetProject().DesignSet;
            if (set != null) {
                foreach (DetailedItem<BEPDesignSet> item in mItems.OfType<DetailedItem<BEPDesignSet>>())
                    item.Add(set, reports);
            }

            if (reports.Count > 0)
                AddReport(reports, items);
            else
                items.Add(new ReportDataItem("No results exist", mNextPrefix, 9d));
        }

        /// <summary>
        /// Wraps each design load for display and delegates to the shared legend table overload.
        /// </summary>
        private void LoadLegendTable(List<ReportDataItem> items) {
            var loads = DesignLoads()
                .Select(a => new UIBEPUltimateReaction(a))
                .ToList();

            LoadLegendTable(items, loads);
        }

        /// <summary>
        /// Gathers a builder for the load criteria and for each model part, then passes them to the
        /// shared summary text overload.
        /// </summary>
        private void ModelSummaryText(List<ReportDataItem> items) {
            var project = VAC.Controller.GetProject();
            var objects = new IXRARIX.Data.UIObject[]{
                project.LoadManager.Criteria.ToBuilder(),
                new BeamBuilder(project.Model.Beam){ ShowOffset = false},
                new ColumnBuilder (project.Model.Column, project.Model.ColumnDesignData, project.Model.EndPlateExtension),
                project.Model.EndPlate.ToBuilder(project.Model.EndPlateConfiguration),
                project.Model.BoltGroup.ToBuilder(),
                project.Model.FlangeWeld.ToBuilder(),
                project.Model.WebWeld.ToBuilder()
            }; 

            ModelSummaryText(items, objects);
        }

        /// <summary>
        /// Wraps each factored combination and delegates to the shared combination table overload.
        /// </summary>
        private void LoadComboTable(List<ReportDataItem> items) {
            var combos = VAC.Controller.GetProject().LoadManager.FactoredCombinations
                .Select(c => new UIFactoredCombination(c))
                .ToList();

            LoadComboTable(items, combos);
        }

        private void DesignLoads(List<ReportDataItem> items) {
            var loads = DesignLoads()
                .Select(a => new UIBEPUltimateReaction(a))
                .ToList();

            // Only the load key, shear and moment columns are shown. With no loads, the table
            // still appears with a footnote.
            var table = new ReflectionTable("Design Loads", typeof(UIBEPUltimateReaction));
            items.Add(new ReportDataItem(table.Title, mNextPrefix, 16d));
            table.SetVisiblePropertyNames(nameof(UIBEPUltimateReaction.LoadKey), nameof(UIBEPUltimateReaction.Fv), nameof(UIBEPUltimateReaction.Mz));
            table.SetData(loads);
            if (!loads.Any()) {
                table.TableData.Footnote = "No design loads exist.";
            }
            items.Add(new ReportDataItem(table.TableData, mNextPrefix, CalcColumnWidths(3, 0.75)));
        }

        /// <summary>
        /// Builds a five column table with one row per design result. Headings and subheadings are
        /// set in column order, and the five SetData calls per result fill one row in the same
        /// order.
        /// </summary>
        private void DesignTable(List<ReportDataItem> items) {
            items.Add(new ReportDataItem("Bolted End Plate: Design Summary", mNextPrefix, 16d));

            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<BEPDesign>();
            var table = new TableData("Bolted End Plate Design", 5, results.Count());
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Fvu");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Mzu");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.MOMENT_UNIT)})");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in results) {
                var controllingLimit = result.ControllingLimitState;
                var loadKey = result.LoadKey.ToString();
                table.SetData(loadKey);
                // Single throws unless exactly one design load has the result's key.
                var load = DesignLoads().Single(l => l.Key == result.LoadKey);
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu));
                table.SetData(Unit.show(ETUnit.MOMENT_UNIT, load.Mzu));
                table.SetData(controllingLimit.UnityDisplay);
                table.SetData(controllingLimit.Title);
            }

            var widths = CalcColumnWidths();
            // Debug check that the five column widths add up to the full table width.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum()));
            items.Add(new ReportDataItem(table, mNextPrefix, widths));
        }

        private void LimitStateTable(List<ReportDataItem> list, BEPDesign.LS ls) {
            // If no limit state in the set has a real demand, only the first one is kept. For
            // example, three results with no real demand give a one row table.
            IReadOnlyList<BaseLS> LimitsFilter(IEnumerable<BaseLS> initial) {
                var items = initial as BaseLS[] ?? initial.ToArray();
                return items.Any(i => i.HasRealDemand) ? items : items.Take(1).ToArray();
            }

            // A null project or design set makes limits null through the null-conditional chain.
            // Otherwise only results where the limit state applies are kept, and the filtered set
            // goes through LimitsFilter.
            var limits = VAC.Controller.GetProject()?
                .DesignSet?.Results
                .Select(r => r[ls])
                .Where(l => l.Applies)
                .Map(LimitsFilter);

            AddLimitStateTable(list, BEPDesign.Type(ls), BEPDesign.Title(ls), limits);
        }

        #endregion Action

        #region Utility
        /// <summary>
        /// Gives 0.55 for the load key column, three equal widths of 4.25 / 3 (about 1.417) for the
        /// force, moment and unity columns, and 2.53 for the limit state column. The total is 0.55
        /// + 4.25 + 2.53 = 7.33.
        /// </summary>
        internal static double[] CalcColumnWidths() 
            => new[] { 0.55 }.Concat(Enumerable.Repeat(4.25 / 3, 3)).Concat(new[] { 2.53 }).ToArray();
        #endregion Utility

    }
}

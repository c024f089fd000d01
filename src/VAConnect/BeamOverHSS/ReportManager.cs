/*
 * Builds an RDLC report for the beam-over-HSS connection from options set in a property inspector,
 * through one shared instance. Each option setter stores its value, flags the inspector for
 * refresh and raises a report-modified notice. DoWork then assembles an ordered list of report
 * items: the design summary, then the detailed reports, then every selected limit-state table. If
 * nothing was added it inserts a placeholder line. The list goes to the report viewer, then the
 * finished callback runs. The entries in mItems are added to the inspector as extra properties and
 * matched by the IDs that NewID hands out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    using static RDLCUtilities;

    internal class ReportManager : BaseReportManager
    {
        /// <summary>
        /// Private, so the only instance is the static sManager exposed through Manager.
        /// </summary>
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        [System.ComponentModel.Browsable(false)]
        public static ReportManager Manager => sManager;

        private bool mIncludeDesignSummaryReport;

        [System.ComponentModel.DisplayName("Design Summary")]
        [BooleanText("Included", "")]
        [System.ComponentModel.Category("Summary")]
        [System.ComponentModel.Description("A single report summarizing each limit state check.")]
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

        private bool mIncludeDetailedReport;
        /// <summary>
        /// Holds the parsed load key for the detailed reports, where -1 means the controlling
        /// choice. Its starting value is 0, not -1.
        /// </summary>
        private int mDetailedReportLoad;

        [System.ComponentModel.DisplayName("Detailed Reports")]
        [System.ComponentModel.Description("A hand-calculation sytle report for the connection design.")]
        [BooleanText("Included", "")]
        [System.ComponentModel.Category("Detailed Reports")]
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

        [System.ComponentModel.Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        [System.ComponentModel.Category("Detailed Reports")]
        [StringComboBox]
        [System.ComponentModel.DisplayName("Report Load Key")]
        public string DetailedReportLoad
        {
            // Gives "No Results" while the base holds no current limit states. Otherwise -1 shows
            // as the controlling text and any other value as its number, so 12 reads back as "12".
            get
            {
                string @default = "No Results";
                if (mCurrentLimitStates.Any()) {
                    @default = (mDetailedReportLoad == -1) ? mControllingString : mDetailedReportLoad.ToString();
                }
                return @default;
            }

            set
            {
                // Any text that is not an integer, such as the controlling option or "No Results"
                // picked from the drop-down, is stored as -1; "12" is stored as 12.
                mDetailedReportLoad = (int.TryParse(value, out int real) ? real : -1);
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Tables")]
        [System.ComponentModel.DisplayName("Controlling Row Only")]
        [System.ComponentModel.Description("Show only the extreme result (largest unity value) in each limit state table.")]
        public bool ControllingRowOnly
        {
            get
            {
                return mControllingRowOnly;
            }
            set
            {
                mControllingRowOnly = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// The base properties come first and the report items follow in list order, so the items
        /// appear after the fixed options.
        /// </summary>
        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            var initial = base.BrowsableProperties().ToList();
            initial.AddRange(mItems);
            return initial;
        }

        private readonly List<ReportItem> mItems = new List<ReportItem>();

        /// <summary>
        /// The load-key drop-down puts the controlling option first and then one entry per design
        /// load key. With no loads it offers only "No Results". Other properties get null, which
        /// means no list.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(DetailedReportLoad))
            {
                var list = new List<string>();
                var loads = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if (loads.Count > 0) {
                    list.Add(mControllingString);
                    list.AddRange(loads);
                } else {
                    list.Add("No Results");
                }
                return list;
            }

            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Both the load-key field and any detailed item are shown only while detailed reports
            // are included; they are found by the ID given to them by NewID. Everything else is
            // left to the base rule.
            if (propertyName == nameof(DetailedReportLoad) || mItems
                    .FirstOrDefault(i => i.ID == propertyName) is DetailedItem<BOHDesignSet>)
            {
                return mIncludeDetailedReport;
            }

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// The order of these steps sets the order of the sections in the rendered report.
        /// </summary>
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            List<ReportDataItem> items = new List<ReportDataItem>();

            if (mIncludeDesignSummaryReport) {
                DesignSummaryReport(items);
            }

            if (mIncludeDetailedReport) {
                DetailedReport(items);
            }

            foreach (var table in mItems.OfType<TableItem>()) {
                table.Add(items);
            }

            // Keeps the viewer from getting an empty item list.
            if (items.Count == 0) {
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix, 9));
            }

            RDLCUtilities.SetReportViewer(items, viewer.LocalReport, true, true);
            finished(viewer);
        }

        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            var report = new BOHSummaryReport();
            // Passes the summary report's layout stream together with its data-insertion callback,
            // so the data is filled in when the item is rendered.
            var item = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(item);
        }

        private void DetailedReport(List<ReportDataItem> items)
        {
            // The heading is added even when no detailed results follow.
            items.Add(new ReportDataItem("Beam Over HSS: Detailed Reports", mNextPrefix, 16, true));
            var reports = new List<IRDLCReportObject>();

            var design = VAC.Controller.GetProject().DesignSet;
            // Without a design set no detailed item is asked, so the "No results exist" line is
            // written instead.
            if(design != null) {
                foreach (var detailed in mItems.OfType<DetailedItem<BOHDesignSet>>()) {
                    detailed.Add(design, reports);
                }
            }
            
            if (reports.Count > 0) {
                AddReport(reports, items);
            } else {
                items.Add(new ReportDataItem("No results exist", mNextPrefix, 9));
            }
        }

        private DetailedItem<BOHDesignSet> DetailedItem(BOHDesign.LS limit)
        {
            // The selector uses the null-conditional operator on both the design set and the
            // result, so a null design or result yields null rather than throwing. The result is
            // read at run time with the current mDetailedReportLoad, so changing the load key
            // later changes what the item reports.
            return new DetailedItem<BOHDesignSet>(x => x?.DetailedDesignResult(mDetailedReportLoad, BOHDesign.BOHLimitStates)?[limit], this, true, NewID(), BOHDesign.Title(limit), "Detailed Reports");
        }

        private void LoadLegendTable(List<ReportDataItem> items)
        {
            var legendData = DesignLoads().Select(a => new UIBOHUltimateReaction(a)).ToList();
            LoadLegendTable(items, legendData);
        }

        private void ModelSummaryText(List<ReportDataItem> items)
        {
            var controller = VAC.Controller.GetProject();
            ModelSummaryText(items, new UIObject[]{
                controller.LoadManager.Criteria.ToBuilder(),
                controller.Model.WShape.ToBuilder(),
                controller.Model.HSS.ToBuilder(),
                controller.Model.CapPlate.ToBuilder(),
                new BoltGroupBuilder(controller.Model.BoltGroup)});
        }

        private void LoadComboTable(List<ReportDataItem> items)
        {
            var comboData = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, comboData);
        }

        private void DesignLoads(List<ReportDataItem> items)
        {
            var loadData = DesignLoads().Select(a => new UIBOHUltimateReaction(a)).ToList();
            // Only three columns are made visible, matching the three widths given below.
            var loadTable = new ReflectionTable("Design Loads", typeof(UIBOHUltimateReaction));
            items.Add(new ReportDataItem(loadTable.Title, mNextPrefix, 16, true));
            loadTable.SetVisiblePropertyNames("LoadKey", "Fa", "Mz");
            loadTable.SetData(loadData);

            if(!loadData.Any())
            {
                loadTable.TableData.Footnote = "No design loads exist.";
            }

            items.Add(new ReportDataItem(loadTable.TableData, mNextPrefix, CalcColumnWidths(3, 0.75)));
        }

        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Beam Over HSS: Design Summary", mNextPrefix, 16, true));
            // A missing design set is treated as an empty result set, which gives a table with
            // headings and no rows.
            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<BOHDesign>();

            // The seven columns must match the seven heading and subheading pairs below. Each row
            // must also supply seven SetData calls in the same order, because the data is filled
            // in row by row.
            TableData table = new TableData("Beam Over HSS Design", 7, results.Count(), null);

            table.SetHeading("Load Key");
            table.SetSubHeading("");

            table.SetHeading("Fvu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            table.SetHeading("Mzu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.MOMENT_UNIT) + ")");

            table.SetHeading("Demand");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            table.SetHeading("Capacity");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            table.SetHeading("Unity");
            table.SetSubHeading("");

            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in results) {
                var lDB = result.ControllingLimitState;
                var loadKeyString = result.LoadKey.ToString();
                table.SetData(loadKeyString);
                // Single throws unless exactly one design load has the result's key, so each
                // result needs one matching load.
                var load = DesignLoads().Single(l=>l.Key == result.LoadKey);

                // The values are formatted in the current display units without a unit suffix,
                // since the units already appear in the subheadings.
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.MOMENT_UNIT, load.Mzu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, lDB.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, lDB.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(lDB.UnityDisplay);
                table.SetData(lDB.Title);
            }

            var widths = DesignTableColumnWidths();
            // The widths add up to 0.55 + 5 × 0.85 + 2.53 = 7.33; this debug check compares that
            // sum with TABLEWIDTH within 0.001.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));

            items.Add(new ReportDataItem(table, mNextPrefix, widths));
        }

        private TableItem TableItem(BOHDesign.LS limit)
        {
            // The factory is kept and runs only when the table is added, so it reads the project's
            // results at that time.
            return TableItem(l => LimitStateTable(l, limit), BOHDesign.Title(limit), "Tables", "Click to include a table for this limit state with one row for each design load.");
        }

        private TableItem TableItem(Action<List<ReportDataItem>> factory, string display, string category, string description = null)
        {
            return new TableItem(factory, this, false, NewID(), display, category, description);
        }

        internal static IReadOnlyList<BaseLS> FilterRealDemand(IEnumerable<BaseLS> initial)
        {
            // An array input is used as it is; any other sequence is enumerated once into an
            // array.
            var set = initial as BaseLS[] ?? initial.ToArray();
            // When no entry has real demand, only the first is kept, so three such entries give
            // one and an empty input stays empty. If any entry has real demand, all of them are
            // returned.
            return !set.Any(i => i.HasRealDemand) ? set.Take(1).ToArray() : set;
        }

        internal static double[] DesignTableColumnWidths()
        {
            // One 0.55 column, five 0.85 columns, then one 2.53 column, giving seven widths for
            // the seven design-table columns.
            return MoreLinq.SequenceOne(0.55).Concat(Enumerable.Repeat(0.85, 5)).Concat(MoreLinq.SequenceOne(2.53)).ToArray();
        }

        static readonly ReportManager sManager = new ReportManager();

        private void LimitStateTable(List<ReportDataItem> list, BOHDesign.LS ls)
        {
            // Each result is reduced to its entry for this limit state and entries that do not
            // apply are dropped. The remaining set then goes through FilterRealDemand. A null
            // project or design set makes the whole argument null through the null-conditional
            // chain.
            AddLimitStateTable(list, BOHDesign.Type(ls), BOHDesign.Title(ls), 
                    VAC.Controller.GetProject()?.DesignSet?.Results
                    .Select(r => r[ls])
                    .Where(l=>l.Applies)
                    .Map(FilterRealDemand));
        }

        private int id;

        private string NewID()
        {
            // The post-increment gives "Prop0", "Prop1" and so on, unique for this instance, and
            // these IDs are what Visible matches items against.
            return $"Prop{id++}";
        }
    }
}

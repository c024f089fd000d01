/*
 * Builds the bolted flange plate report through one shared ReportManager, which the static
 * constructor creates and binds to the shared ViewFilter. Inspector properties switch the design
 * summary and detailed reports on or off and choose a load key. Each setter marks the inspector
 * for refresh and signals that the report changed. When the base class calls DoWork, the enabled
 * sections and then every table item append RDLC data items to one list in a fixed order, and that
 * list is handed to the report viewer. Project data is read from the controller's current project
 * through the GetProject extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.UI;
using IXRARIX.UI.Reporting;
using System.ComponentModel;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// Static instance for Flange Plate settings.
    /// </summary>
    public class ReportManager : BaseReportManager
    {
        bool mIncludeDetailedReport;
        bool mIncludeDesignSummaryReport;
        /// <summary>
        /// Holds the chosen load key number, or -1 when the controlling load is selected or the
        /// text could not be parsed.
        /// </summary>
        int mDetailedReportLoad;
        /// <summary>
        /// Report items whose types decide their role: DetailedItem&lt;CheckSet&gt; entries feed
        /// the detailed report, TableItem entries feed trailing tables, and all of them are exposed
        /// as inspector properties.
        /// </summary>
        readonly List<ReportItem> mItems;
        static readonly ReportManager mManager;

        /// <summary>
        /// Accessor to the Manager that is used to configure reports.
        /// </summary>
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        /// <summary>
        /// Hidden from the inspector so the manager does not list itself as a property.
        /// </summary>
        [Browsable(false)]
        public static ReportManager Manager
        {
            get { return ReportManager.mManager; }
        }

        /// <summary>
        /// Proxy to Include Design Summary Report property.
        /// </summary>
        [Category("Summary")]
        [DisplayName("Design Summary")]
        [BooleanText("Included", "")]
        [Description("A single report summarizing each limit state check.")]
        public Boolean IncludeSummaryReport
        {
            get { return mIncludeDesignSummaryReport; }
            set { mIncludeDesignSummaryReport = value; InspectorNeedsUpdate = true; NotifyReportModified(); }
        }

        [DisplayName("Detailed Reports")]
        [Description("A hand-calculation sytle report for the bolted flange plate design.")]
        [Category("Detailed Reports")]
        [BooleanText("Included", "")]
        public Boolean IncludeDetailedReport
        {
            get { return mIncludeDetailedReport; }
            set { mIncludeDetailedReport = value; InspectorNeedsUpdate = true; NotifyReportModified(); }
        }

        [StringComboBox]
        [DisplayName("Report Load Key")]
        [Category("Detailed Reports")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string DetailedReportLoad
        {
            get
            {
                // Shown when no limit states are current, whatever key was stored.
                var result = "No Results";

                if(mCurrentLimitStates.Any())
                {
                    // A stored -1 shows the controlling label; any other value shows its number,
                    // for example 3 shows "3".
                    result = mDetailedReportLoad == -1
                        ? mControllingString
                        : mDetailedReportLoad.ToString();
                }

                return result;
            }
            set
            {
                // Any text that does not parse as an integer, including the controlling label or
                // "No Results", becomes -1, so picking the controlling entry from the drop-down
                // selects it.
                mDetailedReportLoad = Int32.TryParse(value, out var choice) ? choice : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [Description("Show only the extreme result (largest unity value) in each limit state table.")]
        [DisplayName("Controlling Row Only")]
        [Category("Tables")]
        public bool ControllingRowOnly
        {
            get { return mControllingRowOnly; }
            set { mControllingRowOnly = value; InspectorNeedsUpdate = true; NotifyReportModified(); }
        }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // Copies the base properties into a new list so the report items can be appended after
            // them without changing the base sequence.
            var r = base.BrowsableProperties().ToList();
            r.AddRange(mItems);
            return r;
        }
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Only the load key combo gets options; any other property name returns null.
            if (propertyName == nameof(DetailedReportLoad))
            {
                var load_options = new List<string>();
                var keys = DesignLoads().Select(l => l.Key.ToString()).ToList();

                // The controlling label comes first, followed by each design load key as text, so
                // the controlling entry is always offered whenever loads exist.
                if (keys.Count > 0)
                {
                    load_options.Add(mControllingString);
                    load_options.AddRange(keys);
                }
                else
                {
                    load_options.Add("No Results");
                }

                return load_options;
            }

            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The load key and every detailed item are shown only while the detailed report is
            // included; a property name that matches no item falls through to the base rule.
            if (propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<CheckSet>)
            {
                return mIncludeDetailedReport;
            }
            else
            {
                return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// Invoked by the base class. Creates the report.
        /// </summary>
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            // Sections are appended in order, summary then detailed report then table items, and
            // that order becomes the order of the rendered report.
            var designData = new List<RDLCUtilities.ReportDataItem>();

            if (mIncludeDesignSummaryReport)
            {
                DesignSummaryReport(designData);
            }

            if (mIncludeDetailedReport)
            {
                DetailedReport(designData);
            }


            foreach (var i in mItems.OfType<TableItem>())
            {
                i.Add(designData);
            }

            // Adds a single placeholder line so the viewer never receives an empty list.
            if (designData.Count == 0) designData.Add(new RDLCUtilities.ReportDataItem("The report is empty.", mNextPrefix, 9, false));

            RDLCUtilities.SetReportViewer(designData, viewer.LocalReport, true, true);
            // The callback runs only after the report data has been placed on the viewer.
            finished(viewer);
        }

        void DesignSummaryReport(List<RDLCUtilities.ReportDataItem> items)
        {
            var summary = new BFPSummaryReport();
            // The summary report supplies its own layout stream and a callback that fills in its
            // data.
            items.Add(new RDLCUtilities.ReportDataItem(summary.ReportStream,
                mNextPrefix, summary.InsertReportData));
        }

        void DetailedReport(List<RDLCUtilities.ReportDataItem> items)
        {
            items.Add(new RDLCUtilities.ReportDataItem($"Bolted Flange Plate: Detailed Reports", mNextPrefix, 16, true));

            var list = new List<IRDLCReportObject>();
            // When the project has no checks, no detailed item is asked to add anything and the
            // "No results exist" line is written instead.
            var design_results = Extensions.GetProject(VAC.Controller).Checks;
            if (design_results != null)
            {
                foreach (var d in mItems.OfType<DetailedItem<CheckSet>>())
                {
                    d.Add(design_results, list);
                }
            }

            if(list.Count > 0)
            {
                AddReport(list, items);
            }
            else
            {
                items.Add(new RDLCUtilities.ReportDataItem($"No results exist", mNextPrefix, 9, false));
            }
        }

        void LoadLegendTable(List<RDLCUtilities.ReportDataItem> items)
        {
            // Wraps each design load so it can be shown as a row of the legend table.
            var load_legend = (from l in DesignLoads() select new UIUltimateReaction(l)).ToList();
            LoadLegendTable(items, load_legend);
        }
        void ModelSummaryText(List<RDLCUtilities.ReportDataItem> items)
        {
            IBoltedFlangePlateProject p = Extensions.GetProject(VAC.Controller);
            // The model summary lists the load criteria, beam, support, tab weld, tab and flange
            // plate builders in this order.
            ModelSummaryText(items, new UIObject[] { p.LoadManager.Criteria.ToBuilder(), p.Model.Beam.ToBuilder(), p.Model.Support.ToBuilder(), p.Model.TabWeld.ToBuilder(), p.Model.Tab.ToBuilder(), p.Model.FlangePlate.ToBuilder() });
        }

        void LoadComboTable(List<RDLCUtilities.ReportDataItem> items)
        {
            var combinations = (from c in Extensions.GetProject(VAC.Controller).LoadManager.FactoredCombinations select new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, combinations);
        }
        void DesignLoads(List<RDLCUtilities.ReportDataItem> items)
        {
            var tableData = new ReflectionTable("Design Loads", typeof(UIUltimateReaction), null);
            items.Add(new RDLCUtilities.ReportDataItem(tableData.Title, mNextPrefix, 16, true));

            var loads = DesignLoads().Select(l => new UIUltimateReaction(l)).ToList();
            // Only these four columns are shown, which matches the four columns whose widths
            // CalcColumnWidths receives.
            tableData.SetVisiblePropertyNames(new[] { "LoadKey", "Fv", "Fa", "Mz" });
            tableData.SetData(loads);
            // An empty load list still produces the table, with a footnote in place of rows.
            if (loads.Any() == false)
            {
                tableData.TableData.Footnote = "No design loads exist.";
            }
            items.Add(new RDLCUtilities.ReportDataItem(tableData.TableData, mNextPrefix, CalcColumnWidths(4, 0.75)));
        }

        void DesignTable(List<RDLCUtilities.ReportDataItem> items)
        {
            items.Add(new RDLCUtilities.ReportDataItem($"Bolted Flange Plate: Design Summary", mNextPrefix, 16, true));


            // A missing checks object yields an empty sequence, so the table is built with a
            // heading and zero rows.
            var results = Extensions.GetProject(VAC.Controller).Checks?.Results ?? Enumerable.Empty<Check>();
            var results_count = results.Count();

            // Eight columns are declared, and each heading is followed by its sub-heading; eight
            // SetData calls per row fill one row in the same order.
            var tableData = new TableData("Bolted Flange Plate Design", 8, results_count, null);
            tableData.SetHeading("Load Key");
            tableData.SetSubHeading("");
            tableData.SetHeading("Fvu");
            tableData.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            tableData.SetHeading("Fau");
            tableData.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            tableData.SetHeading("Mzu");
            tableData.SetSubHeading("(" + Unit.showUnit(ETUnit.MOMENT_UNIT) + ")");
            tableData.SetHeading("Demand");
            tableData.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            tableData.SetHeading("Capacity");
            tableData.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            tableData.SetHeading("Unity");
            tableData.SetSubHeading("");
            tableData.SetHeading("Limit State");
            tableData.SetSubHeading("");

            foreach (var result in results)
            {
                var l = result.ControllingLimitState;

                var key = result.LoadKey.ToString();
                tableData.SetData(key);

                // Single requires exactly one design load to share each result's load key; none or
                // several throws.
                var load = DesignLoads().Single(d => d.Key == result.LoadKey);
                tableData.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                tableData.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                tableData.SetData(Unit.show(ETUnit.MOMENT_UNIT, load.Mzu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));

                tableData.SetData(Unit.show(ETUnit.FORCE_UNIT, l.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                tableData.SetData(Unit.show(ETUnit.FORCE_UNIT, l.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                tableData.SetData(l.UnityDisplay);

                tableData.SetData(l.Title);
            }


            // The widths sum to 0.55 + 6 × 0.7083 + 2.53 = 7.33, and the debug check asserts that
            // this total equals TABLEWIDTH within 0.001.
            var widths = CalculateWidths();
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));
            items.Add(new RDLCUtilities.ReportDataItem(tableData, mNextPrefix, widths));
        }

        static ReportManager()
        {
            ReportManager.mManager = new ReportManager();
        }

        void AddLimitStateTable(List<RDLCUtilities.ReportDataItem> list, Check.LS ls)
        {
            // Only limit states marked as applying are passed on; when the project or its checks
            // are null, the array passed is null.
            AddLimitStateTable(list, Check.Type(ls), Check.Title(ls, false), Extensions.GetProject(VAC.Controller)?.Checks
                ?.Results
                .Select(r => r[ls])
                .Where(l => l.Applies)
                .ToArray());
        }

        internal static double[] CalculateWidths()
        {
            // Gives eight column widths, one narrow key column, six equal value columns and a wide
            // limit state column, matching the eight columns of the design table.
            return Enumerable.Concat(Enumerable.Concat(MoreLinq.SequenceOne(0.55), Enumerable.Repeat(0.7083333333333334, 6)), MoreLinq.SequenceOne(2.53)).ToArray();
        }
    }
}

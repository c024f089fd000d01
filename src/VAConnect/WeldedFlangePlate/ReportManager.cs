/*
 * Builds the welded flange plate report from sections the user selects and pushes it into a
 * ReportViewer. A single instance, reached through Manager, exposes section switches and a load
 * selection as inspector properties; each setter flags the inspector for refresh and raises a
 * report-modified notice. DoWork assembles ReportDataItem entries in a set order: design summary,
 * detailed limit state reports, then each table item, with an empty-report note as fallback. Items
 * in mItems get IDs from a running counter and read the project checks and design loads only when
 * the report is built.
 */
using System.Linq;
using Microsoft.Reporting.WinForms;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Reporting;
using IXRARIX.VAConnect.Design;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    using static RDLCUtilities;

	/// <summary>
	/// Manages the powertoys like set of reports that can be generated for this App
	/// </summary>
	public class ReportManager : BaseReportManager
    {
        /// <summary>
        /// Both sections start excluded, so until one is switched on or a table item adds rows,
        /// DoWork yields only the empty-report line.
        /// </summary>
        private bool mIncludeDetailedReport = false;
        private bool mIncludeDesignSummaryReport = false;
        /// <summary>
        /// Load key for the detailed report; -1 stands for the controlling load.
        /// </summary>
        private int mDetailedReportLoad = -1;
        
        /// <summary>
        /// Holds the detailed and table items; BrowsableProperties shows them in the inspector,
        /// while DoWork and Visible pick them out by type.
        /// </summary>
        private readonly System.Collections.Generic.List<ReportItem> mItems;

        /// <summary>
        /// Private, so sManager is the only instance.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        public static ReportManager Manager => sManager;

        #region Properties
        [IXRARIX.Core.Utility.Reflection.BooleanText("Included", "")]
        [System.ComponentModel.DisplayName("Design Summary")]
        [System.ComponentModel.Description("A single report summarizing each limit state check.")]
        [System.ComponentModel.Category("Summary")]
        public bool IncludeSummaryReport
        {
            get => mIncludeDesignSummaryReport;
            set
            {
                this.mIncludeDesignSummaryReport = value;
                this.InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Detailed Reports")]
        [System.ComponentModel.Description("A hand-calculation sytle report for the welded flange plate design.")]
        [System.ComponentModel.DisplayName("Detailed Reports")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("Included", "")]
        public bool IncludeDetailedReport
        {
            get => mIncludeDetailedReport;
            set
            {
                this.mIncludeDetailedReport = value;
                this.InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.DisplayName("Report Load Key")]
        [System.ComponentModel.Category("Detailed Reports")]
        [IXRARIX.Core.Utility.Reflection.StringComboBox]
        [System.ComponentModel.Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string DetailedReportLoad
        {
            get
            {
                // Shown whenever there are no limit state results, whatever load was selected.
                string ret = "No Results";

                if (mCurrentLimitStates.Any())
                {
                    // Example: after setting "3" the getter returns "3"; after a non-numeric
                    // choice it returns the controlling option text.
                    ret = this.mDetailedReportLoad == -1 ? mControllingString :
                        this.mDetailedReportLoad.ToString();
                }

                return ret;
            }
            set
            {
                // Any text that is not an integer maps to -1, so picking the controlling option
                // resets the selection; a parsed key is not checked against the design loads.
                this.mDetailedReportLoad = int.TryParse(value, out int res) ? res : -1;
                this.InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.DisplayName("Controlling Row Only")]
        [System.ComponentModel.Description("Show only the extreme result (largest unity value) in each limit state table.")]
        [System.ComponentModel.Category("Tables")]
        public bool ControllingRowOnly
        {
            get => mControllingRowOnly;
            set
            {
                this.mControllingRowOnly = value;
                this.InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

#endregion

        public override System.Collections.Generic.IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // ToList makes a new list, so appending the items leaves the base result untouched.
            var ret = base.BrowsableProperties().ToList();
            ret.AddRange(mItems);
            return ret;
        }

        public override System.Collections.Generic.IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "DetailedReportLoad")
            {
                var ret = new System.Collections.Generic.List<string>();
                // The controlling option comes first, then one entry per design load key; with no
                // loads the list holds only "No Results", matching what the getter shows.
                var loadnames = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if (loadnames.Count > 0)
                {
                    ret.Add(mControllingString);
                    ret.AddRange(loadnames);
                }
                else
                {
                    ret.Add("No Results");
                }
                return ret;
            }
            else
            {
                // Other properties get no options from this override.
                return null;
            }
        }
        
        public override bool Visible(string propertyName, string categoryName)
        {
            // The load selector and every detailed limit state item are hidden unless the detailed
            // report is included; table items and other properties follow the base rule.
            if(propertyName == "DetailedReportLoad" || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<CheckSet>)
            {
                return mIncludeDetailedReport;
            }

            return base.Visible(propertyName, categoryName);
        }

        protected override void DoWork(ReportViewer viewer, System.Action<ReportViewer> finished)
        {
            var items = new System.Collections.Generic.List<ReportDataItem>();

            if (mIncludeDesignSummaryReport)
            {
                DesignSummaryReport(items);
            }

            if (mIncludeDetailedReport)
            {
                DetailedReport(items);
            }

            // Table items run after the summary and detailed sections, each appending its own
            // rows; whether an item adds anything is decided inside the item.
            foreach(var item in mItems.OfType<TableItem>())
            {
                item.Add(items);
            }

            // With nothing selected, the viewer still gets one 9-point text line.
            if (items.Count == 0)
            {
                items.Add(new ReportDataItem("The report is empty.", this.mNextPrefix, 9, false));
            }

            SetReportViewer(items, viewer.LocalReport, true, true);
            // The callback runs only after SetReportViewer returns, with the same viewer.
            finished(viewer);
        }

        private void DesignSummaryReport(System.Collections.Generic.List<ReportDataItem> items)
        {
            var report = new WFPSummaryReport();
            // The summary report supplies its own layout stream and a callback that fills in its
            // data.
            var dataitem = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(dataitem);
        }

        private void DetailedReport(System.Collections.Generic.List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Welded Flange Plate: Detailed Reports", this.mNextPrefix, 16, true));
            var ris = new System.Collections.Generic.List<IRDLCReportObject>();
            // Without project checks, no item is asked for objects, so the heading is followed by
            // the "No results exist" note.
            var set = VAC.Controller.GetProject().Checks;
            if (set != null)
            {
                foreach (var item in mItems.OfType<DetailedItem<CheckSet>>())
                {
                    item.Add(set, ris);
                }
            }

            if (ris.Count > 0)
            {
                AddReport(ris, items);
            }
            else
            {
                var str = "No results exist";
                items.Add(new ReportDataItem(str, this.mNextPrefix, 9d, false));
            }
        }

        private ReportItem CreateLimitStateDetailedItem(Check.LS limit)
        {
            string id = DetailID();
            // The lambda reads mDetailedReportLoad when the item runs, not when it is created, so
            // a later change of load key applies; a null set or a missing result yields null.
            return new DetailedItem<CheckSet>(set => set?.DetailedDesignResult(mDetailedReportLoad, Check.WeldedFlangePlateLimitStates)?[limit], this, true, id, Check.Title(limit, false), "Detailed Reports", null);
        }

        private ReportItem CreateLimitStateTableItem(Check.LS limit)
        {
            string id = DetailID();
            // Each table item is off by default and builds its table from the checks only when the
            // report is built.
            return new TableItem(l => AddLimitStateTable(l, limit), this, false, id, Check.Title(limit, false), "Tables", "Click to include a table for this limit state with one row for each design load.");
        }

        private ReportItem CreateTableItem(System.Action<System.Collections.Generic.List<ReportDataItem>> factory, string display, string category, string description = null)
        {
            string id = DetailID();
            return new TableItem(factory, this, false, id, display, category, description);
        }

        private string DetailID()
        {
            // Gives each created item a distinct property ID (Prop0, Prop1 and so on) in creation
            // order; the counter never goes back, so IDs are not reused.
            var ret = string.Format("Prop{0}", this.id);
            this.id++;
            return ret;
        }
        
        private static readonly ReportManager sManager = new ReportManager();

        private int id = 0;

        private void AddLimitStateTable(System.Collections.Generic.List<ReportDataItem> items, Check.LS limit)
        {
            var type = Check.Type(limit);
            var title = Check.Title(limit, false);
            // Keeps only the checks in which this limit state applies, giving one row per design
            // load; if the project or its checks are null, the whole chain gives null.
            var results = VAC.Controller.GetProject()?.Checks?.Results
                .Select(r => r[limit])
                .Where(l => l.Applies)
                .ToArray();
            AddLimitStateTable(items, type, title, results);
        }
        
        private void LoadLegendTable(System.Collections.Generic.List<ReportDataItem> items)
        {
            // Wraps each design load for display before the shared legend table is built.
            var loads = DesignLoads().Select(l => new UIUltimateReaction(l)).ToList();
            this.LoadLegendTable(items, loads);
        }

        private void ModelSummaryText(System.Collections.Generic.List<ReportDataItem> items)
        {
            var data = VAC.Controller.GetProject();
            // Passes the load criteria and each model part as builders to the shared summary text
            // helper.
            this.ModelSummaryText(items, data.LoadManager.Criteria.ToBuilder(), data.Model.Beam.ToBuilder(), data.Model.Support.ToBuilder(),
                data.Model.TabWeld.ToBuilder(), data.Model.Tab.ToBuilder(), data.Model.TopPlate.ToBuilder(), data.Model.BottomPlate.ToBuilder());
        }

        private void LoadComboTable(System.Collections.Generic.List<ReportDataItem> items)
        {
            // Wraps each factored combination for display before the shared combination table is
            // built.
            var combs = VAC.Controller.GetProject().
                LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            this.LoadComboTable(items, combs);
        }

        private void DesignLoads(System.Collections.Generic.List<ReportDataItem> items)
        {
            var table = new ReflectionTable("Design Loads", typeof(UltimateLoad), null);
            items.Add(new ReportDataItem(table.Title, this.mNextPrefix, 16, true));
            var uuis = DesignLoads().Select(uul => new UIUltimateReaction(uul)).ToList();

            // Only LoadKey, Fv, Fa and Mz are shown, so the widths are computed for four columns.
            table.SetVisiblePropertyNames("LoadKey", "Fv", "Fa", "Mz");
            table.SetData(uuis);
            items.Add(new ReportDataItem(table.TableData, this.mNextPrefix, CalcColumnWidths(4, 0.75)));

            // The table is added even when it is empty, and the note is placed after it.
            if (!uuis.Any())
            {
                items.Add(new ReportDataItem("No design loads exist.", this.mNextPrefix, 9, false));
            }
        }

        /// <summary>
        /// Eight widths for the design table: 0.550 for the load key, six of 0.70833 (4.25
        /// together) and 2.530 for the limit state title, which sum to 7.33.
        /// </summary>
        internal static double[] ColumnWidths() => MoreLinq.SequenceOne(0.550)
            .Concat(Enumerable.Repeat(0.7083333333333334, 6))
            .Concat(MoreLinq.SequenceOne(2.530)).ToArray();

        private void DesignTable(System.Collections.Generic.List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Welded Flange Plate: Design Summary", this.mNextPrefix, 16d, true));
            // With no checks there are zero rows, which leaves a table with headings only.
            var rows = VAC.Controller.GetProject().Checks?.Results ?? Enumerable.Empty<Check>();
            var count = rows.Count();
            // Eight columns, matching the eight heading/subheading pairs set below and the eight
            // widths from ColumnWidths.
            var data = new TableData("Welded Flange Plate Design", 8, count, null);

            //headings properties
            data.SetHeading("Load Key");
            // Every heading is followed by its subheading, and unitless columns get an empty one.
            data.SetSubHeading("");

            data.SetHeading("Fvu");
            data.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            data.SetHeading("Fau");
            data.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            data.SetHeading("Mzu");
            data.SetSubHeading("(" + Unit.showUnit(ETUnit.MOMENT_UNIT) + ")");

            data.SetHeading("Demand");
            data.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            data.SetHeading("Capacity");
            data.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            data.SetHeading("Unity");
            data.SetSubHeading("");

            data.SetHeading("Limit State");
            data.SetSubHeading("");

            // Cells are filled in heading order, eight per row, so adding or dropping a SetData
            // call shifts every later column.
            foreach (var item in rows)
            {
                //Get the limit state result
                var ls = item.ControllingLimitState;

                var loadkey = item.LoadKey.ToString();

                data.SetData(loadkey);

                // Single requires exactly one design load with this check's key; finding none or
                // several throws an exception.
                var design = DesignLoads().Single(l => l.Key == item.LoadKey);

                data.SetData(Unit.show(ETUnit.FORCE_UNIT, design.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                data.SetData(Unit.show(ETUnit.FORCE_UNIT, design.Fxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                data.SetData(Unit.show(ETUnit.MOMENT_UNIT, design.Mzu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                data.SetData(Unit.show(ETUnit.FORCE_UNIT, ls.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));    //Demand
                data.SetData(Unit.show(ETUnit.FORCE_UNIT, ls.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));      //Capacity
                data.SetData(ls.UnityDisplay); //Display of unity ratio
                data.SetData(ls.Title);    //The limit state string;
            }

            var widths = ColumnWidths();
            // Debug check that the column widths add up to TABLEWIDTH within 0.001, so changing
            // one width needs an offsetting change elsewhere.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));
            items.Add(new ReportDataItem(data, this.mNextPrefix, widths));
        }
    }
}

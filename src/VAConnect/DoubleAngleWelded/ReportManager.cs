/*
 * Builds the RDLC report for the double angle welded connection and exposes its options as
 * inspector properties. The constructor makes one detailed item and one limit state table item for
 * each entry in Check.DoubleAngleWeldedLimitStates. BrowsableProperties appends these after the
 * base properties so each appears as its own option. DoWork collects report data items in a fixed
 * order (design summary, detailed reports, then the requested tables) and hands them to the
 * viewer. Each option setter flags the inspector for refresh and reports that the report changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using static IXRARIX.VAConnect.RDLCUtilities;
using Microsoft.Reporting.WinForms;
using static IXRARIX.VAConnect.DoubleAngleWelded.Check;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    public class ReportManager : BaseReportManager
    {
        #region Singleton

        /// <summary>
        /// Shared instance created when the class is first used; the constructor is public, so this
        /// is not the only possible instance.
        /// </summary>
        private static readonly ReportManager mReportManager = new ReportManager();

        [Browsable(false)]
        public static ReportManager Manager => mReportManager;

        #endregion
        
        #region Summary
        /// <summary>
        /// Controls whether DoWork adds the detailed section, and whether Visible shows the load
        /// key and the detailed items.
        /// </summary>
        private bool mIncludeDetailedReport;
        /// <summary>
        /// Controls whether DoWork adds the design summary report.
        /// </summary>
        private bool mIncludeDesignSummaryReport;
        
        [Category("Summary")]
        [Description("A single report summarizing each limit state check.")]
        [BooleanText("Included", "")]
        [DisplayName("Design Summary")]
        public bool IncludeSummaryReport
        {
            get => mIncludeDesignSummaryReport;
            set
            {
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        #endregion

        #region DetailedReport
        [Category("Detailed Reports")]
        [DisplayName("Detailed Reports")]
        [BooleanText("Included", "")]
        [Description("A hand-calculation sytle report for the double angle welded design.")]
        public bool IncludeDetailedReport
        {
            get => mIncludeDetailedReport;
            set
            {
                mIncludeDetailedReport = value;
                // The inspector must refresh here because Visible shows or hides the load key and
                // every detailed item based on this flag.
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Load key for the detailed report; -1 stands for the controlling load. The value is
        /// passed straight to DetailedDesignResult.
        /// </summary>
        private int mDetailedReportLoad;

        [DisplayName("Report Load Key")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        [Category("Detailed Reports")]
        [StringComboBox]
        public string DetailedReportLoad
        {
            get
            {
                // With no limit states the getter shows "No Results". Otherwise -1 shows the
                // controlling option, and any other value shows its number, so 3 gives "3".
                var load = "No Results";
                
                if(mCurrentLimitStates.Any())
                    load = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();
                
                return load;
            }
            set
            {
                // Any text that is not an integer, such as the controlling option or "No Results",
                // is stored as -1; "12" is stored as 12.
                mDetailedReportLoad = int.TryParse(value, out int load) ? load : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        #endregion

        #region Tables
        // For the limit state tables, the option is to show only the controlling row or all rows
        // This option applies to all limit state tables
        [DisplayName("Controlling Row Only")]
        [Description("Show only the extreme result (largest unity value) in each limit state table.")]
        [Category("Tables")]
        public bool ControllingRowOnly
        {
            get => mControllingRowOnly;
            set
            {
                mControllingRowOnly = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        #endregion

        // Create a property for each table that can be included
        private readonly List<ReportItem> mItems;

        /// <summary>
        /// The base manager is given the shared view filter.
        /// </summary>
        public ReportManager() : base(ViewFilter.Filter)
        {
            var id = 0;

            // Each item gets the next ID in creation order ("Prop0", "Prop1", …). Visible matches
            // these IDs against property names. With three limit states, the detailed items get
            // Prop0–Prop2 and the tables get Prop3–Prop5.
            string NextId() => string.Format("Prop{0}", id++);

            TableItem Table(Action<List<ReportDataItem>> factory, string display, string category, string description = null)
                => new TableItem(factory, this, false, NextId(), display, category, description);

            // The factory asks the check set for the detailed result at the chosen load key and
            // takes this limit's entry. A null set or a null result gives null instead of
            // throwing.
            DetailedItem<CheckSet> Detailed(LS limit)
                => new DetailedItem<CheckSet>(
                    set => set?.DetailedDesignResult(mDetailedReportLoad, Check.DoubleAngleWeldedLimitStates)?[limit],
                    this, true, NextId(), Title(limit, false), "Detailed Reports", null);

            // Every table item for a limit state is filled by LimitState with one row per
            // applicable design result.
            TableItem LimitTable(LS limit)
                => Table(l => LimitState(l, limit), Title(limit, false), "Tables",
                    "Click to include a table for this limit state with one row for each design load.");

            // Detailed items come first, then one table per limit state in the same order.
            mItems = new List<ReportItem>();
            mItems.AddRange(Check.DoubleAngleWeldedLimitStates.Select(Detailed));
            mItems.AddRange(Check.DoubleAngleWeldedLimitStates.Select(LimitTable));
        }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // The base properties are copied first so the report items are listed after them.
            var properties = new List<IXRARIXPropertyInfo>(base.BrowsableProperties());
            properties.AddRange(mItems);
            return properties;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(DetailedReportLoad):
                    var result = new List<string>();
                    // The options come from the current design loads, with each key shown as text.
                    var loadKeys = DesignLoads().Select(l => l.Key.ToString()).ToList();
                    
                    // When loads exist, the controlling option comes first, followed by each key.
                    // When none exist, the only choice is "No Results", which the setter turns
                    // into -1.
                    if(loadKeys.Count > 0)
                    {
                        result.Add(mControllingString);
                        result.AddRange(loadKeys);
                    }
                    else
                    {
                        result.Add("No Results");
                    }
                    
                    return result;
            }

            // Every other property has no drop-down options.
            return null;
        }
        
        public override bool Visible(string propertyName, string categoryName)
        {
            // Check for the DetailedReportLoad (special case), or if this report item is a DetailedItem
            if (propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<CheckSet>)
                return mIncludeDetailedReport;
            // All other properties follow the base visibility rules.
            return base.Visible(propertyName, categoryName);
        }
        
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            var items = new List<ReportDataItem>();
            
            if (mIncludeDesignSummaryReport)
                DesignSummaryReport(items);
            
            // Do the detailed report for this type of connection
            if (mIncludeDetailedReport)
                DetailedReport(items);
            
            // Do the table items that have been individually requested
            foreach (TableItem table in mItems.OfType<TableItem>())
                table.Add(items);

            // If the report would otherwise have no components, set the item here
            if (items.Count == 0)
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix));
            
            // The collected items are placed on the viewer's local report before the finished
            // callback runs.
            RDLCUtilities.SetReportViewer(items, viewer.LocalReport);
            finished(viewer);
        }
        
        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            // The summary is one item built from DAWSummaryReport's report stream and its data
            // insert callback.
            var daw = new DAWSummaryReport();
            var item = new ReportDataItem(daw.ReportStream, mNextPrefix, daw.InsertReportData);
            items.Add(item);
        }

        private void DetailedReport(List<ReportDataItem> items)
        {
            // Start with the general title, the others will have specifics
            items.Add(new RDLCUtilities.ReportDataItem("Double Angle Welded: Detailed Reports", 
                mNextPrefix, 16d, true));
            
            List<IRDLCReportObject> list = new List<IRDLCReportObject>();
            // With a null design set no detailed item adds anything, so only the heading and the
            // "No results exist" note appear.
            var check = VAC.Controller.GetProject().DesignSet;
            
            if (check != null)
            {
                // Each detailed item appends its object to the list in limit state order.
                foreach (DetailedItem<CheckSet> detailed in mItems.OfType<DetailedItem<CheckSet>>())
                    detailed.Add(check, list);
            }
            
            
            if (list.Count > 0)
            {
                AddReport(list, items);
                return;
            }
            items.Add(new RDLCUtilities.ReportDataItem("No results exist", mNextPrefix));
        }

        private void LoadLegendTable(List<ReportDataItem> items)
        {
            // Each design load is wrapped in UIUltimateReaction before being passed to the shared
            // legend table builder.
            var loads = DesignLoads().Select(l=>new UIUltimateReaction(l)).ToList();

            LoadLegendTable(items, loads);
        }

        private void ModelSummaryText(List<ReportDataItem> items)
        {
            // Show general items for this type of connection
            // Include project criteria, beam and connecting shape
            var p = VAC.Controller.GetProject();
            // The criteria, connection, beam and support are passed as builders; the beam comes
            // from DAWSpecific and may be null.
            ModelSummaryText(items, p.LoadManager.Criteria.ToBuilder(), p.Model.DoubleAngleWelded.ToBuilder(),
                DAWSpecific.Instance.DisplayBeam(), p.Model.Support.ToBuilder());
        }
        
        private void LoadComboTable(List<ReportDataItem> items)
        {
            // One wrapped row per factored combination in the project's load manager.
            var loadFactors = VAC.Controller.GetProject().LoadManager.FactoredCombinations
                .Select(c => new UIFactoredCombination(c)).ToList();

            LoadComboTable(items, loadFactors);
        }
        private void DesignLoads(List<ReportDataItem> items)
        {
            // Design Loads are the currently requested ultimate reactions.
            var table = new ReflectionTable("Design Loads", typeof(UltimateLoad), null);
            items.Add(new ReportDataItem(table.Title, mNextPrefix, 16d, true));

            var loads = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();

            // Only the load key and Fv columns are shown, which matches the two widths asked for
            // below.
            table.SetVisiblePropertyNames("LoadKey", "Fv");

            table.SetData(loads);

            // An empty table still gets added, carrying a footnote in place of rows.
            if (!loads.Any())
                table.TableData.Footnote = "No design loads exist.";

            items.Add(new ReportDataItem(table.TableData, mNextPrefix, CalcColumnWidths(2, 0.75)));
        }

        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new RDLCUtilities.ReportDataItem(
                "Double Angle Welded: Design Summary", mNextPrefix, 16d, true));
            // A missing design set gives zero results, so the table is sized for zero rows and has
            // only headings.
            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<Check>();

            int count = results.Count();
            // The six columns match the six SetHeading calls below and the six widths from
            // CalcColumnWidths.
            var table = new TableData("Double Angle Welded Design", 6, count);
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Fvu");
            table.SetSubHeading("(" + Core.Units.Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Demand");
            table.SetSubHeading("(" + Core.Units.Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Capacity");
            table.SetSubHeading("(" + Core.Units.Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in results)
            {
                // Each row reports the result's controlling limit state: its demand, strength,
                // unity and title.
                var ls = result.ControllingLimitState;
                var key = result.LoadKey.ToString();
                table.SetData(key);
                // Single throws unless exactly one design load has this result's key.
                var load = DesignLoads().Single(l => l.Key == result.LoadKey);
                table.SetData(Core.Units.Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Core.Units.Unit.show(ETUnit.FORCE_UNIT, ls.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Core.Units.Unit.show(ETUnit.FORCE_UNIT, ls.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(ls.UnityDisplay);
                table.SetData(ls.Title);
            }

            var columns = CalcColumnWidths();
            // The six widths add up to 7.33, and they must equal TABLEWIDTH within 0.001.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, columns.Sum(), 0.001));
            items.Add(new RDLCUtilities.ReportDataItem(table, mNextPrefix, columns));
        }
        
        /* Constants - strewn throughout this page, but pulled up in case of modifications */
        internal static double[] CalcColumnWidths()
        {
            // Widths are in heading order (load key, Fvu, demand, capacity, unity, limit state).
            // Any change must keep the sum equal to TABLEWIDTH for the check in DesignTable.
            return new double[] {.55, 1.0625, 1.0625, 1.0625, 1.0625, 2.53 };
        }
        
        private void LimitState(List<ReportDataItem> list, LS ls)
        {
            // From every result this takes the entry for this limit state and keeps only those
            // that apply. With no project or no design set, null is passed instead of an array.
            AddLimitStateTable(list, Check.Type(ls), Title(ls, false),
                VAC.Controller.GetProject()?.DesignSet?.Results.Select(r => r[ls]).Where(l => l.Applies).ToArray());
        }
    }
}

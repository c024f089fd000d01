/*
 * Builds the double angle bolted/welded report. DoWork collects report data items from the design
 * summary, the detailed reports and every table item in mItems, passes them to
 * RDLCUtilities.SetReportViewer, and then calls the finished callback. For the inspector, it adds
 * mItems as extra browsable properties, offers load keys for the detailed load dropdown, and hides
 * the detailed-only entries while detailed reports are off. The table builders read the current
 * project's design set, load manager and model each time they run.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Reporting;
using static IXRARIX.VAConnect.RDLCUtilities;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public partial class ReportManager : BaseReportManager
    {
        /// <summary>
        /// Creates the single instance returned by Manager.
        /// </summary>
        static ReportManager()
        {
            mInstance = new ReportManager();
        }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // The base list is copied before appending, so mItems entries follow the base
            // properties.
            var properties = base.BrowsableProperties().ToList();
            properties.AddRange(mItems);
            return properties;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(DetailedReportLoad))
            {
                var options = new List<string>();
                var loads = DesignLoads()
                    .Select(l => l.Key.ToString())
                    .ToList();

                // The controlling option is offered only when at least one design load exists;
                // otherwise the only entry is "No Results". For example, loads 1 and 2 give the
                // controlling string, "1" and "2".
                if (loads.Count > 0)
                {
                    options.Add(mControllingString);
                    options.AddRange(loads);
                }
                else options.Add("No Results");

                return options;
            }

            // Any other property gets null, meaning this class supplies no dropdown list for it.
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The load selector and the detailed items follow the Detailed Reports switch. All
            // other properties use the base rule.
            if (propertyName == nameof(DetailedReportLoad) || 
                    mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<CheckSet>)
            {
                return mIncludeDetailedReport;
            }
            return base.Visible(propertyName, categoryName);
        }

        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            var items = new List<ReportDataItem>();

            // This order sets the report layout: summary first, then detailed reports, then table
            // items in mItems order.
            if (mIncludeDesignSummaryReport)
                DesignSummaryReport(items);

            if (mIncludeDetailedReport) 
                DetailedReport(items);

            foreach (var item in mItems.OfType<TableItem>())
                item.Add(items);

            // Guarantees the viewer always receives at least one item.
            if (items.Count == 0) 
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix, fontSize: 9, useBold: false));

            RDLCUtilities.SetReportViewer(items, viewer.LocalReport);
            finished(viewer);
        }

        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            //instantiate class to generate design summary report information
            var reportManager = new DABWSummaryReport();
            var title = new ReportDataItem(reportManager.ReportStream, mNextPrefix, reportManager.InsertReportData);
            items.Add(title);
        }

        #region Detailed Report

        /// <summary>
        /// The heading is always added. Each detailed item appends report objects for the design
        /// set into ports. AddReport runs only when at least one was added; otherwise, including
        /// when the design set is null, a "No results exist" line follows.
        /// </summary>
        private void DetailedReport(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Double Angle Bolted/Welded: Detailed Reports", mNextPrefix, fontSize: 16, useBold: true));

            var ports = new List<IRDLCReportObject>();
            var set = VAC.Controller.GetProject().DesignSet;
            if (set != null)
            {
                foreach (var item in mItems.OfType<DetailedItem<CheckSet>>())
                    item.Add(set, ports);
            }
            if (ports.Count > 0) AddReport(ports, items);
            else items.Add(new ReportDataItem("No results exist", mNextPrefix, fontSize: 9, useBold: false));
        }

        /// <summary>
        /// Takes each result's entry for the limit state and keeps only those that apply. With no
        /// project or no design set, the whole chain yields null, and null is passed on.
        /// </summary>
        private void LimitStateTable(List<ReportDataItem> list, Check.LS ls)
            => AddLimitStateTable(list, Check.Type(ls), Check.Title(ls, false), VAC.Controller.GetProject()?.DesignSet?.Results
                .Select(r => r[ls])
                .Where(l => l.Applies)
                .ToArray());
        #endregion

        #region Design Table
        private void LoadLegendTable(List<ReportDataItem> items)
        {
            var designLoads = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();
            LoadLegendTable(items, designLoads);
        }

        private void ModelSummaryText(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            ModelSummaryText(items, project.LoadManager.Criteria.ToBuilder(), project.Model.DoubleAngleBoltedWelded.ToBuilder(),
                DABWSpecific.Instance.DisplayBeam(), project.Model.Support.ToBuilder());
        }

        private void LoadComboTable(List<ReportDataItem> items)
        {
            var combos = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, combos);
        }

        private void DesignLoads(List<ReportDataItem> items)
        {
            var loadTable = new ReflectionTable("Design Loads", typeof(UIUltimateReaction), null);
            items.Add(new ReportDataItem(loadTable.Title, mNextPrefix, 16, true));

            var loads = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();
            // Only the load key and the two force columns are shown, which matches the three
            // widths from CalcColumnWidths(3, 0.75).
            loadTable.SetVisiblePropertyNames(new[] { nameof(UIUltimateReaction.LoadKey), nameof(UIUltimateReaction.Fv), nameof(UIUltimateReaction.Fa) });
            loadTable.SetData(loads);
            // An empty table is still added, with a footnote instead of rows.
            if (!loads.Any()) loadTable.TableData.Footnote = "No design loads exist.";
            items.Add(new ReportDataItem(loadTable.TableData, mNextPrefix, CalcColumnWidths(3, 0.75)));
        }

        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Double Angle Bolted/Welded: Design Summary", mNextPrefix, 16, true));

            // A null design set gives zero rows, so the table has headings only.
            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<Check>();
            var count = results.Count();
            // The seven columns match the seven headings set below, and there is one row per
            // result.
            var table = new TableData("Double Angle Bolted/Welded Design", 7, count);

            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Fvu");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Fau");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Demand");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Capacity");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in results)
            {
                var controlling = result.ControllingLimitState;
                var key = result.LoadKey.ToString();

                table.SetData(key);

                //show unit differently...
                var load = DesignLoads().Single(l => l.Key == result.LoadKey);
                // Single throws unless exactly one design load has the result's key. Values are
                // shown without a unit suffix because the subheadings already carry the force
                // unit.
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fxu, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
                // Demand, capacity, unity and title all come from the result's controlling limit
                // state.
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controlling.Demand, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controlling.Strength, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
                table.SetData(controlling.UnityDisplay);
                table.SetData(controlling.Title);
            }

            var widths = DesignTableColumnWidths();
            // Widths must sum to TABLEWIDTH within 0.001: 0.55 + 5 × 0.85 + 2.53 = 7.33.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));
            items.Add(new ReportDataItem(table, mNextPrefix, widths));
        }
        #endregion

        /// <summary>
        /// One narrow load key column, five equal columns for the four force values and unity, and
        /// a wide last column for the limit state title.
        /// </summary>
        internal static double[] DesignTableColumnWidths()
            => MoreLinq.SequenceOne(0.55)
                .Concat(Enumerable.Repeat(0.85, 5))
                .Concat(MoreLinq.SequenceOne(2.53))
                .ToArray();
    }
}

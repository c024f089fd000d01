/*
 * Builds shear tab report content for a ReportViewer through one shared instance, reached by
 * Manager, which also supplies the properties shown in the report inspector. The constructor
 * creates a detailed-report item and a table item for each shear tab limit state. The inspector
 * shows these items next to the base properties. Each property setter flags the inspector for
 * refresh and reports the change. DoWork collects ReportDataItem entries from the summary report,
 * the detailed reports and each table item, then passes them to RDLCUtilities.SetReportViewer
 * before handing the viewer to the finished callback.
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


namespace IXRARIX.VAConnect.ShearTab
{
    using ReportDataItem = RDLCUtilities.ReportDataItem;

    public class ReportManager : BaseReportManager
    {


        #region Fields
        private bool mIncludeDetailedReport;

        private bool mIncludeDesignSummaryReport;

        /// <summary>
        /// Load key used by the detailed reports; -1 selects the controlling option, and any other
        /// value is shown as that number.
        /// </summary>
        private int mDetailedReportLoad; 
        #endregion

        #region Singleton

        /// <summary>
        /// Holds two items per limit state, a detailed item then a table item, with IDs Prop0,
        /// Prop1 and so on; Visible matches on these IDs.
        /// </summary>
        readonly List<ReportItem> mItems;

        private static readonly ReportManager sManager = new ReportManager();

        private ReportManager() : base(ViewFilter.Filter)
        {
            mItems = new List<ReportItem>();
            // The counter runs across all limit states so IDs never repeat: the first limit state
            // gets Prop0 and Prop1, the second Prop2 and Prop3.
            int nextId = 0;
            foreach (ShearTabDesign.LS limit in ShearTabDesign.ShearTabLimitStates)
            {
                string id;
                //detailed report                        
                {
                    id = $"Prop{nextId++}";
                    // The lambda reads mDetailedReportLoad each time it runs, so a new load key
                    // applies to later reports without rebuilding the items; a null design set or
                    // result yields null through the ?. chain.
                    var reportItem = new DetailedItem<ShearTabDesignSet>(
                            x => x?.DetailedDesignResult(mDetailedReportLoad, ShearTabDesign.ShearTabLimitStates)?[limit],
                            this, true, id, ShearTabDesign.Title(limit), "Detailed Reports", null);
                    mItems.Add(reportItem);
                }

                //limit state table
                {
                    id = $"Prop{nextId++}";
                    // The table item defers to AddLimitStateTable for the limit state captured in
                    // this iteration.
                    var reportItem = new TableItem(l => AddLimitStateTable(l, limit),
                            this, false, id, ShearTabDesign.Title(limit), "Tables", "Click to include a table for this limit state with one row for each design load.");
                    mItems.Add(reportItem);
                }
            }
        }

        #endregion Singleton

        /// <summary>
        /// Kept out of the inspector so the static accessor is not shown as a property.
        /// </summary>
        [Browsable(false)]
        public static ReportManager Manager => sManager;

        #region Properties

        [Category("Summary")]
        [DisplayName("Design Summary")]
        [BooleanText("Included", "")]
        [Description("A single report summarizing each limit state check.")]
        public bool IncludeSummaryReport
        {
            get { return mIncludeDesignSummaryReport; }
            set
            {
                // Every setter here follows the same order: store the value, flag the inspector
                // for refresh, then notify that the report changed.
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [Category("Detailed Reports")]
        [DisplayName("Detailed Reports")]
        [BooleanText("Included", "")]
        [Description("A hand-calculation sytle report for the shear tab design.")]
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


        [DisplayName("Report Load Key")]
        [Category("Detailed Reports")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        [StringComboBox]
        public string DetailedReportLoad
        {
            get
            {
                string controlling = "No Results";
                // With no current limit states the text is "No Results"; otherwise -1 shows the
                // controlling option and any other key shows as its number, e.g. 3 gives "3".
                if (mCurrentLimitStates.Any()) controlling = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();

                return controlling;
            }
            set
            {
                // Text that does not parse as an int, such as "No Results", stores -1 and so
                // selects the controlling option.
                mDetailedReportLoad = int.TryParse(value, out int iValue) ? iValue : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [DisplayName("Controlling Row Only")]
        [Category("Tables")]
        [Description("Show only the extreme result (largest unity value) in each limit state table.")]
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

        

        #endregion Properties

        #region Overrides

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            var fixedProperties = base.BrowsableProperties().ToList();
            // Appends the per-limit-state items after the base properties so the inspector shows
            // them as well.
            fixedProperties.AddRange(mItems);
            return fixedProperties;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // The list starts with the controlling option, followed by every design load key; with
            // no loads it holds only "No Results". Other properties get null.
            if (propertyName == nameof(DetailedReportLoad))
            {
                List<string> ls = new List<string>();
                List<string> load = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if (load.Count > 0)
                {
                    ls.Add(mControllingString);
                    ls.AddRange(load);
                }
                else ls.Add("No Results");

                return ls;
            }
            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The load key and every detailed item appear only while detailed reports are
            // included; table items and all other properties defer to the base rule.
            if (propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<ShearTabDesignSet> ) return mIncludeDetailedReport;
            else return base.Visible(propertyName, categoryName);
        }

        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            List<ReportDataItem> items = new List<ReportDataItem>();

            // Order in the report: summary first, then detailed reports, then each table item in
            // limit-state order.
            if (mIncludeDesignSummaryReport) DesignSummaryReport(items);

            if (mIncludeDetailedReport) DetailedReport(items);

            foreach (var tableItem in mItems.OfType<TableItem>())
            {
                tableItem.Add(items);
            }

            // Adds a short message when nothing was added, so the viewer never gets an empty list.
            if (items.Count == 0) items.Add(new ReportDataItem("The report is empty.", mNextPrefix, 9, false));

            RDLCUtilities.SetReportViewer(items, viewer.LocalReport, true, true);

            finished(viewer);
        }

        #endregion Overrides

        #region Reports

        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            STSummaryReport vaReport = new STSummaryReport();
            // The segment carries the summary report's stream together with its InsertReportData
            // callback, which fills in the data.
            ReportDataItem summaryReportSegment = new ReportDataItem(vaReport.ReportStream, mNextPrefix, vaReport.InsertReportData);
            items.Add(summaryReportSegment);
        }

        private void DetailedReport(List<ReportDataItem> items)
        {
            // The heading is added even when there are no results; the "No results exist" line
            // then follows it.
            items.Add(new ReportDataItem($"Shear Tab: Detailed Reports", mNextPrefix, 16, true));
            var results = new List<IRDLCReportObject>();
            var resultSet = Extensions.GetProject(VAC.Controller).DesignSet;
            // With no design set no detailed item runs, so results stays empty and only the
            // no-results line appears.
            if (resultSet != null)
            {
                foreach (var item in mItems.OfType<DetailedItem<ShearTabDesignSet>>())
                {
                    item.Add(resultSet, results);
                }
            }

            if (results.Count > 0) AddReport(results, items);
            else items.Add(new ReportDataItem($"No results exist", mNextPrefix, 9, false));
        }

        private void AddLimitStateTable(List<ReportDataItem> list, ShearTabDesign.LS ls)
        {
            // Takes this limit state's entry from each design result and keeps only those that
            // apply; a missing project or design set passes null.
            AddLimitStateTable(list, ShearTabDesign.Type(ls), ShearTabDesign.Title(ls), Extensions.GetProject(VAC.Controller)?.DesignSet?.Results.Select(r => r[ls]).Where(l => l.Applies).ToArray());
        }

        private void LoadLegendTable(List<ReportDataItem> items)
        {
            // Wraps each design load so the shared legend table helper can show it.
            var ls = DesignLoads().Select(a => new UIUltimateShearTabReaction(a)).ToList();
            LoadLegendTable(items, ls);
        }

        private void ModelSummaryText(List<ReportDataItem> items)
        {
            var pm = Extensions.GetProject(VAC.Controller);
            ModelSummaryText(items, new UIObject[] { pm.LoadManager.Criteria.ToBuilder(), pm.Model.Tab.ToBuilder(), pm.Model.Weld.ToBuilder(), STSpecific.Instance.DisplayBeam(), pm.Model.Support.ToBuilder() });
        }

        private void LoadComboTable(List<ReportDataItem> items)
        {
            var combos = Extensions.GetProject(VAC.Controller).LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, combos);
        }

        private void DesignLoads(List<ReportDataItem> items)
        {
            var table = new IXRARIX.UI.Reporting.ReflectionTable("Design Loads", typeof(UIUltimateShearTabReaction));
            items.Add(new ReportDataItem(table.Title, mNextPrefix, 16, true));
            var ls = DesignLoads().Select(a => new UIUltimateShearTabReaction(a)).ToList();
            // Limits the table to three columns (load key, Fv, Fa), matching the three column
            // widths given below.
            table.SetVisiblePropertyNames(nameof(UIUltimateShearTabReaction.LoadKey), nameof(UIUltimateShearTabReaction.Fv), nameof(UIUltimateShearTabReaction.Fa));
            table.SetData(ls);
            if (!ls.Any())
            {
                // An empty load list still produces the table, with a footnote explaining why it
                // has no rows.
                table.TableData.Footnote = "No design loads exist.";
            }
            items.Add(new ReportDataItem(table.TableData, mNextPrefix, CalcColumnWidths(3, 0.75)));
        }

        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Shear Tab: Design Summary", mNextPrefix, 16, true));
            var design = Extensions.GetProject(VAC.Controller).DesignSet?.Results;

            // Row count is zero when there is no design set; the table has seven columns.
            int c = design?.Count() ?? 0;

            var table = new TableData("Shear Tab Design", 7, c);

            // Each heading and subheading pair defines one column in order, and the seven SetData
            // calls per row below must follow the same order.
            table.SetHeading($"Load Key");
            table.SetSubHeading("");

            table.SetHeading($"Fvu");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");

            table.SetHeading($"Fau");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");

            table.SetHeading($"Demand");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");

            table.SetHeading($"Capacity");
            table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");

            table.SetHeading("Unity");
            table.SetSubHeading("");

            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in design ?? Enumerable.Empty<ShearTabDesign>())
            {
                // Each row reports only the controlling limit state of that design result.
                BaseLS controlling = result.ControllingLimitState;

                string loadKey = result.LoadKey.ToString(); //key string for the reported load

                table.SetData(loadKey);

                // Single requires exactly one design load with this result's key and throws if
                // there are none or several.
                var l = DesignLoads().Single(load => load.Key == result.LoadKey);

                // The Fvu column is filled from Fyu and the Fau column from Fxu.
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, l.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, l.Fxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controlling.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controlling.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(controlling.UnityDisplay);
                table.SetData(controlling.Title);
            }

            // The widths add up to 0.55 + 5 × 0.85 + 2.53 = 7.33, which the check below compares
            // with TABLEWIDTH to within 0.001.
            double[] cs = TableColumns();

            //make sure the width of the table equals the expect width (width of the results)

            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(cs.Sum(), 0.001));

            items.Add(new ReportDataItem(table, mNextPrefix, cs));
        }
        internal static double[] TableColumns()
        {
            // Gives seven widths in the column order of DesignTable: one for the load key, five
            // equal ones, then a wide column for the limit state title.
            IEnumerable<double> columns =
                0.55.SequenceOne()     //load key	
                .Concat(Enumerable.Repeat(0.85, 5))     //Fvu, Fau, Demand, Capacity, Unity
                .Concat(2.53.SequenceOne());        //Limit State

            return columns.ToArray();
        }

        #endregion Reports
    }
}

/*
 * Assembles the double angle bolted report for a report viewer from user toggles: a design
 * summary, detailed hand-calculation reports per limit state, and optional tables held in mItems.
 * DoWork collects ReportDataItem entries in order. If nothing was added, it falls back to a
 * one-line notice, then hands the list to RDLCUtilities before calling the finished callback. The
 * detailed report load is stored as an integer key, with -1 meaning the controlling load, and
 * detailed items built through ItemFactory read it when they run. DABSpecific gives the host this
 * manager, the inspector and the display beam through one shared instance.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Core.Units;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Reporting;
using static IXRARIX.VAConnect.RDLCUtilities;
using Microsoft.Reporting.WinForms;
using System.ComponentModel;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    public class ReportManager : BaseReportManager
    {
        /// <summary>
        /// Each backing field's setter also flags the inspector for refresh and raises a
        /// report-modified notification, so the viewer is rebuilt.
        /// </summary>
        bool mIncludeDetailedReport;
        bool mIncludeDesignSummaryReport;
        /// <summary>
        /// Chosen load key for detailed reports; -1 stands for the controlling load.
        /// </summary>
        int mDetailedReportLoad;

        /// <summary>
        /// Extra inspector rows (detailed items and tables), appended to the browsable properties
        /// and walked by DoWork and DetailedReport in list order.
        /// </summary>
        readonly List<ReportItem> mItems;

        /// <summary>
        /// Single shared instance; the constructor is private, so Manager is how it is reached.
        /// </summary>
        static readonly ReportManager mManager = new ReportManager();
        
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        [Browsable(false)]
        public static ReportManager Manager { get { return mManager; } }
        
        [IXRARIX.Core.Utility.Reflection.BooleanText("Included", "")]
        [Description("A single report summarizing each limit state check.")]
        [Category("Summary")]
        [DisplayName("Design Summary")]
        public bool IncludeSummaryReport { get { return mIncludeDesignSummaryReport; } set { mIncludeDesignSummaryReport = value; InspectorNeedsUpdate = true; NotifyReportModified(); } }
        
        [IXRARIX.Core.Utility.Reflection.BooleanText("Included", "")]
        
        [Description("A hand-calculation sytle report for the double angle bolted design.")]
        [DisplayName("Detailed Reports")]
        [Category("Detailed Reports")]
        public bool IncludeDetailedReport { get { return mIncludeDetailedReport; } set { mIncludeDetailedReport = value; InspectorNeedsUpdate = true; NotifyReportModified(); } }

        [DisplayName("Report Load Key")]
        [IXRARIX.Core.Utility.Reflection.StringComboBox]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        [Category("Detailed Reports")]
        public string DetailedReportLoad
        {
            get
            {
                // Shows "No Results" while there are no current limit states; otherwise -1 is
                // shown as the controlling option text and any other key as its number, matching
                // the strings StringDropDownOptions offers.
                string display = "No Results";

                if (mCurrentLimitStates.Any())
                {
                    display = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();
                }
                
                return display;
            }
            // Any text that is not an integer, including the controlling option and "No Results",
            // falls back to -1; e.g. "3" stores 3, while the controlling text stores -1.
            set { mDetailedReportLoad = (int.TryParse(value, out var key)) ? key : -1; InspectorNeedsUpdate = true; NotifyReportModified(); }
        }
        
        [Description("Show only the extreme result (largest unity value) in each limit state table.")]
        [Category("Tables")]
        [DisplayName("Controlling Row Only")]
        public bool ControllingRowOnly { get { return mControllingRowOnly; } set { mControllingRowOnly = value; InspectorNeedsUpdate = true; NotifyReportModified(); } }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            var list = base.BrowsableProperties().ToList();

            // Base properties come first, so the extra items appear after the fixed options.
            list.AddRange(mItems);

            return list;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Only the load key combo gets options: the controlling choice followed by each design
            // load key, or a lone "No Results" when there are none; null is returned for every
            // other property.
            if (propertyName == "DetailedReportLoad")
            {
                var list = new List<string>();

                var legends = DesignLoads().Select(l => l.Key.ToString()).ToList();

                if (legends.Count > 0)
                {
                    list.Add(mControllingString);
                    list.AddRange(legends);
                }
                else
                {
                    list.Add("No Results");
                }

                return list;
            }

            return null;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The load key and each detailed item are shown only while detailed reports are
            // included; FirstOrDefault yields null for an unknown ID, which fails the type test
            // and falls through to the base rule.
            if (propertyName == "DetailedReportLoad" ||
                mItems.FirstOrDefault(i => i.ID == propertyName) is BaseReportManager.DetailedItem<CheckSet> detailed)
            {
                return mIncludeDetailedReport;
            }

            return base.Visible(propertyName, categoryName);
        }
        
        protected override void DoWork(ReportViewer viewer, System.Action<ReportViewer> finished)
        {
            var list = new List<ReportDataItem>();

            // This order fixes the order in the viewer: summary, then detailed reports, then each
            // table item in mItems order.
            if (mIncludeDesignSummaryReport) DesignSummaryReport(list);
            if (mIncludeDetailedReport) DetailedReport(list);

            foreach (var item in mItems.OfType<TableItem>())
            {
                item.Add(list);
            }

            // The notice keeps the viewer from rendering a blank report when every section is off.
            if (list.Count == 0)
            {
                list.Add(new ReportDataItem("The report is empty.", mNextPrefix, 9, false));
            }

            RDLCUtilities.SetReportViewer(list, viewer.LocalReport, true, true);
            finished(viewer);
        }

        void DesignSummaryReport(List<RDLCUtilities.ReportDataItem> items)
        {
            // The summary is a separate report whose stream and data-insertion callback are
            // wrapped in one item.
            DABSummaryReport report = new DABSummaryReport();
            ReportDataItem summary = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(summary);
        }
        
        void DetailedReport(List<ReportDataItem> items)
        {
            // The heading is added even when no results follow it.
            items.Add(new ReportDataItem("Double Angle Bolted: Detailed Reports", mNextPrefix, 16, true));

            var list = new List<IRDLCReportObject>();

            var design = VAC.Controller.GetProject().DesignSet;
            // Without a design set, no detailed item is asked for content, so the fallback notice
            // is shown.
            if (design != null)
            {
                foreach (DetailedItem<CheckSet> detailed in mItems.OfType<DetailedItem<CheckSet>>())
                {
                    detailed.Add(design, list);
                }
            }

            if (list.Count > 0)
            {
                AddReport(list, items);
            }
            else
            {
                items.Add(new ReportDataItem("No results exist", mNextPrefix, 9, false));
            }
        }

        void LoadLegendTable(List<ReportDataItem> items)
        {
            var combos = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();
            LoadLegendTable(items, combos);
        }

        void ModelSummaryText(List<ReportDataItem> items)
        {
            IDoubleAngleBoltedProject doubleAngle = VAC.Controller.GetProject();
            // Criteria, connection, beam and support are summarized in that order; the beam entry
            // may be null when the model has no beam.
            UIObject[] settings = {
                doubleAngle.LoadManager.Criteria.ToBuilder(),
                doubleAngle.Model.DoubleAngleBolted.ToBuilder(),
                DABSpecific.Instance.DisplayBeam(),
                doubleAngle.Model.Support.ToBuilder()
            };
            ModelSummaryText(items, settings);
        }

        void LoadComboTable(List<ReportDataItem> items)
        {
            var combos = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, combos);
        }

        void DesignLoads(List<ReportDataItem> items)
        {
            ReflectionTable table = new ReflectionTable(
                "Design Loads",
                typeof(UIUltimateReaction));

            items.Add(new ReportDataItem(table.Title, mNextPrefix, 16, true));

            var list = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();

            // Only the key and the two force columns are shown, matching the three widths computed
            // below with factor 0.75.
            table.SetVisiblePropertyNames(new[] { "LoadKey", "Fv", "Fa" });
            table.SetData(list);

            // An empty table still appears, with a footnote explaining why.
            if (!list.Any())
            {
                table.TableData.Footnote = "No design loads exist.";
            }

            const double columnWidthFactor = 0.75;
            var columnWidths = CalcColumnWidths(3, columnWidthFactor);

            items.Add(new ReportDataItem(table.TableData, mNextPrefix, columnWidths));
        }

        void DesignTable(List<RDLCUtilities.ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Double Angle Bolted: Design Summary", mNextPrefix, 16.0, true));

            int numberOfRows;
            
            TableData table;

            // A missing design set gives an empty row set, so the table keeps its headings with
            // zero rows.
            var set = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<Check>();
            numberOfRows = set.Count();
            // Seven heading and subheading pairs are set, and each row below makes seven SetData
            // calls in the same column order.
            table = new TableData("Double Angle Bolted Design", 7, numberOfRows);
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Fvu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Fau");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Demand");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Capacity");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");

            foreach (var result in set) {
                var controllingLS = result.ControllingLimitState;

                var load_key = result.LoadKey.ToString();
                table.SetData(load_key);

                // Single throws if no design load, or more than one, has this result's key, so
                // each result needs exactly one matching load.
                var ultimateLoad = DesignLoads().Single(l => l.Key == result.LoadKey);
                // Forces are printed without unit text because the subheadings already carry the
                // unit.
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, ultimateLoad.Fyu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, ultimateLoad.Fxu, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));

                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controllingLS.Demand, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(ETUnit.FORCE_UNIT, controllingLS.Strength, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT));
                table.SetData(controllingLS.UnityDisplay);

                table.SetData(controllingLS.Title);
            }

            var columnWidths = DesignTableColumnWidths();

            // The widths sum to 0.55 + 5 × 0.85 + 2.53 = 7.33, which this check compares against
            // TABLEWIDTH within 0.001.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, columnWidths.Sum(), 0.001));

            items.Add(new ReportDataItem(table, mNextPrefix, columnWidths));
        }

        /// <summary>
        /// Creates inspector items with sequential IDs; id is the next number to hand out, and
        /// manager is the report the items belong to and read from.
        /// </summary>
        private sealed class ItemFactory {
            public int id;
            public ReportManager manager;

            internal BaseReportManager.DetailedItem<CheckSet> CreateDetailedItem(Check.LS limit)
            {
                // The lambda reads manager.mDetailedReportLoad when it runs, not when the item is
                // made, so later load key changes apply; a null set or null result yields null
                // through the null-conditional chain.
                return new BaseReportManager.DetailedItem<CheckSet>(set => set?.DetailedDesignResult(manager.mDetailedReportLoad, Check.DoubleAngleBoltedLimitStates)?[limit], manager, true, NextId(), Check.Title(limit, false), "Detailed Reports");
            }

            internal BaseReportManager.TableItem CreateLimitStateTable(Check.LS limit) {
                // Table content is produced on demand by LimitStateTable for this limit state.
                return CreateTableItem(l => manager.LimitStateTable(l, limit), Check.Title(limit, false), "Tables", "Click to include a table for this limit state with one row for each design load.");
            }

			internal BaseReportManager.TableItem CreateTableItem(System.Action<List<ReportDataItem>> factory, string display, string category, string description = null)
			{
				return new BaseReportManager.TableItem(factory, manager, false, NextId(), display, category, description);
			}

            /// <summary>
            /// Returns the current number formatted as PropN and advances it, e.g. id 0 gives
            /// "Prop0" and leaves id at 1.
            /// </summary>
            internal string NextId() {
                string b = "Prop{0}";
                int a = id;
                id = a + 1;
                return string.Format(b, a);
            }
        }

        private void LimitStateTable(List<RDLCUtilities.ReportDataItem> list, Check.LS ls)
        {
            var title = Check.Title(ls, false);
            var result = VAC.Controller.GetProject()?.DesignSet;
            // Only results where the limit state applies are kept; with no project or design set,
            // applies is null and is passed on as null.
            var applies = result?.Results.Select(r => r[ls]).Where(l => l.Applies).ToArray();
            AddLimitStateTable(list, Check.Type(ls), title, applies);
        }

        internal static double[] DesignTableColumnWidths() {
            // One narrow key column, five 0.85 columns for the forces and unity, and a wide 2.53
            // column for the limit state title, giving the seven columns DesignTable fills.
            return MoreLinq.SequenceOne(0.55).Concat(Enumerable.Repeat(0.85, 5)).Concat(MoreLinq.SequenceOne(2.53)).ToArray();
        }
    }

    public class DABSpecific : ISpecific
    {
        /// <summary>
        /// Single shared instance reached through Instance; the private constructor blocks other
        /// instances.
        /// </summary>
        private static readonly DABSpecific mInstance = new DABSpecific();

        public static DABSpecific Instance { get { return mInstance; } }

        private DABSpecific() { }

        public BaseViewFilter Filter => ViewFilter.Filter;

        public BaseReportManager ReportManager => IXRARIX.VAConnect.DoubleAngleBolted.ReportManager.Manager;

        public Inspector InspectorFactory() => Inspectors.Current();

        public GraphicView2D GraphicsFactory(System.Windows.Controls.Canvas c, IBaseViewFilter f)
        {
            // The filter is cast with as, so a filter that is not an IViewFilter arrives as null.
            return new Graphics(c, f as IViewFilter);
        }

        /// <summary>
        /// Returns a fresh builder over the model beam on each call, or null when no project is
        /// open or the model has no beam.
        /// </summary>
        public CopedBeamBuilder DisplayBeam()
        {
            if (!VAC.Controller.IsProjectOpen)
            {
                return null;
            }

            var beam = VAC.Controller.GetProject()?.Model.Beam;

            if (beam == null)
            {
                return null;
            }

            return new CopedBeamBuilder(beam);
        }
    }

    public static class Extensions
    {
        public static IDoubleAngleBoltedProject GetProject(this VAC controller) {
            // The cast uses as, so this returns null when the open project is not a double angle
            // bolted project.
            return controller.Project as IDoubleAngleBoltedProject;
        }
    }
}

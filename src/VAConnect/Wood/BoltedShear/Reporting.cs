/*
 * Builds the report for a wood bolted shear connection and holds the view filter for its graphic.
 * ReportManager is a single shared instance. Its inspector properties store which report sections
 * to include and which load key each detailed report uses, and each setter marks the inspector for
 * update and signals a report change. When the report runs, DoWork gathers ReportDataItem entries
 * in a fixed order: the summary report, the detailed report, the adjustment-factor report, then
 * the table items. It then hands them to the RDLC viewer. ViewFilter is a second single instance,
 * passed to the report manager's base constructor, that keeps drawing toggles, broadcasts each
 * real change and serializes them between version markers.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using static IXRARIX.VAConnect.RDLCUtilities;
using IXRARIX.VAConnect.Design.Wood;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// Reached only through the static Manager instance, since the private constructor stops other
    /// code from creating copies.
    /// </summary>
    public class ReportManager : BaseReportManager
    {
        #region Fields
        private bool mIncludeDetailedReport;
        private bool mIncludeDesignSummaryReport;
        /// <summary>
        /// A value of -1 means the controlling load rather than a specific load key.
        /// </summary>
        private int mDetailedReportLoad;
        private bool mIncludeCFactorDetailedReport;
        /// <summary>
        /// Load key whose design result feeds the adjustment-factor report; it falls back to 0 when
        /// the chosen text is not a number.
        /// </summary>
        private int mCFactorDetailedReportLoad;
        /// <summary>
        /// Report items listed in the inspector next to the base properties; DoWork, Visible and
        /// the detailed reports pick entries out of it by runtime type (TableItem,
        /// DetailedItem&lt;WBSDesignSet&gt;, DetailedItem&lt;WBSDesign&gt;).
        /// </summary>
        private readonly List<ReportItem> mItems;
        #endregion
        #region Constructors
        /// <summary>
        /// Creates the single instance the first time the class is touched; constructing it
        /// evaluates ViewFilter.Filter, which runs ViewFilter's static constructor first.
        /// </summary>
        static ReportManager()
        {
            Manager = new ReportManager();
        }
        #endregion
        #region Properties
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        [Browsable(false)]
        public static ReportManager Manager { get; }
        [BooleanText("Included")]
        [DisplayName("Design Summary")]
        [Category("Summary")]
        [Description("A single report summarizing each limit state check.")]
        public bool IncludeSummaryReport
        {
            get => mIncludeDesignSummaryReport;
            set
            {
                // Every setter raises InspectorNeedsUpdate because Visible reads these flags:
                // turning a detailed report on or off shows or hides its load key and its detailed
                // items.
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        [BooleanText("Included")]
        [DisplayName("Detailed Reports")]
        [Category("Detailed Reports")]
        [Description("A hand-calculation sytle report for the connection design.")]
        public bool IncludeDetailedReport
        {
            get => mIncludeDetailedReport;
            set
            {
                mIncludeDetailedReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        [StringComboBox]
        [DisplayName("Report Load Key")]
        [Category("Detailed Reports")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string DetailedReportLoad
        {
            // Returns "No Results" while there are no current limit states, whatever is stored;
            // otherwise -1 shows as the controlling label and any other value as its number, e.g.
            // 3 shows as "3".
            get
            {
                var load = "No Results";
                if (mCurrentLimitStates.Any())
                {
                    load = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();
                }
                return load;
            }
            set
            {
                // Any text that is not an integer, including the controlling label picked from the
                // drop-down, is stored as -1, so choosing that label reads back as the controlling
                // label.
                mDetailedReportLoad = int.TryParse(value, out var v) ? v : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [BooleanText("Included")]
        [DisplayName("Detailed Reports")]
        [Category("Adjustment Factor Reports")]
        [Description("A hand-calculation sytle report for the connection design.")]
        public bool IncludeCFactorDetailedReport
        {
            get => mIncludeCFactorDetailedReport;
            set
            {
                mIncludeCFactorDetailedReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        [StringComboBox]
        [DisplayName("Report Load Key")]
        [Category("Adjustment Factor Reports")]
        [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
        public string CFactorDetailedReportLoad
        {
            get
            {
                var load = "No Results";
                if (mCurrentLimitStates.Any())
                {
                    // Unlike DetailedReportLoad there is no controlling option, so once results
                    // exist the stored number is shown as is.
                    load = mCFactorDetailedReportLoad.ToString();
                }
                return load;
            }
            set
            {
                // Non-numeric text, such as "No Results", falls back to load key 0.
                mCFactorDetailedReportLoad = int.TryParse(value, out var v) ? v : 0;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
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
        #region Methods
        /// <summary>
        /// Appends mItems after the base properties so each report item appears as its own
        /// inspector entry.
        /// </summary>
        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            var list = base.BrowsableProperties().ToList();
            list.AddRange(mItems);
            return list;
        }
        /// <summary>
        /// Feeds both load-key combo boxes from the current design loads. For loads keyed 1 and 2,
        /// DetailedReportLoad gets the controlling label followed by "1" and "2", while
        /// CFactorDetailedReportLoad gets only "1" and "2". With no loads both get "No Results",
        /// and any other property gets null.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(DetailedReportLoad) || propertyName == nameof(CFactorDetailedReportLoad))
            {
                var list = new List<string>();
                var types = DesignLoads().Select(l => l.Key.ToString()).ToList();
                if (types.Count > 0)
                {
                    if (propertyName == nameof(DetailedReportLoad)) list.Add(mControllingString);
                    list.AddRange(types);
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
            // Items are matched to the property by ID; a DetailedItem<WBSDesignSet> belongs to the
            // detailed report and follows its include flag.
            if (propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<WBSDesignSet>)
            {
                return mIncludeDetailedReport;
            }
            // The same rule applies to adjustment-factor items, which work on a single WBSDesign.
            if (propertyName == nameof(CFactorDetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<WBSDesign>)
            {
                return mIncludeCFactorDetailedReport;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Builds the whole report in one pass, then calls finished with the same viewer.
        /// </summary>
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            var items = new List<ReportDataItem>();
            // The order of these calls sets the order of sections in the output: summary, then
            // detailed, then adjustment factors, then each TableItem in mItems order.
            if (mIncludeDesignSummaryReport) DesignSummaryReport(items);
            if (mIncludeDetailedReport) DetailedReport(items);
            if (mIncludeCFactorDetailedReport) AdjustmentFactorDetailedReport(items);
            foreach (var item in mItems.OfType<TableItem>())
            {
                item.Add(items);
            }
            // A report with nothing selected still gets one line of text so the viewer has
            // something to render.
            if (items.Count == 0) items.Add(new ReportDataItem("The report is empty.", mNextPrefix, 9.0));
            RDLCUtilities.SetReportViewer(items, viewer.LocalReport);
            finished(viewer);
        }

        private void DesignSummaryReport(List<ReportDataItem> items)
        {
            // The summary is a separate report definition: its stream is added together with the
            // callback that inserts its data.
            var report = new WBSSummaryReport();
            var item = new ReportDataItem(report.ReportStream, mNextPrefix, report.InsertReportData);
            items.Add(item);
        }
        private void DetailedReport(List<ReportDataItem> items)
        {
            // The heading is added even when no results follow; in that case a "No results exist"
            // line is placed under it.
            items.Add(new ReportDataItem("Wood Bolted Shear: Detailed Reports", mNextPrefix, 16.0, true));
            var list = new List<IRDLCReportObject>();
            // With no design set no detailed item runs, and the section ends with the "No results
            // exist" line.
            var set = VAC.Controller.GetProject().DesignSet;
            if (set != null)
            {
                foreach (var item in mItems.OfType<DetailedItem<WBSDesignSet>>())
                {
                    item.Add(set, list);
                }
            }
            if (list.Count > 0)
            {
                AddReport(list, items);
            }
            else
            {
                items.Add(new ReportDataItem("No results exist", mNextPrefix, 9.0));
            }
        }
        private void AdjustmentFactorDetailedReport(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Design Adjustment Factors", mNextPrefix, 16.0, true));
            var list = new List<IRDLCReportObject>();
            // Looks up the result for the stored load key; a missing design set or a null result
            // leaves the list empty and the section shows "No results exist".
            var result = VAC.Controller.GetProject().DesignSet?.DesignResult(mCFactorDetailedReportLoad);
            if (result != null)
            {
                foreach (var item in mItems.OfType<DetailedItem<WBSDesign>>())
                {
                    item.Add(result,list);
                }
            }

            if (list.Count > 0)
            {
                AddReport(list, items);
            }
            else
            {
                items.Add(new ReportDataItem("No results exist", mNextPrefix, 9.0));
            }
        }

        private void LimitStateTable(List<ReportDataItem> list, WBSDesign.LS ls)
        {
            // Collects limit state ls from each design result and keeps only those that apply; if
            // the project or design set is null, limitStates is null.
            var limitStates = VAC.Controller.GetProject()?.DesignSet?.Results.Select(r => r[ls]).Where(l => l.Applies).ToArray();
            AddLimitStateTable(list, WBSDesign.Type(ls), WBSDesign.Title(ls), limitStates);
        }
        private void LoadLegendTable(List<ReportDataItem> items)
        {
            // One legend row per design load.
            var table = DesignLoads().Select(a => new UIWBSUltimateReaction(a)).ToList();
            LoadLegendTable(items, table);
        }
        private void ModelSummaryText(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            // Each builder comes from the current project; the settings are cast to
            // BoltedShearSettings, so any other settings type throws InvalidCastException here.
            ModelSummaryText(items, project.LoadManager.Criteria.ToBuilder(), project.Model.MainMember.ToBuilder(), project.Model.SideMember.ToBuilder(), project.Model.BoltGroup.ToBuilder(), ((BoltedShearSettings)project.Settings).Parameters.ToLateralBuilder());
        }
        private void LoadComboTable(List<ReportDataItem> items)
        {
            // One row per factored load combination held by the load manager.
            var table = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, table);
        }
        private void DesignLoads(List<ReportDataItem> items)
        {
            var table = DesignLoads().Select(a => new UIWBSUltimateReaction(a)).ToList();
            // The side-member footnote appears only when there is at least one load; an empty
            // table gets "No design loads exist." instead.
            var footnote = table.Any() ? "* Axial and Shear loads are the applied loads to the Side Member." : null;
            var report = new ReflectionTable("Design Loads", typeof(UIWBSUltimateReaction), footnote);
            items.Add(new ReportDataItem(report.Title, mNextPrefix, 16.0, true));
            // Restricts the reflected table to four columns, matching the four widths of 0.75
            // passed below.
            report.SetVisiblePropertyNames(nameof(UIWBSUltimateReaction.LoadKey), nameof(UIWBSUltimateReaction.Faxial), nameof(UIWBSUltimateReaction.Fshear), nameof(UIWBSUltimateReaction.Resultant));
            report.SetData(table);
            if (!table.Any())
            {
                report.TableData.Footnote = "No design loads exist.";
            }

            items.Add(new ReportDataItem(report.TableData, mNextPrefix, CalcColumnWidths(4, 0.75)));
        }
        private void DesignTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Wood Bolted Shear: Design Summary", mNextPrefix, 16.0, true));

            // A missing design set is treated as no results, giving a table with headings and no
            // rows.
            var results = VAC.Controller.GetProject().DesignSet?.Results ?? Enumerable.Empty<WBSDesign>();
            var footnote = results.Any() ? "* Axial and Shear loads are the applied loads to the Side Member." : null;
            // Seven columns and one row per result; headings and sub-headings are set in column
            // order, and each loop pass must call SetData exactly seven times in that same order.
            var report = new TableData("Wood Bolted Shear Design", 7, results.Count(), footnote);
            report.SetHeading("Load Key");
            report.SetSubHeading("");
            report.SetHeading("Axial");
            // Force columns show the current force unit in the sub-heading, and the cells below
            // are formatted without units.
            report.SetSubHeading($"({Core.Units.Unit.showUnit(Core.Units.ETUnit.FORCE_UNIT)})");
            report.SetHeading("Shear");
            report.SetSubHeading($"({Core.Units.Unit.showUnit(Core.Units.ETUnit.FORCE_UNIT)})");
            report.SetHeading("Demand");
            report.SetSubHeading($"({Core.Units.Unit.showUnit(Core.Units.ETUnit.FORCE_UNIT)})");
            report.SetHeading("Capacity");
            report.SetSubHeading($"({Core.Units.Unit.showUnit(Core.Units.ETUnit.FORCE_UNIT)})");
            report.SetHeading("Unity");
            report.SetSubHeading($"");
            report.SetHeading("Limit State");
            report.SetSubHeading("");
            foreach (var result in results)
            {
                // Demand, capacity, unity and title come from the result's controlling limit
                // state, while axial and shear come from the matching design load.
                var cls = result.ControllingLimitState;
                var key = result.LoadKey.ToString();
                report.SetData(key);
                // Single requires exactly one design load with the result's key; none or several
                // throw InvalidOperationException.
                var load = DesignLoads().Single(l => l.Key == result.LoadKey);
                report.SetData(Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, load.Fxu, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT));
                report.SetData(Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, load.Fyu, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT));
                report.SetData(Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, cls.Demand, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT));
                report.SetData(Core.Units.Unit.show(Core.Units.ETUnit.FORCE_UNIT, cls.Strength, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT));
                report.SetData(cls.UnityDisplay);
                report.SetData(cls.Title);
            }

            var widths = DesignTableColumnWidths();
            // Debug check that the column widths add up to the table width: 0.55 + 5 × 0.85 + 2.53
            // = 7.33, within 0.001.
            Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, widths.Sum(), 0.001));
            items.Add(new ReportDataItem(report, mNextPrefix, widths));
        }
        internal static double[] DesignTableColumnWidths()
        {
            // One narrow column for the load key, five columns of 0.85 for the numeric values and
            // a wide last column for the limit state title.
            return new[] { 0.55 }.Concat(Enumerable.Repeat(0.85, 5)).Concat(new[] { 2.53 }).ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Single shared instance, reached through Filter, holding the graphic-view toggles.
    /// </summary>
    public class ViewFilter : BaseViewFilter, IViewFilter
    {
        #region Fields
        private bool mDrawMainMember;
        private bool mDrawSideMember;
        private bool mDrawBolts;
        private bool mDrawSideView;
        private bool mDisplayResultantLoad;
        #endregion
        #region Constructors
        static ViewFilter()
        {
            Filter = new ViewFilter();
        }

        private ViewFilter()
        {
            Initialize();
        }

        /// <summary>
        /// Shared by the constructor and Reset: shows the main member, side member, bolts and side
        /// view and hides the axes; the resultant-load flag is not set here.
        /// </summary>
        private void Initialize()
        {
            mDrawMainMember = mDrawSideMember = mDrawBolts = mDrawSideView = true;
            mDrawAxes = false;
        }
        #endregion
        #region Properties
        [Browsable(false)]
        public static ViewFilter Filter { get; }

        /// <summary>
        /// The base reset runs first so Initialize's values take effect over whatever the base
        /// sets.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            Initialize();
        }

        [BooleanText("Shown", "Hidden")]
        [DisplayName("Draw Main Member?")]
        [Description("Show or hide the main member in the graphic view.")]
        [Category("Filter")]
        public bool DrawMainMember
        {
            get => mDrawMainMember;
            set
            {
                // Comparing through the getter means setting the same value again does not
                // broadcast, so listeners are told only of real changes.
                if (DrawMainMember != value)
                {
                    mDrawMainMember = value;
                    BroadcastChange();
                }
            }
        }
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Draw Side Member?")]
        [Description("Show or hide the side member in the graphic view.")]
        [Category("Filter")]
        public bool DrawSideMember
        {
            get => mDrawSideMember;
            set
            {
                if (DrawSideMember != value)
                {
                    mDrawSideMember = value;
                    BroadcastChange();
                }
            }
        }
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Draw Bolts?")]
        [Description("Show or hide the bolt in the graphic view.")]
        [Category("Filter")]
        public bool DrawBolts
        {
            get => mDrawBolts;
            set
            {
                if (DrawBolts != value)
                {
                    mDrawBolts = value;
                    BroadcastChange();
                }
            }
        }
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Draw Side View?")]
        [Description("Show or hide the side view in the graphic view.")]
        [Category("Filter")]
        public bool DrawSideView
        {
            get => mDrawSideView;
            set
            {
                if (DrawSideView != value)
                {
                    mDrawSideView = value;
                    BroadcastChange();
                }
            }
        }
        [BooleanText("Yes", "No")]
        [DisplayName("Display Resultant Load?")]
        [Description("Should the resultant load be displayed (Yes) or should the individual shear and axial components be displayed (No).")]
        [Category("Filter")]
        public bool DisplayResultantLoad
        {
            get => mDisplayResultantLoad;
            set
            {
                if (DisplayResultantLoad != value)
                {
                    mDisplayResultantLoad = value;
                    BroadcastChange();
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The same integer marker is written before and after the fields, and Read checks both, so
        /// the field order here must match Read exactly.
        /// </summary>
        public override void Write(System.IO.BinaryWriter stream)
        {
            stream.Write(20200610);
            base.Write(stream);
            stream.Write(DrawMainMember);
            stream.Write(DrawSideMember);
            stream.Write(DrawBolts);
            stream.Write(DrawSideView);
            stream.Write(DisplayResultantLoad);
            stream.Write(20200610);
        }

        public override void Read(System.IO.BinaryReader stream)
        {
            // CheckVersion returns the version read from the stream, which decides which fields
            // follow.
            var version = stream.CheckVersion("ViewFilter", 20200610);
            base.Read(stream);
            mDrawMainMember = stream.ReadBoolean();
            mDrawSideMember = stream.ReadBoolean();
            mDrawBolts = stream.ReadBoolean();
            mDrawSideView = stream.ReadBoolean();
            // For a version below 20200610 the && short-circuits, so no byte is read and the flag
            // is false; this keeps older streams aligned.
            mDisplayResultantLoad = version >= 20200610 && stream.ReadBoolean();
            // Checks the trailing marker after all fields are read.
            stream.DoubleCheckVersion(version);
        }
        #endregion
    }
}

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms.Integration;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Reporting;
using IXRARIX.VAConnect;
using Microsoft.Reporting.WinForms;
using DisplayMode = Microsoft.Reporting.WinForms.DisplayMode;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Base for report managers. It hosts a WinForms ReportViewer inside WPF and builds numbered
    /// report items. Subclasses fill the report through DoWork.
    /// </summary>
    public abstract class BaseReportManager : UIObject
    {
        /// <summary>
        /// The host for the report.
        /// </summary>
        protected WindowsFormsHost mWrapper;

        /// <summary>
        /// The report viewer.
        /// </summary>
        protected ReportViewer mReportViewer;

        /// <summary>
        /// The table prefix.
        /// </summary>
        protected int mPrefix;

        /// <summary>
        /// The controlling flag.
        /// </summary>
        protected const int mControllingLoadFlag = -1;

        /// <summary>
        /// The controlling string.
        /// </summary>
        protected const string mControllingString = "Controlling";

        /// <summary>
        /// The heading font size.
        /// </summary>
        protected const int mHeadingFontSize = 16;

        /// <summary>
        /// The message font size.
        /// </summary>
        protected const int mMessageFontSize = 9;

        /// <summary>
        /// The table width, size of page.
        /// </summary>
        protected const double TABLEWIDTH = 7.33;

        /// <summary>
        /// The current limit states.
        /// </summary>
        protected IReadOnlyList<BaseLS> mCurrentLimitStates;

        /// <summary>
        /// The controlling load flag.
        /// </summary>
        protected bool mControllingRowOnly;

        /// <summary>
        /// The view filter.
        /// </summary>
        private readonly BaseViewFilter mFilter;

        /// <summary>
        /// Indicates the report needs to update the inspector.
        /// </summary>
        public bool InspectorNeedsUpdate;

        /// <summary>
        /// Allows refreshing of inspectors.
        /// </summary>
        public System.Action RefreshInspector;

        /// <summary>
        /// Notify caller.
        /// </summary>
        public System.Action NotifyReportFinished;

        /// <summary>
        /// Do work.
        /// </summary>
        /// <param name="viewer">The report viewer.</param>
        /// <param name="finished">Do when done.</param>
        protected abstract void DoWork(ReportViewer viewer, System.Action<ReportViewer> finished);

        /// <summary>
        /// Add header information to the report heading attribute.
        /// </summary>
        protected virtual void SetHeader()
        {
            // The header is rebuilt from live project and licensee data on every call. Callers run
            // it right before rendering, so the date and file name are current.
            var s = VAC.Controller.Project.Settings;

            var builder = new List<string>();

            // add project information
            var title = s.ProjectTitle;
            // A blank or whitespace-only title is shown as "untitled", so the header never carries
            // an empty project name.
            if (string.IsNullOrWhiteSpace(title))
            {
                title = "untitled";
            }
            title = title.Insert(0, "Project: ");
            builder.Add(title);

            // add billing reference
            builder.Add("Billing Reference: " + (string.IsNullOrWhiteSpace(s.BillingInformation) ? "none" : s.BillingInformation));

            // add engineer and company
            if (!string.IsNullOrWhiteSpace(LicenseeInformation.Engineer) && !string.IsNullOrWhiteSpace(LicenseeInformation.Company))
            {
                // The engineer line is added only when both the engineer and the company are
                // filled in. If either is blank, the line is left out entirely.
                var e = LicenseeInformation.Engineer + ", " + LicenseeInformation.Company;
                builder.Add(e);
            }

            // add filename
            var filename = VAC.Controller.CurrentFileName;
            // CurrentFileName only tells whether the file was saved. The full path is what gets
            // shown.
            filename = filename == null ? "not saved" : VAC.Controller.FullFileName;
            filename = filename.Insert(0, "File: ");
            builder.Add(filename);

            // add date stamp
            builder.Add(System.DateTime.Now.ToLongDateString());

            // join pieces of information
            RDLCUtilities.headerText = string.Join("    ", builder);
        }


        /// <summary>
        /// Primary constructor.
        /// </summary>
        /// <param name="filter">The filter that owns the canvas.</param>
        protected BaseReportManager(BaseViewFilter filter)
        {
            // The filter decides whether the viewer or a single-page image is printed, and whether
            // OnChange rebuilds anything.
            mFilter = filter;

            // setup report viewer - Windows Forms bridge work
            mWrapper = new WindowsFormsHost();
            mReportViewer = new ReportViewer();
            // The report is shown in print layout at page width, so the viewer matches the printed
            // output.
            mReportViewer.SetDisplayMode(DisplayMode.PrintLayout);
            mReportViewer.ZoomMode = ZoomMode.PageWidth;
            mWrapper.Child = mReportViewer;

            // default settings
            mPrefix = 0;
            mCurrentLimitStates = new List<BaseLS>();
            mControllingRowOnly = false;
            // Limit states are loaded here and reloaded before every render, so stale results are
            // never reported.
            SetCurrentLimitStates();
            InspectorNeedsUpdate = false;

            // statics to make it more explicit the report works alone
            RefreshInspector = () => { };
            NotifyReportFinished = () => { };
        }


        /// <summary>
        /// Gets the report viewer.
        /// </summary>
        [Browsable(false)]
        public WindowsFormsHost ReportViewer
        {
            get
            {
                return mWrapper;
            }
        }

        /// <summary>
        /// When the filter changes.
        /// </summary>
        public void OnChange()
        {
            // The report is rebuilt only while the filter is in report mode. Changes in other
            // modes are ignored until report mode is entered.
            if (mFilter.CurrentMode == BaseViewFilter.Mode.Report)
            {
                SetHeader();
                SetCurrentLimitStates();
                LoadReportViewer();
            }
        }

        /// <summary>
        /// Print the report or the page.
        /// </summary>
        public void PrintReport()
        {
            if (VAC.Controller.IsProjectOpen)
            {
                if (mFilter.CurrentMode == BaseViewFilter.Mode.Report)
                {
                    // In report mode, the viewer's own print dialog is used. In other modes, an
                    // image of the current view is printed.
                    mReportViewer.PrintDialog();
                }
                else
                {
                    SetHeader();
                    // The load-view flag is true only in load mode. The -1.0 arguments are passed
                    // as given.
                    var printer = new SingleReportPrinter(new FullPageImage(mFilter.CurrentMode == BaseViewFilter.Mode.Load, mFilter, -1.0, -1.0));
                    printer.PrintIt();
                }
            }
        }

        public void SaveReport(string reportOutputFile)
        {
            if (reportOutputFile != null && reportOutputFile.Length > 0)
            {
                // The type is judged by whether the upper-cased path contains ".PDF" or ".DOC"
                // anywhere in it, so ".DOCX" also counts as Word. A path with neither is silently
                // ignored.
                var typeIsPdf = reportOutputFile.ToUpper().Contains(".PDF");
                var typeIsWord = reportOutputFile.ToUpper().Contains(".DOC");

                if (typeIsPdf || typeIsWord)
                {
                    // Any existing file is deleted before rendering. If rendering then produces
                    // nothing, no file is left at that path.
                    if(File.Exists(reportOutputFile))
                    {
                        File.Delete(reportOutputFile);
                    }

                    // The report is rebuilt first, so the saved file reflects current data, not
                    // what was last shown.
                    SetHeader();
                    SetCurrentLimitStates();
                    LoadReportViewer();

                    byte[] bytes = null;
                    var extensions = mReportViewer.LocalReport.ListRenderingExtensions();
                    // First throws when no extension matches, so the null test here never catches
                    // a missing renderer.
                    if (typeIsPdf && extensions.First( e => e.Name == "PDF" ) != null)
                    {
                        bytes = mReportViewer.LocalReport.Render("PDF");
                    }
                    else if (typeIsWord && extensions.First( e => e.Name == "WORD") != null)
                    {
                        bytes = mReportViewer.LocalReport.Render("WORD");
                    }

                    // The file is written only when rendering produced bytes. FileMode.Create
                    // overwrites the file.
                    if (bytes != null && bytes.Length > 0)
                    {
                        FileStream stream = new FileStream(reportOutputFile, FileMode.Create, FileAccess.Write);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
            }
        }


        /// <summary>
        /// Call when the report has been modified.
        /// </summary>
        protected void NotifyReportModified()
        {
            RefreshInspector();
        }

        /// <summary>
        /// Load the report viewer.
        /// </summary>
        protected void LoadReportViewer()
        {
            // The viewer is reset so that data sources and the definition from the last build do
            // not carry over.
            mReportViewer.Reset();

            // ReallyFinished may run later than DoWork returns. The inspector refresh below does
            // not wait for it.
            DoWork(mReportViewer, ReallyFinished);

            InspectorNeedsUpdate = false;
            RefreshInspector();
        }


        /// <summary>
        /// Allow implementors to do work when reportviewer is done.
        /// </summary>
        /// <param name="viewer">The report viewer that is done.</param>
        private void ReallyFinished(ReportViewer viewer)
        {
            // The viewer passed back may be a different instance, so it is stored and re-hosted
            // before refreshing.
            mReportViewer = viewer;
            mWrapper.Child = mReportViewer;
            mReportViewer.RefreshReport();
            NotifyReportFinished();
        }

        /// <summary>
        /// Add a report.
        /// </summary>
        /// <param name="reports">The reports to add.</param>
        /// <param name="items">The items.</param>
        protected void AddReport(List<IRDLCReportObject> reports, List<RDLCUtilities.ReportDataItem> items)
        {
            Debugging.AssertObject(reports, "reportsAll in AddReport");
            Debugging.AssertObject(items, "items in AddReport");

            foreach (var report in reports)
            {
                // this will allow report implementors to deal with null report embeds, 
                // but not to skip tables of models
                var stream = report.ReportStream;
                // Reports with no embedded stream are skipped silently. Each added report takes a
                // new prefix.
                if (stream != null)
                {
                    var x = new RDLCUtilities.ReportDataItem(stream, this.mNextPrefix, report.InsertReportData);
                    items.Add(x);
                }
            }
        }

        /// <summary>
        /// Add a set of LimitState table.
        /// </summary>
        /// <param name="list">The list of ReportDataItem to add to.</param>
        /// <param name="lsType">The limit state object type.</param>
        protected void AddLimitStateTable(List<RDLCUtilities.ReportDataItem> list, System.Type lsType)
        {
            // Types are matched exactly, so subclasses of lsType are not included. If the limit
            // states are null, results is null and an empty table is still emitted.
            var results = mCurrentLimitStates?.Where(r => r.GetType() == lsType).ToArray();
            AddLimitStateTable(list, lsType, ReflectionUtility.DisplayName(lsType), results);
        }

        /// <summary>
        /// Add a set of LimitState table.
        /// </summary>
        /// <param name="list">The list of ReportDataItem to add to.</param>
        /// <param name="lsType">The limit state object type.</param>
        /// <param name="title">The title.</param>
        /// <param name="results">The results.</param>
        protected void AddLimitStateTable(List<RDLCUtilities.ReportDataItem> list, System.Type lsType, string title, IReadOnlyList<BaseLS> results)
        {
            // in case the data is missing, we want to still show a table
            list.Add(new RDLCUtilities.ReportDataItem(title, mNextPrefix, mHeadingFontSize));

            // The heading is added before the table, so a heading appears even when there is no
            // data.
            var reportTable = new ReflectionTable(title, lsType, null);
            var columns = SummaryAttribute.GetSummaryProperties(lsType);
            reportTable.SetVisiblePropertyNames(columns);

            int count = 0;
            double[] columnWidths;
            if (results != null)
            {
                // Every row tied at the highest unity value is kept, so several rows can remain.
                if (mControllingRowOnly && results.Any())
                {
                    var max = results.Max(r => r.UnityValue);
                    results = results.Where(r => r.UnityValue == max).ToArray();
                }

                count = results.Count();
                if (count > 0)
                {
                    reportTable.SetData(results);
                }
            }

            // The first column is 0.55 and the rest share what is left. For example, with 5
            // columns each other column is (7.33 - 0.55) / 4 = 1.695. With a single column, this
            // divides by zero.
            columnWidths = CalcColumnWidths(columns.Count(), 0.55);

            if (count == 0)
            {
                // An empty or missing result set still produces a table, with a footnote instead
                // of rows.
                reportTable.TableData.Footnote = "No " + title + " results exist.";
            }

            // Each ReportDataItem takes a fresh prefix, so the heading and the table get different
            // names.
            list.Add(new RDLCUtilities.ReportDataItem(reportTable.TableData, mNextPrefix, columnWidths));
        }


        /// <summary>
        /// Calculate column widths.
        /// </summary>
        /// <param name="numOfColumns">The number of columns.</param>
        /// <param name="firstColWidth">The width of the first column.</param>
        /// <returns>The array of widths.</returns>
        protected static double[] CalcColumnWidths(int numOfColumns, double firstColWidth)
        {
            // numOfColumns must be at least 2. With 1 it divides by zero, and with 0 the repeat
            // count is negative and throws.
            var remaining = (TABLEWIDTH - firstColWidth) / (numOfColumns - 1);
            return CalcColumnWidths(firstColWidth, remaining, numOfColumns);
        }

        /// <summary>
        /// Calculate column widths.
        /// </summary>
        /// <param name="numOfColumns">The number of columns.</param>
        /// <returns>The array of widths.</returns>
        protected static double[] CalcColumnWidths(int numOfColumns)
        {
            // Columns are equal. For example, 4 columns gives 7.33 / 4 = 1.8325 each.
            var width = TABLEWIDTH / numOfColumns;
            return CalcColumnWidths(width, width, numOfColumns);
        }

        /// <summary>
        /// Calculate column widths.
        /// </summary>
        /// <param name="first">The first column width.</param>
        /// <param name="remaining">The width of the remaining columns.</param>
        /// <param name="totalColumns">The total number of columns.</param>
        /// <returns>The array.</returns>
        private static double[] CalcColumnWidths(double first, double remaining, int totalColumns)
        {
            // Widths always add up to TABLEWIDTH when they come from the public overloads.
            // totalColumns must be at least 1.
            return MoreLinq.SequenceOne(first).Concat(Enumerable.Repeat(remaining, totalColumns - 1)).ToArray();
        }

        /// <summary>
        /// Load the Load Legend.
        /// </summary>
        /// <typeparam name="T">The UI load implement.</typeparam>
        /// <param name="items">The report items list.</param>
        /// <param name="uiDesignLoads">The UI level load.</param>
        protected void LoadLegendTable<T>(List<RDLCUtilities.ReportDataItem> items, IEnumerable<T> uiDesignLoads) where T : class
        {
            var reportTable = new ReflectionTable("Load Legend", typeof(T));
            // The heading is added before the data is set, so it appears even when there are no
            // loads.
            items.Add(new RDLCUtilities.ReportDataItem(reportTable.Title, mNextPrefix, mHeadingFontSize));
            reportTable.SetVisiblePropertyNames(new[] { "LoadKey", "LoadSet", "LoadCombination" });
            reportTable.SetData(uiDesignLoads);

            // Handles a null sequence as empty. If the sequence is lazy, it is enumerated again
            // here.
            if (uiDesignLoads == null || !uiDesignLoads.Any())
            {
                reportTable.TableData.Footnote = "No design loads exist.";
            }

            // The key column is 0.75 and the other two take (7.33 - 0.75) / 2 = 3.29 each.
            items.Add(new RDLCUtilities.ReportDataItem(reportTable.TableData, mNextPrefix, CalcColumnWidths(3, 0.75)));
        }

        /// <summary>
        /// Load the Load Combination.
        /// </summary>
        /// <typeparam name="T">The load combination type.</typeparam>
        /// <param name="items">The reports.</param>
        /// <param name="uiLoadCombos">The load combos.</param>
        protected void LoadComboTable<T>(List<RDLCUtilities.ReportDataItem> items, IEnumerable<T> uiLoadCombos) where T : class
        {
            var reportTable = new ReflectionTable("Load Combinations", typeof(T));
            items.Add(new RDLCUtilities.ReportDataItem(reportTable.Title, mNextPrefix, mHeadingFontSize));
            reportTable.SetVisiblePropertyNames(new[] { "CodeName", "EquationName", "EffectiveEquation" });
            reportTable.SetData(uiLoadCombos);

            if (uiLoadCombos == null || !uiLoadCombos.Any())
            {
                reportTable.TableData.Footnote = "No load combinations exist.";
            }

            // The code column is 1.5 and the other two take (7.33 - 1.5) / 2 = 2.915 each.
            items.Add(new RDLCUtilities.ReportDataItem(reportTable.TableData, mNextPrefix, CalcColumnWidths(3, 1.5)));
        }

        /// <summary>
        /// Make a display item out of the loads applied.
        /// </summary>
        /// <param name="items">The list of report items.</param>
        protected void AppliedLoadTable(List<RDLCUtilities.ReportDataItem> items)
        {
            // ToList never returns null, so the null test below only matters for the count.
            var list = VAC.Controller.Project.UILoads.ToList();

            System.Type loadType = VAC.Controller.Project.UILoadType;

            var table = new ReflectionTable("Applied Loads", loadType);
            items.Add(new RDLCUtilities.ReportDataItem(table.Title, mNextPrefix, mHeadingFontSize));

            table.SetData(list);
            int columns = table.TableData.ColumnCount;
            // Zero columns would make the equal-width split divide by zero.
            Debugging.AssertCondition(columns > 0, "can't have a table with zero columns");
            double[] columnWidths = CalcColumnWidths(columns);
            items.Add(new RDLCUtilities.ReportDataItem(table.TableData, mNextPrefix, columnWidths));
            // The empty message is added after the table, so an empty table is still shown with a
            // note under it.
            if (list == null || list.Count() == 0)
            {
                items.Add(new RDLCUtilities.ReportDataItem("No loads have been applied.",
                    mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// Makes a report for model data.
        /// </summary>
        /// <param name="items">The report items.</param>
        /// <param name="objects">The model data.</param>
        /// <remarks>Only used in model report.</remarks>
        protected void ModelSummaryText(List<RDLCUtilities.ReportDataItem> items, params UIObject[] objects)
        {
            items.Add(new RDLCUtilities.ReportDataItem("Connection Model Report",
               mNextPrefix, mHeadingFontSize, true));

            AddCategories(items, objects);
        }

        /// <summary>
        /// Add categories.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="objects">The objects whose categories are added.</param>
        /// <param name="ignoreCategory">Items in this category are ignored.</param>
        protected void AddCategories(List<RDLCUtilities.ReportDataItem> items, UIObject[] objects, params string[] ignoreCategory)
        {
            // this will remove category sections that belong to other reports; somewhat fragile
            void AddCategory(ReportCategory cat)
            {
                // Empty categories and ignored headings are not printed, but their subcategories
                // are still visited.
                if (cat.Results.Any() && !ignoreCategory.Contains(cat.Heading))
                {
                    // The heading and the body each take their own prefix.
                    items.Add(new RDLCUtilities.ReportDataItem(cat.Heading, mNextPrefix, mMessageFontSize));
                    var collection = cat.Results.Select(r => r.ToString());
                    var s = string.Join(System.Environment.NewLine, collection);
                    items.Add(new RDLCUtilities.ReportDataItem(s, mNextPrefix, mMessageFontSize, false));
                }

                foreach (var child in cat.SubCategories)
                {
                    AddCategory(child);
                }
            }

            // cat summary for each model
            foreach (var obj in objects)
            {
                // Each object builds its own category tree, which is walked depth-first.
                var cat = obj.BuildReport();
                AddCategory(cat);
            }
        }


        /// <summary>
        /// Get the next prefix from the next table.
        /// </summary>
        [Browsable(false)]
        protected string mNextPrefix
        {
            // Each read has a side effect: it increments the counter, so every call returns a new
            // name ("Report1", "Report2", …). Reading it just to inspect the value uses up a
            // number.
            get
            {
                mPrefix++;
                // mPrefix is never reset here, so numbering keeps rising across rebuilds.
                return "Report" + mPrefix;
            }
        }

        /// <summary>
        /// Set the current limitStates.
        /// </summary>
        private void SetCurrentLimitStates()
        {
            mCurrentLimitStates = VAC.Controller.Project.ApplicableFlatLimitStates();
        }

        /// <summary>
        /// The available design loads.
        /// </summary>
        /// <returns>The available loads.</returns>
        protected IReadOnlyList<UltimateLoad> DesignLoads()
        {
            return VAC.Controller.Project.LoadManager.DesignLoads;
        }

        /// <summary>
        /// Defines an inspector item.
        /// </summary>
        protected class ReportItem : IXRARIXPropertyInfo
        {
            /// <summary>
            /// The owning report.
            /// </summary>
            protected readonly BaseReportManager mParent;

            /// <summary>
            /// Gets a value indicating whether to include this item in the report.
            /// </summary>
            public bool Include { get; private set; }

            /// <summary>
            /// Gets the group ID for inspector.
            /// </summary>
            public string ID { get; }

            /// <summary>
            /// Gets the display name for inspector.
            /// </summary>
            public string DisplayName { get; }

            /// <summary>
            /// Gets the description shown in the inspector drop down area.
            /// </summary>
            public string Description { get; }

            /// <summary>
            /// Gets the category this item belongs to.
            /// </summary>
            public string Category { get; }

            /// <summary>
            /// Primary constructor.
            /// </summary>
            /// <param name="parent">The report that owns this item.</param>
            /// <param name="include">The default include value.</param>
            /// <param name="iD">The ID of the group.</param>
            /// <param name="displayName">The display name.</param>
            /// <param name="category">The category.</param>
            /// <param name="description">The inspector description.</param>
            public ReportItem(BaseReportManager parent, bool include, string iD, string displayName, string category, string description)
            {
                mParent = parent;
                Include = include;
                ID = iD;
                DisplayName = displayName;
                Category = category;
                Description = description ?? "Click to include this information in the report.";
            }

            /// <summary>
            /// Returns true if this ReportItem is visible.
            /// </summary>
            public bool IsVisible
            {
                get
                {
                    // Visibility is decided by the owning report, from the ID and the category.
                    return mParent.Visible(ID, Category);
                }
            }

            /// <summary>
            /// Set the include value.
            /// </summary>
            /// <param name="value">The included value.</param>
            public void SetValue(object value)
            {
                // Value must be a bool, or the cast throws.
                Include = (bool)value;
                // The flag is set before the refresh so the owner can tell the change came from
                // the inspector.
                mParent.InspectorNeedsUpdate = true;
                mParent.NotifyReportModified();
            }

            #region IXRARIXPropertyInfo
            /// <summary>
            /// Returns false.
            /// </summary>
            public bool IsDialogControl => false;

            /// <summary>
            /// Returns false.
            /// </summary>
            public bool IsStringComboBox => false;

            /// <summary>
            /// Returns false.
            /// </summary>
            public bool HasUnits => false;

            /// <summary>
            /// Returns null.
            /// </summary>
            public string UnitLabel => null;

            /// <summary>
            /// Gets int Range is null.
            /// </summary>
            public IntValueRange IntRange => null;

            /// <summary>
            /// Returns typeof<Boolean>.
            /// </summary>
            public System.Type PropertyType => typeof(bool);

            /// <summary>
            /// Returns false.
            /// </summary>
            public bool IsPropertyReadOnly => false;

            /// <summary>
            /// Returns null.
            /// </summary>
            public IReadOnlyDictionary<string, System.Enum> DropDownOptions => null;

            /// <summary>
            /// Returns null.
            /// </summary>
            public IReadOnlyList<string> StringDropDownOptions => null;

            /// <summary>
            /// Returns a blank for false and "Included" for true. Never returns null.
            /// </summary>
            public string DisplayBoolean()
            {
                return Include ? "Included" : "";
            }

            /// <summary>
            /// Returns Include.
            /// </summary>
            public object GetRawValue()
            {
                return Include;
            }

            /// <summary>
            /// Gets the value.
            /// </summary>
            public object GetValue()
            {
                return Include;
            }

            /// <summary>
            /// Is same property?
            /// </summary>
            /// <param name="otherProp">The other.</param>
            public bool IsSameProperty(IXRARIXPropertyInfo otherProp)
            {
                // Two items are the same property when their IDs match. A null other item compares
                // ID with null.
                return ID == otherProp?.ID;
            }

            /// <summary>
            /// Returns 0.0.
            /// </summary>
            /// <param name="var">Var.</param>
            /// <param name="error">Not used.</param>
            public double Parse(string var, out string error)
            {
                // Boolean rows are never parsed from text, so this always returns 0 with no error.
                error = null;
                return 0.0;
            }


            /// <summary>
            /// Does nothing.
            /// </summary>
            public void ShowDialog()
            {
            }
            #endregion
        }

        /// <summary>
        /// Define a table item.
        /// </summary>
        protected class TableItem : ReportItem
        {
            /// <summary>
            /// The factory that creates report table.
            /// </summary>
            private readonly System.Action<List<RDLCUtilities.ReportDataItem>> mFactory;

            /// <summary>
            /// Primary constructor.
            /// </summary>
            /// <param name="factory">The method that creates the table.</param>
            /// <param name="parent">The parent report.</param>
            /// <param name="include">Include default.</param>
            /// <param name="iD">The identifier.</param>
            /// <param name="displayName">The display name.</param>
            /// <param name="category">The category.</param>
            /// <param name="description">The description.</param>
            public TableItem(System.Action<List<RDLCUtilities.ReportDataItem>> factory, BaseReportManager parent, bool include, string iD, string displayName, string category, string description) : base(parent, include, iD, displayName, category, description)
            {
                mFactory = factory;
            }

            /// <summary>
            ///  Adds to the list.
            /// </summary>
            /// <param name="items">The items.</param>
            public void Add(List<RDLCUtilities.ReportDataItem> items)
            {
                // When not included, the factory is never called, so its table adds nothing to the
                // list.
                if (Include)
                {
                    mFactory(items);
                }
            }
        }

        /// <summary>
        /// Defines a detailed item.
        /// </summary>
        /// <typeparam name="T">The limit state type.</typeparam>
        protected class DetailedItem<T> : ReportItem
        {
            /// <summary>
            /// Converts LimitState to report.
            /// </summary>
            private readonly System.Func<T, IRDLCReportObject> mTransform;

            /// <summary>
            /// Primary constructor.
            /// </summary>
            /// <param name="transform">The method that takes the LimitState and transforms it to a report.</param>
            /// <param name="parent">The parent report.</param>
            /// <param name="include">The include default value.</param>
            /// <param name="iD">The ID value.</param>
            /// <param name="displayName">The display name.</param>
            /// <param name="category">The category.</param>
            /// <param name="description">The description.</param>
            public DetailedItem(System.Func<T, IRDLCReportObject> transform, BaseReportManager parent, bool include, string iD, string displayName, string category, string description = null) : base(parent, include, iD, displayName, category, description)
            {
                mTransform = transform;
            }

            /// <summary>
            /// Add the detailed view.
            /// </summary>
            /// <param name="design">The limit state.</param>
            /// <param name="reports">The list to add to.</param>
            public void Add(T design, List<IRDLCReportObject> reports)
            {
                // Nothing is added when the item is excluded, the design is null, or the transform
                // returns null.
                if (Include && design != null)
                {
                    var temp = mTransform(design);
                    if (temp != null)
                    {
                        reports.Add(temp);
                    }
                }
            }
        }
    }
}

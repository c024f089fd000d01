/*
 * Builds the double angle welded/bolted connection report and exposes its options to the
 * inspector. Each option setter stores the value, flags the inspector for refresh and signals that
 * the report changed. The constructor creates one summary detailed item, then one detailed item
 * and one table item for each limit state in Check.DoubleAngleWeldedBoltedLimitStates, and these
 * join the base browsable properties. DoWork collects report data items in a fixed order: design
 * summary, detailed reports, then every table item. It adds a placeholder when nothing was
 * collected and passes the list to the viewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;
using Unit = IXRARIX.Core.Units.Unit;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
  using static RDLCUtilities;

  public class ReportManager : BaseReportManager
  {
    #region inspector properties

    [BooleanText("Included", "")]
    [Category("Detailed Reports")]
    [DisplayName("Detailed Reports")]
    [Description("A hand-calculation sytle report for the double angle bolted design.")]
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

    [BooleanText("Included", "")]
    [DisplayName("Design Summary")]
    [Description("A single report summarizing each limit state check.")]
    [Category("Summary")]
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

    [Category("Tables")]
    [Description("Show only the extreme result (largest unity value) in each limit state table.")]
    [DisplayName("Controlling Row Only")]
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

    [Category("Detailed Reports")]
    [DisplayName("Report Load Key")]
    [StringComboBox]
    [Description("The design load for this detailed report, see the Load Legend Table for guidance.")]
    public string DetailedReportLoad
    {
      get
      {
        // Shown when there are no current limit states, whatever load is stored.
        string s = "No Results";
        if(mCurrentLimitStates.Any())
        {
          // -1 stands for the controlling load and shows mControllingString; any other value shows
          // the stored load key, such as "3".
          if(mDetailedReportLoad == -1)
            s = mControllingString;
          else
            s = mDetailedReportLoad.ToString();
        }
        return s;
      }
      set
      {
        // Text that does not parse as an int, such as "No Results", stores -1 and so selects the
        // controlling case; "12" stores 12.
        mDetailedReportLoad = int.TryParse(value, out int temp) ? temp : -1;
        InspectorNeedsUpdate = true;
        NotifyReportModified();
      }
    }

    #endregion inspector properties

    #region Overrides

    public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
    {
      // Base properties come first, so the report items follow them in the inspector.
      var ret = base.BrowsableProperties().ToList();
      ret.AddRange(mItems);
      return ret;
    }

    public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
    {
      if(propertyName == nameof(DetailedReportLoad))
      {
        // The caller is expecting a list of strings, so build put IDs into a list of strings
        var ret = new List<string>();
        // With design load keys 1 and 2 the options become the controlling entry, then "1", then
        // "2".
        var dlList = DesignLoads().Select(l => l.Key.ToString()).ToList();
        if(dlList.Count > 0)
        {
          ret.Add(mControllingString);    // Always include controlling forces
          ret.AddRange(dlList);
        }
        else
          ret.Add("No Results");
        return ret;
      }
      // Other properties get no drop-down list.
      return null;
    }

    public override bool Visible(string propertyName, string categoryName)
    {
      // The load key and every DetailedItem, including the "Summary" item, are visible only while
      // detailed reports are included; table items fall through to the base rule.
      if(propertyName == nameof(DetailedReportLoad) || mItems.FirstOrDefault(i => i.ID == propertyName) is DetailedItem<CheckSet>)
        return mIncludeDetailedReport;
      return base.Visible(propertyName, categoryName);
    }

    protected override void DoWork(ReportViewer viewer, System.Action<ReportViewer> finished)
    {
      var items = new List<ReportDataItem>();

      // The order of these steps is the order the sections appear in the report.
      if(mIncludeDesignSummaryReport)
        DesignSummaryReport(items);

      if(mIncludeDetailedReport)
        DetailedReport(items);

      foreach(var item in mItems.OfType<TableItem>())
        item.Add(items);
      
      // Keeps the viewer from receiving an empty list when every section is switched off.
      if(items.Count == 0)
        items.Add(new ReportDataItem("The report is empty.", mNextPrefix));

      RDLCUtilities.SetReportViewer(items, viewer.LocalReport);
      finished(viewer);
    }
    #endregion Overrides

    internal static double[] TableWidths()
    {
      // Six column widths: 0.55, four of 1.0625, then 2.53, which sum to 7.33; DesignTable checks
      // this sum against TABLEWIDTH.
      return MoreLinq.SequenceOne(0.55).Concat(Enumerable.Repeat(1.0625, 4)).Concat(MoreLinq.SequenceOne(2.53)).ToArray();
    }

    private bool mIncludeDetailedReport;
    private bool mIncludeDesignSummaryReport;
    /// <summary>
    /// Holds -1 for the controlling load or a design load key; read by each detailed item when the
    /// report is built.
    /// </summary>
    private int mDetailedReportLoad;

    private readonly List<ReportItem> mItems;

    public ReportManager() : base(ViewFilter.Filter)
    {
      // Counter captured by NextID, so IDs run Prop0, Prop1 and so on in the order items are
      // created.
      int id = 0;
      string NextID() => string.Format("Prop{0}", id++);

      DetailedItem<CheckSet> Detailed(Check.LS limit) =>
        new DetailedItem<CheckSet>(set => set?.DetailedDesignResult(mDetailedReportLoad, Check.DoubleAngleWeldedBoltedLimitStates)?[limit], this, true, NextID(), Check.Title(limit, false), "Detailed Reports");

      TableItem Table(System.Action<List<ReportDataItem>> factory, string display, string category, string description = null) =>
        new TableItem(factory, this, false, NextID(), display, category, description);

      TableItem LimitTable(Check.LS limit) =>
        Table(l => AddLimitStateTable(l, limit), Check.Title(limit, false), "Tables", "Click to include a table for this limit state with one row for each design load.");

      // The summary item uses the fixed ID "Summary" rather than a Prop number.
      mItems = new List<ReportItem>
      {
        new DetailedItem<CheckSet>(x => x?.Detailing, this, false, "Summary", "Summary", "Detailed Reports")
      };
      // AddRange enumerates at once, so with n limit states the detailed items get Prop0 to
      // Prop(n-1) and the tables get Prop(n) to Prop(2n-1).
      mItems.AddRange(Check.DoubleAngleWeldedBoltedLimitStates.Select(Detailed));
      mItems.AddRange(Check.DoubleAngleWeldedBoltedLimitStates.Select(LimitTable));
    }

    /// <summary>
    /// The one instance, built when the type initializes, tied to the shared view filter.
    /// </summary>
    private static readonly ReportManager _instance = new ReportManager();

    [Browsable(false)]
    public static ReportManager Manager => _instance;

    private void AddLimitStateTable(List<ReportDataItem> list, Check.LS ls)
    {
      // Keeps only results where this limit state applies; a missing project or design set passes
      // null on.
      var limitStates = VAC.Controller.GetProject()?.DesignSet?.Results.Select(r => r[ls]).Where(l => l.Applies).ToArray();
      AddLimitStateTable(list, Check.Type(ls), Check.Title(ls, false), limitStates);
    }

    private void DesignSummaryReport(List<ReportDataItem> items)
    {
      var summary = new DAWBSummaryReport();
      // The item carries the summary's report stream and its data-insertion callback.
      var summaryRep = new ReportDataItem(summary.ReportStream, mNextPrefix, summary.InsertReportData);
      items.Add(summaryRep);
    }

    private void DetailedReport(List<ReportDataItem> items)
    {
      items.Add(new ReportDataItem("Double Angle Bolted: Detailed Reports", mNextPrefix, 16, true));
      var detailingItems = new List<IRDLCReportObject>();
      var resultSet = VAC.Controller.GetProject().DesignSet;
      // Without a design set no detailed items are added, which leads to the "No results exist"
      // line.
      if(resultSet != null)
        foreach(var detailedItem in mItems.OfType<DetailedItem<CheckSet>>())
          detailedItem.Add(resultSet, detailingItems);

      if(detailingItems.Count > 0)
        AddReport(detailingItems, items);
      else
        items.Add(new ReportDataItem("No results exist", mNextPrefix));
    }

    private void LoadLegendTable(List<ReportDataItem> items)
    {
      // Each design load is wrapped for display before the shared legend table is built.
      var loads = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();
      LoadLegendTable(items, loads);
    }

    private void ModelSummaryText(List<ReportDataItem> items)
    {
      var p = VAC.Controller.GetProject();
      // Passes builders of the load criteria, connection and support, plus the display beam, to
      // the shared summary text method.
      ModelSummaryText(items, p.LoadManager.Criteria.ToBuilder(), p.Model.DoubleAngleWeldedBolted.ToBuilder(),
        DAWBSpecific.Instance.DisplayBeam(), p.Model.Support.ToBuilder());
    }

    private void LoadComboTable(List<ReportDataItem> items)
    {
      var loads = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
      LoadComboTable(items, loads);
    }

    private void DesignLoads(List<ReportDataItem> items)
    {
      var loadsTable = new ReflectionTable("Design Loads", typeof(UltimateLoad));
      items.Add(new ReportDataItem(loadsTable.Title, mNextPrefix, 16, true));

      var loads = DesignLoads().Select(a => new UIUltimateReaction(a)).ToList();
      // Only the load key and Fv columns are shown, matching the two widths from
      // CalcColumnWidths(2, 0.75).
      loadsTable.SetVisiblePropertyNames("LoadKey", nameof(UIUltimateReaction.Fv));
      loadsTable.SetData(loads);
      // An empty table still appears, with this footnote explaining why.
      if(!loads.Any())
        loadsTable.TableData.Footnote = "No design loads exist.";

      items.Add(new ReportDataItem(loadsTable.TableData, mNextPrefix, BaseReportManager.CalcColumnWidths(2, 0.75)));
    }

    private void DesignTable(List<ReportDataItem> items)
    {
      items.Add(new ReportDataItem("Double Angle Welded/Bolted: Design Summary", mNextPrefix, 16, true));
      // One row for each design result; 0 when there is no design set.
      int limitStates = VAC.Controller.GetProject().DesignSet?.Results.Count() ?? 0;
      // Six columns, matching the six headings below and the six widths from TableWidths.
      var table = new TableData("Double Angle Welded/Bolted Design", 6, limitStates);
      table.SetHeading("Load Key");
      table.SetSubHeading("");
      table.SetHeading("Fvu");
      table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
      table.SetHeading("Demand");
      table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
      table.SetHeading("Capacity");
      table.SetSubHeading($"({Unit.showUnit(ETUnit.FORCE_UNIT)})");
      table.SetHeading("Unity");
      table.SetSubHeading("");
      table.SetHeading("Limit State");
      table.SetSubHeading("");
      // Each result fills one row, with cells written in heading order.
      foreach(var result in VAC.Controller.GetProject().DesignSet?.Results ?? new Check[0])
      {
        var cls = result.ControllingLimitState;
        var loadKey = result.LoadKey.ToString();
        table.SetData(loadKey);
        // Single throws unless exactly one design load has this result's key.
        var load = DesignLoads().Single(l => l.Key == result.LoadKey);
        table.SetData(Unit.show(ETUnit.FORCE_UNIT, load.Fyu, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
        table.SetData(Unit.show(ETUnit.FORCE_UNIT, cls.Demand, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
        table.SetData(Unit.show(ETUnit.FORCE_UNIT, cls.Strength, ETUnitFormat.NICE_UNIT, precision: -1, showUnit: ETShowUnit.NO_UNIT));
        table.SetData(cls.UnityDisplay);
        table.SetData(cls.Title);
      }
      var withSummary = TableWidths();
      // Asserts that the column widths fill the table width to within 0.001.
      Debugging.CheckCondition(DoubleUtility.EqualsWithTolerance(TABLEWIDTH, withSummary.Sum(), 0.001));
      items.Add(new ReportDataItem(table, mNextPrefix, withSummary));
    }
  }
}

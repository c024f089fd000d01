/*
 * Fills an RDLC local report with a summary of a double angle connection that is bolted on one
 * side and welded on the other. ReportStream supplies the embedded report layout, and
 * InsertReportData fills that layout's parameters. InsertReportData renders a model-only image to
 * a temporary file, then writes angle, beam, support, bolt, weld and steel-spec values as display
 * strings. It then sets five parameters for each limit state in
 * Check.DoubleAngleBoltedWeldedLimitStates. Every parameter name is the caller's prefix plus a
 * key, and limit-state keys also carry a suffix from GetSuffix.
 */
using System;
using System.IO;
using Microsoft.Reporting.WinForms;

using IXRARIX.Core.Units;
using IXRARIX.Data;

using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;


namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  public class DABWSummaryReport : IRDLCReportObject
  {
    /// <summary>
    /// Singleton view filter for the report image: it shows no load set or service case, hides the
    /// axes and draws every other part of the model.
    /// </summary>
    private class ModelOnlyFilter : IViewFilter
    {
      #region IViewFilter
      private static readonly IViewFilter _Instance = new ModelOnlyFilter();
      public static IViewFilter Instance => _Instance;
      private ModelOnlyFilter()
      {
        // private for singleton pattern
      }

      public string VisibleLoadSet => null;
      public string VisibleServiceCase => null;
      public bool DrawFrontView => true;
      public bool DrawBeam => true;
      public bool DrawDimensions => true;
      public bool DrawDoubleAngle => true;
      public bool DrawSupport => true;
      public bool DrawAxes => false;
      public bool DrawBolts => true;
      public bool DrawWelds => true;

      #endregion
    }

    public System.IO.Stream ReportStream
    {
      get
      {
        System.Reflection.Assembly assembly = this.GetType().Assembly;
        // GetManifestResourceStream returns null when no resource has this name, so the string
        // must match the embedded file's namespace-qualified name exactly.
        return assembly.GetManifestResourceStream("IXRARIX.VAConnect.DoubleAngleBoltedWelded.DABWSummaryReport.rdlc");
      }
    }

    public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
    {
      // Image
      double img_W = 7.56 * 96;
      // Image size is 7.56 × 96 = 725.76 by 7.0 × 96 = 672, passed to SaveImageToTemp.
      double img_H = 7.0 * 96;
      string tempPath = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, img_W, img_H, false);

      // The report receives the image as a file URI built from the temporary path, not as image
      // bytes.
      report.SetParameters(new ReportParameter(prefix + "TheImage", "file:///" + tempPath));

      // The project is fetched from the controller on each call, so the report reflects whatever
      // model is current at that moment.
      IDoubleAngleBoltedWeldedProject project = VAC.Controller.GetProject();
      DoubleAngleBoltedWeldedBuilder dab = project.Model.DoubleAngleBoltedWelded.ToBuilder();

      // Double Angle Parameters
      report.SetParameters(new ReportParameter(prefix + "DoubleAngleBoltedName", dab.Name));
      report.SetParameters(new ReportParameter(prefix + "LegBm", dab.DisplayValue("TogetherLegLength", true)));
      report.SetParameters(new ReportParameter(prefix + "LegSup", dab.DisplayValue("OutstandingLegLength", true)));
      report.SetParameters(new ReportParameter(prefix + "ThickLL", dab.DisplayValue("Thickness", true)));
      report.SetParameters(new ReportParameter(prefix + "Length", dab.DisplayValue("AngleLength", true)));
      report.SetParameters(new ReportParameter(prefix + "Separation", dab.DisplayValue("Separation", true)));
      report.SetParameters(new ReportParameter(prefix + "YieldStress", dab.DisplayValue("Fy", true)));
      report.SetParameters(new ReportParameter(prefix + "UltimateStress", dab.DisplayValue("Fu", true)));

      // Beam Parameters
      CopedBeamBuilder beam = project.Model.Beam.ToBuilder();
      report.SetParameters(new ReportParameter(prefix + "BeamDepth", beam.DisplayValue("Depth", true)));
      report.SetParameters(new ReportParameter(prefix + "BeamTDim", beam.DisplayValue("TDimension", true)));
      report.SetParameters(new ReportParameter(prefix + "FlangeWidth", beam.DisplayValue("FlangeWidth", true)));
      report.SetParameters(new ReportParameter(prefix + "FlangeThick", beam.DisplayValue("FlangeThickness", true)));
      report.SetParameters(new ReportParameter(prefix + "WebThick", beam.DisplayValue("WebThickness", true)));
      report.SetParameters(new ReportParameter(prefix + "BeamFy", beam.DisplayValue("Fy", true)));
      report.SetParameters(new ReportParameter(prefix + "BeamFu", beam.DisplayValue("Fu", true)));

      // Support Parameters:
      SupportBuilder support = project.Model.Support.ToBuilder();
      report.SetParameters(new ReportParameter(prefix + "SupThick", support.DisplayValue("Thickness", true)));
      report.SetParameters(new ReportParameter(prefix + "SupFy", support.DisplayValue("Fy", true)));
      report.SetParameters(new ReportParameter(prefix + "SupFu", support.DisplayValue("Fu", true)));

      // Bolt Parameters
      var bolt = project.Model.DoubleAngleBoltedWelded.BoltsOutstanding.Typical.ToBuilder(); // assume Typical same for InToGether Angle
      // Size, bolt type and thread condition come from the bolt builder, while gauge, row count
      // and row spacing are read from the double angle builder.
      report.SetParameters(new ReportParameter(prefix + "dia", bolt.DisplayValue("Size", true)));
      report.SetParameters(new ReportParameter(prefix + "BoltType", bolt.DisplayValue("BoltType", true)));
      report.SetParameters(new ReportParameter(prefix + "TC", bolt.DisplayValue("ThreadCondition", true)));
      report.SetParameters(new ReportParameter(prefix + "Gauge", dab.DisplayValue("Gauge", true)));
      report.SetParameters(new ReportParameter(prefix + "RC", dab.DisplayValue("BoltRowCount", true)));
      report.SetParameters(new ReportParameter(prefix + "RS", dab.DisplayValue("BoltRowSpacing", true)));

      // Weld Parameters:
      FilletWeld filletWeld = project.Model.DoubleAngleBoltedWelded.BeamFilletWeld;
      // The fillet weld is formatted directly with Unit.show instead of through a builder's
      // DisplayValue.
      report.SetParameters(new ReportParameter(prefix + "Fexx",
        Unit.show(ETUnit.STRESS_UNIT, filletWeld.Fexx, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)));
      report.SetParameters(new ReportParameter(prefix + "WeldSize",
        Unit.show(ETUnit.LENGTH_SMALL_UNIT, filletWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)));

      // Steel Specification
      report.SetParameters(new ReportParameter(prefix + "SteelSpec",
        project.SteelSpec));

      // Print Limit State Forces
      foreach (Check.LS limit in Check.DoubleAngleBoltedWeldedLimitStates)
      {
        // Any limit state in this list must have a case in GetSuffix, or the report throws before
        // the detailing parameter is set.
        SetParameters(report, limit, prefix);
      }

      // Detailing Parameters
      report.SetParameters(new ReportParameter(prefix + "DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-"));
    }

    private static void SetParameters(LocalReport report, Check.LS limit, string prefix)
    {
      // The null-conditional chain leaves limitState null when there is no project or design set,
      // and every value except the title then shows "-".
      var limitState = VAC.Controller.GetProject()?.DesignSet?.ControllingLimitState(limit);

      string suffix = GetSuffix(limit);

      // The title is always set, even when the limit state is missing or does not apply, so the
      // row still has a label.
      report.SetParameters(new ReportParameter(prefix + "Title" + suffix, Check.Title(limit, true)));
      report.SetParameters(new ReportParameter(prefix + "LoadKey" + suffix, DemandStrength()));

      report.SetParameters(new ReportParameter(prefix + "Ru" + suffix, Demand(limitState?.Demand)));
      report.SetParameters(new ReportParameter(prefix + "Rn" + suffix, Demand(limitState?.Strength)));
      report.SetParameters(new ReportParameter(prefix + "Unity" + suffix, Unfit(limitState?.UnityDisplay)));

      // local functions
      string Demand(double? d)
      {
        // Demand and strength show "-" unless the value exists and the limit state exists, applies
        // and has a real demand.
        if (!d.HasValue || limitState == null || !limitState.HasRealDemand || !limitState.Applies) {
          return "-";
        }
        return Unit.report(Check.Unit(limit), d.Value);
      }

      string Unfit(string s)
      {
        // Unity ignores HasRealDemand, so a limit state that applies without a real demand shows
        // "-" for Ru and Rn but still shows its unity.
        return s == null || limitState == null || !limitState.Applies ? "-" : s;
      }

      string DemandStrength()
      {
        // The load key shows only for an applicable limit state, for example an inapplicable one
        // gives "-" here.
        return (limitState != null && limitState.Applies) ? limitState.LoadKey.ToString() : "-";
      }
    }

    /// <summary>
    /// Maps each limit state to the suffix its parameters use in the report layout, e.g.
    /// BeamWeldShear with prefix "X" gives "XTitleBWS", "XRuBWS" and so on.
    /// </summary>
    private static string GetSuffix(Check.LS limit)
    {
      // The 28 suffixes are distinct, so no two limit states overwrite each other's parameters,
      // and several do not echo their enum names (LLSupportBlockShear is "SBS").
      switch (limit)
      {
        case Check.LS.SupportBoltTensionCapacity: return "SBTC";
        case Check.LS.SupportBoltCapacity: return "SBC";
        case Check.LS.LLSupportBoltCapacity: return "LLSBC";
        case Check.LS.LLSupportBlockShear: return "SBS";
        case Check.LS.BeamWeldShear: return "BWS";
        case Check.LS.LLBeamBaseMetal: return "BWBMLL";
        case Check.LS.BeamBaseMetal: return "BWBM";
        case Check.LS.WebBlockShear: return "BBS";
        case Check.LS.LLSupportShearYielding: return "SSY";
        case Check.LS.LLBeamShearYielding: return "PSY";
        case Check.LS.LLBeamTensionYield: return "PTY";
        case Check.LS.LLBeamCompression: return "PCB";
        case Check.LS.LLBeamFlexure: return "FYB";
        case Check.LS.LLBeamYieldInteraction: return "YI";
        case Check.LS.LLSupportShearRupture: return "SSR";
        case Check.LS.LLBeamShearRupture: return "PSR";
        case Check.LS.LLBeamTensionRupture: return "PTR";
        case Check.LS.LLBeamFlexuralRupture: return "PFR";
        case Check.LS.LLBeamRuptureInteraction: return "RI";
        case Check.LS.CopedBeamShearYielding: return "WSY";
        case Check.LS.CopedBeamTensionYielding: return "BTY";
        case Check.LS.CopedBeamCompression: return "CBC";
        case Check.LS.CopedBeamFlexure: return "CBF";
        case Check.LS.CopedBeamYieldInteraction: return "BYI";
        case Check.LS.CopedBeamShearRupture: return "CBSR";
        case Check.LS.CopedBeamTensionRupture: return "BTR";
        case Check.LS.CopedBeamFlexuralRupture: return "CBFR";
        case Check.LS.CopedBeamRuptureInteraction: return "CBRI";
        default:
          // Reached for any limit state not listed, so the whole report fails rather than silently
          // skipping a check.
          throw new IXRARIXException($"Add a new DoubleAngleBoltedWeldedDesign LS?");
      }
    }
  }
}

/*
 * Turns one calculated C-factor (a CFactorCalc) into data for an embedded RDLC local report. A
 * caller passes a LocalReport to InsertReportData, which fills every report parameter whose name
 * starts with the given prefix from this object's properties by reflection. It also encodes the
 * optional image as base64 PNG and attaches a one-column Details table to each data source whose
 * name contains the prefix. The Image property decides both which report definition ReportStream
 * loads and whether the image parameter is set. Each subclass names its factor through a
 * DisplayName attribute and may add an image or a custom title.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.Design.Wood
{
  /// <summary>
  /// Abstract base class for C-Factor report objects.  Provides basic reporting functionality for specializations of this class.
  /// </summary>
  public abstract class WoodBaseFactor : IRDLCReportObject
  {
    string LocalReportPath
    {
      get
      {
        // These names must match the embedded .rdlc resources exactly; a non-null Image selects
        // the variant with an image.
        return Image != null ? "IXRARIX.VAConnect.Design.Wood.CFactors.WoodBaseFactorReportWithImage.rdlc" : "IXRARIX.VAConnect.Design.Wood.CFactors.WoodBaseFactorReport.rdlc";
      }
    }

    /// <summary>
    /// Create a C-Factor report object that inserts data using the format.
    /// </summary>
    protected WoodBaseFactor(CFactorCalc c)
    {
      Debugging.AssertObject( c, "CAdjustments sent to WoodBaseFactor" );
      mC = c;
    }

    /// <summary>
    /// The embedded report definition, with or without an image.
    /// </summary>
    public Stream ReportStream
    {
      // GetType() is the concrete subclass, so the resource is looked up in that subclass's
      // assembly. GetManifestResourceStream returns null when no resource has this name.
      get { return GetType().Assembly.GetManifestResourceStream( LocalReportPath ); }
    }

    /// <summary>
    /// The title to display on the report.  Defaults to the display name of the C-Factor.
    /// </summary>
    public virtual string Title
    {
      get { return ReflectionUtility.DisplayName( GetType() ); }
    }

    public string CFactorDisplay
    {
      get { return mC.FactorDetail.Display;}
    }

    public double CFactor
    {
      get { return mC.Value; }
    }

    public string Reference
    {
      get { return mC.Reference; }
    }

    public IEnumerable<string> Details
    {
      // Non-physical details come first because false sorts before true, and each group is then
      // ordered by Display. For example, a physical "A" and a non-physical "Z" yield "Z", "A".
      get { return mC.Details.OrderBy(d => d is PhysicalDetail).ThenBy(d => d.Display).Select(d => d.Display); }
    }

    /// <summary>
    /// Inserts report data into the given local report using the given prefix.
    /// </summary>
    /// <param name="report">The local report to insert data into.</param>
    /// <param name="prefix">The prefix for properties that will be resolved in the data object.</param>
    /// <param name="prefixEndingKey">The character that ends prefix tags.  e.g. '.'</param>
    public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
    {
      try 
      {
        Type type = GetType();
        foreach (ReportParameterInfo rp in report.GetParameters())
        {
          string name = rp.Name;
          // If the key is absent, IndexOf gives -1 and Substring(0, 0) is empty, so the parameter
          // then matches only an empty prefix.
          int prefixIndex = name.IndexOf(prefixEndingKey);

          // For "Cg.Title" with '.', the text up to and including the key is "Cg.", which is
          // compared with a prefix of "Cg.".
          if (name.Substring(0, prefixIndex + 1) == prefix)
          {
            // Replace removes every occurrence of the prefix, giving "Title" in that example. The
            // remaining name is resolved as a property of the runtime type.
            string propertyName = name.Replace(prefix, "");
            if (propertyName == "ImagePath")
            {
              // ImagePath is not a property of this object; SetImage fills it, and only when an
              // image exists.
              SetImage(report, prefix);
              continue;
            }
            string value = ReflectionUtility.DisplayValue(propertyName, type, this, true);
            Debugging.AssertCondition(value != "", "Local reports do not allow empty strings for parameters.");
            Debugging.AssertCondition(value != "error", "the report has an unknown parameter");
            SetParameter(report, prefix, propertyName, value);
          }        
        }

        // Data sources match when their name merely contains the prefix, which is looser than the
        // rule used for parameters.
        foreach(string sourceName in report.GetDataSourceNames())
        {
          if(sourceName.Contains(prefix))
            InsertReportTable(report, sourceName);
        }
      }
      catch (Exception e)
      {
        // Any failure is rethrown as a IXRARIXException that keeps only the message, not the
        // original exception.
        throw new IXRARIXException("Setting report parameters failed.\nDetails: " + e.Message);
      }
    }

    void InsertReportTable(LocalReport report, string dataSourceName)
    {
      // Builds a single string column named "Details" with one row per entry, in the order Details
      // yields them, registered under the data source name the report uses.
      DataTable details = new DataTable();
      details.Columns.Add("Details", typeof(string));
      foreach(string detail in Details)
        details.Rows.Add(new []{detail});

      report.DataSources.Add(new ReportDataSource(dataSourceName, details));
    }

    void SetImage(LocalReport report, string prefix)
    {
      // With no image, the ImagePath parameter is left unset.
      if(Image != null)
        SetParameter(report, prefix, "ImagePath", GetImage());
    }

    protected virtual string Image
    {
      get { return null; }
    }

    protected virtual Uri GetUri() 
    {
      // The Uri(string) constructor needs an absolute URI, such as the pack URIs used by the
      // subclasses; a relative string throws UriFormatException.
      return new Uri( Image );
    }

    void SetParameter(LocalReport report, string prefix, string parameter, string value)
    {
      Set( report, parameter, value, prefix );
    }

    private static void Set(LocalReport report, string parameter, string value, string prefix)
    {
      // Adds back the prefix that was stripped earlier, so the name matches the report parameter.
      report.SetParameters(new ReportParameter(prefix + parameter, value));
    }

    string GetImage()
    {
      // Loads the image through WPF from the URI, re-encodes it as PNG in memory and returns it as
      // base64 text for the ImagePath parameter.
      Uri imageUri = GetUri();
      PngBitmapEncoder encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(imageUri));
      using(MemoryStream stream = new MemoryStream())
      {
        encoder.Save(stream);
        return Convert.ToBase64String(stream.ToArray());
      }
    }

    /// <summary>
    /// Set once in the constructor; every factor-related property reads from it.
    /// </summary>
    private readonly CFactorCalc mC;
  }

  [System.ComponentModel.DisplayName("CD, Load Duration Factor")]
  public class WoodLoadDurationFactor : WoodBaseFactor
  {
    public WoodLoadDurationFactor(CFactorCalc c) : base( c ) { }
  }

  [System.ComponentModel.DisplayName("CM, Wet Service Factor")]
  public class WoodWetServiceFactor : WoodBaseFactor
  {
    /// <summary>
    /// Passing a null image to the constructor selects the report definition without an image.
    /// </summary>
    protected override string Image
    { get { return mImage; } }

    public WoodWetServiceFactor(CFactorCalc c, string image) : base(c)
    { mImage = image; }

    private readonly string mImage;
  }

  [System.ComponentModel.DisplayName("Ct, Temperature Factor")]
  public class WoodTemperatureFactor : WoodBaseFactor
  {
    protected override string Image
    {
      get { return "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/TemperatureFactor.png"; }
    }

    public WoodTemperatureFactor(CFactorCalc c) : base( c ) { }
  }

  [System.ComponentModel.DisplayName("Cg, Group Factor")]
  public class WoodGroupFactor : WoodBaseFactor
  {
    protected override string Image
    {
      get { return "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/GroupActionFactor.png"; }
    }

    public WoodGroupFactor(CFactorCalc c) : base( c ) { }
  }

  [System.ComponentModel.DisplayName("Cdelta, Geometry Factor")]
  public class WoodGeometryFactor : WoodBaseFactor
  {
    protected override string Image
    {
      get { return "pack://application:,,,/VAConnect;component/Design/Wood/CFactors/Resources/GeometryFactor.png"; }
    }

    public WoodGeometryFactor(CFactorCalc c) : base( c ) { }

    /// <summary>
    /// Replaces the attribute-based title so the report shows the Δ symbol instead of "Cdelta".
    /// </summary>
    public override string Title
    {
      get { return "CΔ, Geometry Factor"; }
    }
  }

  [System.ComponentModel.DisplayName("Ceg, End Grain Factor")]
  public class WoodEndGrainFactor : WoodBaseFactor
  {
    public WoodEndGrainFactor(CFactorCalc c) : base( c ) { }
  }

  [System.ComponentModel.DisplayName("Cdi, Diaphragm Factor")]
  public class WoodDiaphragmFactor : WoodBaseFactor
  {
    public WoodDiaphragmFactor(CFactorCalc c) : base( c ) { }
  }

  [System.ComponentModel.DisplayName("Ctn, Toe Nail Factor")]
  public class WoodToeNailFactor : WoodBaseFactor
  {
    public WoodToeNailFactor(CFactorCalc c) : base( c ) { }
  }
}

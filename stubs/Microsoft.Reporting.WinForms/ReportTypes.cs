// Stand-in for the report viewer (Microsoft.Reporting.WinForms), which no registry serves.
// The values that go in and out of a LocalReport: parameters, data sources, rendering formats.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// A value for a report parameter.
    /// </summary>
    public sealed class ReportParameter
    {
        public ReportParameter()
        {
        }

        public ReportParameter(string name, string value)
        {
            Name = name;
            Values.Add(value);
        }

        public string Name { get; set; }

        public StringCollection Values { get; } = new StringCollection();
    }

    /// <summary>
    /// A parameter that a report definition declares.
    /// </summary>
    public sealed class ReportParameterInfo
    {
        internal ReportParameterInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public sealed class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        internal ReportParameterInfoCollection(IList<ReportParameterInfo> parameters)
            : base(parameters)
        {
        }
    }

    /// <summary>
    /// The data for one data set of the definition: a DataTable or an IEnumerable.
    /// </summary>
    public sealed class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }

    /// <summary>
    /// A format that LocalReport.Render takes.
    /// </summary>
    public sealed class RenderingExtension
    {
        internal RenderingExtension(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// A problem found while rendering; the plain document makes none.
    /// </summary>
    public sealed class Warning
    {
    }

    /// <summary>
    /// Gives the stream that a rendered document is written to.
    /// </summary>
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);
}

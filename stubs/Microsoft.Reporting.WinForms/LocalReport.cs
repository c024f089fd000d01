// Stand-in for the report viewer (Microsoft.Reporting.WinForms), which no registry serves.
// LocalReport reads a report definition (RDLC XML) from an embedded resource or a reader,
// lists its parameters and data sets, keeps the values set and renders a plain text document:
// the texts of the definition's textboxes with the parameter values filled in, then the rows of
// each data set. Every rendering format gives that same document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// Base of the reports.
    /// </summary>
    public abstract class Report
    {
        /// <summary>
        /// The parameters that the report definition declares.
        /// </summary>
        public abstract ReportParameterInfoCollection GetParameters();
    }

    /// <summary>
    /// A report processed and rendered on this machine from an RDLC definition.
    /// </summary>
    public sealed class LocalReport : Report
    {
        #region Fields
        private static readonly string[] mFormats = { "PDF", "WORD", "IMAGE" };
        // A concatenation term: a quoted literal or a reference, then '&' or the end.
        private static readonly Regex mTerm = new Regex("^\\s*(?:\"((?:[^\"]|\"\")*)\"|(Parameters!\\w+\\.Value|Globals!\\w+|vbCrLf))\\s*(?:&|$)");
        private static readonly Regex mReference = new Regex("Parameters!\\w+\\.Value|Globals!\\w+|vbCrLf");

        private string mEmbeddedResource;
        private Assembly mResourceAssembly;
        private XElement mDefinition;
        private readonly Dictionary<string, string[]> mValues = new Dictionary<string, string[]>();
        #endregion

        #region Definition
        /// <summary>
        /// Manifest name of the definition, looked up in the assembly of the code that sets it,
        /// then in the other loaded assemblies.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get { return mEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mResourceAssembly = Assembly.GetCallingAssembly();
                mEmbeddedResource = value;
                mDefinition = null;
            }
        }

        public void LoadReportDefinition(TextReader reader)
        {
            mEmbeddedResource = null;
            Load(XDocument.Load(reader).Root);
        }

        /// <summary>
        /// Whether images from outside the report (file URIs) are shown.
        /// </summary>
        public bool EnableExternalImages { get; set; }

        private XElement Definition
        {
            get
            {
                if (mDefinition == null && mEmbeddedResource != null)
                {
                    Stream stream = mResourceAssembly?.GetManifestResourceStream(mEmbeddedResource)
                        ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                            .Select(a => a.GetManifestResourceStream(mEmbeddedResource)).FirstOrDefault(s => s != null);
                    if (stream == null)
                        throw new InvalidOperationException("The report definition '" + mEmbeddedResource + "' is not an embedded resource.");
                    using (stream)
                        Load(XDocument.Load(stream).Root);
                }
                if (mDefinition == null)
                    throw new InvalidOperationException("The report definition has not been specified.");
                return mDefinition;
            }
        }

        /// <summary>
        /// Takes a new definition; its parameters start at their default values.
        /// </summary>
        private void Load(XElement definition)
        {
            mDefinition = definition;
            mValues.Clear();
            foreach (XElement parameter in All("ReportParameter"))
            {
                XElement defaults = parameter.Elements().FirstOrDefault(e => e.Name.LocalName == "DefaultValue");
                if (defaults != null)
                    mValues[(string)parameter.Attribute("Name")] = defaults.Descendants().Where(e => e.Name.LocalName == "Value").Select(e => e.Value).ToArray();
            }
        }

        private IEnumerable<XElement> All(string localName)
        {
            return Definition.Descendants().Where(e => e.Name.LocalName == localName);
        }
        #endregion

        #region Parameters and data
        public override ReportParameterInfoCollection GetParameters()
        {
            return new ReportParameterInfoCollection(All("ReportParameter").Select(p => new ReportParameterInfo((string)p.Attribute("Name"))).ToList());
        }

        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        /// <summary>
        /// Keeps the values; a name that the definition lacks is refused.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            HashSet<string> names = new HashSet<string>(GetParameters().Select(p => p.Name));
            foreach (ReportParameter parameter in parameters)
            {
                if (!names.Contains(parameter.Name))
                    throw new ArgumentException("An attempt was made to set a report parameter '" + parameter.Name + "' that is not defined in this report.");
                mValues[parameter.Name] = parameter.Values.Cast<string>().ToArray();
            }
        }

        /// <summary>
        /// The names of the definition's data sets.
        /// </summary>
        public IList<string> GetDataSourceNames()
        {
            return All("DataSet").Select(d => (string)d.Attribute("Name")).ToList();
        }

        /// <summary>
        /// The data for the data sets, matched by name.
        /// </summary>
        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();
        #endregion

        #region Rendering
        public RenderingExtension[] ListRenderingExtensions()
        {
            return mFormats.Select(f => new RenderingExtension(f)).ToArray();
        }

        public byte[] Render(string format)
        {
            if (!mFormats.Contains(format, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentOutOfRangeException(nameof(format), format, "No rendering extension has this name.");
            return Encoding.UTF8.GetBytes(RenderText());
        }

        /// <summary>
        /// Writes the document to one stream from the callback; the plain document has no pages,
        /// so the device info is not read.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            byte[] document = Render(format);
            Stream stream = createStream("Report", "txt", Encoding.UTF8, "text/plain", false);
            stream.Write(document, 0, document.Length);
            warnings = new Warning[0];
        }

        /// <summary>
        /// The textbox texts (and external images) in the definition's order, then a block per
        /// data set: its name, then its rows, tab-separated.
        /// </summary>
        internal string RenderText()
        {
            StringBuilder text = new StringBuilder();
            foreach (XElement item in Definition.Descendants().Where(e => e.Name.LocalName == "Textbox" || e.Name.LocalName == "Image"))
            {
                string line = item.Name.LocalName == "Textbox" ? TextboxText(item) : ImageText(item);
                if (!string.IsNullOrWhiteSpace(line))
                    text.AppendLine(line);
            }
            foreach (string name in GetDataSourceNames())
            {
                text.AppendLine().AppendLine(name);
                foreach (IEnumerable<object> row in Rows(DataSources.FirstOrDefault(d => d.Name == name)?.Value))
                    text.AppendLine(string.Join("\t", row));
            }
            return text.ToString();
        }

        /// <summary>
        /// The text of the textbox's runs, one line per paragraph; null for a cell that shows
        /// data set fields, since those come with the rows.
        /// </summary>
        private string TextboxText(XElement textbox)
        {
            List<XElement> values = textbox.Descendants()
                .Where(e => e.Name.LocalName == "Value" && (e.Parent == textbox || e.Parent.Name.LocalName == "TextRun")).ToList();
            if (values.Any(v => v.Value.Contains("Fields!")))
                return null;
            return string.Join(Environment.NewLine, values.GroupBy(v => v.Parent.Parent?.Parent).Select(p => string.Concat(p.Select(v => Evaluate(v.Value)))));
        }

        private string ImageText(XElement image)
        {
            XElement source = image.Elements().FirstOrDefault(e => e.Name.LocalName == "Source");
            XElement value = image.Elements().FirstOrDefault(e => e.Name.LocalName == "Value");
            if (!EnableExternalImages || source?.Value != "External" || value == null)
                return null;
            return "[Image " + Evaluate(value.Value) + "]";
        }

        /// <summary>
        /// A constant, or an expression: a concatenation ('&amp;') of quoted literals and
        /// references is worked out; in any other expression the references are filled in.
        /// </summary>
        private string Evaluate(string value)
        {
            if (!value.StartsWith("="))
                return value;
            string rest = value.Substring(1);
            StringBuilder text = new StringBuilder();
            for (Match term = mTerm.Match(rest); term.Success && rest.Length > 0; term = mTerm.Match(rest))
            {
                text.Append(term.Groups[1].Success ? term.Groups[1].Value.Replace("\"\"", "\"") : Reference(term.Groups[2].Value));
                rest = rest.Substring(term.Length);
            }
            return rest.Trim().Length == 0 ? text.ToString() : mReference.Replace(value.Substring(1), r => Reference(r.Value));
        }

        private string Reference(string reference)
        {
            if (reference == "vbCrLf")
                return Environment.NewLine;
            if (reference == "Globals!PageNumber" || reference == "Globals!TotalPages")
                return "1";
            if (!reference.StartsWith("Parameters!"))
                return reference;
            string[] values;
            mValues.TryGetValue(reference.Substring("Parameters!".Length, reference.Length - "Parameters!".Length - ".Value".Length), out values);
            return values == null ? "" : string.Join(", ", values);
        }

        /// <summary>
        /// A table gives its column names, then its rows; a list gives one row per item, of the
        /// item's property values.
        /// </summary>
        private static IEnumerable<IEnumerable<object>> Rows(object data)
        {
            if (data is DataTable table)
            {
                yield return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
                foreach (DataRow row in table.Rows)
                    yield return row.ItemArray;
            }
            else if (data is IEnumerable items)
            {
                foreach (object item in items)
                    yield return item == null || item is string || item.GetType().IsPrimitive
                        ? new[] { item }
                        : item.GetType().GetProperties().Select(p => p.GetValue(item));
            }
        }
        #endregion
    }
}

/*
 * Shared base for wood limit states that fills RDLC report parameters and tables from its own
 * properties. InsertReportData walks every report parameter whose name starts with the prefix. It
 * renders the named property by reflection or, for ImagePath, a base64 PNG of the image from
 * GetUri. It then adds each data source whose name contains the prefix. InsertReportTable maps a
 * data source to one of three detail lists, which are cached on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    public abstract class WoodBaseLS : BaseLS
    {
        private Dictionary<string, IEnumerable<string>> mDataSources;

        protected WoodBaseLS(string loadSet, string loadCombo, int loadKey)
            : base(loadSet, loadCombo, loadKey)
        {
            Phi = 1;
        }

        /// <summary>
        /// A zero strength shows the fixed text 9.999 instead of the base display.
        /// </summary>
        [DisplayName("Unity")]
        public override string UnityDisplay => Strength.IsZero() ? "9.999" : base.UnityDisplay;

        public abstract IReadOnlyList<string> LSDetails { get; }

        public abstract IReadOnlyList<string> CFactorDetails { get; }

        public abstract IReadOnlyList<string> ForceDetails { get; }

        public abstract double Zprime { get; }

        protected abstract Uri GetUri();

        public override void InsertReportData(LocalReport report, string prefix, char prefixEndingKey,
            bool ignorePrefix)
        {
            try
            {
                var t = GetType();
                foreach (var parameterInfo in report.GetParameters())
                {
                    var parameter = parameterInfo.Name;

                    // Example: prefix "Main_", key '_' and parameter "Main_Zprime" give idx 4, so
                    // the substring "Main_" matches and parValue becomes "Zprime". If the key is
                    // absent, idx is -1 and the substring is empty, so only an empty prefix would
                    // match.
                    int idx = parameter.IndexOf(prefixEndingKey);

                    if (parameter.Substring(0, idx + 1) != prefix)
                    {
                        continue;
                    }

                    // Replace removes every occurrence of the prefix, not only the leading one.
                    var parValue = parameter.Replace(prefix, "");

                    // handle ImagePath
                    if (parValue == "ImagePath")
                    {
                        SetImage(report, prefix);
                        continue;
                    }

                    // Looked up on the runtime type, so properties declared by subclasses can be
                    // reached.
                    var value = ReflectionUtility.DisplayValue(parValue, t, this, true);

                    Debugging.AssertCondition(value != "", "Local reports do not allow empty strings for parameters.");

                    Debugging.AssertCondition(value != "error", "the report has an unknown parameter");

                    SetParameter(report, prefix, parValue, value);
                }

                foreach (var name in report.GetDataSourceNames())
                {
                    // Uses Contains rather than a start match, so the prefix may appear anywhere
                    // in the data source name.
                    if (name.Contains(prefix))
                    {
                        InsertReportTable(report, name);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message of the caught exception is carried into the new one.
                throw new IXRARIXException($"Setting report parameters failed.\nDetails: {e.Message}");
            }
        }

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            // For example, "Main_CFactorDetails" yields "CFactorDetails"; a name with no
            // underscore is used whole.
            var ourProperty = dataSourceName.Split('_').Last();
            SetDataSources();
            // A missing key gives the default pair, whose Key is null, and then no data source is
            // added.
            var pair = mDataSources.FirstOrDefault(i => i.Key == ourProperty);
            if (pair.Key != null)
            {
                report.DataSources.Add(new ReportDataSource(dataSourceName, GetDataTable(pair)));
            }
        }

        internal static DataTable GetDataTable(KeyValuePair<string, IEnumerable<string>> pair)
        {
            var messageTable = new DataTable();

            messageTable.Columns.Add(pair.Key, typeof(string));

            foreach (var msg in pair.Value)
            {
                messageTable.Rows.Add(msg);
            }

            return messageTable;
        }
        
        private void SetImage(LocalReport report, string prefix)
        {
            var img = GetImage();
            SetParameter(report, prefix, "ImagePath", img);
        }

        private string GetImage()
        {
            var uri = GetUri();

            // The image at the URI is re-encoded as PNG so it can be passed to the report as
            // base64 text.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(uri));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                var base64String = Convert.ToBase64String(stream.ToArray());
                return base64String;
            }
        }

        protected void SetParameter(LocalReport report, string prefix, string parameter, string value)
        {
            Set(report, parameter, value, prefix);
        }

        private static void Set(LocalReport report, string parameter, string value, string prefix)
        {
            report.SetParameters(new ReportParameter(prefix + parameter, value));
        }


        private void SetDataSources()
        {
            // Built once, with the lists read from the detail properties at that moment. A
            // property that builds a new list on each read is therefore still served the first
            // list.
            if (mDataSources == null)
            {
                mDataSources = new Dictionary<string, IEnumerable<string>>
                {
                    { "LSDetails", LSDetails },
                    { "CFactorDetails", CFactorDetails },
                    { "ForceDetails", ForceDetails }
                };
            }
        }

        protected static Detail Detail(string name, ETUnit unit, double d)
        {
            return new PhysicalDetail(name, unit, d);
        }

        protected static Detail Detail(string v)
        {
            return new TextDetail(v);
        }
    }
}

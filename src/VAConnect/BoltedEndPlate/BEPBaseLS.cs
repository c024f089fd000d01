/*
 * Holds the shared logic for bolted end-plate limit states: it takes an ultimate load's shear and
 * moment, derives the flange force from the beam geometry and fills an RDLC local report by
 * reflection. InsertReportData walks the report parameters whose name prefix matches. The image
 * parameter gets a base64 PNG, and every other parameter gets the display value of the property
 * with the same name. It then adds data tables for the data sources whose names contain the
 * prefix, built from a dictionary that is created once. In controlling comparisons it ranks above
 * several load-free checks.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public abstract partial class BEPBaseLS : BaseLS
    {
        protected const string ImagePath = @"ImagePath";
        protected const string LSDDetailsName = @"LSDetails";
        protected const string ForceDetailsName = @"ForceDetails";

        protected Dictionary<string, IEnumerable<string>>? mDataSources = null;
        protected readonly List<Detail> mDetails = new List<Detail>();

        protected readonly Model mModel;
        protected readonly double mFfu;

        /// <summary>
        /// When Applies is false the shorter DoesNotApply report is used, so parameters in the full
        /// report are only needed when the check applies.
        /// </summary>
        protected override string mLocalReportPath => Applies switch
        {
            false => @"IXRARIX.VAConnect.Design.Steel.LimitStates.BoltedEndPlate.Reports.BEPBaseLS_DoesNotApply.rdlc",
            true => @"IXRARIX.VAConnect.Design.Steel.LimitStates.BoltedEndPlate.Reports.BEPBaseLS.rdlc",
        };

        protected abstract string Image { get; }

        /// <summary>
        /// The shear is the load's Fy and the moment its Mz; the flange force is Ffu = |Mu| / (d - tf).
        /// </summary>
        protected BEPBaseLS(UltimateLoad l, Model m) : base(l.LoadSet, l.LoadCombination, l.Key)
        {
            mModel = m;
            Vu = l.Fyu;
            Mu = l.Mzu;
            // The sign of the moment is dropped, e.g. Mu = -200, depth 0.5 and flange 0.02 give
            // 200 / 0.48 ≈ 416.7. If depth equals flange thickness, the double division gives
            // infinity, or NaN when Mu is 0.
            mFfu = Math.Abs(Mu) / (m.Beam.Depth - m.Beam.FlangeThickness);
        }

        /// <summary>
        /// DistinctBy keeps the first detail for each Display text in insertion order, so repeated
        /// lines added to mDetails appear once; a new list is built on each read.
        /// </summary>
        public IReadOnlyList<Detail> Details =>
            mDetails
                .DistinctBy(d => d.Display)
                .ToList();

        public IReadOnlyList<string> LSDetails
            => Details
                .Select(d => d.Display)
                .ToList();

        /// <summary>
        /// The five rows are load set, combination, key, Vu and Mu; derived classes may override to
        /// add rows.
        /// </summary>
        public virtual IReadOnlyList<string> ForceDetails
            => new Detail[]
                {
                    new TextDetail(LoadSet),
                    new TextDetail("Combination: " + LoadCombination),
                    new TextDetail($"Key: {LoadKey}"),
                    new PhysicalDetail("Vu", ETUnit.FORCE_UNIT, Vu),
                    new PhysicalDetail("Mu", ETUnit.MOMENT_UNIT, Mu),
                }
                .Select(i => i.Display)
                .ToList();

        /// <summary>
        /// Stays null until SetDemandCapacityStrings runs, and holds a snapshot, so it must be
        /// called after Demand and Strength are final.
        /// </summary>
        public string DemandString { get; private set; } = null!;

        public string CapacityString { get; private set; } = null!;

        /// <summary>
        /// Each string has the form "display name = display value", read by reflection from the
        /// Demand and Strength properties of the runtime type.
        /// </summary>
        protected void SetDemandCapacityStrings()
        {
            DemandString = GetDescriptivePropertyString(nameof(Demand));
            CapacityString = GetDescriptivePropertyString(nameof(Strength));
        }

        public override int CompareControlling(BaseLS other)
        {
            // This limit state ranks above any of these load-free checks, whatever their values, so
            // they never control a load's design.
            if (
                other is EndPlateFlexure
                or EndPlateStiffenerThickness
                or EndPlateStiffenerWelds
                or ColumnFlangeFlexure
                or ColumnStiffenerDesignForce
            )
                return +1;

            return base.CompareControlling(other);
        }
        #region naughty methods.

        public override void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            try
            {
                var type = GetType();

                // here we loop through the report parameters.
                foreach (var parameter in report.GetParameters())
                {
                    string name = parameter.Name;
                    // The candidate prefix runs up to and including the first prefixEndingKey,
                    // e.g. "BEP_Vu" with '_' gives "BEP_". A name without the key gives an empty
                    // candidate, which a non-empty prefix does not match.
                    int index = name.IndexOf(prefixEndingKey);
                    string substring = name.Substring(0, index + 1);
                    if (substring != prefix) continue;
                    // Replace removes every occurrence of the prefix, not only the leading one;
                    // the rest must name a property on the runtime type.
                    string nextBit = name.Replace(prefix, "");

                    if (nextBit == ImagePath)
                    {
                        SetImage(report, prefix);
                    }
                    else
                    {
                        var value = ReflectionUtility.DisplayValue(nextBit, type, this, true);
                        // Both assertions report a value that an RDLC parameter cannot use, namely
                        // an empty string or the "error" result for a name that has no property.
                        Debugging.AssertCondition(value != "", "Local reports do not allow empty strings for parameters.");
                        Debugging.AssertCondition(value != "error", "the report has an unknown parameter");
                        SetParameter(report, prefix, nextBit, value);
                    }
                }

                // Data sources are matched with Contains rather than a leading-prefix test.
                foreach (var dataSourceName in report.GetDataSourceNames())
                    if(dataSourceName.Contains(prefix))
                        InsertReportTable(report, dataSourceName);
            } catch (Exception e)
            {
                // Any failure is rethrown as a IXRARIXException that keeps only the message, so
                // the original stack trace is lost.
                throw new IXRARIXException("Setting report parameters failed.\n" + "Details: " + e.Message);
            }
        }

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            SetDataSources();
            // The segment after the last underscore picks the dictionary key, e.g. "BEP_LSDetails"
            // gives "LSDetails".
            string ourProperty = dataSourceName.Split('_').Last();

            // I have to do this awkward find/if because KVP is a struct and cant be null
            // https://stackoverflow.com/a/13364883

            var nullableKVP = mDataSources!.FirstOrDefault(i => i.Key == ourProperty);
            // A missing key gives the default pair, whose Key is null, so no data source is added
            // for unknown names.
            if (nullableKVP.Key != null)
                report.DataSources
                    .Add(new ReportDataSource(dataSourceName, ToDataTable(nullableKVP)));
        }

        private void SetImage(LocalReport report, string prefix)
        {
            SetParameter(report, prefix, ImagePath, Base64PNGEncoder());
        }

        /// <summary>
        /// new Uri(string) throws UriFormatException for a relative path, so Image must be an
        /// absolute URI unless this method is overridden.
        /// </summary>
        protected virtual Uri GetUri() => new Uri(Image);

        protected void SetParameter(LocalReport report, string prefix, string parameter, string value)
        {
            Set(report, parameter, value, prefix);
        }

        /// <summary>
        /// The full name, prefix plus parameter, matches the parameter name found in
        /// InsertReportData.
        /// </summary>
        private static void Set(LocalReport report, string parameter, string value, string prefix)
        {
            report.SetParameters(new ReportParameter(prefix + parameter, value));
        }

        #endregion
        #region friends

        private void SetDataSources()
        {
            // The lists are copied once, on the first call; details added to mDetails after that
            // do not reach the report tables.
            if(mDataSources == null)
            {
                mDataSources = new Dictionary<string, IEnumerable<string>>()
                {
                    { LSDDetailsName, LSDetails },
                    { ForceDetailsName, ForceDetails }
                };
            }
        }

        protected static Detail Detail(string name, ETUnit unit, double d)
            => new PhysicalDetail(name, unit, d);

        protected static Detail Detail(string v)
            => new TextDetail(v);


        private string GetDescriptivePropertyString(string propName)
        {
            var type = GetType();
            var display = ReflectionUtility.PropertyDisplayName(propName, type);
            var dispValue = ReflectionUtility.DisplayValue(propName, type, this, true);
            return display + " = " + dispValue;
        }

        /// <summary>
        /// The table has a single string column named after the key and one row per entry.
        /// </summary>
        private static DataTable ToDataTable(KeyValuePair<string, IEnumerable<string>> pair)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(pair.Key, typeof(string));
            foreach (var p in pair.Value)
            {
                dt.Rows.Add(p);
            }
            return dt;
        }

        /// <summary>
        /// The image is loaded from GetUri and re-encoded as PNG whatever its source format, then
        /// returned as base64 for the report parameter.
        /// </summary>
        private string Base64PNGEncoder()
        {
            var uri = GetUri();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(uri));
            using var ms = new MemoryStream();
            encoder.Save(ms);
            return Convert.ToBase64String(ms.ToArray());
        }
        #endregion

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Vu { get; }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.MOMENT_UNIT)]
        public double Mu { get; }
    }
}

/*
 * Serves as the base for beam-over-HSS limit-state checks. The constructor splits the load's axial
 * force and moment into left and right bolt-line forces by iterating on the lever arms, then
 * records each side's distance to the beam end. Subclasses run their checks and pass them to
 * ControlingCase, which takes the worst one's reference, ϕ, demand and capacity and gathers its
 * details. At report time, InsertReportData fills the prefixed report parameters by reflection
 * over the runtime type. It also embeds the subclass image as a base64 PNG and adds one-column
 * tables built from the gathered details and a force summary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public abstract class BOHBaseLS : BaseLS
    {
        /// <summary>
        /// These names must match the report's parameter names once the prefix is removed, and the
        /// keys used to pick data-source tables.
        /// </summary>
        protected const string ImagePath = "ImagePath";
        protected const string LSDDetailsName = "LSDetails";
        protected const string ForceDetailsName = "ForceDetails";

        /// <summary>
        /// Built lazily by SetDataSources and never rebuilt, so each table holds the detail lists
        /// as they stood at first use.
        /// </summary>
        protected Dictionary<string, IEnumerable<string>> mDataSources;

        /// <summary>
        /// ControlingCase appends to this list on every call. Duplicates by display text are
        /// dropped only when Details is read.
        /// </summary>
        protected readonly List<Detail> mDetails = new List<Detail>();
        protected readonly Model mModel;

        protected readonly double mFu_left;
        protected readonly double mFu_right;
        protected readonly double mX_left;
        protected readonly double mX_right;
        protected readonly double mLeftDemandToEnd;
        protected readonly double mRightDemandToEnd;
        private string mDemandString;
        private string mCapacityString;
        private readonly double mRu;
        private readonly double mMu;
        /// <summary>
        /// Subclass image location. The default GetUri passes it to the Uri constructor, so it must
        /// be an absolute URI.
        /// </summary>
        protected abstract string Image { get; }

        /// <summary>
        /// The axial force is the load's Fy and the moment its Mz. They are split between the bolt
        /// lines on each side, and each side's distance to the beam end is measured from its lever
        /// arm (infinite when the column is not at an end).
        /// </summary>
        protected BOHBaseLS(UltimateLoad l, Model m) : base(l.LoadSet, l.LoadCombination, l.Key)
        {
            mModel = m;
            mRu = l.Fyu;
            mMu = l.Mzu;
            (mFu_left, mFu_right, mX_left, mX_right) = CalculateForcesAndLeverArms(m.BoltGroup.SpacingX, m.HSS.Depth);
            var toEnd = m.WShape.DistToEndOfBeam ?? double.PositiveInfinity;
            mLeftDemandToEnd = toEnd + (m.WShape.ColumnAtRightEnd ? mX_left : -mX_left);
            mRightDemandToEnd = toEnd + (m.WShape.ColumnAtRightEnd ? -mX_right : mX_right);
        }

        /// <summary>
        /// nameof gives the base class name even in subclasses, so every subclass shares one report
        /// definition, or its _DoesNotApply variant when Applies is false.
        /// </summary>
        protected override string mLocalReportPath =>
            $"IXRARIX.VAConnect.Design.Steel.LimitStates.BeamOverHSS.Reports.{(Applies ? nameof(BOHBaseLS) : nameof(BOHBaseLS) + "_DoesNotApply")}.rdlc";

        // Calculate the horizontal forces VuL and VuR in the bolts on the left and right.
        // To do this, we iteratively calculate the moment about the neutral axis of the bolt group
        // and add the bolt moment to the applied moment. Then, we have a statically determinate
        // problem where we can then calculate the horizontal forces in the bolts.
        private Tuple<double, double, double, double> CalculateForcesAndLeverArms(double bltSpacing, double hssDepth)
        {
            // The two sides always sum to Ru. Each pass picks each side's arm from the sign of its
            // force in the last pass: half the bolt spacing when the force is non-negative, half
            // the HSS depth when it is negative. For example, Ru=10, Mu=40, spacing 4, depth 8
            // gives -5/15 with both arms at 2, then -3.33/13.33 with arms 4 and 2, then the same
            // again, so the loop stops.
            var closeEnough = false;
            var VuL = 0.0;
            var VuR = 0.0;
            var lL = 0.0;
            var lR = 0.0;
            while (!closeEnough)
            {
                lL = VuL >= 0 ? 0.5 * bltSpacing : 0.5 * hssDepth;
                lR = VuR >= 0 ? 0.5 * bltSpacing : 0.5 * hssDepth;

                // This keeps VuR·lR − VuL·lL = Mu. In the example above, 13.33·2 + 3.33·4 = 40.
                var Ru_new = (lR * Ru - Mu) / (lR + lL);
                var VuR_new = Ru - Ru_new;

                // The loop exits only when both forces repeat within DoubleUtility's tolerance.
                // The returned arms are the ones used in that last pass.
                closeEnough = DoubleUtility.Equals(VuL, Ru_new) & DoubleUtility.Equals(VuR, VuR_new);
                VuL = Ru_new;
                VuR = VuR_new;
            }

            return Tuple.Create(VuL, VuR, lL, lR);
        }


        protected void ControlingCase(params CheckUnity[] ls)
        {
            var worst = CheckUnityComparer.Worst(ls);
            CodeText = worst.SpecReference;
            // ϕ comes from the worst check's detail named "ϕ" and falls back to 1, so a capacity
            // of 90 with ϕ = 0.9 gives a nominal capacity of 100.
            Phi = worst.Details.OfType<PhysicalDetail>().FirstOrDefault(d => d.Name == "ϕ")?.Value ?? 1;
            Demand = worst.Demand;
            NominalCapacity = worst.Capacity / Phi;
            mDetails.AddRange(worst.Details);
        }


        /// <summary>
        /// DistinctBy keeps the first detail for each display string, so a repeat from a later
        /// ControlingCase call is hidden.
        /// </summary>
        public IReadOnlyList<Detail> Details => mDetails.DistinctBy(d => d.Display).ToList();
        public IReadOnlyList<string> LSDetails => Details.Select(d => d.Display).ToList();

        /// <summary>
        /// A fresh list is built on each read, giving the load identity followed by Vu and Mu as
        /// display strings.
        /// </summary>
        public virtual IReadOnlyList<string> ForceDetails => new Detail[]
        {
            new TextDetail(LoadSet),
            new TextDetail("Combination: " + LoadCombination),
            new TextDetail($"Key: {LoadKey}"),
            new PhysicalDetail("Vu", ETUnit.FORCE_UNIT, Ru),
            new PhysicalDetail("Mu", ETUnit.MOMENT_UNIT, Mu),
        }
            .Select(i => i.Display).ToList();

        /// <summary>
        /// Stays null until SetDemandCapacityStrings runs.
        /// </summary>
        public string DemandString
        {
            get => mDemandString;
            private set => mDemandString = value;
        }

        public string CapacityString
        {
            get => mCapacityString;
            private set => mCapacityString = value;
        }

        protected void SetDemandCapacityStrings()
        {
            // Reads the runtime type's Demand and Strength properties and formats each as "display
            // name = value".
            DemandString = DisplayValueString("Demand");
            CapacityString = DisplayValueString("Strength");
        }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ru => mRu;

        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Mu => mMu;


        public override void InsertReportData(LocalReport report, string prefix, char prefixEndingKey,
            bool ignorePrefix)
        {
            try
            {
                var t = GetType();

                foreach (var param in ((Report)report).GetParameters())
                {
                    var name = param.Name;
                    // The prefix runs up to and including the first prefixEndingKey. Parameters of
                    // other checks sharing the report are skipped.
                    var key = name.IndexOf(prefixEndingKey);

                    if (name.Substring(0, key + 1) != prefix) continue;

                    var parameter = name.Replace(prefix, "");

                    if (parameter == ImagePath)
                    {
                        SetImage(report, prefix);
                    }
                    else
                    {
                        // Any other parameter name is resolved as a property of the runtime type
                        // and shown as its display value.
                        var value = parameter.DisplayValue(t, this, true);

                        Debugging.AssertCondition(value != "",
                            $"Local reports do not allow empty strings for parameters.");

                        Debugging.AssertCondition(value != "error", "the report has an unknown parameter");
                        SetParameter(report, prefix, parameter, value);
                    }
                }

                // Only data sources whose names contain this prefix get tables, so tables of other
                // checks in the same report are left alone.
                foreach (var dataSourceName in report.GetDataSourceNames())
                {
                    if (dataSourceName.Contains(prefix))
                        InsertReportTable(report, dataSourceName);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as an IXRARIXException that carries only the inner
                // message.
                throw new IXRARIXException("Setting report parameters failed.\nDetails: " + ex.Message);
            }
        }

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            // The last underscore segment picks the table. For example, "X_LSDetails" selects
            // LSDetails. A name with no known key adds nothing, because FirstOrDefault returns a
            // pair whose Key is null.
            var ourProperty = dataSourceName.Split('_').Last();
            SetDataSources();
            var pair = mDataSources.FirstOrDefault(i => i.Key == ourProperty);
            if (pair.Key != null)
                report.DataSources.Add(new ReportDataSource(dataSourceName, CreateTable(pair)));
        }

        private void SetImage(LocalReport report, string prefix)
        {
            SetParameter(report, prefix, ImagePath, ImageString());
        }

        protected virtual Uri GetUri() => new Uri(Image);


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
            if (mDataSources == null)
            {
                mDataSources = new Dictionary<string, IEnumerable<string>>
                {
                    { LSDDetailsName, LSDetails },
                    { ForceDetailsName, ForceDetails }
                };
            }
        }

        /// <summary>
        /// Short factories for subclasses to build physical and text details.
        /// </summary>
        protected static Detail Detail(string name, ETUnit unit, double d) => new PhysicalDetail(name, unit, d);
        protected static Detail Detail(string v) => new TextDetail(v);

        private string DisplayValueString(string propName)
        {
            var t = GetType();
            var propNameDisplay = propName.PropertyDisplayName(t);
            var numberString = propName.DisplayValue(t, this, true);
            return propNameDisplay + " = " + numberString;
        }

        /// <summary>
        /// Makes one string column named after the key, with one row per display string.
        /// </summary>
        private static DataTable CreateTable(KeyValuePair<string, IEnumerable<string>> pair)
        {
            var table = new DataTable();
            table.Columns.Add(pair.Key, typeof(string));
            foreach (var val in pair.Value) table.Rows.Add(val);
            return table;
        }

        /// <summary>
        /// The image is loaded from GetUri, re-encoded as PNG in memory and returned as base64,
        /// because it reaches the report as a string parameter.
        /// </summary>
        private string ImageString()
        {
            var i = GetUri();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(i));
            using (var stream = new System.IO.MemoryStream())
            {
                encoder.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}

/*
 * Column-splice limit-state checks, each pairing one factored demand with a capacity and filling
 * an RDLC local report with the result. The base class keeps the load's four forces, collects
 * Detail lines, and turns properties into display text by reflection, using their DisplayName,
 * Units and Format attributes. Each concrete constructor must set Demand, Phi and NominalCapacity
 * first, then call SetDemandCapacityStrings, which reads Demand and Strength, then set Applies.
 * Applies picks the report layout and makes the unity zero. InsertReportData fills every report
 * parameter that carries a given prefix and adds the LSDetails and ForceDetails tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Utility.MoreLinq;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;
// ReSharper disable UnusedMember.Global

namespace IXRARIX.VAConnect.ColumnSplice {
    /// <summary>
    /// Shared state and report plumbing for every splice check; subclasses supply Image, Demand and
    /// Strength and fill mDetails in their constructors.
    /// </summary>
    public abstract class ColSpliceBaseLS : BaseLS {
        protected const string ImagePath = "ImagePath";
        protected const string LSDDetailsName = "LSDetails";
        protected const string ForceDetailsName = "ForceDetails";

        /// <summary>
        /// Built lazily on the first report table request and then reused, so detail lists added
        /// after that call never reach the report.
        /// </summary>
        protected Dictionary<string, IEnumerable<string>> mDataSources;
        /// <summary>
        /// Subclasses append to this in whatever order they like and may add the same line twice;
        /// Details removes the repeats.
        /// </summary>
        protected readonly List<Detail> mDetails;
        protected readonly Model mModel;
        protected readonly SpecCapacity SpecCapacity;

        protected override string mLocalReportPath {
            get {
                // A check whose Applies is false is printed with the reduced "DoesNotApply" layout
                // instead of the full one.
                return Applies
                           ? "IXRARIX.VAConnect.Design.Steel.LimitStates.ColumnSplice.Reports.ColSpliceBaseLS.rdlc"
                           : "IXRARIX.VAConnect.Design.Steel.LimitStates.ColumnSplice.Reports.ColSpliceBaseLS_DoesNotApply.rdlc";
            }
        }

        protected abstract string Image { get; }

        /// <summary>
        /// Keeps the load's forces and the capacity that the check compares against (null when the
        /// check builds its own).
        /// </summary>
        protected ColSpliceBaseLS(UltimateLoad l, Model m, SpecCapacity sc) : base(l.LoadSet, l.LoadCombination, l.Key) {
            // Created here, before any subclass constructor body runs, because those bodies add to
            // it straight away.
            mDetails = new List<Detail>();
            mModel = m;
            SpecCapacity = sc;
            Fux = l.Fxu;
            Fuy = l.Fyu;
            Fuz = l.Fzu;
            Mux = l.Mxu;
        }

        /// <summary>
        /// Duplicate lines are dropped by display text, keeping the first; for example a "ϕ" line
        /// the check adds and an identical one inside SpecCapacity.Details appear once.
        /// </summary>
        public IReadOnlyList<Detail> Details { get => mDetails.DistinctBy(d => d.Display).ToList(); }

        public IReadOnlyList<string> LSDetails => Details.Select(d => d.Display).ToList();

        /// <summary>
        /// Rebuilt on every read: load set, combination and key as plain text lines, then the four
        /// forces formatted with their units.
        /// </summary>
        public virtual IReadOnlyList<string> ForceDetails => new List<Detail> {
                                                                                  new TextDetail(LoadSet),
                                                                                  new TextDetail($"Combination: {LoadCombination}"),
                                                                                  new TextDetail($"Key: {LoadKey}"),
                                                                                  new PhysicalDetail($"Fux", ETUnit.FORCE_UNIT, Fux),
                                                                                  new PhysicalDetail($"Fuy", ETUnit.FORCE_UNIT, Fuy),
                                                                                  new PhysicalDetail($"Fuz", ETUnit.FORCE_UNIT, Fuz),
                                                                                  new PhysicalDetail($"Mux", ETUnit.MOMENT_UNIT, Mux)
                                                                              }.Select(i => i.Display).ToList();

        public string DemandString { get; private set; }

        public string CapacityString { get; private set; }

        /// <summary>
        /// Captures the text once, so call it only after Demand, Phi and NominalCapacity are final;
        /// later changes to them are not reflected here.
        /// </summary>
        protected void SetDemandCapacityStrings() {
            DemandString = PropertyDisplayAndValue(nameof(Demand));
            CapacityString = PropertyDisplayAndValue(nameof(Strength));
        }

        public sealed override double NominalCapacity { get; protected set; }

        /// <summary>
        /// A check that does not apply reports 0 rather than the base ratio, so it never governs.
        /// </summary>
        [DisplayName("Unity")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public sealed override double UnityValue => Applies ? base.UnityValue : 0;

        [DisplayName("Unity")]
        public sealed override string UnityDisplay {
            get {
                // With Applies false this shows the zero unity as a bare number with no unit.
                if(!Applies) return Unit.show(ETUnit.UNITLESS_UNIT, UnityValue, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT);
                // A zero Strength shows the fixed text "9.999" instead of the base display.
                return !DoubleUtility.IsZero(Strength) ? base.UnityDisplay : "9.999";
            }
        }
        
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Fux { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Fuy { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Fuz { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Mux { get; }

        /// <summary>
        /// For each report parameter with a matching prefix, the rest of its name is read as a
        /// property of this object, and its display value becomes the parameter value.
        /// </summary>
        public sealed override void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix) {
            try {
                Type currentType = GetType();
                foreach(var param in report.GetParameters()) {
                    string paramName = param.Name;
                    // The prefix runs up to and including the first prefixEndingKey; "LS1_Fux"
                    // with '_' gives "LS1_". Without the key, index is -1 and the prefix is empty.
                    int index = paramName.IndexOf(prefixEndingKey);
                    string usedPrefix = paramName.Substring(0, index + 1);
                    if(usedPrefix != prefix) continue;
                    // Removes the prefix to leave the property name, e.g. "LS1_Fux" becomes "Fux".
                    string usedParamName = paramName.Replace(prefix, "");
                    // The image parameter has no matching property, so it is filled with the
                    // encoded picture instead of a reflected value.
                    if(usedParamName == ImagePath) {
                        SetImage(report, prefix);
                        continue;
                    }
                    // Reflection reads the property on the runtime type, so attributes declared on
                    // subclass overrides control the format.
                    string value = ReflectionUtility.DisplayValue(usedParamName, currentType, this, true);
                    // Both checks run only through Debugging; the value is still set when they
                    // fail.
                    Debugging.AssertCondition(value != "", "Local reports do not allow empty strings for parameters.");
                    Debugging.AssertCondition(value != "error", "the report has an unknown parameter");
                    SetParameter(report, prefix, usedParamName, value);
                }
                // The test here is "contains" and not "starts with", so a prefix appearing
                // anywhere in a data source name selects it.
                foreach(var dataSourceName in report.GetDataSourceNames()) {
                    if(!dataSourceName.Contains(prefix)) continue;
                    InsertReportTable(report, dataSourceName);
                }

            } catch(Exception exception) {
                // Any failure, including a bad Substring or an unknown property, is rethrown with
                // only the inner message kept.
                throw new IXRARIXException("Setting report parameters failed.\nDetails: " + exception.Message);
            }
        }

        protected override void InsertReportTable(LocalReport report, string dataSourceName) {
            // The segment after the last underscore names the table, e.g. "LS1_ForceDetails" gives
            // "ForceDetails".
            string ourProperty = dataSourceName.Split('_').Last();
            SetDataSources();
            KeyValuePair<string, IEnumerable<string>> pair = mDataSources.FirstOrDefault(i => i.Key == ourProperty);
            // FirstOrDefault on a dictionary returns a pair with a null key when nothing matches,
            // so unknown sources are skipped quietly.
            if(pair.Key == null) return;
            report.DataSources.Add(new ReportDataSource(dataSourceName, ToDataTable(pair)));
        }

        private void SetImage(LocalReport report, string prefix) => SetParameter(report, prefix, ImagePath, GetImageBase64());

        /// <summary>
        /// Subclasses give Image as a pack URI into the VAConnect assembly's resources.
        /// </summary>
        protected virtual Uri GetUri() => new Uri(Image);

        protected void SetParameter(LocalReport report, string prefix, string parameter, string value) => Set(report, parameter, value, prefix);

        private static void Set(LocalReport report, string parameter, string value, string prefix) => report.SetParameters(new ReportParameter(prefix + parameter, value));
        
        private void SetDataSources() {
            // Already built, so the first snapshot of both lists is kept.
            if(mDataSources != null) return;
            mDataSources = new Dictionary<string, IEnumerable<string>> {
                                                                            { LSDDetailsName, LSDetails },
                                                                            { ForceDetailsName, ForceDetails }
                                                                        };
        }

        protected static Detail Detail(string name, ETUnit unit, double d) => new PhysicalDetail(name, unit, d);

        protected static Detail Detail(string v) => new TextDetail(v);

        /// <summary>
        /// Produces "display name = formatted value", e.g. "Vu = …" for the bolt checks, with the
        /// name taken from the property's DisplayName attribute.
        /// </summary>
        private string PropertyDisplayAndValue(string propName) {
            Type type = GetType();
            string name = ReflectionUtility.PropertyDisplayName(propName, type);
            string value = ReflectionUtility.DisplayValue(propName, type, this, true);
            return $"{name} = {value}";
        }

        /// <summary>
        /// One string column named after the key, one row per entry, in order; an empty sequence
        /// gives a table with no rows.
        /// </summary>
        internal static DataTable ToDataTable(KeyValuePair<string, IEnumerable<string>> pair) {
            DataTable ret = new DataTable();
            ret.Columns.Add(pair.Key, typeof(string));
            foreach(string v in pair.Value) {
                ret.Rows.Add(v);
            }
            return ret;
        }

        /// <summary>
        /// Get the base64 representation of the limit state's image.
        /// </summary>
        private string GetImageBase64() {
            // The image is loaded from its URI, re-encoded as a single-frame PNG, and returned as
            // base64 so it can travel as a text report parameter.
            Uri uri = GetUri();
            var pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(uri));
            using(var reportImage = new System.IO.MemoryStream()) {
                pngEncoder.Save(reportImage);
                return Convert.ToBase64String(reportImage.ToArray());
            }
        }
    }
    [DisplayName("Splice Plate - Bolt Shear/Bearing/Tearout")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class SpliceBoltShearBearingTear : BaseBoltShearBearingTear {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceBoltShearBearingTearout.png";

        public SpliceBoltShearBearingTear(UltimateLoad l, Model m, double demand, SpecCapacity sc) : base(l, m, demand, sc) { }
    }
    [DisplayName("Upper Column - Bolt Shear/Bearing/Tearout")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class UpperColumnBoltShearBearingTear : BaseBoltShearBearingTear {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/UCBoltShearBearingTearout.png";

        public UpperColumnBoltShearBearingTear(UltimateLoad l, Model m, double demand, SpecCapacity sc) : base(l, m, demand, sc) { }
    }
    [DisplayName("Lower Column - Bolt Shear/Bearing/Tearout")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class LowerColumnBoltShearBearingTear : BaseBoltShearBearingTear {
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/LCBoltShearBearingTearout.png";

        public LowerColumnBoltShearBearingTear(UltimateLoad l, Model m, double demand, SpecCapacity sc) : base(l, m, demand, sc) { }
    }
    /// <summary>
    /// The three bolt checks differ only in their image; demand, capacity, phi and code text are
    /// all set here.
    /// </summary>
    public abstract class BaseBoltShearBearingTear : ColSpliceBaseLS {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

        protected BaseBoltShearBearingTear(UltimateLoad l, Model m, double demand, SpecCapacity sc) : base(l, m, sc) {
            // The order matters: the strings need Demand and Strength, and Applies needs Demand.
            SetDemandCapacity(demand);
            SetDemandCapacityStrings();
            // Applies is true only for a nonzero shear demand.
            SetApplies();
            CodeText = "AISC 360-22 J3.7 & J3.11";
        }
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕRn")]
        [Units(ETUnit.FORCE_UNIT)]
        public sealed override double Strength => base.Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Vu")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public sealed override double Demand { get; protected set; }

        protected void SetApplies() => Applies = Demand.NotZero();

        private void SetDemandCapacity(double demand) {
            Demand = demand;
            // ϕ = 0.75 for bolt shear, bearing and tearout.
            Phi = 0.75;
            NominalCapacity = SpecCapacity.Capacity;
            // A missing reference becomes an empty text line so the detail list keeps its
            // position.
            mDetails.Add(Detail(SpecCapacity.Reference ?? ""));
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            // The capacity's own calculation lines follow the reference and ϕ; repeats of earlier
            // lines are later dropped by Details.
            mDetails.AddRange(SpecCapacity.Details);
        }
    }
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("Splice Plate - Block Shear Interaction")]
    public class SpliceBlockShearInteraction : ColSpliceBaseLS {
        public const ETUnit LSUnit = ETUnit.UNITLESS_UNIT;
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceBlockShearInteraction.png";

        /// <summary>
        /// No SpecCapacity is passed, so the field stays null and this check never reads it.
        /// </summary>
        public SpliceBlockShearInteraction(UltimateLoad l, Model m, CheckUnity checkA, CheckUnity checkB) : base(l, m, null) {
            SetDemandCapacity(checkA, checkB);
            SetDemandCapacityStrings();
            SetApplies(checkA.Ratio, checkB.Ratio);
        }

        private void SetDemandCapacity(CheckUnity checkA, CheckUnity checkB) {
            // Sum of the squared ratios, e.g. ratios 0.6 and 0.7 give 0.36 + 0.49 = 0.85, compared
            // with a capacity of 1.
            Demand = Math.Pow(checkA.Ratio, 2) + Math.Pow(checkB.Ratio, 2);
            // ϕ and NominalCapacity are both 1, so the demand itself is the interaction value
            // checked against unity.
            Phi = 1;
            NominalCapacity = 1;
            CodeText = "AISC 360-22 J4.3 - Interaction";
            mDetails.AddRange(checkA.Details);
            mDetails.AddRange(checkB.Details);
        }

        /// <summary>
        /// Both component ratios must be nonzero; if either is zero the check does not apply.
        /// </summary>
        private void SetApplies(double ratioA, double ratioB) => Applies = ratioA.NotZero() && ratioB.NotZero();

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [DisplayName("Capacity")]
        public sealed override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Demand")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public override sealed double Demand { get; protected set; }
    }
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    [DisplayName("Splice Plate - Tension Rupture")]
    public class SpliceTensionRupture : ColSpliceBaseLS {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceTensionRupture.png";

        public SpliceTensionRupture(UltimateLoad l, Model m, SpecCapacity sc, double demand) : base(l, m, sc) {
            SetDemandCapacity(demand);
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity(double demand) {
            Demand = demand;

            // ϕ = 0.75 for tension rupture.
            Phi = 0.75;
            NominalCapacity = SpecCapacity.Capacity;
            // The code text comes from the capacity's reference and may be null.
            CodeText = SpecCapacity.Reference;
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            // Records the nominal Tn before ϕ is applied; the reported ϕTn comes from
            // base.Strength.
            mDetails.Add(Detail("Tn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.AddRange(SpecCapacity.Details);
        }

        private void SetApplies() => Applies = Demand.NotZero();

        [DisplayName("ϕTn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public sealed override double Strength => base.Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Tu")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override sealed double Demand { get; protected set; }
    }
    [DisplayName("Splice Plate - Tension Yield")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class SpliceTensionYield : ColSpliceBaseLS {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceTensionYield.png";

        public SpliceTensionYield(UltimateLoad l, Model m, SpecCapacity sc, double demand) : base(l, m, sc) {
            SetDemandCapacity(demand);
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity(double demand) {
            Demand = demand;

            // ϕ = 0.9 for tension yielding, higher than the 0.75 used for rupture.
            Phi = 0.9;
            NominalCapacity = SpecCapacity.Capacity;
            CodeText = SpecCapacity.Reference;
            mDetails.Add(Detail("ϕ", ETUnit.UNITLESS_UNIT, Phi));
            mDetails.Add(Detail("Tn", ETUnit.FORCE_UNIT, NominalCapacity));
            mDetails.AddRange(SpecCapacity.Details);
        }

        private void SetApplies() => Applies = Demand.NotZero();

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕTn")]
        public sealed override double Strength => base.Strength;

        [DisplayName("Tu")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override sealed double Demand { get; protected set; }
    }
    [DisplayName("Splice Plate - Bolt Pryout")]
    [Summary(nameof(LoadKey), nameof(Demand), nameof(Strength), nameof(UnityValue))]
    public class SpliceBoltPryout : ColSpliceBaseLS {
        public const ETUnit LSUnit = ETUnit.FORCE_UNIT;
        protected override string Image => "pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/ColumnSplice/Resources/SpliceBoltPryout.png";

        /// <summary>
        /// Unlike the other checks, no demand is passed in; it comes from the stored load.
        /// </summary>
        public SpliceBoltPryout(UltimateLoad l, Model m, SpecCapacity sc) : base(l, m, sc) {
            SetDemandCapacity();
            SetDemandCapacityStrings();
            SetApplies();
        }

        private void SetDemandCapacity() {
            // Demand is a quarter of Fuy, e.g. Fuy = 40 gives Tu = 10 in the same force units.
            Demand = 0.25 * Fuy;
            // ϕ = 1 here, so the capacity from SpecCapacity is used unchanged.
            Phi = 1;
            NominalCapacity = SpecCapacity.Capacity;
            CodeText = SpecCapacity.Reference;
            mDetails.AddRange(SpecCapacity.Details);
        }

        /// <summary>
        /// A zero Fuy gives a zero demand, so the check does not apply.
        /// </summary>
        private void SetApplies() => Applies = Demand.NotZero();

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕTn")]
        public sealed override double Strength => base.Strength;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("Tu")]
        [Units(ETUnit.FORCE_UNIT)]
        public override sealed double Demand { get; protected set; }
    }
}

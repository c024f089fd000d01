/*
 * Computes the nominal capacity of an eccentrically loaded bolt group as the instantaneous-centre
 * coefficient C divided by the bolt count and multiplied by the sum of per-bolt capacities. The
 * constructor does all the work. LcValues derives one clear distance lc per bolt from the plate
 * corners, the bolt locations and the support flags. Each lc feeds a BoltShearBearingTearoutLS
 * that yields that bolt's rn. EccentricBoltGroup.Solve supplies C. The lc and rn lines are kept as
 * text so InsertReportTable can serve them as report tables chosen by the data source name's
 * suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    public class BoltGroupEccentricNewLS : BoltGroupBaseLS
    {
        protected override string mLocalReportPath => _LocalReportPath;

        /// <summary>
        /// Built lazily by SetDataSources on the first report request, and after that reused
        /// unchanged.
        /// </summary>
        protected Dictionary<string, IEnumerable<string>> mDataSources;
        /// <summary>
        /// The keys are compared with the text after the last '_' in a report data source name.
        /// </summary>
        protected const string LC = "lc";
        protected const string RN = "rn";
        /// <summary>
        /// One formatted line per lc value, in the same order as the values LcValues returns,
        /// numbered from 1.
        /// </summary>
        protected readonly List<string> mLcMinsDet;
        protected readonly List<string> mRnDet;

        private readonly string _LocalReportPath;
        private readonly string _LcMinsMsg;
        private readonly double _C;
        private readonly double _SigmaRn;
        private readonly double _BoltCount;
        private readonly string _FailureMsg;
        private readonly double _Theta;
        private readonly double _Eccentricity;
        private readonly double _Rux;
        private readonly double _Ruy;
        private readonly string _Details;

        /// <summary>
        /// Instantaneous-centre method (AISC Manual Part 7): Rn = C / N × Σrn, where each bolt's rn
        /// is the least of shear, bearing and tearout at its own lc.
        /// </summary>
        public BoltGroupEccentricNewLS(string element, SteelPlate plate, int plateCount, BoltGroup bolts, int shearPlanes,
            bool isDeformationConsidered, bool isConventionalShearTab, double eccentricity, double demandX, double demandY,
            bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, string loadset, string loadcombo, int loadkey)
            : base(element, bolts.Typical, plate.Thickness, plateCount, plate.Fu, shearPlanes, isDeformationConsidered, loadset, loadcombo, loadkey)
        {
            _LocalReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltGroupEccentricNewLS.rdlc";
            _Rux = demandX;
            _Ruy = demandY;
            // Measured from the vertical on absolute values: demandX = 3 and demandY = 4 give
            // atan2(3, 4) ≈ 0.6435 rad, and Demand = 5.
            _Theta = Math.Atan2(Math.Abs(demandX), Math.Abs(demandY));
            _Eccentricity = eccentricity;
            Demand = Math.Sqrt(demandX * demandX + demandY * demandY);
            // Bundles the constructor arguments so the helpers can read them without long
            // parameter lists.
            var state = new CalcState
            {
                element = element, bolts = bolts, plateCount = plateCount, shearPlanes = shearPlanes,
                isDeformationConsidered = isDeformationConsidered, loadset = loadset, loadcombo = loadcombo, loadkey = loadkey,
                plate = plate, isConventionalShearTab = isConventionalShearTab, demandX = demandX, demandY = demandY,
                supportAtBottom = supportAtBottom, supportAtTop = supportAtTop, supportAtLeft = supportAtLeft, supportAtRight = supportAtRight
            };
            // Must run before the rn loop, because every rn is evaluated at its own lc.
            var (lcs, lcMsg) = LcValues(ref state);
            _LcMinsMsg = lcMsg;
            var rns = new List<double>();
            foreach (var lc in lcs)
                rns.Add(ShearBearingTearout(lc, ref state).NominalCapacity);
            mLcMinsDet = lcs.Select((lc, i) => DetLine($"lc{i + 1}", ETUnit.LENGTH_SMALL_UNIT, lc)).ToList();
            mRnDet = rns.Select((rn, i) => DetLine($"rn{i + 1}", ETUnit.FORCE_UNIT, rn)).ToList();
            _SigmaRn = rns.Sum();
            _BoltCount = bolts.CountTotal;
            Return<EccentricBase.ICRResult> result = new EccentricBoltGroup(bolts, eccentricity, demandX, demandY, Spec.Fnv(bolts.Typical)).Solve();
            // A single space stands in for the message when the solve succeeds.
            _FailureMsg = result.Error ?? " ";
            // A failed solve sets C to 0, so NominalCapacity becomes 0. A successful one, for
            // example C = 3.2, N = 4 and Σrn = 80, gives 3.2 / 4 × 80 = 64.
            _C = result.Error == null ? result.Item.C : 0;
            NominalCapacity = _C / _BoltCount * _SigmaRn;
            // Must come last, because GetDetails reads C, BoltCount and SigmaRn, which are set
            // above.
            _Details = GetDetails();
        }

        private string GetDetails()
        {
            IEnumerable<string> mt = MoreLinq.Enumerate(new string[] {
                DetLine("Eccentricity", ETUnit.LENGTH_SMALL_UNIT, Eccentricity),
                DetLine("C", ETUnit.UNITLESS_UNIT, C),
                DetLine("Bolt Count", ETUnit.UNITLESS_UNIT, BoltCount), 
                DetLine("Σrn", ETUnit.FORCE_UNIT, SigmaRn), 
                $"ϕ = {Phi}"
            });
            // Produces one "name = value" line per entry, with φ taken from the base class.
            return string.Join(Environment.NewLine, mt);
        }

        [Units(ETUnit.UNITLESS_UNIT), Format(ETUnitFormat.FIXED_UNIT, 2)]
        public double C => _C;

        [Units(ETUnit.FORCE_UNIT), Format(ETUnitFormat.NICE_UNIT), DisplayName("Σrn")]
        public double SigmaRn => _SigmaRn;

        [Units(ETUnit.UNITLESS_UNIT), Format(ETUnitFormat.FIXED_UNIT, 2), DisplayName("N")]
        public double BoltCount => _BoltCount;

        /// <summary>
        /// Product of TF, plate thickness, Fu and plate count, all taken from the base class.
        /// </summary>
        [Units(ETUnit.LINEAR_FORCE_UNIT), Format]
        public double TearoutLinearForce => TF * Thick * Fu * PlateCount;

        public string LcMinsMsg => _LcMinsMsg;

        [Format, DisplayName("θ"), Units(ETUnit.ANGLE_UNIT)]
        public double Theta => _Theta;

        [DisplayName("e"), Units(ETUnit.LENGTH_SMALL_UNIT), Format]
        public double Eccentricity => _Eccentricity;

        public string FailureMsg => _FailureMsg;

        [Units(ETUnit.FORCE_UNIT), Format]
        public double Rux => _Rux;

        [Units(ETUnit.FORCE_UNIT), Format]
        public double Ruy => _Ruy;

        public override string Details => _Details;

        #region Report
        /// <summary>
        /// A name such as "Table_rn" selects the "rn" lines. A suffix with no match leaves the
        /// default pair with a null Key, so no data source is added.
        /// </summary>
        protected override void InsertReportTable(
            LocalReport report, string dataSourceName)
        {
            SetDataSources();
            var ourProperty = dataSourceName.Split('_').Last();
            var pair = mDataSources
                .FirstOrDefault(i => i.Key == ourProperty);
            if (pair.Key != null)
                report.DataSources.Add(
                    new ReportDataSource(dataSourceName, DetailsTable(pair)));
        }

        private void SetDataSources()
        {
            if (mDataSources == null)
                mDataSources = new Dictionary<string, IEnumerable<string>>()
                {
                    { LC, mLcMinsDet },
                    { RN, mRnDet }
                };
        }
        #endregion

        #region Calcs
        /// <summary>
        /// Passed by ref, so each helper reads this value type in place instead of receiving a
        /// copy.
        /// </summary>
        private struct CalcState
        {
            public string element;
            public BoltGroup bolts;
            public int plateCount;
            public int shearPlanes;
            public bool isDeformationConsidered;
            public string loadset;
            public string loadcombo;
            public int loadkey;
            public SteelPlate plate;
            public bool isConventionalShearTab;
            public double demandX;
            public double demandY;
            public bool supportAtBottom;
            public bool supportAtTop;
            public bool supportAtLeft;
            public bool supportAtRight;
        }

        protected static Detail Det(string name, ETUnit unit, double d)
        {
            return new PhysicalDetail(name, unit, d);
        }

        /// <summary>
        /// Uses the plate thickness and Fu held by the base class, with the resultant Demand and
        /// the given lc.
        /// </summary>
        private BoltShearBearingTearoutLS ShearBearingTearout(
            double lc, ref CalcState State)
        {
            return new BoltShearBearingTearoutLS(State.element, State.bolts.Typical, 
                Thick, State.plateCount, Fu, Demand, State.shearPlanes, lc,
                State.isDeformationConsidered, true, State.loadset, 
                State.loadcombo, State.loadkey);
        }

        /// <summary>
        /// Returns the lc values together with a note that explains how they were chosen.
        /// </summary>
        private (List<double>, string) LcValues(ref CalcState State)
        {
            var corners = State.plate.Boundary.CornerPoints;
            var plateMin = new Point3D(corners.Min(p => p.X), corners.Min(p => p.Y));
            var plateMax = new Point3D(corners.Max(p => p.X), corners.Max(p => p.Y));
            var boltMin = new Point3D(State.bolts.Bolts.Min(b => b.Location.X), State.bolts.Bolts.Min(b => b.Location.Y));
            var boltMax = new Point3D(State.bolts.Bolts.Max(b => b.Location.X), State.bolts.Bolts.Max(b => b.Location.Y));

            // Concentric shear-tab case, taken only when the load is purely vertical on a single
            // column with more than one row.
            if (State.isConventionalShearTab && DoubleUtility.IsZero(State.demandX)
                && State.bolts.CountX == 1 && State.bolts.CountY > 1)
            {
                var lcs = new List<double>();
                double bottom = DistanceToSupport(State.supportAtBottom, boltMin.Y, plateMin.Y);
                double top = DistanceToSupport(State.supportAtTop, boltMax.Y, plateMax.Y);
                // The end bolt uses the edge toward the load: the top edge when demandY > 0,
                // otherwise the bottom. A supported edge gives double.MaxValue, so the result is
                // capped at 9999.
                lcs.Add(DoubleUtility.Min(Spec.Lc(State.demandY > 0.0 ? top : bottom, State.bolts.Typical.Size, false), 9999.0));
                // Skip(1) stops the end bolt already added above from being counted twice, so
                // every other bolt uses the vertical spacing.
                foreach (var bolt in State.bolts.Bolts.Skip(1))
                    lcs.Add(Spec.Lc(State.bolts.SpacingY, bolt.Size, true));
                return (lcs, "Note: lc is taken assuming the reaction is applied concentrically (AISC Manual 16th Page 10-49).");
            }

            var result = new List<double>();
            // Uses the smaller spacing for a 2-D grid, and otherwise the spacing along the
            // direction holding more than one bolt. A single bolt falls back to SpacingX.
            double spacing = State.bolts.CountX > 1 && State.bolts.CountY > 1
                ? Math.Min(State.bolts.SpacingX, State.bolts.SpacingY)
                : State.bolts.CountY > 1 ? State.bolts.SpacingY : State.bolts.SpacingX;
            foreach (var bolt in State.bolts.Bolts)
            {
                double left = DistanceToSupport(State.supportAtLeft, bolt.Location.X, plateMin.X);
                double right = DistanceToSupport(State.supportAtRight, bolt.Location.X, plateMax.X);
                double bottom = DistanceToSupport(State.supportAtBottom, bolt.Location.Y, plateMin.Y);
                double top = DistanceToSupport(State.supportAtTop, bolt.Location.Y, plateMax.Y);
                // Nearest unsupported edge. If all four edges are supported it stays at
                // double.MaxValue, and the spacing lc governs.
                double edge = DoubleUtility.Min(left, right, bottom, top);
                // Each bolt keeps the smaller of its spacing-based and edge-based lc.
                result.Add(DoubleUtility.Min(Spec.Lc(spacing, bolt.Size, true), Spec.Lc(edge, bolt.Size, false)));
            }
            return (result, "Note: lc is conservatively taken as the smallest possible value for each bolt.");
        }

        #endregion

        /// <summary>
        /// Returns double.MaxValue for a supported edge so that edge never wins a minimum. An
        /// unsupported edge gives the plain distance: a bolt at x = 1.5 against an edge at x = 0
        /// gives 1.5.
        /// </summary>
        internal static double DistanceToSupport(bool supported,
            double boltLocation, double edgeLocation) => supported ?
            double.MaxValue : Math.Abs(boltLocation - edgeLocation);
        #region Reporting Helpers
        /// <summary>
        /// Formats a value as "name = value" in the given unit, using Unit.report.
        /// </summary>
        internal static string DetLine(string name, ETUnit unit, double value) => $"{name} = " + Unit.report(unit, value);
        /// <summary>
        /// Builds a single-column table named after the key, with one row per line.
        /// </summary>
        internal static DataTable DetailsTable(KeyValuePair<string, IEnumerable<string>> pair)
        {
            var t = new DataTable();
            t.Columns.Add(pair.Key, typeof(string));
            foreach (var s in pair.Value)
                t.Rows.Add(s);
            return t;
        }
        #endregion
    }
}

/*
 * Checks a bolted end plate connection model against detailing limits and reports the worst
 * outcome as a limit state. The constructor runs every check once; each check writes prefixed text
 * to a shared message list and returns a Status, and the worst Status becomes the result. Two
 * lookup tables of tested parameter ranges add informational notes without changing the result.
 * UnityValue and UnityDisplay expose the result to the base class, and InsertReportTable hands the
 * messages to a local report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Produces a pass, warn or fail verdict rather than a computed capacity, so the unity value is
    /// only a flag.
    /// </summary>
    [DisplayName("Bolted End Plate Detailing")]
    public class BEPDetailing : BaseLS
    {
        /// <summary>
        /// The declared order matters: checks are combined by taking the largest integer value, so
        /// Fail (2) beats Warning (1), which beats OK (0).
        /// </summary>
        public enum Status : int
        {
            OK, Warning, Fail
        }

        /// <summary>
        /// Read-only source of every dimension and material checked; this class never modifies it.
        /// </summary>
        private readonly BoltedEndPlate.Model mModel;

        // Results of the connection check
        private Status mStatus;

        /// <summary>
        /// Filled only during construction, in the order the checks run. Each entry starts with
        /// "Info: ", "Warning: " or "Fail: ".
        /// </summary>
        private readonly List<string> mMessages;

        // Model to check
        public BEPDetailing(IXRARIX.VAConnect.BoltedEndPlate.Model m)
        {
            // Stops here when the model is missing, before CheckDetailing can dereference it.
            Core.Utility.Debugging.AssertObject(m, "connection model sent to BEPDetailing");

            mModel = m;
            mMessages = new List<string>();

            // Must run after mModel and mMessages are assigned, because every check reads the
            // model and appends messages.
            CheckDetailing();
        }

        public Status DetailingStatus
        {
            get { return mStatus; }
            private set { mStatus = value; }
        }

        /// <summary>
        /// Returns the live list, so a caller that adds to it also changes what the report shows.
        /// </summary>
        public List<string> Messages
        {
            get { return mMessages; }
        }

        /// <summary>
        /// A warning still gives 0.0, the same as OK; only a failure gives 2.0, which is above any
        /// unity limit of 1.0.
        /// </summary>
        public override double UnityValue
        {
            get { return (double)(DetailingStatus != Status.Fail ? 0.0 : 2.0); }
        }

        public override string UnityDisplay
        {
            get { return DetailingStatus.ToString(); }
        }

        protected override string mLocalReportPath
        {
            get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltedEndPlate.Reports.BEPDetailing.rdlc"; }
        }

        /// <summary>
        /// Builds a one-column table holding one row per message, in the order the checks produced
        /// them, and registers it under the name the base class passes in.
        /// </summary>
        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            // For local mode reports, we need to manually populate the DataTable for Table
            DataTable problemsTable = new DataTable();

            problemsTable.Columns.Add("Messages", typeof(string));
            foreach (string msg in Messages)
                problemsTable.Rows.Add(msg);

            report.DataSources.Add(new ReportDataSource(dataSourceName, problemsTable));
        }

        /// <summary>
        /// Runs all checks, then adds notes that apply to every connection, then sets the code
        /// heading on the base class.
        /// </summary>
        private void CheckDetailing()
        {
            // The arguments are evaluated left to right, so every check runs and adds its messages
            // even after an earlier one has failed. The message order therefore follows this
            // argument order.
            var result = Core.Utility.MoreLinq.Enumerate(
                CheckBoltType(),
                CheckBoltSize(),
                CheckBoltGauge(),
                CheckBoltPitch(),
                CheckBoltRowSpacing(),
                CheckBoltEdgeDistances(),
                CheckInnerBoltSpacing(),
                CheckEndPlateWidth(),
                CheckEndPlateMaterial(),
                CheckFlangeWelds(),
                CheckWebWelds(),
                CheckStiffenerPlateWelds(),
                DG4TestingLimitations()
            );

            // For example OK, Warning and Fail among the results give Fail; if all are OK and one
            // is Warning, the result is Warning.
            DetailingStatus = Core.Utility.MoreLinq.MaxBy(result, s=>(int)s);

            // These only add informational messages and cannot change DetailingStatus, which is
            // already set.
            PretensionMessages();
            ContinuityPlateAndPanelZoneMessages();

            CodeText = "Bolted End Plate Detailing Limits";
        }

        /// <summary>
        /// Group 120 and 150 pass with no message. A307, Group 200 and Group 144 fail with a
        /// message naming the material.
        /// </summary>
        private Status CheckBoltType()
        {
            switch (mModel.BoltGroup.Typical.BoltType)
            {
                case BoltMaterial.Group120:
                case BoltMaterial.Group150:
                    return Status.OK;

                case BoltMaterial.A307:
                    AddFail("AISC Design Guide 4 procedures are not valid for use with A307 bolts.");
                    return Status.Fail;

                case BoltMaterial.Group200:
                    AddFail("AISC Design Guide 4 does not address the use of Group 200 bolts.");
                    return Status.Fail;

                case BoltMaterial.Group144:
                    AddFail("AISC Design Guide 4 does not address the use of Group 144 bolts.");
                    return Status.Fail;

                // An unlisted material trips the debug condition and is treated as a failure with
                // no message.
                default:
                    Core.Utility.Debugging.CheckCondition(false);
                    return Status.Fail;
            }
        }

        /// <summary>
        /// A diameter of exactly 1.5 passes; anything larger fails.
        /// </summary>
        private Status CheckBoltSize()
        {
            if (mModel.BoltGroup.Typical.Diameter > 1.5)
            {
                AddFail("Bolt diameters exceeding 1.5 in. are not permitted for use by the AISC Manual, Part 12.");
                return Status.Fail;
            }

            return Status.OK;
        }

        /// <summary>
        /// Both limits are checked independently, so a gauge that breaks both produces two
        /// messages.
        /// </summary>
        private Status CheckBoltGauge()
        {
            Status status = Status.OK;

            // Must be <= beam flange width
            if (mModel.BoltGroup.Gauge > mModel.Beam.FlangeWidth)
            {
                AddFail("The bolt gauge cannot be greater than the beam flange width.");
                status = Status.Fail;
            }

            // AISC 360-16 J3.3
            string spec;
            // Spec supplies the minimum spacing for the typical bolt together with the clause text
            // quoted in the message.
            double minSpacing = Spec.MinimumBoltSpacing(mModel.BoltGroup.Typical, out spec);
            if (mModel.BoltGroup.Gauge < minSpacing)
            {
                AddFail("The bolt gauge cannot be less than " + PhysicalLength(minSpacing) + " (AISC 360 " + spec + ").");
                status = Status.Fail;
            }

            return status;
        }

        /// <summary>
        /// Uses the wrench clearance as the lower bound both for the pitch-to-flange distance and
        /// for the clear distance below a column cap.
        /// </summary>
        private Status CheckBoltPitch()
        {
            // For example a bolt pitch of 5.0 and a flange thickness of 0.5 give pf = (5.0 - 0.5)
            // / 2 = 2.25.
            double pf = BoltPitchToFlange();
            // For example db = 0.75 gives 1.25, and db = 1.125 gives 1.875. A bolt of exactly 1.0
            // still uses the smaller 0.5 allowance.
            double minPitch = mModel.BoltGroup.Typical.Diameter <= 1.0
                ? mModel.BoltGroup.Typical.Diameter + 0.5
                : mModel.BoltGroup.Typical.Diameter + 0.75; // Wrench clearances

            Status status = Status.OK;

            if (pf < minPitch)
            {
                AddFail("The bolt pitch-to-flange (pf) cannot be less than " + PhysicalLength(minPitch) + ".");
                status = Status.Fail;
            }

            // The column cap prevents the use of wrenches when a beam is at the top of a column
            if (mModel.ColumnDesignData.BeamAtTop)
            {
                // The column flange thickness stands in for the cap thickness. For example
                // DistToTopOfBeam 4.0, pf 2.0 and column tf 0.75 leave 1.25, which passes only
                // when minPitch is at most 1.25.
                if (mModel.ColumnDesignData.DistToTopOfBeam - pf - mModel.Column.FlangeThickness < minPitch)
                {
                    AddFail("The distance between the outer bolts and the column cap cannot be less than " + PhysicalLength(minPitch) + ". (Note, the column cap thickness is assumed to equal the column flange thickness.)");
                    status = Status.Fail;
                }
            }

            return status;
        }

        /// <summary>
        /// Returns as soon as the hard minimum fails, so a failing spacing never also receives the
        /// preferred-spacing warning.
        /// </summary>
        private Status CheckBoltRowSpacing()
        {
            // For example db = 1.0 gives a minimum of 2.667.
            double min = (2.0 + 2.0 / 3.0) * mModel.BoltGroup.Typical.Diameter; // Per AISC Spec

            if (mModel.BoltGroup.RowSpacing < min)
            {
                AddFail("The spacing between bolt rows cannot be less than 2 2/3 * db (= " + PhysicalLength(min) + ").");
                return Status.Fail;
            }

            // For db = 1.0, a row spacing of 2.8 passes the minimum of 2.667 but is below 3.0, so
            // it gets a warning.
            double pref = 3.0 * mModel.BoltGroup.Typical.Diameter;

            if (mModel.BoltGroup.RowSpacing < pref)
            {
                AddWarning("The preferred spacing between bolt rows should be at least 3.0 * db (= " + PhysicalLength(pref) + ").");
                return Status.Warning;
            }

            return Status.OK;
        }

        private Status CheckBoltEdgeDistances()
        {
            // The vertical edge distance is measured from the bolt row furthest from the beam
            // flange to the plate edge, assuming the plate is centred on the beam depth. A null
            // row spacing, as in the four-bolt layouts, counts as 0. For example LengthY 30, pf 2,
            // pb 3 and depth 18 give 15 - 2 - 3 - 9 = 1.0.
            Status status = Status.OK;

            // "End plate" edge distance
            double edgeDist = 0.5 * mModel.EndPlate.LengthY - BoltPitchToFlange() - mModel.BoltGroup.RowSpacing.GetValueOrDefault() - 0.5 * mModel.Beam.Depth;
            string spec;
            double min = Spec.MinimumBoltEdgeDistance(mModel.BoltGroup.Typical, out spec);

            // The 0.01 tolerance lets values that are rounded just below the minimum pass.
            if (edgeDist < (min - 0.01))
            {
                AddFail("The bolt edge distance cannot be less than " + PhysicalLength(min) + " (AISC 360 " + spec + ").");
                status = Status.Fail;
            }

            // Side edge distances
            double sideDist = (mModel.EndPlate.LengthX - mModel.BoltGroup.Gauge) / 2.0;
            // The side distance is half of what the plate width leaves beyond the gauge. For
            // example LengthX 8 and gauge 5.5 give 1.25, which is compared against one bolt
            // diameter with the same 0.01 tolerance.
            double sideDistMin = mModel.BoltGroup.Typical.Diameter;

            if (sideDist < (sideDistMin - 0.01))
            {
                AddFail("The bolt side edge distance cannot be less than " + PhysicalLength(sideDistMin) + " (Table J3.4 [a]).");
                status = Status.Fail;
            }

            return status;
        }

        /// <summary>
        /// Finds the clear distance between the two innermost bolt rows across the beam depth.
        /// </summary>
        private Status CheckInnerBoltSpacing()
        {
            // Express spacing from outer row to inner as positive value
            double innerDist = mModel.Beam.Depth - 2 * (mModel.Beam.FlangeThickness + BoltPitchToFlange() + mModel.BoltGroup.RowSpacing.GetValueOrDefault());
            string spec;
            // For example depth 18, tf 0.5, pf 2 and pb 3 give 18 - 2 × 5.5 = 7.0, which is
            // compared with the same minimum spacing used for the gauge.
            double innerDistMin = Spec.MinimumBoltSpacing(mModel.BoltGroup.Typical, out spec);

            if (innerDist < innerDistMin)
            {
                AddFail("The spacing between inner bolt rows cannot be less than " + PhysicalLength(innerDistMin) + " (AISC 360 " + spec + ").");
                return Status.Fail;
            }

            return Status.OK;
        }

        private Status CheckEndPlateWidth()
        {
            // A plate wider than the flange plus 1.0 only adds a note; the check still returns OK.
            if (mModel.EndPlate.LengthX > (mModel.Beam.FlangeWidth + 1.0))
            {
                AddInfo("The effective plate width used in design calculations is limited to the beam flange width + " + PhysicalLength(1.0) + ".");
            }

            // A plate exactly 1.0 wider than the flange matches neither branch, so it passes with
            // no message.
            if (mModel.EndPlate.LengthX < (mModel.Beam.FlangeWidth + 1.0))
            {
                AddWarning("The end plate width should be at least " + PhysicalLength(1.0) + " greater than the beam flange width.");
                return Status.Warning;
            }

            return Status.OK;
        }

        /// <summary>
        /// A yield stress of exactly 50 passes.
        /// </summary>
        private Status CheckEndPlateMaterial()
        {
            if (mModel.EndPlate.Fy > 50.0)
            {
                AddFail("End plate yield stress exceeds the maximum of 50 ksi per the AISC Manual, Part 12.");
                return Status.Fail;
            }

            return Status.OK;
        }

        /// <summary>
        /// A CJP flange weld skips both checks. A fillet weld can collect a warning and then a
        /// failure, and the later failure overwrites the status.
        /// </summary>
        private Status CheckFlangeWelds()
        {
            Status status = Status.OK;

            if (!mModel.FlangeWeld.IsCJP)
            {
                // AISC 360-16 J2.4
                if (mModel.Beam.FlangeThickness > 0.375)
                {
                    AddWarning("CJP welds at the beam flange are recommended when tf > " + PhysicalLength(0.375) + ".");
                    status = Status.Warning;
                }

                // AISC 360-16 Table J2.4
                string spec;
                // The minimum fillet size is based on the thinner of the two joined parts.
                double min = Spec.MinimumFilletWeldSize(Math.Min(mModel.EndPlate.Thickness, mModel.Beam.FlangeThickness), out spec);
                if (mModel.FlangeWeld.Size < min)
                {
                    AddFail("Fillet welds at the beam flange cannot be less than " + PhysicalLength(min) + " (AISC 360 " + spec + ").");
                    status = Status.Fail;
                }
            }

            return status;
        }

        /// <summary>
        /// Same rule as the flange fillet check, using the web thickness, but with no thickness
        /// warning.
        /// </summary>
        private Status CheckWebWelds()
        {
            if (!mModel.WebWeld.IsCJP)
            {
                string spec;
                double min = Spec.MinimumFilletWeldSize(Math.Min(mModel.EndPlate.Thickness, mModel.Beam.WebThickness), out spec);
                if (mModel.WebWeld.Size < min)
                {
                    AddFail("Fillet welds at the beam web cannot be less than " + PhysicalLength(min) + " (AISC 360 " + spec + ").");
                    return Status.Fail;
                }
            }

            return Status.OK;
        }

        /// <summary>
        /// Combines both stiffener weld checks into their worst status. The end plate weld sequence
        /// comes first, so its messages come before the beam weld messages.
        /// </summary>
        private Status CheckStiffenerPlateWelds()
        {
            // The iterator methods add messages only while MaxBy enumerates them, so dropping this
            // enumeration would drop those messages as well.
            return Core.Utility.MoreLinq.MaxBy(Enumerable.Concat(CheckStiffenerEndPlateWeld(), CheckStiffenerBeamWeld()), s=>(int)s);
        }

        /// <summary>
        /// A missing stiffener makes the comparison null rather than false, so the check is
        /// skipped. A CJP weld is skipped too.
        /// </summary>
        private IEnumerable<Status> CheckStiffenerBeamWeld()
        {
            // Only applicable if we have a stiffener
            if (mModel.EndPlate.Stiffener?.BeamWeld.IsCJP == false)
            {
                // AISC 360-16 Table J2.4 governs minimum fillet weld sizes
                string spec;
                double min = Spec.MinimumFilletWeldSize(Math.Min(mModel.EndPlate.Stiffener.Thickness, mModel.Beam.FlangeThickness), out spec);
                if (mModel.EndPlate.Stiffener.BeamWeld.Size < min)
                {
                    AddFail("Stiffener fillet welds at the beam flange cannot be less than " + PhysicalLength(min) + " (AISC 360 " + spec + ").");
                    yield return Status.Fail;
                }
            }

            // Reached even after a Fail has been yielded; the extra OK does not change the
            // maximum.
            yield return Status.OK;
        }

        /// <summary>
        /// Can yield Warning, Fail and OK in one pass; only the largest counts.
        /// </summary>
        private IEnumerable<Status> CheckStiffenerEndPlateWeld()
        {
            // Skipped when there is no stiffener or when the plate weld is CJP, as in the beam
            // weld check.
            if (mModel.EndPlate.Stiffener?.PlateWeld.IsCJP == false)
            {
                // AISC 360-16 J2.4
                if (mModel.EndPlate.Stiffener.Thickness > 0.375)
                {
                    AddWarning("CJP welds are recommended for the stiffener-to-end plate weld when the stiffener thickness exceeds " + PhysicalLength(0.375) + ".");
                    yield return Status.Warning;
                }

                // AISC 360-16 Table J2.4 governs minimum fillet weld sizes
                string spec;
                double min = Spec.MinimumFilletWeldSize(Math.Min(mModel.EndPlate.Stiffener.Thickness, mModel.EndPlate.Thickness), out spec);
                if (mModel.EndPlate.Stiffener.PlateWeld.Size < min)
                {
                    AddFail("Stiffener fillet welds at the end plate cannot be less than " + PhysicalLength(min) + " (AISC 360 " + spec + ").");
                    yield return Status.Fail;
                }
            }

            yield return Status.OK;
        }

        /// <summary>
        /// Returns OK on every path, so tested ranges only ever add an informational note. The
        /// wider range table is checked first, and the narrower one only when everything falls
        /// inside the wider one, so at most one note is added.
        /// </summary>
        private Status DG4TestingLimitations()
        {
            // Pairs each table key with the model value to test. The row spacing can be null and
            // is passed through unchanged.
            var values = Core.Utility.MoreLinq.Enumerate<(string, double?)>(
                ("tp", mModel.EndPlate.Thickness),
                ("bp", mModel.EndPlate.LengthX),
                ("g", mModel.BoltGroup.Gauge),
                ("pf", BoltPitchToFlange()),
                ("pb", mModel.BoltGroup.RowSpacing),
                ("d", mModel.Beam.Depth),
                ("tf", mModel.Beam.FlangeThickness),
                ("bf", mModel.Beam.FlangeWidth),
                ("db", mModel.BoltGroup.Typical.Diameter)
            );

            // Table 3.7
            var table3_7_Values = mTable3_7[mModel.EndPlateConfiguration];
            // Collects the keys whose values fall outside the range for the model's configuration,
            // in the order of the list above.
            var outside3_7 = Core.Utility.MoreLinq.Execute(
                from i in values
                select CheckParameterLimitation(i.Item1, i.Item2, table3_7_Values)
                into v
                where v != null
                select v
            );

            // If any values fail 3.7, it will also fail 3.6 by definition

            if (outside3_7.Any())
            {
                // For example pf and db outside the range give the note text "pf, db".
                AddTestingRangeMessage("Table 3.7", string.Join(", ", outside3_7));
                return Status.OK;
            }

            // An unlisted configuration is not handled here; both tables hold the same three
            // configurations.
            var table3_6_Values = mTable3_6[mModel.EndPlateConfiguration];
            var outside3_6 = Core.Utility.MoreLinq.Execute(
                from i in values
                select CheckParameterLimitation(i.Item1, i.Item2, table3_6_Values)
                into v
                where v != null
                select v
            );

            if (outside3_6.Any())
            {
                AddTestingRangeMessage("Table 3.6", string.Join(", ", outside3_6));
            }

            return Status.OK;
        }

        /// <summary>
        /// Each table entry holds the upper limit first and the lower limit second. The method
        /// returns the key when the value is above Item1 or below Item2, and null when it is inside
        /// the range. A null value makes both lifted comparisons false, so it is never reported.
        /// </summary>
        private static string CheckParameterLimitation(string parameter, double? value,
            IReadOnlyDictionary<string, (double, double)> tableValues)
        {
            // A key missing from the table is reported with this text instead of the parameter
            // name.
            if (!tableValues.ContainsKey(parameter))
                return "work needed";

            var extremes = tableValues[parameter];
            double lo = extremes.Item1;
            double hi = extremes.Item2;

            // For example "tf" with the four-bolt unstiffened range (0.75, 0.375) and tf = 0.8
            // gives 0.75 < 0.8, so "tf" is returned; tf = 0.5 gives null.
            if (lo < value || value < hi)
                return parameter;
            else
                return null;
        }

        private void AddTestingRangeMessage(string table, string parameters)
        {
            AddInfo("The following parameter(s): \"" + parameters + "\" fall outside the range of tested values per DG 4 " + table + ". Significant variance from tested values could affect the failure mechanism and thus the predicted strength.");
        }

        /// <summary>
        /// The narrower tested ranges, keyed by configuration and then parameter, with each tuple
        /// given as (upper, lower).
        /// </summary>
        private static readonly IReadOnlyDictionary<BoltedEndPlate.Model.Configuration, Dictionary<string, (double, double)>> mTable3_6 =
            new Dictionary<BoltedEndPlate.Model.Configuration, Dictionary<string, (double, double)>>()
            {
                {
                    // The row spacing range runs from double.MaxValue down to double.MinValue, so
                    // no row spacing can fall outside it.
                    BoltedEndPlate.Model.Configuration.FourBoltUnstiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (2 + 1.0/4.0, 0.5) },
                        { "bp", (10 + 5.0/8.0, 7.0) },
                        { "g", (6.0, 4.0) },
                        { "pf", (4.5, 1.5) },
                        { "pb", (double.MaxValue, double.MinValue) },
                        { "d", (55.0, 25.0) },
                        { "tf", (0.75, 0.375) },
                        { "bf", (9.25, 6.0) },
                        { "db", (1.25, 0.875) },
                    }
                },
                {
                    BoltedEndPlate.Model.Configuration.FourBoltStiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (1 + 3.0/8.0, 0.5) },
                        { "bp", (10 + 5.0/8.0, 10 + 5.0/8.0) },
                        { "g", (6.0, 3 + 1.0/4.0) },
                        { "pf", (5 + 3.0/8.0, 1.625) },
                        { "pb", (double.MaxValue, double.MinValue) },
                        { "d", (24.0, 13.75) },
                        { "tf", (0.75, 0.375) },
                        { "bf", (9.0, 6.0) },
                        { "db", (1.25, 1.0) },
                    }
                },
                {
                    BoltedEndPlate.Model.Configuration.EightBoltStiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (2 + 1.0/2.0, 0.75) },
                        { "bp", (15.0, 9.0) },
                        { "g", (6.0, 5.0) },
                        { "pf", (2.0, 1 + 5.0/8.0) },
                        { "pb", (3 + 3.0/4.0, 3 + 1.0/2.0) },
                        { "d", (36.0, 18.375) },
                        { "tf", (1.0, 0.625) },
                        { "bf", (12.25, 7.625) },
                        { "db", (1.25, 1 + 1.0/8.0) },
                    }
                }
            };

        /// <summary>
        /// The wider tested ranges, laid out like mTable3_6. Every range here contains the matching
        /// range in mTable3_6, which is why DG4TestingLimitations checks this table first.
        /// </summary>
        private static readonly IReadOnlyDictionary<BoltedEndPlate.Model.Configuration, Dictionary<string, (double, double)>> mTable3_7 =
            new Dictionary<BoltedEndPlate.Model.Configuration, Dictionary<string, (double, double)>>()
            {
                {
                    BoltedEndPlate.Model.Configuration.FourBoltUnstiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (2 + 1.0/4.0, 3.0/8.0) },
                        { "bp", (10 + 5.0/8.0, 5.0) },
                        { "g", (7.0, 2 + 1.0/2.0) },
                        { "pf", (4.5, 1 + 1.0/4.0) },
                        { "pb", (double.MaxValue, double.MinValue) },
                        { "d", (63.875, 10.0) },
                        { "tf", (1.0, 0.25) },
                        { "bf", (10 + 1.0/4.0, 4.0) },
                        { "db", (1.25, 0.5) },
                    }
                },
                {
                    BoltedEndPlate.Model.Configuration.FourBoltStiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (1 + 3.0/8.0, 0.375) },
                        { "bp", (10 + 5.0/8.0, 8.0) },
                        { "g", (6.0, 2 + 3.0/4.0) },
                        { "pf", (5 + 3.0/8.0, 1.0) },
                        { "pb", (double.MaxValue, double.MinValue) },
                        { "d", (24.0, 13.75) },
                        { "tf", (0.75, 0.375) },
                        { "bf", (9.0, 6.0) },
                        { "db", (1.25, 5.0/8.0) },
                    }
                },
                {
                    BoltedEndPlate.Model.Configuration.EightBoltStiffened,
                    new Dictionary<string, (double, double)>()
                    {
                        { "tp", (2 + 1.0/2.0, 0.75) },
                        { "bp", (15.0, 9.0) },
                        { "g", (6.0, 5.0) },
                        { "pf", (2.0, 1 + 3.0/8.0) },
                        { "pb", (3 + 3.0/4.0, 2 + 1.0/2.0) },
                        { "d", (36.0, 18.375) },
                        { "tf", (1.0, 0.625) },
                        { "bf", (12.25, 7.625) },
                        { "db", (1.25, 7.0/8.0) },
                    }
                }
            };

        /// <summary>
        /// Always adds this note, whatever the outcome of the checks.
        /// </summary>
        private void PretensionMessages()
        {
            AddInfo("The bolts are assumed to be tightened to a pretension not less than that given in the current AISC Specification; however, slip-critical requirement are not needed.");
        }

        /// <summary>
        /// The continuity plate note depends on the column data; the panel zone note is always
        /// added.
        /// </summary>
        private void ContinuityPlateAndPanelZoneMessages()
        {
            if (mModel.ColumnDesignData.HasContinuityPlates)
            {
                AddInfo("The design of the column stiffeners requires additional consideration. See AISC 360 and Design Guide 13 for requirements.");
            }

            AddInfo("The design of the column web panel zone requires additional consideration. See AISC 360 and Design Guide 13 for requirements.");
        }

        /// <summary>
        /// Takes half of what remains when the flange thickness is removed from the bolt pitch, for
        /// example (5.0 - 0.5) / 2 = 2.25. CheckBoltPitch, both spacing checks and the tested range
        /// checks all use this value.
        /// </summary>
        private double BoltPitchToFlange()
        {
            return 0.5 * (mModel.BoltGroup.Pitch - mModel.Beam.FlangeThickness);
        }

        /// <summary>
        /// Formats a length in the small length unit, with the unit name shown, for use in message
        /// text.
        /// </summary>
        private static string PhysicalLength(double d)
        {
            return Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, d,
                Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT);
        }

        private void AddInfo(string msg)
        {
            AddMessage("Info", msg);
        }

        private void AddWarning(string msg)
        {
            AddMessage("Warning", msg);
        }

        private void AddFail(string msg)
        {
            AddMessage("Fail", msg);
        }

        /// <summary>
        /// All message helpers end here, so every entry has the form "Prefix: text".
        /// </summary>
        private void AddMessage(string prefix, string msg)
        {
            Messages.Add(prefix + ": " + msg);
        }
    }
}

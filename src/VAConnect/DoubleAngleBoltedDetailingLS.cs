/*
 * Runs the detailing checks for a double-angle bolted connection and records each result as a text
 * message rather than a capacity ratio. The constructor stores the model, asserts the bolt layout
 * and calls SetCapacity. SetCapacity clears the message list, adds fixed assumption notes and then
 * runs the fit, thickness and bolt checks. The bolt check covers spacing and edge distances, and
 * each check appends its own pass or FAILS lines. DetailingIsOK is the AND of those results;
 * UnityValue and UnityDisplay derive from it, and InsertReportTable turns the messages into the
 * report's data source.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IXRARIX.VAConnect
{
    [DisplayName("Connection Detailing")]
    public class DoubleAngleBoltedDetailingLS : BaseLS
    {
        #region Fields
        /// <summary>
        /// Single source for the angles, beam and support; the mLL, mBeam and mConnectedTo
        /// properties read through it instead of keeping copies.
        /// </summary>
        private readonly DoubleAngleBolted.Model mConnection;
        private readonly DesignBolt mDesignBolt;
        private bool mDetailingIsOK;
        /// <summary>
        /// Ordered message log exposed as Messages: assumption notes first, then one or more lines
        /// per check in the order SetCapacity runs them.
        /// </summary>
        private readonly List<string> strings;
        #endregion Fields

        protected override string mLocalReportPath
        {
            get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoubleAngleBoltedDetailingLS.rdlc"; }
        }

        private DoubleAngleBolted.DoubleAngleBolted mLL
        {
            get { return mConnection.DoubleAngleBolted; }
        }

        private CopedBeam mBeam
        {
            get { return mConnection.Beam; }
        }

        private DoubleAngleBolted.Support mConnectedTo
        {
            get { return mConnection.Support; }
        }

        public DoubleAngleBoltedDetailingLS(DoubleAngleBolted.Model model)
        {
            Debugging.AssertObject(model, "connection model sent to DoubleAngleBoltedDetailingLS");
            mConnection = model;
            // The typical bolt sets the size used for the minimum spacing, hole diameter and
            // minimum edge distance limits below.
            mDesignBolt = mLL.Bolts.Typical;
            Debugging.AssertObject(mDesignBolt, "the bolts in the connection model sent to DoubleAngleBoltedDetailingLS must support IDesignBolt interface");
            // The beam side may hold one or two bolt columns, and the support side exactly two,
            // one per outstanding leg.
            Debugging.AssertCondition((mLL.Bolts.CountX <= 2), "there are more than two column of bolts in the boltgroup on the beam side of the connection");
            Debugging.AssertCondition((mLL.BoltsOutstanding.CountX == 2), "only two columns of bolts are allowed in the boltgroup on the support side of the connection - one per outstanding angle leg");

            // The list must exist before SetCapacity runs, because every check appends to it.
            strings = new List<string>();
            SetCapacity();
        }

        private void SetCapacity()
        {
            // Clearing first keeps a repeated call from duplicating the messages.
            strings.Clear();
            strings.Add("Adequate torsional bracing of the beam is assumed at the connection.");
            strings.Add("The beam is assumed to have no underrun.");
            strings.Add("The workable gages in the angle legs are assuemd to be adequate.");
            strings.Add("Eccentricity at the faying surface of the double angles and the support is not considered as the pin which allows for rotational ductility is assumed to occur at the face of the support.");
            // The wording depends only on whether Spec.LLDesignEccentricity returns a positive
            // value for this leg, column count and group width.
            string eccentricText = (Spec.LLDesignEccentricity(mLL.A, mLL.Bolts.CountX, mLL.Bolts.BoltGroupWidth) > 0) ? "is considered on the beam side" : "is neglected";
            strings.Add("The eccentricity " + eccentricText + " in the double-angle connection.");

            // Each check runs as its own statement, so all three add their messages even after an
            // earlier one fails; folding them into one && expression would short-circuit and drop
            // later messages.
            bool fitOK = CheckFit();
            bool thicknessOK = CheckThickness();
            bool boltsOK = CheckBolts();

            DetailingIsOK = fitOK && thicknessOK && boltsOK;
            CodeText = "DoubleAngleBolted Detailing Limits";
        }

        private bool CheckFit()
        {
            return ReportFit();
        }

        private bool CheckThickness()
        {
            // The limit is in inches, matching the 5/8 inch text; a thickness of exactly 0.625
            // passes.
            double maxNominalThickness = 0.625;
            if (mLL.Thickness <= maxNominalThickness)
            {
                Messages.Add("Double Angle thickness is less than or equal to the 5/8 inch limit.");
                return true;
            }
            else
            {
                Messages.Add("FAILS: Double Angle thickness exceeds the 5/8 inch limit (AISC 16th Part 10).");
                return false;
            }
        }

        private bool CheckBolts()
        {
            // The thinnest of angle, beam web and support thickness sets the maximum bolt spacing
            // for both directions.
            double thinnestPart = DoubleUtility.Min(new double[] { mLL.Thickness, mBeam.WebThickness, mConnectedTo.Thickness });

            // Evaluated separately for the same reason as in SetCapacity: edge messages are still
            // recorded when spacing fails.
            bool spacingOK = CheckSpacing(thinnestPart);
            bool edgeOK = CheckEdgeDistances();

            return spacingOK && edgeOK;
        }

        public bool DetailingIsOK
        {
            get { return mDetailingIsOK; }
            private set { mDetailingIsOK = value; }
        }

        public override double UnityValue
        {
            get
            {
                // Pass or fail only: failure reports double.MaxValue so it exceeds any unity
                // limit, and a pass reports 0, with no ratio in between.
                if (!DetailingIsOK)
                    return double.MaxValue;
                return 0;
            }
        }

        public override string UnityDisplay
        {
            get
            {
                if (!DetailingIsOK)
                    return "Fails";
                return "OK";
            }
        }

        public List<string> Messages { get { return strings; } }

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            // One string column with one row per message, in the order the checks added them.
            DataTable dt = new DataTable();
            dt.Columns.Add("Messages", typeof(string));
            foreach (string msg in Messages)
                dt.Rows.Add(new object[] { msg });
            report.DataSources.Add(new ReportDataSource(dataSourceName, dt));
        }

        private bool ReportFit()
        {
            // A null failure text means the angle fits; e.g. Length 11.5 in a T of 15.5 fits, and
            // a length equal to T also fits.
            string message = FitFailure();
            Messages.Add(message ?? "Double Angle fits in beam T dimension.");
            return message == null;
        }

        private string FitFailure()
        {
            if (mLL.Length > mBeam.TDimension)
                return "FAILS: Double Angle does not fit in beam T dimension.";
            return null;
        }

        private bool CheckSpacing(double thinnestPart)
        {
            // Six tests, three per direction: rows use SpacingY and CountY, columns use SpacingX
            // and CountX. Nulls are filtered out so that every failing test is listed, not just
            // the first.
            string[] messages = new string[]
            {
                MinSpacingFailure(mLL.Bolts.SpacingY, mLL.Bolts.CountY, "row"),
                MaxSpacingFailure(mLL.Bolts.SpacingY, mLL.Bolts.CountY, "row", thinnestPart),
                ClearSpacingFailure(mLL.Bolts.SpacingY, mLL.Bolts.CountY, "row"),
                MinSpacingFailure(mLL.Bolts.SpacingX, mLL.Bolts.CountX, "column"),
                MaxSpacingFailure(mLL.Bolts.SpacingX, mLL.Bolts.CountX, "column", thinnestPart),
                ClearSpacingFailure(mLL.Bolts.SpacingX, mLL.Bolts.CountX, "column")
            }.Where(e => e != null).ToArray();

            if (messages.Any())
            {
                Messages.AddRange(messages);
                return false;
            }

            Messages.Add("Double Angle bolt spacing is adequate.");
            return true;
        }

        private string MinSpacingFailure(double spacing, double count, string direction)
        {
            string reference;
            // The count > 1 guard means a single row or column has no spacing to check and never
            // fails.
            if (spacing < Spec.MinimumBoltSpacing(mLL.Bolts.Typical, out reference) && count > 1)
                return SpacingFailure("Double Angle bolt " + direction + " spacing is too small per " + reference, spacing);
            return null;
        }

        private string MaxSpacingFailure(double spacing, double count, string direction, double thinnestPart)
        {
            string reference;
            if (spacing > Spec.MaximumBoltSpacing(thinnestPart, true, out reference) && count > 1)
                return SpacingFailure("Double Angle bolt " + direction + " spacing is too large per " + reference, spacing);
            return null;
        }

        private string ClearSpacingFailure(double spacing, double count, string direction)
        {
            string reference;
            // Clear spacing fails when the centre-to-centre spacing is below the minimum clear
            // distance plus one standard hole diameter.
            if (spacing < Spec.MinimumBoltHoleClearDistance(mLL.Bolts.Typical, out reference) + Spec.CalcStandardHoleDiameter(mLL.Bolts.Typical.Size, false) && count > 1)
                return SpacingFailure("Double Angle bolt " + direction + " clear spacing is too small per " + reference, spacing);
            return null;
        }

        private string SpacingFailure(string msg, double spacing)
        {
            // Appends the offending spacing, formatted in small length units, after the failure
            // text.
            return "FAILS: " + msg + ". (Spacing = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, spacing, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + ")";
        }

        private bool CheckEdgeDistances()
        {
            // The bolt Y values are compared with cope lines measured from the bottom of the
            // angle. E.g. Length 8.5, Depth 18, Dct 2 puts the top cope line at 4.25 + 9 − 2 =
            // 11.25, and topEdge is that minus the highest bolt Y.
            double topCopeY = mLL.Length / 2 + mBeam.Depth / 2 - mBeam.Dct;
            double maxBoltY = mLL.Bolts.Bolts.Select(b => b.Location.Y).Max();
            double bottomCopeY = mLL.Length / 2 - mBeam.Depth / 2 + mBeam.Dcb;
            double minBoltY = mLL.Bolts.Bolts.Select(b => b.Location.Y).Min();
            // Horizontal beam-web edge distance is the leg dimension A less the beam offset.
            double horizontalEdge = mLL.A - mBeam.Offset;
            double topEdge = topCopeY - maxBoltY;
            double bottomEdge = minBoltY - bottomCopeY;

            // A cope edge counts only when that cope exists: an absent cope is replaced by
            // MaxValue in the minimum and by 0 in the maximum, so it never governs either one.
            double beamMinEdge = DoubleUtility.Min(new double[] { horizontalEdge, mBeam.IsTopCoped ? topEdge : double.MaxValue, mBeam.IsBottomCoped ? bottomEdge : double.MaxValue });
            double beamMaxEdge = DoubleUtility.Max(new double[] { horizontalEdge, mBeam.IsTopCoped ? topEdge : 0, mBeam.IsBottomCoped ? bottomEdge : 0 });

            // Angle edges are the beam-side leg edge, the support-side leg edge and the vertical
            // edge Ev; the smallest and largest of the three are checked.
            double angleBeamEdge = DoubleAngleBolted.DoubleAngleBolted.CalcEhLLatBeam(mLL.TogetherLegLength, mLL.A, mLL.Bolts.CountX, mLL.Bolts.SpacingX);
            double angleSupportEdge = DoubleAngleBolted.DoubleAngleBolted.CalcEhLLatSupport(mLL.OutstandingLegLength, mLL.Separation, mLL.Gauge);
            double angleMinEdge = DoubleUtility.Min(new double[] { angleBeamEdge, angleSupportEdge, mLL.Ev });
            double angleMaxEdge = DoubleUtility.Max(new double[] { angleBeamEdge, angleSupportEdge, mLL.Ev });

            // The minimum limit depends on bolt size and the maximum on the part's thickness, so
            // the beam web and the angle each get their own pair of checks.
            string[] messages = new string[]
            {
                MinEdgeFailure(beamMinEdge, "Beam web"),
                MinEdgeFailure(angleMinEdge, "Double Angle"),
                MaxEdgeFailure(beamMaxEdge, mBeam.WebThickness, "Beam web"),
                MaxEdgeFailure(angleMaxEdge, mLL.Thickness, "Double Angle")
            }.Where(e => e != null).ToArray();

            if (messages.Any())
            {
                Messages.AddRange(messages);
                return false;
            }

            Messages.Add("Double Angle bolt edge distances are adequate.");
            return true;
        }

        private string MinEdgeFailure(double lcMin, string element)
        {
            string reference;
            if (lcMin < Spec.MinimumBoltEdgeDistance(mLL.Bolts.Typical, out reference))
                return EdgeFailure(lcMin, element + " bolt edge distance is too small per " + reference);
            return null;
        }

        /// <summary>
        /// Static and internal, so it needs no connection instance and is callable from elsewhere
        /// in the assembly.
        /// </summary>
        internal static string MaxEdgeFailure(double lcMax, double thickness, string element)
        {
            string reference;
            if (lcMax > Spec.MaximumBoltEdgeDistance(thickness, out reference))
                return EdgeFailure(lcMax, element + " bolt edge distance is too large per " + reference);
            return null;
        }

        internal static string EdgeFailure(double edgeDistance, string msg)
        {
            return "FAILS: " + msg + ". (Edge Distance = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, edgeDistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + ")";
        }
    }
}

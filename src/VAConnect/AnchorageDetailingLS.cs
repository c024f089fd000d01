/*
 * Checks the minimum bolt spacing and the minimum side cover against ACI 17.9.2 limits. Torqued
 * anchors use six bolt diameters for both checks. Untorqued anchors use four diameters for spacing
 * and a fixed cover length. The whole check runs once in the constructor, which writes one message
 * per check. It then exposes a pass/fail unity value and a text display. The report fills a
 * one-column table from those messages.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    #region Spacing, Side Cover
    [System.ComponentModel.DisplayName("Anchor Detailing")]
    public class AnchorageDetailingLS : BaseLS
    {
        private readonly IPolygon3D mPedestalBoundary;
        private readonly List<IPoint3D> mPoints;
        private readonly double mBoltDiameter;
        private readonly bool mIsTorqued;
        private bool mDetailingIsOK;
        private readonly List<string> mMessages;

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Detailing.AnchorageDetailingLS.rdlc";

        /// <summary>
        /// The asserts run before anything is stored. The points are copied to a list, so later
        /// changes to the caller's sequence do not affect the result.
        /// </summary>
        public AnchorageDetailingLS(IPolygon3D pedestalBoundary, double boltDiameter, IEnumerable<IPoint3D> allPoints, bool isTorqued) : base("none", "none", int.MaxValue)
        {
            Debugging.AssertObject(pedestalBoundary, "geometry sent to AnchorageDetailingLS");
            Debugging.AssertCondition(boltDiameter > 0.0, "bolt diameter sent to AnchorageDetailingLS");
            Debugging.AssertObject(allPoints, "bolt locations sent to AnchorageDetailingLS");
            Debugging.AssertCondition(allPoints.Any(), "bolt locations can't be empty in AnchorageDetailingLS");

            this.mPedestalBoundary = pedestalBoundary;
            this.mBoltDiameter = boltDiameter;
            this.mPoints = allPoints.ToList();
            this.mIsTorqued = isTorqued;
            this.mMessages = new List<string>();
            SetCapacity();
        }

        private void SetCapacity()
        {
            // Clearing first keeps the list at exactly two messages, spacing then side cover, if
            // this is run again.
            mMessages.Clear();

            // Only the smallest spacing and the smallest side distance are checked, so each check
            // produces a single message however many bolts fail.
            double minSpacing = AnchorGeometryClass.MinBoltSpacing(mPoints);
            double minDistance = AnchorGeometryClass.MinSideDistance(mPoints, this.mPedestalBoundary);
            var boltDiameter = this.mBoltDiameter;
            bool anyFail = false;

            if (mIsTorqued) //17.9.2 (a)
            {
                // Torqued limit: a 0.75 diameter gives 4.5, so a minimum spacing of 4.0 fails.
                if (minSpacing < 6.0 * boltDiameter)
                {
                    string spacingString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, minSpacing, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    mMessages.Add("Spacing (" + spacingString + ") too close (17.9.2)");
                    anyFail = true;
                }
                else
                    mMessages.Add("Spacing is adequate (17.9.2).");
            }
            else//17.9.2 (c)
            {
                // Untorqued limit: a 0.75 diameter gives 3.0, so a minimum spacing of 4.0 passes.
                if (minSpacing < 4.0 * boltDiameter)
                {
                    string spacingString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, minSpacing, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    mMessages.Add("Spacing (" + spacingString + ") too close (17.9.2)");
                    anyFail = true;
                }
                else
                    mMessages.Add("Spacing is adequate (17.9.2).");
            }

            if (mIsTorqued)
            {
                // Torqued side cover uses the same six-diameter limit as spacing.
                if (minDistance < 6.0 * boltDiameter)
                {
                    string distanceString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, minDistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    mMessages.Add("Side Cover (" + distanceString + ") too small (17.9.2)");
                    anyFail = true;
                }
                else
                    mMessages.Add("Side cover is adequate (17.9.2).");
            }
            else
            {
                // This limit does not scale with the diameter. A diameter of exactly 0.5 gets 1.5,
                // and anything above gets 2.0, in the same length units as minDistance.
                double sideLimit = boltDiameter > 0.5 ? 2.0 : 1.5;
                if (minDistance < sideLimit)
                {
                    string distanceString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, minDistance, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                    mMessages.Add("Side Cover (" + distanceString + ") too small (17.9.2)");
                    anyFail = true;
                }
                else
                    mMessages.Add("Side cover is adequate (17.9.2).");
            }
            // A failure in either check fails the detailing as a whole.
            mDetailingIsOK = !anyFail;

            CodeText = "Detailing Limits";
        }
        /// <summary>
        /// The unity value is binary: zero when passing and double.MaxValue when failing, so a
        /// failure exceeds any other unity value.
        /// </summary>
        public override double UnityValue => mDetailingIsOK ? 0.0 : double.MaxValue;

        public override string UnityDisplay => mDetailingIsOK ? "OK" : "Fails";

        public List<string> Messages => mMessages;

        protected override void InsertReportTable(Microsoft.Reporting.WinForms.LocalReport report, string dataSourceName)
        {
            // Rows keep the order in which they were added, so spacing comes before side cover.
            DataTable table = new DataTable();
            table.Columns.Add("Messages", typeof(string));

            foreach (var str in mMessages)
            {
                table.Rows.Add(str);
            }
            report.DataSources.Add(new Microsoft.Reporting.WinForms.ReportDataSource(dataSourceName, table));
        }
    }
    #endregion
}

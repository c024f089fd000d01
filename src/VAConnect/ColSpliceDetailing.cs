/*
 * Runs a fixed set of column-splice detailing checks as soon as an object is built. Each check
 * appends prefixed Info, Warning or Fail messages and returns its own Status. CheckDetailing
 * reduces those statuses to the worst one. UnityValue is 2.0 only when that worst status is Fail,
 * and 0.0 otherwise. The accumulated messages become a single-column report table, in the order
 * the checks ran.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    [DisplayName("Column Splice Detailing")]
	public class ColSpliceDetailing : BaseLS
    {
        /// <summary>
        /// Values rise with severity, and CheckDetailing relies on this order when it picks the
        /// worst status.
        /// </summary>
        public enum Status
        {
            OK = 0,
            Warning,
            Fail
        }

        private readonly IReadOnlyList<UltimateLoad> mLoads;
        private readonly ColumnSplice.Model mModel;

        private Status _DetailingStatus;
        private readonly List<string> _Messages;

		protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.ColumnSplice.Reports.ColSpliceDetailing.rdlc";

        public ColSpliceDetailing(IReadOnlyList<UltimateLoad> loads, ColumnSplice.Model m)
        {
            // Both arguments are asserted to be present before they are stored.
            Debugging.AssertObject(m, "connection model sent to ColSpliceDetailing");
            Debugging.AssertObject(loads, "connection loads sent to ColSpliceDetailing");

            mLoads = loads;
            mModel = m;

            // Must exist before CheckDetailing runs, because every check appends to it.
            _Messages = new List<string>();

            CheckDetailing();
        }

        public Status DetailingStatus { get => _DetailingStatus; private set => _DetailingStatus = value; }
        public List<string> Messages => _Messages;

        /// <summary>
        /// Only Fail reports above unity. Warning and OK both report 0.0.
        /// </summary>
        public override double UnityValue => DetailingStatus == Status.Fail ? 2.0 : 0.0;
        public override string UnityDisplay => DetailingStatus.ToString();

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
		{
			var dt = new DataTable();
            dt.Columns.Add("Messages", typeof(string));

            foreach (var msg in Messages)
                dt.Rows.Add(msg);

            report.DataSources.Add(new ReportDataSource(dataSourceName, dt));
		}

        private void CheckDetailing()
        {
            // Every check runs as an argument, so all their messages are recorded whatever the
            // others return. MaxBy on the enum's integer picks the worst result, so OK, Warning
            // and Fail together give Fail.
            DetailingStatus = MoreLinq.Enumerate(
                Assumptions(),
                Limitations(),
                CheckGeometry(),
                CheckBoltSpacing(),
                CheckBoltEdgeDistances(),
                CheckPlateForTension()
            ).MaxBy(s => (int)s);

            CodeText = "Column Splice Detailing Limits";
        }

        /// <summary>
        /// Records fixed assumptions only, so it always returns OK.
        /// </summary>
        private Status Assumptions()
        {
            AddInfo("Upper column is assumed to be centered on lower column.");
            AddInfo("Upper column is assumed to be finished to bear on the lower column (i.e. splice bolts/plates are not required to transfer compressive loads).");

            return Status.OK;
        }

        private Status Limitations()
        {
            AddInfo("Where possible, column splices should be located at least " + Unit.show(ETUnit.LENGTH_LARGE_UNIT, 48.0) + " above finished floor elevation.");

            return Status.OK;
        }

        private Status CheckGeometry()
        {
            // A later Fail overwrites an earlier Warning, but a Warning never downgrades a Fail.
            var status = Status.OK;

            // Check flanges of upper column
            if (mModel.UpperColumn.FlangeWidth > mModel.LowerColumn.FlangeWidth)
            {
                AddWarning("Upper column flanges are partially bearing on the lower column flanges. Bearing contact area must be checked by the user.");
                status = Status.Warning;
            }

            // Check web of upper column
            if (mModel.UpperColumn.Depth - 2.0 * mModel.UpperColumn.FlangeThickness <
                mModel.LowerColumn.Depth - 2.0 * mModel.LowerColumn.FlangeThickness)
            {
                // The upper column fits wholly within the lower column's clear depth. For example,
                // a lower depth of 14 with flanges 1 thick leaves 12, so an upper depth of 12 gets
                // no flange bearing.
                if (mModel.UpperColumn.Depth <= mModel.LowerColumn.Depth - 2.0 * mModel.LowerColumn.FlangeThickness)
                {
                    AddFail("Upper column flanges do not bear on lower column flanges.");
                    status = Status.Fail;
                }
                else if (status == Status.OK)
                {
                    AddWarning("Upper column flanges are partially bearing on the lower column flanges. Bearing contact area must be checked by the user.");
                    status = Status.Warning;
                }
            }

            if (mModel.UpperColumn.Depth > mModel.LowerColumn.Depth)
            {
                AddFail("Upper column depth cannot be greater than the lower column depth.");
                status = Status.Fail;
            }

            // Check width of splice plate
            if (mModel.FlangePlate.LengthX > mModel.UpperColumn.FlangeWidth)
            {
                AddFail("The splice plate width cannot exceed the upper column flange width.");
                status = Status.Fail;
            }

            if (mModel.FlangePlate.LengthX > mModel.LowerColumn.FlangeWidth)
            {
                AddFail("The splice plate width cannot exceed the lower column flange width.");
                status = Status.Fail;
            }

            return status;
        }

        private Status CheckBoltSpacing()
        {
            var status = Status.OK;

            var bg = mModel.FlangePlate.BoltGroup;
            // The upper and lower bolt lines each take the smaller of row spacing and their own
            // gauge. commonSpacing is the tightest of the two.
            double upperSpacing = DoubleUtility.Min(bg.RowSpacing, bg.UpperGauge);
            double lowerSpacing = DoubleUtility.Min(bg.RowSpacing, bg.LowerGauge);
            double commonSpacing = DoubleUtility.Min(upperSpacing, lowerSpacing);

            // Spacing below the code minimum fails. Spacing between that minimum and 3d only
            // warns, so a bolt of 0.75 diameter warns below 2.25.
            double minSpacingPreferred = 3.0 * bg.Typical.Diameter;
            double minSpacing = Spec.MinimumBoltSpacing(bg.Typical, out string tempMinPreferred);
            if (commonSpacing < minSpacing)
            {
                AddFail("Bolt spacing " + PhysicalLength(commonSpacing) + " is less than code permitted value of " + PhysicalLength(minSpacing) + " (" + tempMinPreferred + ")");
                status = Status.Fail;
            }
            else if (commonSpacing < minSpacingPreferred)
            {
                AddWarning("Bolt spacing " + PhysicalLength(commonSpacing) + " is less than code preferred value of " + PhysicalLength(minSpacingPreferred) + " (" + tempMinPreferred + ")");
                status = Status.Warning;
            }

            double holeD = Spec.CalcStandardHoleDiameter(bg.Typical.Size, false);
            double minHole = Spec.MinimumBoltHoleClearDistance(bg.Typical, out string tempHole);
            // Clear distance is the spacing minus one standard hole diameter.
            if (commonSpacing - holeD < minHole)
            {
                AddFail("Bolt hole clear distance " + PhysicalLength(commonSpacing - holeD) + " is less than code permitted value of " + PhysicalLength(minHole) + " (" + tempHole + ")");
                status = Status.Fail;
            }

            // The thinner of the splice plate and the upper flange sets the limit. The lower
            // flange is checked the same way below.
            double maxSpacing = Spec.MaximumBoltSpacing(DoubleUtility.Min(mModel.FlangePlate.Thickness, mModel.UpperColumn.FlangeThickness), false, out string tempMax);
            if (upperSpacing > maxSpacing)
            {
                AddFail("Bolt spacing " + PhysicalLength(upperSpacing) + " exceeds code permitted value of " + PhysicalLength(maxSpacing) + " (" + tempMax + ")");
                status = Status.Fail;
            }

            maxSpacing = Spec.MaximumBoltSpacing(DoubleUtility.Min(mModel.FlangePlate.Thickness, mModel.LowerColumn.FlangeThickness), false, out string tempMax2);
            if (lowerSpacing > maxSpacing)
            {
                AddFail("Bolt spacing " + PhysicalLength(lowerSpacing) + " exceeds code permitted value of " + PhysicalLength(maxSpacing) + " (" + tempMax2 + ")");
                status = Status.Fail;
            }

            return status;
        }

        private Status CheckBoltEdgeDistances()
        {
            var bg = mModel.FlangePlate.BoltGroup;

            double rowED = bg.OuterRowEdgeDistance;
            double innerOffset = bg.InnerRowOffset;
            // Edge distance across the plate width: a width of 10 with a gauge of 5.5 gives 0.5 ×
            // 4.5 = 2.25.
            double upperED = 0.5 * (mModel.FlangePlate.LengthX - bg.UpperGauge);
            double lowerED = 0.5 * (mModel.FlangePlate.LengthX - bg.LowerGauge);

            double commonED = DoubleUtility.Min(rowED, innerOffset, upperED, lowerED);
            double minEdgeDistance = Spec.MinimumBoltEdgeDistance(bg.Typical, out string temp);
            // The 0.01 tolerance lets a distance just under the minimum pass.
            if (commonED < minEdgeDistance - 0.01)
            {
                AddFail("Bolt edge distance " + PhysicalLength(commonED) + " is less than code permitted value of " + PhysicalLength(minEdgeDistance) + " (" + temp + ")");
                return Status.Fail;
            }

            return Status.OK;
        }

        private Status CheckPlateForTension()
        {
            // Warns if any load has 0.5 × Fzu + |Mxu| / lower depth above zero. With Fzu = -100,
            // Mxu = 300 and a depth of 12 this gives -25, so no warning. An empty load list
            // returns OK.
            if (mLoads.Any(l => Math.Max(0.5 * l.Fzu + Math.Abs(l.Mxu) / mModel.LowerColumn.Depth, 0.0) > 0.0))
            {
                AddWarning("Splice flange plate is not checked for interaction between tension, shear, and flexure.");
                return Status.Warning;
            }

            return Status.OK;
        }

        private static string PhysicalLength(double d)
        {
            return Unit.show(ETUnit.LENGTH_SMALL_UNIT, d); 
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

        private void AddMessage(string prefix, string msg)
        {
            // Each message is stored as "prefix: text", and this form is what appears in the
            // report table.
            Messages.Add(prefix + ": " + msg);
        }
    }
}

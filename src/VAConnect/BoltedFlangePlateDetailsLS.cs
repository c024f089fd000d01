/*
 * Checks the detailing limits of a bolted flange plate connection and reduces them to a pass/fail
 * result and a list of report messages. The constructor first runs a shear tab detailing check on
 * the connection's tab. It then runs the flange plate slenderness, plate-to-support weld, and
 * flange bolt spacing and edge checks, and each check appends either its failure lines or a single
 * adequacy line to the shared message list. Every check runs even when an earlier one fails, so
 * all problems are listed together. The combined flag drives UnityValue and UnityDisplay, and
 * InsertReportTable copies the messages into a table for the report.
 */
using IXRARIX.Core.Units;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IXRARIX.VAConnect
{
	[DisplayName("Bolted Flange Plate Detailing")]
	public class BoltedFlangePlateDetailsLS : BaseLS
	{
		/// <summary>
		/// Set once in the constructor: true only when the shear tab detailing and all three flange
		/// plate check groups pass.
		/// </summary>
		private readonly bool mDetailingIsOK;
		/// <summary>
		/// Backing list exposed as Messages, filled entirely by the constructor in the order the
		/// checks run.
		/// </summary>
		private readonly List<string> mMessages;

		protected override string mLocalReportPath
		{
			// Resource name of the RDLC report definition that lays out the message table.
			get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltedFlangePlate.BoltedFlangePlateDetailsLS.rdlc"; }
		}

		public BoltedFlangePlateDetailsLS(IXRARIX.VAConnect.BoltedFlangePlate.Model model)
		{
			IXRARIX.Core.Utility.Debugging.AssertObject(model, "Model sent to BoltedFlangePlateDetailsLS");

			BoltedFlangePlate.FlangePlate fp = model.FlangePlate;
			Beam beam = model.Beam;
			ShearTab.Support support = model.Support;

			// The tab is checked as a shear tab connection on an immutable coped beam built from
			// the same beam, so its messages and pass flag can be merged into this result.
			ShearTabDetailingLS tabDetailingLS = (
				new ShearTabDetailingLS(
					new ShearTab.Model(
						new CopedBeamBuilder(beam).ToImmutable(),
						support,
						model.TabWeld,
						model.Tab
					)));

			mMessages = new List<string>();

			Messages.Clear();
			Messages.Add("Tension rupture of the beam is not considered.");

			// From here on, Messages holds the disclaimer followed by the shear tab's messages.
			// Every check below appends its lines after the tab's detailing messages.
			mMessages.AddRange(tabDetailingLS.Messages);

			bool fpSlendernessOK = CheckFlangePlateSlenderness(fp, beam.FlangeWidth);
			bool fpWeldsOK = CheckPlateWelds(fp, support.Thickness);

			bool fpBoltsOK = CheckFlangeBolts(fp, beam);

			// Each flag was computed in its own statement above, so every check has already
			// appended its messages; the & only combines the outcomes.
			mDetailingIsOK = (
				tabDetailingLS.DetailingIsOK &
				fpSlendernessOK &
				fpWeldsOK &
				fpBoltsOK
			);

			CodeText = "Bolted Flange Plate Detailing Limits";
		}

		#region Welds

		private bool CheckPlateWelds(BoltedFlangePlate.FlangePlate flangePlate, double supportThickness)
		{
			// Each helper returns a failure string or null. Nulls are dropped, so an empty array
			// means both weld checks passed and only the one adequacy line is added.
			string[] welds = new string[]{
				checkFilletWeld(flangePlate, supportThickness),
				checkWeldLength(flangePlate)
			}.Where(e => e != null).ToArray();

			if (welds.Any())
			{
				Messages.AddRange(welds);
				return false;
			}

			Messages.Add("Flange Plate weld size is adequate at the support.");
			return true;
		}

		private string checkFilletWeld(BoltedFlangePlate.FlangePlate flangePlate, double supportThickness)
		{
			string code;
			// The minimum size is looked up for the thinner of the plate and the support, and a
			// full penetration weld at the column skips the check.
			if ((flangePlate.ColumnFilletWeld.Size < Spec.MinimumFilletWeldSize(
				Math.Min(flangePlate.Thickness, supportThickness), out code)) && !flangePlate.FullPenAtColumn)
			{
				return "FAILS: Flange Plate to Support weld is too small per " + code;
			}

			return null;
		}

		private string checkWeldLength(BoltedFlangePlate.FlangePlate flangePlate)
		{
			string code;
			// The minimum length depends on the fillet size actually specified; like the size
			// check, it is bypassed for a full penetration weld.
			if ((flangePlate.ColumnWeldLength < Spec.MinimumFilletWeldLength(flangePlate.ColumnFilletWeld.Size, out code)
				) && !flangePlate.FullPenAtColumn)
			{
				return "FAILS: Flange Plate to Support weld length is too short per " + code;
			}
			return null;
		}

		#endregion

		#region Slenderness

		internal static bool CheckFlangePlateSlenderness(BoltedFlangePlate.FlangePlate plate)
		{
			// L is the plate overhang beyond one bolt line: LengthY 10 with gage 6 gives L = 2.
			double L = (plate.LengthY - plate.Bolts.SpacingY) / 2;

			// With Fy = 50, 29000/50 = 580 and its root is about 24.08, so the limit is about
			// 10.84; a 0.5 thick plate with L = 2 has a ratio of 4 and passes.
			double maxSlendernessLc = 0.45 * Math.Sqrt(29000.0 / plate.Fy);

			if ((L / plate.Thickness) > maxSlendernessLc)
			{
				return false;
			}

			// The span between bolt lines gets the larger 1.4 factor: with Fy = 50 the limit is
			// about 33.7, so gage 6 on a 0.5 plate (ratio 12) passes.
			double maxSlendernessLcUnsupported = 1.4 * Math.Sqrt(29000.0 / plate.Fy);

			if ((plate.Bolts.SpacingY / plate.Thickness) > maxSlendernessLcUnsupported)
			{
				return false;
			}

			return true;
		}

		private bool CheckFlangePlateSlenderness(BoltedFlangePlate.FlangePlate flangePlate, double flangeWidth)
		{
			// Only the static overload decides pass or fail; this wrapper records the matching
			// message.
			if (!CheckFlangePlateSlenderness(flangePlate))
			{
				Messages.Add("FAILS: Flange Plate width-to-thickness ratio exceeds slenderness limits of Table B4.1a");
				return false;
			}

			Messages.Add("Flange Plate width-to-thickness ratio is nonslender");
			return true;
		}

		#endregion

		#region Bolts

		private bool CheckFlangeBolts(BoltedFlangePlate.FlangePlate flangePlate, Beam beam)
		{
			// The maximum spacing is governed by the thinner of the plate and the beam flange.
			double thinnestPart = Math.Min(flangePlate.Thickness, beam.FlangeThickness);

			// Spacing and edges are evaluated in separate statements so both append their messages
			// even if spacing fails; a single && expression would skip the edge messages.
			bool spacingOK = CheckFlangeBoltSpacing(flangePlate, thinnestPart);

			bool edgesOK = CheckFlangeBoltEdges(flangePlate, beam);

			return (spacingOK && edgesOK);
		}

		private bool CheckFlangeBoltSpacing(BoltedFlangePlate.FlangePlate flangePlate, double thinnestPart)
		{
			// The same three tests run along the bolt rows (X) and across the gage (Y). A null
			// name makes X messages read "center-to-center spacing", while "gage " yields
			// "center-to-center gage spacing", and the trailing space keeps the words apart.
			string[] spacings = new string[]{
				checkBoltSpacingSmall(flangePlate.Bolts.SpacingX, null, flangePlate),
				checkBoltSpacingLarge(flangePlate.Bolts.SpacingX, null, thinnestPart),
				checkBoltClear(flangePlate.Bolts.SpacingX, null, flangePlate),

				checkBoltSpacingSmall(flangePlate.Bolts.SpacingY, "gage ", flangePlate),
				checkBoltSpacingLarge(flangePlate.Bolts.SpacingY, "gage ", thinnestPart),
				checkBoltClear(flangePlate.Bolts.SpacingY, "gage ", flangePlate)
			}.Where(e => e != null).ToArray();

			if (spacings.Any())
			{
				Messages.AddRange(spacings);
				return false;
			}

			Messages.Add("Flange bolt center-to-center spacing and bolt hole clear distance are both adequate.");
			return true;
		}

		private string checkBoltSpacingSmall(double spacing, string spacingName, BoltedFlangePlate.FlangePlate flangePlate)
		{
			string code;
			if (spacing < Spec.MinimumBoltSpacing(flangePlate.Bolts.Typical, out code))
			{
				return CreateFailedFlangeBoltError(spacing, spacingName, code, "small");
			}

			return null;
		}

		private string checkBoltSpacingLarge(double spacing, string spacingName, double thinnestPart)
		{
			string code;
			if (spacing > Spec.MaximumBoltSpacing(thinnestPart, true, out code))
			{
				return CreateFailedFlangeBoltError(spacing, spacingName, code, "large");
			}

			return null;
		}

		/// <summary>
		/// spacingName must be null or end with a space, because it is concatenated directly before
		/// "spacing".
		/// </summary>
		internal static string CreateFailedFlangeBoltError(double spacing, string spacingName, string code, string smallORlarge)
		{
			return "FAILS: Flange bolt center-to-center " + spacingName + "spacing is too " + smallORlarge + " per " + code +
			". (Spacing = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, spacing) + ")";
		}

		private string checkBoltClear(double spacing, string spacingName, BoltedFlangePlate.FlangePlate flangePlate)
		{
			// The clear distance is the spacing minus one standard hole diameter for the typical
			// bolt size.
			double clearSize = (spacing - Spec.CalcStandardHoleDiameter(flangePlate.Bolts.Typical.Size));

			string code;
			if (clearSize < Spec.MinimumBoltHoleClearDistance(flangePlate.Bolts.Typical, out code))
			{
				return "FAILS: Flange bolt hole clear " + spacingName +
					"distance is too small per " + code + ". (Hole Clear Distance = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, clearSize) + ")";
			}

			return null;
		}

		private bool CheckFlangeBoltEdges(BoltedFlangePlate.FlangePlate flangePlate, Beam beam)
		{
			// End distances on the beam flange are the bolt offset less the beam offset along X,
			// and across Y half the flange width left outside the gage.
			double lcMinEndX = (flangePlate.BoltOffset - beam.Offset);
			double lcMinEndY = 0.5 * (beam.FlangeWidth - flangePlate.Bolts.SpacingY);

			// The plate edge along X is what remains past the last bolt row: LengthX 12, offset 2
			// and 3 rows at 3 give 12 - 2 - 6 = 4.
			double lcMinEdgeX = flangePlate.LengthX - flangePlate.BoltOffset - (flangePlate.Bolts.CountX - 1) * flangePlate.Bolts.SpacingX;
			double lcMinEdgeY = 0.5 * (flangePlate.LengthY - flangePlate.Bolts.SpacingY);

			// The minimum check uses the smaller of each element's two distances and the maximum
			// check uses the larger, with each upper limit based on that element's own thickness.
			string[] edges = new string[]{
				checkEdgesUnpracticallySmall(Math.Min(lcMinEndX, lcMinEndY), "Beam Flange", flangePlate),
				checkEdgesUnpracticallySmall(Math.Min(lcMinEdgeX, lcMinEdgeY), "Flange Plate", flangePlate),

				checkEdgesTooLarge(Math.Max(lcMinEndX, lcMinEndY), beam.FlangeThickness, "Beam Flange"),
				checkEdgesTooLarge(Math.Max(lcMinEdgeX, lcMinEdgeY), flangePlate.Thickness,	"Flange Plate")
			}.Where(e => e != null).ToArray();

			if (edges.Any())
			{
				Messages.AddRange(edges);
				return false;
			}

			Messages.Add("Flange bolt edge distances are adequate.");
			return true;
		}

		#region Edge Distance

		private string checkEdgesUnpracticallySmall(double lcMin, string element, BoltedFlangePlate.FlangePlate flangePlate)
		{
			string code;
			if (lcMin < Spec.MinimumBoltEdgeDistance(flangePlate.Bolts.Typical, out code))
			{
				return CreateFailedEdgeDistanceError(lcMin, element + " bolt edge distance is too small per " + code);
			}

			return null;
		}

		/// <summary>
		/// The upper limit depends only on the thickness of the part being checked.
		/// </summary>
		internal static string checkEdgesTooLarge(double lcMax, double thickness, string element)
		{
			string code;
			if (lcMax > Spec.MaximumBoltEdgeDistance(thickness, out code))
			{
				return CreateFailedEdgeDistanceError(lcMax, element + " bolt edge distance is too large per " + code);
			}

			return null;
		}

		internal static string CreateFailedEdgeDistanceError(double edgeDistance, string msg)
		{
			// msg arrives without a closing period, and the distance is shown in the small length
			// unit.
			return "FAILS: " + msg + ". (Edge Distance = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, edgeDistance) + ")";
		}


		#endregion

		#endregion

		public override double UnityValue
		{
			get
			{
				// Detailing has no partial ratio: any failure reports the largest double and a
				// pass reports zero.
				if (!mDetailingIsOK)
				{
					return Double.MaxValue;
				}

				return 0;
			}
		}

		public override string UnityDisplay
		{
			get
			{
				if (!mDetailingIsOK)
				{
					return "Fails";
				}

				return "OK";
			}
		}

		public List<string> Messages
		{
			get
			{
				return mMessages;
			}
		}

		protected override void InsertReportTable(LocalReport report, string dataSourceName)
		{
			// One string column named Messages, with one row per message in list order, registered
			// under the data source name passed in.
			DataTable table = new DataTable();
			table.Columns.Add("Messages", typeof(string));

			foreach (string s in Messages)
			{
				table.Rows.Add(s);
			}

			report.DataSources.Add(new ReportDataSource(dataSourceName, table));
		}
	}
}

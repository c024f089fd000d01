/*
 * Checks the detailing limits of a double-angle connection that is bolted to the support through
 * the outstanding legs and welded to the beam web. Each assumption and each pass or failure is
 * recorded as a text line in Messages. The constructor stores the model and runs SetCapacity,
 * which chains the fit, thickness, bolt spacing and edge distance, and beam weld checks with
 * short-circuit &&, so checking stops at the first failure. DetailingIsOK holds the combined
 * result and drives UnityValue and UnityDisplay, and InsertReportTable hands the message list to
 * the report as a single-column table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Microsoft.Reporting.WinForms;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
	[DisplayName("Connection Detailing")]
	public class DoubleAngleBoltedWeldedDetailingLS : BaseLS
	{
		#region abstract BaseLS inplementation

		protected override string mLocalReportPath
		{
			get
			{
				return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoubleAngleBoltedDetailingLS.rdlc";
			}
		}

		#endregion abstract BaseLS inplementation
		#region private fields

		private readonly DoubleAngleBoltedWelded.Model mConnection;
		private readonly DesignBolt mDesignBolt;

		#endregion private fields
		#region private properties

		private DoubleAngleBoltedWelded.DoubleAngleBoltedWelded LL { get { return mConnection.DoubleAngleBoltedWelded; } }
		private CopedBeam Beam { get { return mConnection.Beam; } }
		private DoubleAngleBoltedWelded.Support ConnectedTo { get { return mConnection.Support; } }

		#endregion private properties
		#region constructor

		/// <summary>
		/// mConnection must be assigned before LL is read, and Messages must exist before
		/// SetCapacity runs, because SetCapacity writes to it.
		/// </summary>
		public DoubleAngleBoltedWeldedDetailingLS(DoubleAngleBoltedWelded.Model model)
		{
			Debugging.AssertObject(model, "connection model sent to DoubleAngleBoltedWeldedDetailingLS");

			mConnection = model;
			// The checks below read the typical outstanding bolt through
			// LL.BoltsOutstanding.Typical, so these assertions cover the bolt they use.
			mDesignBolt = LL.BoltsOutstanding.Typical;
			Debugging.AssertObject(mDesignBolt, "the bolts in the connection model sent to DoubleAngleBoltedWeldedDetailingLS must support IDesignBolt interface");
			Debugging.AssertCondition(LL.BoltsOutstanding.CountX == 2, "only two columns of bolts are allowed in the boltgroup on the support side of the connection - one per outstanding angle leg");

			Messages = new List<string>();

			SetCapacity();
		}

		private void SetCapacity()
		{
			// Clearing first keeps the list to one set of assumptions and results if SetCapacity
			// runs again.
			Messages.Clear();

			Messages.Add("Adequate torsional bracing of the beam is assumed at the connection.");
			Messages.Add("The beam is assumed to have no underrun.");
			Messages.Add("The workable gages in the angle legs are assuemd to be adequate.");
			Messages.Add("Eccentricity at the faying surface of the double angles and the support is not considered as the pin which allows for rotational ductility is assumed to occur at the face of the support.");
			Messages.Add("The eccentricity is considered on the beam side in the double-angle connection.");

			// Because && short-circuits, a failing check ends the chain and later checks add no
			// messages, so a failed result lists only the checks up to the first failure. Only the
			// beam-side weld is checked here; the support side is bolted.
			DetailingIsOK = CheckFit() && CheckThickness() && CheckBolts() &&
				CheckWelds(LL.BeamFilletWeld.Size, LL.Thickness, Beam.WebThickness, "Beam");

			CodeText = "DoubleAngleBoltedWelded Detailing Limits";
		}

		#endregion constructor; capacity
		#region check capacity
		#region fit analysis 


		private bool CheckFit()
		{
			string message = Message_Fit();
			Messages.Add(message ?? "Double Angle fits in beam T dimension.");
			return message == null;
		}
		/// <summary>
		/// Returns null when the angle length is within the beam T dimension, for example 11.5
		/// against 12.0; any other result is the failure line.
		/// </summary>
		private string Message_Fit()
		{
			double tDimension = Beam.TDimension;
			 if (LL.Length <= tDimension)
				 return null;

			const string FAILS = "FAILS: Double Angle does not fit in beam T dimension.";

			return FAILS;
		}
		#endregion fit analysis

		#region angle thickness analysis

		private bool CheckThickness()
		{
			// The limit is inclusive, so exactly 0.625 passes.
			const double thicknessLimit = 0.625; 
			if (LL.Thickness <= thicknessLimit)
			{
				Messages.Add("Double Angle thickness is less than or equal to the 5/8 inch limit.");
				return true;
			}

			Messages.Add("FAILS: Double Angle thickness exceeds the 5/8 inch limit (AISC 16th Part 10).");
			return false;

		}
		#endregion

		#region bolt detailing analysis

		/// <summary>
		/// Detailing according to AISC 10/2016 Part 10
		/// </summary>
		private bool CheckBolts()
		{
			// The thinner of the angle and the support sets the maximum bolt spacing below.
			double thinnestPart = DoubleUtility.Min(LL.Thickness, ConnectedTo.Thickness);

			return DetailSpacing() && DetailEdgeDistance();

			#region local functions

			bool DetailSpacing()
			{
				// All three spacing messages are built before filtering, so every spacing failure
				// is reported together rather than just the first.
				var errorMessages = new[]
				{
					Message_MinimumSpacing(LL.BoltsOutstanding.SpacingY, LL.BoltsOutstanding.CountY, "row"),
					Message_MaximumSpacing(LL.BoltsOutstanding.SpacingY, LL.BoltsOutstanding.CountY, "row"),
					Message_MinimumClearSpacing(LL.BoltsOutstanding.SpacingY, LL.BoltsOutstanding.CountY, "row")
				}.Where(e => e != null).ToArray();

				if (errorMessages.Any())
				{
					Messages.AddRange(errorMessages);
					return false;
				}
				else
				{
					Messages.Add("Double Angle bolt spacing is adequate.");
					return true;
				}
			}

			string Message_MinimumSpacing(double spacing, double count, string direciton)
			{
				string comment;
				// Spacing limits apply only between bolts, so a single row (count 1) never fails
				// them.
				return spacing < Spec.MinimumBoltSpacing(LL.BoltsOutstanding.Typical, out comment) && count > 1 ?
					Message_FailBolt("Double Angle bolt " + direciton + " spacing is too small per " + comment) :
					null;
			}

			string Message_MaximumSpacing(double spacing, double count, string direciton)
			{
				string comment;
				return spacing > Spec.MaximumBoltSpacing(thinnestPart, true, out comment) && count > 1 ?
					Message_FailBolt("Double Angle bolt " + direciton + " spacing is too large per " + comment) :
					null;
			}

			string Message_MinimumClearSpacing(double spacing, double count, string direciton)
			{
				string comment;
				// The required centre-to-centre spacing is the minimum clear distance between
				// holes plus one standard hole diameter.
				return spacing < (Spec.MinimumBoltHoleClearDistance(LL.BoltsOutstanding.Typical, out comment) + Spec.CalcStandardHoleDiameter(LL.BoltsOutstanding.Typical.Size, false)) && count > 1 ?
					Message_FailBolt("Double Angle bolt " + direciton + " clear spacing is too small per " + comment) :
					null;
			}

			string Message_FailBolt(string msg)
			{
				// The reported value is always SpacingY, whatever spacing the caller checked.
				return "FAILS: " + msg + ". (Spacing = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, LL.BoltsOutstanding.SpacingY) + ")"; 
			}

			bool DetailEdgeDistance()
			{
				// Takes the edge distance from CalcEhLLatSupport (leg length, separation, gauge)
				// and Ev, then checks the smaller against the minimum and the larger against the
				// maximum; for example, 1.25 and 1.5 give lcMin 1.25 and lcMax 1.5.
				double lcMin = DoubleAngleBoltedWelded.DoubleAngleBoltedWelded.CalcEhLLatSupport(LL.OutstandingLegLength, LL.Separation, LL.Gauge);
				double lcMax = DoubleUtility.Max(lcMin, LL.Ev);
				lcMin = DoubleUtility.Min(lcMin, LL.Ev);

				var errorMessages = new[]
				{
					Message_MinimumEdge(lcMin, "Double Angle"),
					Message_MaximumEdge(lcMax, LL.Thickness, "Double Angle")
				}.Where(e => e != null).ToArray();

				if (errorMessages.Any())
				{
					Messages.AddRange(errorMessages);
					return false;
				}
				else
				{
					Messages.Add("Double Angle bolt edge distances are adequate.");
					return true;
				}
			}

			string Message_MinimumEdge(double lcMin, string element)
			{
				string comment;
				return lcMin < Spec.MinimumBoltEdgeDistance(LL.BoltsOutstanding.Typical, out comment) ?
					Message_FailEdge(lcMin, element + " bolt edge distance is too small per " + comment) :
					null;
			}

			string Message_MaximumEdge(double lcMax, double thickness, string element)
			{
				string comment;
				// The maximum edge distance depends on the thickness passed in, which here is the
				// angle thickness.
				return lcMax > Spec.MaximumBoltEdgeDistance(thickness, out comment) ?
					Message_FailEdge(lcMax, element + " bolt edge distance is too large per " + comment) :
					null;
			}

			string Message_FailEdge(double edgeDistance, string msg)
			{
				return "FAILS: " + msg + ". (Edge Distance = " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, edgeDistance) + ")"; 
			}
			#endregion local functions
		}

		#endregion bolt detailing analysis

		#region beam weld detailing analysis

		/// <summary>
		/// The maximum weld size depends only on the angle thickness, while the minimum uses the
		/// thinner of the angle and the connected element. Both messages are built, so both
		/// failures can show together.
		/// </summary>
		private bool CheckWelds(double weldSize, double llThickness, double elementThickness, string elemnt)
		{

			var errorMessages = new[]
				{
					 Message_MaximumFilletWeldSize(),
					 Message_MinimumFilletWeldSize()
				}.Where(e => e != null).ToArray();

			if (errorMessages.Any())
			{
				Messages.AddRange(errorMessages);
				return false;
			}
			else
			{
				Messages.Add("The Double Angle to " + elemnt + " weld size adequate.");
				return true;
			}

			#region local functions

			string Message_MaximumFilletWeldSize()
			{
				string comment;
				return weldSize > Spec.MaximumFilletWeldSize(llThickness, out comment) ?
					"FAILS: The Double Angle to " + elemnt + " weld size is too large per " + comment :
					null;
			}

			string Message_MinimumFilletWeldSize()
			{
				string comment;
				return weldSize < Spec.MinimumFilletWeldSize(Math.Min(llThickness, elementThickness), out comment) ?
					"FAILS: The Double Angle to " + elemnt + " weld size is too small per " + comment :
					null;
			}

			#endregion
		}

		#endregion beam weld detailing analysis

		#endregion check capacity
		#region properties inherited from BaseLS

		public bool DetailingIsOK { get; private set; }

		/// <summary>
		/// Detailing yields no ratio, so a pass reports 0 and a failure reports double.MaxValue.
		/// </summary>
		public override double UnityValue
		{
			get
			{
				double retVal = double.MaxValue;

				if (this.DetailingIsOK == true)
					retVal = 0;

				return retVal;
			}
		}

		public override string UnityDisplay
		{
			get
			{
				string retval = "Fails";

				if (this.DetailingIsOK == true)
					retval = "OK";

				return retval;
			}
		}

		public List<string> Messages { get; }

		/// <summary>
		/// Each message becomes one row, in list order, of a table with a single string column
		/// named Messages, registered under dataSourceName.
		/// </summary>
		protected override void InsertReportTable(LocalReport report, string dataSourceName)
		{
			DataTable lMessages = new DataTable();

			lMessages.Columns.Add("Messages", typeof(string));

			foreach (string lMessage in Messages)
			{
				lMessages.Rows.Add(lMessage);
			}

			report.DataSources.Add(new ReportDataSource(dataSourceName, lMessages));
		}

		#endregion properties of BaseLS
	}
}

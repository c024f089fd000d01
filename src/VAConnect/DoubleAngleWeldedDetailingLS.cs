/*
 * Checks the detailing limits of a double-angle connection welded to both the support and the beam
 * web, appending each assumption and each pass or failure line to Messages. The constructor stores
 * the model, creates Messages and then runs SetCapacity. SetCapacity chains the fit, outstanding
 * leg width, thickness, support weld and beam weld checks with short-circuit &&. DetailingIsOK
 * holds the combined result; UnityValue and UnityDisplay map it to 0 or double.MaxValue and to OK
 * or Fails, and InsertReportTable passes the messages to the report as a one-column table.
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
	public class DoubleAngleWeldedDetailingLS : BaseLS
	{
		#region abstract BaseLS inplementation

		protected override string mLocalReportPath
		{
			get
			{
				return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoubleAngleWeldedDetailingLS.rdlc";
			}
		}

		#endregion abstract BaseLS implementation

		#region private fields

		private readonly DoubleAngleWelded.Model mConnection;

		#endregion private fields

		#region private properties

		private DoubleAngleWelded.DoubleAngleWelded LL { get { return mConnection.DoubleAngleWelded; } }
		private CopedBeam Beam { get { return mConnection.Beam; } }
		private DoubleAngleWelded.Support ConnectedTo { get { return mConnection.Support; } }

		#endregion private properties

		#region constructor

		public DoubleAngleWeldedDetailingLS(DoubleAngleWelded.Model model)
		{
			Debugging.AssertObject(model, "connection model sent to DoubleAngleWeldedDetailingLS");

			mConnection = model;

			// Messages must be created before SetCapacity writes to it.
			Messages = new List<string>();

			SetCapacity();
		}

		private void SetCapacity()
		{
			Messages.Clear();

			Messages.Add("Adequate torsional bracing of the beam is assumed at the connection.");
			Messages.Add("The beam is assumed to have no underrun.");
			Messages.Add("The workable gages in the angle legs are assuemd to be adequate.");
			Messages.Add("Eccentricity at the faying surface of the double angles and the support is not considered as the pin which allows for rotational ductility is assumed to occur at the face of the support.");
			Messages.Add("The eccentricity is considered on the beam side in the double-angle connection.");

			// The first failing check ends the chain, so later checks add no messages. The same
			// CheckWelds runs for the support weld and then for the beam weld, each with that
			// element's thickness.
			DetailingIsOK = CheckFit() && CheckOutstandingLegWidth() && CheckThickness() &&
				CheckWelds(LL.SupportFilletWeld.Size, LL.Thickness, ConnectedTo.Thickness, "Support") &&
				CheckWelds(LL.BeamFilletWeld.Size, LL.Thickness, Beam.WebThickness, "Beam");

			CodeText = "DoubleAngleWelded Detailing Limits";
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
		private string Message_Fit()
		{
			double tDimension = Beam.TDimension;
			// Passes when the angle length does not exceed the T dimension, for example 14.0
			// within 15.0.
			if (LL.Length <= tDimension)
				return null;

			const string FAILS = "FAILS: Double Angle does not fit in beam T dimension.";

			return FAILS;
		}
		#endregion fit analysis

		#region angle thickness analysis

		private bool CheckThickness()
		{
			// The limit is inclusive, so 0.625 passes.
			const double thicknessLimit = 0.625;
			if (LL.Thickness <= thicknessLimit)
			{
				Messages.Add("Double Angle thickness is less than or equal to the 5/8 inch limit.");
				return true;
			}

			Messages.Add("FAILS: Double Angle thickness exceeds the 5/8 inch limit (AISC 16th Part 10).");
			return false;
		}

		private bool CheckOutstandingLegWidth()
		{
			// Angles 17.5 long or shorter need an outstanding leg of at least 3.0, and longer ones
			// at least 4.0; for example, a length of 20.0 with a 3.5 leg fails.
			double legWidthLimit = (LL.Length <= 17.5) ? 3.0 : 4.0;
			if (LL.OutstandingLegLength >= legWidthLimit)
			{
				Messages.Add(String.Format("Double Angle outstanding leg with is greater than or equal to the {0} inch limit (AISC 16th Part 10).", legWidthLimit));
				return true;
			}

			Messages.Add(String.Format("FAILS: Double Angle outstanding leg with is less than the {0} inch limit (AISC 16th Part 10).", legWidthLimit));
			return false;
		}

		#endregion

		#region beam weld detailing analysis

		/// <summary>
		/// The maximum weld size follows the angle thickness alone, and the minimum follows the
		/// thinner of the angle and the element. Both messages are collected, so two failures show
		/// together.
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
		/// Adds one row per message in list order under the column Messages, registered as data
		/// source dataSourceName.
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

		#endregion properties inherited from BaseLS
	}
}

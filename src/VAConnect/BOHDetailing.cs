/*
 * Checks a beam-over-HSS connection model against a fixed set of detailing limits as soon as it is
 * constructed. The constructor stores the model and seismic flag, creates the message list, then
 * runs every check. Each check appends Info, Warning or Fail lines and returns its own status, and
 * the worst of them becomes DetailingStatus. The unity properties and the report table only read
 * this stored state afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.BeamOverHSS;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect {
	[DisplayName( "Beam Over HSS Detailing" )]
	public class BOHDetailing : BaseLS {
		public BOHDetailing( bool containsSeismic, Model m ) {
			Debugging.AssertObject( m, "connection model sent to BOHDetailing" );

			mModel = m;
			mContainsSeismic = containsSeismic;
			// The list must exist before CheckDetailing runs, because every check appends to it.
			Messages = new List<string>();
			CheckDetailing();
		}

		private readonly Model mModel;
		private readonly bool mContainsSeismic;

		public enum Status { OK, Warning, Fail }

		private Status mDetailingStatus;
		public Status DetailingStatus { get { return mDetailingStatus; } private set { mDetailingStatus = value; } }

		public List<string> Messages { get; }

		/// <summary>
		/// Only Fail pushes the unity above 1. A Warning still reports 0, so it shows only in
		/// UnityDisplay and the messages.
		/// </summary>
		public override double UnityValue { get { return DetailingStatus == Status.Fail ? 2 : 0; } }
		public override string UnityDisplay { get { return DetailingStatus.ToString(); } }

		protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.BeamOverHSS.Reports.BOHDetailing.rdlc";

		/// <summary>
		/// Builds a one-column table with one row per message, in the order the checks added them,
		/// and registers it under the caller's data source name.
		/// </summary>
		protected override void InsertReportTable( LocalReport report, string dataSourceName ) {
			DataTable repTable = new DataTable();
			repTable.Columns.Add( "Messages", typeof( string ) );

			foreach(string s in Messages) {
				repTable.Rows.Add( s );
			}

			report.DataSources.Add( new ReportDataSource( dataSourceName, repTable ) );
		}

		private void CheckDetailing() {
			// All seven checks run when the array is built, so every message is recorded even
			// after an earlier check fails. The array order sets the order of messages in the
			// report.
			var statuses = new Status[] { CheckBoltSize(), CheckBoltGauge(), CheckBoltSpacing(), CheckBoltEdgeDistances(), CheckWeld(), CheckSeismicLoad(), CheckStability() };
			// Picks the status with the largest integer value, relying on the enum order OK <
			// Warning < Fail. For example, {OK, Warning, OK, Fail} gives Fail.
			DetailingStatus = MoreLinq.MaxBy( MoreLinq.Enumerate( statuses ), s => (int)s );
			CodeText = "Beam Over HSS Detailing Limits";
		}

		// AISC Manual of Steel Construction Part 12 - Table 12-2 Note
		//		Use of bolts larger than 1.5 in. is not permitted by AISC.
		private Status CheckBoltSize() {
			double bd = mModel.BoltGroup.Typical.Diameter;
			if(bd > 1.5) {
				AddFail( "Bolt diameters exceeding 1.5 in. are not permitted for use by the AISC Manual, Part 12." );
				return Status.Fail;
			}

			return Status.OK;
		}

		/// <summary>
		/// The three gauge checks are independent: each failing one adds its own message, and the
		/// result is Fail if any did.
		/// </summary>
		private Status CheckBoltGauge() {
			Status status = Status.OK;
			if(mModel.BoltGroup.SpacingY > mModel.WShape.FlangeWidth) {
				AddFail( "The bolt gauge cannot be greater than the beam's flange width." );
				status = Status.Fail;
			} 

			double minSpacing = Spec.MinimumBoltSpacing( mModel.BoltGroup.Typical, out string minSpacingSpec );
			if (mModel.BoltGroup.SpacingY < minSpacing)
                {
				AddFail( "The bolt gauge cannot be less than " + PhysicalLength( minSpacing ) + " (AISC 360 " + minSpacingSpec + ")." );
				status = Status.Fail;
			}

			double holeDiameter = Spec.CalcStandardHoleDiameter( mModel.BoltGroup.Typical.Size, false );
			double minClearDistance = Spec.MinimumBoltHoleClearDistance( mModel.BoltGroup.Typical, out string minClearDistanceSpec );
			// The clear distance is the gauge minus one hole diameter, so the message reports
			// clear distance plus hole as the limit. For example, a 0.8125 in. hole with a 1.0 in.
			// clear minimum requires a gauge of at least 1.8125 in.
			if(mModel.BoltGroup.SpacingY - holeDiameter < minClearDistance) {
				AddFail( "The bolt gauge cannot be less than " + PhysicalLength( minClearDistance + holeDiameter ) + " (AISC 360 " + minClearDistanceSpec + ")." );
				status = Status.Fail;
			}

			return status;
		}

		private Status CheckBoltSpacing() {
			Status status = Status.OK;
			// Both limits add one bolt diameter. For example, an 8 in. deep HSS with 0.75 in.
			// bolts needs SpacingX of at least 8.75 in.
			if(mModel.BoltGroup.SpacingX > mModel.CapPlate.LengthX + mModel.BoltGroup.Typical.Diameter) {
				AddFail( "The bolt spacing cannot be greater than length of the cap plate." );
				status = Status.Fail;
			}
			if (mModel.BoltGroup.SpacingX < mModel.HSS.Depth + mModel.BoltGroup.Typical.Diameter) {
				AddFail( "The bolt spacing cannot be less than the depth of the HSS." );
				status = Status.Fail;
			}
			return status;
		}

		private Status CheckBoltEdgeDistances() {
			Status status = Status.OK;
			// The edge distance per side is half of what the spacing leaves. For example, LengthX
			// 12 in. with SpacingX 9 in. gives 1.5 in. per side. The two cap plate directions
			// share a single message.
			double minimumEdgeDistance = Spec.MinimumBoltEdgeDistance( mModel.BoltGroup.Typical, out string minimumEdgeDistanceSpec );
            //Bolt edge distances to cap plate edges
            if(0.5 * (mModel.CapPlate.LengthX - mModel.BoltGroup.SpacingX) < minimumEdgeDistance ||
				0.5 * (mModel.CapPlate.LengthY - mModel.BoltGroup.SpacingY) < minimumEdgeDistance) {
				AddFail( "The bolt edge distance on the cap plate cannot be less than " + PhysicalLength( minimumEdgeDistance ) + " (AISC 360 " + minimumEdgeDistanceSpec + ")." );
				status = Status.Fail;
            }

			if(0.5 * (mModel.WShape.FlangeWidth - mModel.BoltGroup.SpacingY) < minimumEdgeDistance) {
				AddFail( "The bolt edge distance on the beam's flange cannot be less than " + PhysicalLength( minimumEdgeDistance ) + " (AISC 360 " + minimumEdgeDistanceSpec + ")." );
				status = Status.Fail;
            }
			return status;
		}

		private Status CheckWeld() {
			Status status = Status.OK;
			// The minimum fillet size is taken from the thinner of the cap plate and the HSS wall.
			double minimumWeldSize = Spec.MinimumFilletWeldSize( System.Math.Min( mModel.CapPlate.Thickness, mModel.HSS.Thickness ), out string minimumWeldSizeSpec );
			if(mModel.CapPlate.WeldSize < minimumWeldSize) {
				AddFail( "Fillet welds at cannot be less than " + PhysicalLength( minimumWeldSize ) + " (AISC 360 " + minimumWeldSizeSpec + ")." );
				status = Status.Fail;
			}
			return status;
		}

		private Status CheckSeismicLoad() {
			Status status = Status.OK;
			// This note is added on every run, whether or not seismic loads are present.
			AddInfo( "The Beam Over HSS connection is based on the AISC Design Guide 24 the scope of which is restricted to nonseismic applications." );
			if(mContainsSeismic) {
				AddWarning( "Seismic loads are applied to the connection which are not permitted per AISC Design Guide 24." );
				status = Status.Warning;
			}
			return status;
		}

        private Status CheckStability()
		{
			Status status = Status.OK;
			// A missing stiffener is only a Warning, so on its own it never raises UnityValue.
			if(mModel.WShape.HasStabilityStiffener)
			{
				AddInfo( "The out-of-plane motion at the top of the HSS is restrained by the stiffener at the beam's web." );
			} else
			{
				AddWarning( "The out-of-plane motion at the top of the HSS must be restrained by adding a stiffener to the web or by another method. See the AISC Manual Part 2 for additional information and details for beams framing continuously over columns." );
				status = Status.Warning;
			}
			return status;
		}

		private static string PhysicalLength( double d ) {
			return Unit.show( ETUnit.LENGTH_SMALL_UNIT, d, ETUnitFormat.NICE_UNIT );
		}

		private void AddInfo( string msg ) => AddMessage( "Info", msg );
		private void AddWarning( string msg ) => AddMessage( "Warning", msg );
		private void AddFail( string msg ) => AddMessage( "Fail", msg );

		/// <summary>
		/// Messages are stored as prefix, colon, text, for example "Fail: ...", and the report
		/// shows them unchanged.
		/// </summary>
		private void AddMessage( string prefix, string msg ) {
			Messages.Add( prefix + ": " + msg );
		}
	}
}

/*
 * Checks base plate bolt detailing in three ways: the closest spacing of any two bolts against a
 * minimum, the smaller edge distance against a minimum, and the larger edge distance against a
 * maximum derived from plate thickness. The constructor reduces the inputs to these values and
 * runs the checks once. The stored messages and OK flag then feed the unity properties and the
 * report table.
 */
using IXRARIX.Core.Utility;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect {
	[DisplayName( "Base Plate Detailing" )]
	public class BasePlateDetailingLS : BaseLS {
		protected override string mLocalReportPath { get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.BasePlateDetailingLS.rdlc"; } }

		private readonly double mMinSpacing;
		private readonly double mMinEdgeDistance;
		private readonly double mMaxEdgeDistance;
		private readonly double mPlateThickness;
		private readonly Bolt mBolt;
		private readonly List<string> mMessages;
		private bool mDetailingIsOK;

		public BasePlateDetailingLS( IEnumerable<IPoint3D> _bolts, Bolt bolt, double plateT, double ex, double ey ) {
			Debugging.AssertObject( _bolts, "bolts sent to BasePlateDetailingLS" );
			Debugging.AssertCondition( _bolts.Count() > 1, "not enough bolts sent to BaePlateDetailLS" );
			Debugging.AssertCondition( plateT > 0, "plateT sent to BasePlateDetailingLS" );
			Debugging.AssertCondition( ex > 0, "ex sent to BasePlateDetailingLS" );
			Debugging.AssertCondition( ey > 0, "ey sent to BasePlateDetailingLS" );
			Debugging.AssertCondition( string.IsNullOrWhiteSpace( bolt.IsValid() ), "bolt sent to BasePlateDetailingLS" );

			List<IPoint3D> bp = _bolts.ToList();


			// Starts at double.MaxValue and compares each unordered pair once. For example, bolts
			// at (0,0), (3,0) and (0,4) give distances 3, 4 and 5, so the minimum spacing is 3.
			mMinSpacing = double.MaxValue;
			for(int i = 0; i < bp.Count; i++) {
				IPoint3D b1 = bp[i];
				for(int j = i + 1; j < bp.Count; j++) {
					IPoint3D b2 = bp[j];
					double d = b1.DistanceTo( b2 );
					if(d < mMinSpacing) {
						mMinSpacing = d;
					}
				}
			}

			Debugging.AssertCondition( mMinSpacing < double.MaxValue, "failed to find the min spacing" );
			// Only the smaller of ex and ey is checked against the minimum, and only the larger
			// against the maximum.
			mMinEdgeDistance = System.Math.Min( ex, ey );
			mMaxEdgeDistance = System.Math.Max( ex, ey );
			mPlateThickness = plateT;
			mBolt = bolt;

			mMessages = new List<string>();

			SetCapacity();
		}

		private void SetCapacity() {
			mMessages.Clear();

			bool isOK = CheckSpacing();
			// The non-short-circuit &= always runs the edge check, so its messages are recorded
			// even when spacing already failed.
			isOK &= CheckEdgeDistance();
			mDetailingIsOK = isOK;

			CodeText = "Detailing Limits";
		}

		private bool CheckSpacing() {
			string spec = VerifyBoltSpacing();
			mMessages.Add( spec ?? "Bolt spacing is adequate." );
			return spec == null;
		}

		private bool CheckEdgeDistance() {
			var edgeDistanceStrings = new string[] { VerifyMinimumEdgeDistance(), VerifyMaximumEdgeDistance() };
			// A null result means that check passed. Both edge failures can be listed together.
			var edgeDistanceFailLines = edgeDistanceStrings.Where( e => e != null ).ToArray();

			if(edgeDistanceFailLines.Any()) {
				mMessages.AddRange( edgeDistanceFailLines );
				return false;
			}

			mMessages.Add( "Bolt edge distances are adequate." );
			return true;
		}

		/// <summary>
		/// A failure reports double.MaxValue rather than a ratio, so it exceeds any unity limit.
		/// </summary>
		public override double UnityValue { get { return mDetailingIsOK ? 0 : double.MaxValue; } }
		public override string UnityDisplay { get { return mDetailingIsOK ? "OK" : "Fails"; } }

		public List<string> Messages { get { return mMessages; } }

		protected override void InsertReportTable( LocalReport report, string dataSourceName ) {
			DataTable repTable = new DataTable();
			repTable.Columns.Add( "Messages", typeof( string ) );

			foreach(string s in mMessages)
				repTable.Rows.Add( s );

			report.DataSources.Add( new ReportDataSource( dataSourceName, repTable ) );
		}

		private string VerifyBoltSpacing() {
			double s = Spec.MinimumBoltSpacing( mBolt, out string spec );
			return mMinSpacing >= s ? null : "FAILS: Bolt spacing is too small per " + spec;
		}

		private string VerifyMinimumEdgeDistance() {
			double e1 = Spec.MinimumBoltEdgeDistance( mBolt, out string spec );
			return mMinEdgeDistance >= e1 ? null : "FAILS: Bolt edge distance is too small per " + spec;
		}

		private string VerifyMaximumEdgeDistance() {
			double e1 = Spec.MaximumBoltEdgeDistance( mPlateThickness, out string spec );
			// The maximum edge distance depends only on plate thickness, not on the bolt.
			return mMaxEdgeDistance <= e1 ? null : "FAILS: Bolt edge distance is too large per " + spec;
		}
	}
}

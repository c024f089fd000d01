/*
 * Checks a bolt group under an eccentric in-plane load by the instantaneous-centre method. The
 * load components give the resultant Demand and the angle θ. Two single-bolt checks are built, one
 * for an edge bolt tearing out toward the edge and one for an interior bolt tearing out toward the
 * next bolt. The lesser of their nominal capacities is multiplied by the coefficient C returned
 * from EccentricBoltGroup. Reporting properties follow whichever of the two bolts has the lower
 * tearout capacity, and Details is built once as the constructor's last step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect {
	public class BoltGroupEccentricLS : BoltGroupBaseLS {
		readonly BoltShearBearingTearoutLS mEdgeBoltSBT;
		readonly BoltShearBearingTearoutLS mInteriorBoltSBT;
		readonly double mC;
		readonly double mSingleBoltCapacity;
		readonly double mTheta;
		readonly double mEccentricity;
		readonly string mFailureMsg;
		readonly double mRux;
		readonly double mRuy;
		readonly string mDetails;
		protected override string mLocalReportPath { get { return @"ConnectionCheck\BoltGroupEccentricLS.rpt"; } }

		/// <summary>
		/// True only when the edge bolt's tearout is strictly lower. On a tie, the interior bolt's
		/// strings are reported.
		/// </summary>
		public bool EdgeBoltTearoutControls { get { return this.mEdgeBoltSBT.TearoutCapacity < this.mInteriorBoltSBT.TearoutCapacity; } }

		#region functions

		/// <summary>
		/// Reads Thick, Fu and Demand from this object, so it must run after Demand is assigned in
		/// the constructor.
		/// </summary>
		private BoltShearBearingTearoutLS Core(double le, bool isTearoutApplicable, bool isTearoutBetweenBolts, ref ConstructorArgs args) {
			return new BoltShearBearingTearoutLS(args.element, args.bolts.Typical,
				this.Thick, args.plateCount, this.Fu, this.Demand, args.shearPlanes, le, args.isDeformationConsidered, isTearoutApplicable, isTearoutBetweenBolts, args.loadset, args.loadcombo, args.loadkey);
		}
		#endregion

		/// <summary>
		/// Instantaneous-centre method with one bolt strength for the group (AISC Manual Part 7):
		/// Rn = C × rn, rn the lesser of an edge bolt, torn out toward the edge, and an interior
		/// bolt, torn out toward the next bolt.
		/// </summary>
		public BoltGroupEccentricLS(string element, BoltGroup bolts, double thickness, int plateCount, double fu, double demandX, double demandY,
			int shearPlanes, bool isDeformationConsidered, double eccentricity, bool supportOpposite, double edgeDistance, double spacing,
			string loadset, string loadcombo, int loadkey)
			: base(element, bolts.Typical, thickness, plateCount, fu, shearPlanes, isDeformationConsidered, loadset, loadcombo, loadkey) {
			mRux = demandX;
			mRuy = demandY;
			// Absolute values keep θ between 0 and π/2, measured from the Y axis. For example, X =
			// 3 and Y = 4 give θ = atan2(3, 4) ≈ 0.644 rad and Demand = 5.
			mTheta = Math.Atan2(Math.Abs(demandX), Math.Abs(demandY));
			mEccentricity = eccentricity;
			Demand = Math.Sqrt(demandX * demandX + demandY * demandY);
			var args = new ConstructorArgs { element = element, bolts = bolts, owner = this, plateCount = plateCount, shearPlanes = shearPlanes,
				isDeformationConsidered = isDeformationConsidered, loadset = loadset, loadcombo = loadcombo, loadkey = loadkey };
			// Edge tearout applies only when no support stands opposite, and it is measured with
			// the edge distance.
			mEdgeBoltSBT = Core(edgeDistance, !supportOpposite, false, ref args);
			// A lone bolt has no neighbour, so between-bolt tearout is switched off when the group
			// holds one bolt.
			mInteriorBoltSBT = Core(spacing, bolts.CountTotal > 1, true, ref args);
			mSingleBoltCapacity = DoubleUtility.Min(mEdgeBoltSBT.NominalCapacity, mInteriorBoltSBT.NominalCapacity);
			Return<EccentricBase.ICRResult> result = new EccentricBoltGroup(bolts, eccentricity, demandX, demandY, Spec.Fnv(bolts.Typical)).Solve();
			// When solving fails, the error is kept as the message and C falls to 0, so
			// NominalCapacity is 0. A successful solve leaves a single space as the message.
			mFailureMsg = result.Error ?? " ";
			mC = result.Error == null ? result.Item.C : 0;
			// For example, C = 3.5 with a single-bolt capacity of 20 gives Rn = 70.
			NominalCapacity = mC * mSingleBoltCapacity;
			// Reads C, Lcmin and the single-bolt values, so it must come after all of them are
			// set.
			mDetails = GetDetails();
		}

		public string LcStr { get { return this.EdgeBoltTearoutControls ? this.mEdgeBoltSBT.LcStr : this.mInteriorBoltSBT.LcStr; } }

		public string LcMsg { get { return this.EdgeBoltTearoutControls ? this.mEdgeBoltSBT.LcMsg : this.mInteriorBoltSBT.LcMsg; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double TearoutSingle { get { return DoubleUtility.Min(this.mEdgeBoltSBT.TearoutCapacity, this.mInteriorBoltSBT.TearoutCapacity); } }
		public string TearoutSingleStr { get { return this.EdgeBoltTearoutControls ? this.mEdgeBoltSBT.TearoutCapacityStr : this.mInteriorBoltSBT.TearoutCapacityStr; } }

		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[DisplayName("lc min")]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Lcmin { get { return DoubleUtility.Min(mEdgeBoltSBT.Lc, mInteriorBoltSBT.Lc); } }

		public string ControlsMsg { get { return this.EdgeBoltTearoutControls ? this.mEdgeBoltSBT.ControlsMsg : this.mInteriorBoltSBT.ControlsMsg; } }

		[Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.FIXED_UNIT, 2)]
		public double C { get { return mC; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double SingleBoltCapacity { get { return mSingleBoltCapacity; } }

		[Units(IXRARIX.Core.Units.ETUnit.ANGLE_UNIT)]
		[DisplayName("θ")]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Theta { get { return mTheta; } }

		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		[DisplayName("e")]
		public double Eccentricity { get { return mEccentricity; } }

		public string FailureMsg { get { return mFailureMsg; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Rux { get { return mRux; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Ruy { get { return mRuy; } }

		public override string Details { get { return mDetails; } }

		string GetDetails() {
			var props = new List<string>() {
				ReportPropertyName("Eccentricity", ETUnit.LENGTH_SMALL_UNIT, this.Eccentricity),
				ReportPropertyName("C", ETUnit.UNITLESS_UNIT, this.C),
				ReportPropertyName("lc min", ETUnit.LENGTH_SMALL_UNIT, this.Lcmin),
				ReportPropertyName("Bolt Tearout", ETUnit.FORCE_UNIT, this.TearoutSingle),
				ReportPropertyName("Bolt Bearing", ETUnit.FORCE_UNIT, this.BearingSingle),
				ReportPropertyName("Bolt Shear", ETUnit.FORCE_UNIT, this.ShearSingle),
				ReportPropertyName("Bolt Capacity", ETUnit.FORCE_UNIT, this.SingleBoltCapacity),
				string.Format("{0} = {1}", "ϕ", this.Phi),
			};
			// Each entry becomes its own line of the Details text.
			return string.Join(Environment.NewLine, props);
		}

		/// <summary>
		/// Renders "name = value" with the unit shown in the NICE_UNIT format.
		/// </summary>
		internal static string ReportPropertyName(string name, ETUnit unit, double value) {
			return name + " = " + Unit.report(unit, value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
		}

		/// <summary>
		/// Bundles the shared constructor arguments so that both calls to Core pass them the same
		/// way.
		/// </summary>
		struct ConstructorArgs {
			public string element;
			public BoltGroup bolts;
			public BoltGroupEccentricLS owner;
			public int plateCount;
			public int shearPlanes;
			public bool isDeformationConsidered;
			public string loadset;
			public string loadcombo;
			public int loadkey;
		}
	}
}

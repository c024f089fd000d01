/*
 * Checks a bolt group loaded along one axis by summing two kinds of bolt. Demand is the absolute
 * load. The bolts in the edge line use an edge-tearout check, and the remaining bolts use a
 * between-bolt check. Nominal capacity is edge count times edge-bolt capacity plus interior count
 * times interior-bolt capacity. Every pair of reporting properties exposes both results, suffixed
 * 1 for edge and 2 for interior.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect {
	public class BoltGroupPerpendicularLS : BoltGroupBaseLS {
		readonly BoltShearBearingTearoutLS mEdgeBoltSBT;
		readonly BoltShearBearingTearoutLS mInteriorBoltSBT;
		readonly double mSingleBoltCapacity1;
		readonly double mCount1;
		readonly double mSingleBoltCapacity2;
		readonly double mCount2;
		readonly string mDetails;
		/// <summary>
		/// Unlike the two classes above, this names an .rdlc resource rather than a relative .rpt
		/// path.
		/// </summary>
		protected override string mLocalReportPath { get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltGroupPerpendicularLS.rdlc"; } }


		/// <summary>
		/// Unlike the eccentric case, edge and interior results are reported side by side instead
		/// of picking a controlling one.
		/// </summary>
		/// <summary>
		/// Load along one axis: the countEdge bolts of the line nearest the loaded edge tear out
		/// toward that edge (unless a support stands there), the others toward the next bolt.
		/// </summary>
		public BoltGroupPerpendicularLS(string element, DesignBolt bolt, double thickness, int plateCount, double fu, double demand, int shearPlanes,
			bool isDeformationConsidered, bool supportOpposite, int countTotal, int countEdge, double edgeDistance, double spacing,
			string loadset, string loadcombo, int loadkey)
			: base(element, bolt, thickness, plateCount, fu, shearPlanes, isDeformationConsidered, loadset, loadcombo, loadkey) {
			// The sign of the load is dropped. This must happen before Core, which passes Demand
			// on.
			Demand = Math.Abs(demand);
			var args = new ConstructorArgs { element = element, bolt = bolt, owner = this, plateCount = plateCount, _planes = shearPlanes,
				isDeformationConsidered = isDeformationConsidered, loadset = loadset, loadcombo = loadcombo, loadkey = loadkey };
			mCount1 = countEdge;
			// For example, countTotal = 6 and countEdge = 2 give 4 interior bolts. When countEdge
			// equals countTotal, this is 0.
			mCount2 = countTotal - countEdge;
			mEdgeBoltSBT = Core(edgeDistance, !supportOpposite, false, ref args);
			// With no interior bolts, the check gets an unlimited distance and no tearout. Its
			// capacity still exists but is multiplied by a count of 0.
			mInteriorBoltSBT = Core(mCount2 > 0 ? spacing : double.MaxValue, mCount2 > 0, true, ref args);
			mSingleBoltCapacity1 = mEdgeBoltSBT.NominalCapacity;
			mSingleBoltCapacity2 = mInteriorBoltSBT.NominalCapacity;
			// For example, 2 edge bolts at 15 and 4 interior bolts at 20 give 2 × 15 + 4 × 20 =
			// 110.
			NominalCapacity = mCount1 * mSingleBoltCapacity1 + mCount2 * mSingleBoltCapacity2;
			mDetails = GetDetails();
		}

		public string LcStr1 { get { return mEdgeBoltSBT.LcStr; } }
		public string LcStr2 { get { return mInteriorBoltSBT.LcStr; } }

		public string LcMsg1 { get { return mEdgeBoltSBT.LcMsg; } }
		public string LcMsg2 { get { return mInteriorBoltSBT.LcMsg; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		[DisplayName("Edge Bolt Capacity")]
		public double SingleBoltCapacity1 { get { return mSingleBoltCapacity1; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		[DisplayName("Interior Bolt Capacity")]
		public double SingleBoltCapacity2 { get { return mSingleBoltCapacity2; } }

		[Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.FIXED_UNIT, 1)]
		[DisplayName("Edge Bolt Count")]
		public double Count1 { get { return mCount1; } }

		[Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.FIXED_UNIT, 1)]
		[DisplayName("Interior Bolt Count")]
		public double Count2 { get { return mCount2; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double TearoutSingle1 { get { return mEdgeBoltSBT.TearoutCapacity; } }
		public string TearoutSingleStr1 { get { return mEdgeBoltSBT.TearoutCapacityStr; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double TearoutSingle2 { get { return mInteriorBoltSBT.TearoutCapacity; } }
		public string TearoutSingleStr2 { get { return mInteriorBoltSBT.TearoutCapacityStr; } }

		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Lc1 { get { return mEdgeBoltSBT.Lc; } }


		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Lc2 { get { return mInteriorBoltSBT.Lc; } }

		public string ControlsMsg1 { get { return mEdgeBoltSBT.ControlsMsg; } }
		public string ControlsMsg2 { get { return mInteriorBoltSBT.ControlsMsg; } }

		/// <summary>
		/// Same as the eccentric version, except it takes the DesignBolt directly instead of a
		/// group's typical bolt.
		/// </summary>
		BoltShearBearingTearoutLS Core(double le, bool isTearoutApplicable, bool isTearoutBetweenBolts, ref ConstructorArgs args) {
			return new BoltShearBearingTearoutLS(args.element, args.bolt,
				Thick, args.plateCount, Fu, Demand, args._planes, le, args.isDeformationConsidered, isTearoutApplicable, isTearoutBetweenBolts, args.loadset, args.loadcombo, args.loadkey);
		}

		public override string Details { get { return mDetails; } }
		/// <summary>
		/// Must run after both capacities and counts are set, since it reads them through the
		/// public properties.
		/// </summary>
		string GetDetails() {
			var props = new List<string>() {
				ReportPropertyName("Edge Bolt Capacity", ETUnit.FORCE_UNIT, SingleBoltCapacity1),
				ReportPropertyName("Edge Bolt Count", ETUnit.UNITLESS_UNIT, Count1),
				ReportPropertyName("Interior Bolt Capacity", ETUnit.FORCE_UNIT, SingleBoltCapacity2),
				ReportPropertyName("Interior Bolt Count", ETUnit.UNITLESS_UNIT, Count2),
				string.Format("{0} = {1}", "ϕ", Phi),
			};
			return string.Join(Environment.NewLine, props);
		}

		internal static string ReportPropertyName(string name, ETUnit unit, double value) {
			return name + " = " + Unit.report(unit, value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
		}

		/// <summary>
		/// Carries the constructor arguments shared by both calls to Core.
		/// </summary>
		struct ConstructorArgs {
			public string element;
			public DesignBolt bolt;
			public BoltGroupPerpendicularLS owner;
			public int plateCount;
			public int _planes;
			public bool isDeformationConsidered;
			public string loadset;
			public string loadcombo;
			public int loadkey;
		}
	}
}

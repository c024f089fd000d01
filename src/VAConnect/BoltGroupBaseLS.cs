/*
 * Computes and reports the strength of a bolt group for one named element. The constructor stores
 * plate thickness, plate count, ultimate stress and shear plane count, fixes ϕ at 0.75, and builds
 * one BoltShearBearingTearoutLS for a single bolt. That inner check has tearout switched off and
 * an unlimited edge distance. The single-bolt shear, bearing, factor and message properties all
 * read from it. Derived classes set Demand and NominalCapacity after this constructor returns and
 * supply their own Details.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect {
	/// <summary>
	/// Ru, PhiRn and Details are property names below. They are plain strings, so renaming one of
	/// those properties means updating this list by hand.
	/// </summary>
	[Summary(new[] { "LoadKey", "Ru", "PhiRn", "UnityValue", "Details" })]
	[DisplayName("Bolt Group Capacity")]
	public class BoltGroupBaseLS : BaseLS {
		readonly DesignBolt mBolt;
		protected override string mLocalReportPath { get { return @"ConnectionCheck\BoltGroupBaseLS.rpt"; } }

		readonly BoltShearBearingTearoutLS mBoltShearAndBearing;

		// Every argument is stored before the assertions, because the assertions read the public
		// properties and not the parameters.
		public BoltGroupBaseLS(string element, DesignBolt bolts, double thickness, int plateCount, double fu, int shearPlanes, bool isDeformationConsidered, string loadset, string loadcombo, int loadkey)
			: base(loadset, loadcombo, loadkey) {
			mElement = element;
			this.mBolt = bolts;
			this.mPlanes = shearPlanes;
			this.mThick = thickness;
			this.mPlateCount = plateCount;
			this.mFu = fu;
			// ϕ is set here for every derived class. Ru against ϕRn, reported through PhiRn, uses
			// this factor.
			Phi = 0.75;

			Debugging.AssertObject(bolts, "bolts sent to BoltGroupBaseLS");
			Debugging.AssertCondition(Thick > 0, "Thick must be positive");
			Debugging.AssertCondition(Fu > 0, "Fu must be positive");
			Debugging.AssertCondition(PlateCount > 0, "The plate count must be greater than 0");
			Debugging.AssertCondition(Planes > 0, "The number of shear planes must be greater than 0");

			// Demand is a double and is passed by value, so this check keeps whatever Demand held
			// at base construction. Later changes to Demand in a derived constructor do not reach
			// it. double.MaxValue as edge distance and both tearout flags false leave only bolt
			// shear and bearing in play.
			mBoltShearAndBearing = new BoltShearBearingTearoutLS(element, mBolt,
				Thick, PlateCount, Fu, Demand, Planes, double.MaxValue, isDeformationConsidered,
				/*isTearoutApplicable*/false, /*isTearoutBetweenBolts*/false, loadset, loadcombo, loadkey);
			
		}
		#region Properties
		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Thick { get { return mThick; } }

		[DisplayName("Plate Count")]
		public int PlateCount { get { return mPlateCount; } }

		[Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Fu { get { return mFu; } }

		[Units(IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		[DisplayName("Bolt Dia")]
		public double BoltDia { get { return mBolt.Diameter; } }

		[DisplayName("Ab")]
		[Units(IXRARIX.Core.Units.ETUnit.AREA_SMALL_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Ab { get { return mBolt.Area; } }

		[Units(IXRARIX.Core.Units.ETUnit.STRESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Fn { get { return Spec.Fnv(mBolt); } }

		[DisplayName("Shear Planes")]
		public int Planes { get { return mPlanes; } }
			
		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double ShearSingle { get { return mBoltShearAndBearing.ShearCapacity; } }

		public string ShearEqn { get { return mBoltShearAndBearing.ShearEqn; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double BearingSingle { get { return mBoltShearAndBearing.BearingCapacity; } }

		[Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.FIXED_UNIT, 1)]
		public double BF { get { return mBoltShearAndBearing.BF; } }

		public string BearingEqn { get { return mBoltShearAndBearing.BearingEqn; } }

		[Units(IXRARIX.Core.Units.ETUnit.UNITLESS_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.FIXED_UNIT, 1)]
		public double TF { get { return mBoltShearAndBearing.TF; } }

		public string TearoutEqn { get { return mBoltShearAndBearing.TearoutEqn; } }
		
		public string DeformationMsg { get { return mBoltShearAndBearing.DeformationMsg; } }

		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Ru { get { return Demand; } }

		[DisplayName("ϕRn")]
		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double PhiRn { get { return Strength; } }

		[DisplayName("Rn")]
		[Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
		[Format(IXRARIX.Core.Units.ETUnitFormat.NICE_UNIT)]
		public double Rn { get { return NominalCapacity; } }

		// Empty at this level. Derived classes override it with a multi-line breakdown built in
		// their constructors.
		public virtual string Details { get { return mDetails; } }
		public string Element { get { return mElement; } }


		public override string Title {
			get {
				return BuildTitle(Element);
			}
		}

		// Static so that callers can build the same title from an element name without creating a
		// limit state.
		public static string BuildTitle(string element) {
			return "Bolt Group Capacity - " + element;
		}
		#endregion
		#region Fields
		readonly double mThick;
		readonly int mPlateCount;
		readonly double mFu;
		readonly int mPlanes;
		const string mDetails = "";
		readonly string mElement;
		#endregion
	}
}

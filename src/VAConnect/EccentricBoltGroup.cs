/*
 * Computes the strength of an eccentrically loaded bolt group of at most two bolt columns through
 * overrides of EccentricBase. It supplies the per-bolt resultants about a trial center point using
 * the Crawford–Kulak load-deformation curve. It also supplies the concentric capacity used when
 * eccentricity is zero, the offset from the group centroid, and the C coefficient scaling.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect {
	public class EccentricBoltGroup : EccentricBase {
		private BoltGroup mGroup;
		private double mFnv;

		public EccentricBoltGroup( BoltGroup _group, double _eccentricity, double _demandX, double _demandY, double _fnv )
			: base( _eccentricity, _demandX, _demandY ) {
			Debugging.AssertCondition( _group.CountX <= 2, "there is more than two columns of bolts in the boltgroup" );

			mGroup = _group;
			mFnv = _fnv;
		}

		protected override double CValue( double calculatedCapacity ) {
			double zeroResult = ZeroEccentricityCapacity()?.Item.Capacity ?? 0;
			// C is calculated capacity over concentric capacity, times the bolt count. For
			// example, 4 bolts with Fnv·A = 10 give 40 concentrically, so a calculated 30 gives C
			// = 3. A zero concentric capacity gives 0.
			return ( zeroResult > 0 ? calculatedCapacity / zeroResult : 0 ) * mGroup.CountTotal;
		}

		protected override bool HasZeroEccentricity() {
			// A load at ±90 degrees or an eccentricity within ZeroEcc is treated as concentric.
			return DoubleUtility.Equals( Math.Abs( ThetaLoad ), Math.PI / 2 ) || mEccentricity.IsZeroWithTolerance( ZeroEcc );
		}

		protected override Return<ICRResult> ZeroEccentricityCapacity() {
			double singleBoltCapacity = mFnv * mGroup.Typical.Area;
			double groupCapacity = singleBoltCapacity * mGroup.Bolts.Count;
			// Each bolt carries its full shear capacity, pointed opposite the applied load.
			var singleBoltR = new Vector3D( AppliedLoad, true ).WithMultiply( -singleBoltCapacity );

			return new ICRResult( groupCapacity, mGroup.CountTotal, mGroup.Centroid, mGroup.Bolts.Select( i => new ICRPointResult( i, singleBoltR ) ) );
		}

		protected override IPoint3D ShiftToCG( double xi, double yi ) {
			return mGroup.Centroid.WithAdd( xi, yi, 0 );
		}

		protected override IReadOnlyList<ICRPointResult> GetResultants( IPoint3D icPt ) {
			var bolts = mGroup.Bolts.Select( b => new BoltCalcInfo( b, icPt ) );
			double rMax = mFnv * mGroup.Typical.Area;
			double leverMax = bolts.Max( i => i.LeverArm.Length );
			return bolts.Select( i => new ICRPointResult( i.Location, sum( i ) ) ).Execute();

			IVector3D sum( BoltCalcInfo bci ) {            // this ties in to Crawford Kulak and AISC equation
				// The farthest bolt gets deformation 0.34 and the others scale linearly with lever
				// arm. The farthest bolt therefore carries rMax·(1 − e^−3.4)^0.55, about 0.98
				// rMax.
				double leverRatio = ( bci.LeverArm.Length / leverMax ) * 0.34;
				double resultantMagnitude = rMax * Math.Pow( 1 - Math.Pow( Math.E, -10.0 * leverRatio ), 0.55 );
				return bci.NormalizedForceResultant.WithMultiply( resultantMagnitude );
			}
		}

		public class BoltCalcInfo {
			private readonly IPoint3D mLocation;
			private readonly ILine3D mLeverArm;
			private readonly IVector3D mNormalizedForceResultant;
			public IPoint3D Location => mLocation;
			public ILine3D LeverArm => mLeverArm;
			public IVector3D NormalizedForceResultant => mNormalizedForceResultant;

			public BoltCalcInfo( DesignBolt bolt, IPoint3D icPt ) {
				mLocation = bolt.Location;
				mLeverArm = new Line3D( icPt, bolt );
				// Crossing the lever arm with −Z gives a direction perpendicular to it in the XY
				// plane.
				mNormalizedForceResultant = new Vector3D( LeverArm.Cross( Vector3D.GlobalZ.WithMultiply( -1 ) ), true );
			}
		}
	}
}

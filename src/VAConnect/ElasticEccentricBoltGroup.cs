/*
 * Splits a direct force and a moment at a bolt group's centroid among its bolts by the elastic
 * method. Each bolt gets an equal share of the force, plus a moment force proportional to its
 * distance from the centroid and perpendicular to the line joining them. Each Result holds both
 * parts and their sum.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect {
	public static class ElasticEccentricBoltGroup {
		// Fshear =  Vload / nBolts
		// Fmoment = Mload * di / Sum(i, di^2)
		//   Fxi = {y:-ri/di} Fmoment
		//   Fyi = {x:ri/di} Fmoment
		//   Fzi = 0
		public static IEnumerable<Result> Calculate( IReadOnlyList<DesignBolt> bolts, IVector3D forceAtCentroid, double momentAtCentroid ) {
			// Two distinct bolts guarantee a nonzero Σdi², which the division below needs.
			Debugging.AssertCondition( bolts.Count > 1, "bolt group must have at least two bolts" );
			Debugging.AssertCondition( bolts.Count == bolts.DistinctByLocation( DoubleUtility.Tolerance ).Count(), "bolt locations must be distinct" );
			Debugging.AssertCondition( bolts.All( b => b.Location.Z.IsZero() ), "bolts must be defined in the global XY plane" );
			Debugging.AssertCondition( forceAtCentroid.Z.IsZero(), "shear vector must be in the global XY plane" );

			// http://steel.engr.wisc.edu/files/Bolted_Connections_Basics_and_Eccentrically-Loaded_revised_2013.pdf
			IPoint3D centroid = bolts.Select( b => b.Location ).Average();
			var ds = bolts.Select( b => b.DistanceTo( centroid ) );
			double diSum = ds.Sum();
			double diSum2 = ds.Sum( i => i * i );

			// f·di/diSum reduces to M·di/Σdi², as in the formula above. For example, M = 100 with
			// bolts at distances 1 and 3 gives Σdi² = 10, so moment forces of 10 and 30.
			double f = momentAtCentroid * diSum / diSum2;

			return bolts.Select( b => new Result( b,
					forceAtCentroid.WithMultiply( 1.0 / bolts.Count ),
					new Vector3D( b, centroid, true ).Cross( Vector3D.GlobalZ ).WithMultiply( f * b.DistanceTo( centroid ) / diSum ) ) );
		}

		public class Result {
			private readonly DesignBolt mBolt;
			private readonly IVector3D mFshear;
			private readonly IVector3D mFmoment;
			private readonly IVector3D mFresultant;

			public Result( DesignBolt bolt, IVector3D fshear, IVector3D fmoment ) {
				mBolt = bolt;
				mFshear = fshear;
				mFmoment = fmoment;
				// The sum is fixed at construction, so Fresultant always equals Fshear plus
				// Fmoment.
				mFresultant = Fshear.WithAdd( Fmoment );
			}

			public DesignBolt Bolt => mBolt;
			public IVector3D Fshear => mFshear;
			public IVector3D Fmoment => mFmoment;
			public IVector3D Fresultant => mFresultant;
		}
	}
}

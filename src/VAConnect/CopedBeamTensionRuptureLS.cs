/*
 * Builds a tension rupture limit state for a coped beam end by deriving gross area Ag, net area An
 * and shear lag factor U from either a bolt group or a weld boundary, then passing them to the
 * ElementTensionRuptureLS base constructor. The demand passed on is the absolute value of the
 * input, or zero for an uncoped beam unless isNoCopedConsidered is set. With shear lag considered,
 * U is the connected part of Ag divided by Ag and is labelled "Connected Ag / Ag"; otherwise U is
 * 1 and labelled "Case 1".
 */
using System.ComponentModel;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
	[Summary("LoadKey", "Ag", "An", "U", "Ae", "Fu", "Ru", "PhiTimesCapacity", "UnityValue")]
	[DisplayName("Coped Beam Tension Rupture")]
	public class CopedBeamTensionRuptureLS : ElementTensionRuptureLS
	{
		/// <summary>
		/// Bolted connection. An uncoped beam carries zero demand unless isNoCopedConsidered is set;
		/// without shear lag U is 1.
		/// </summary>
		public CopedBeamTensionRuptureLS(string element, CopedBeam beam, BoltGroup group, double shearConnectorLengthY, double demand,
			Cartesian loadDirection, bool isNoCopedConsidered, bool isShearLagConsidered, string loadset, string loadcombo, int loadkey)
			: base(element, (isNoCopedConsidered || beam.IsCoped) ? System.Math.Abs(demand) : 0, beam.Fu,
				Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Item1, AnBolted(beam, group, shearConnectorLengthY),
				isShearLagConsidered ? UBolted(beam, group, shearConnectorLengthY) : 1, isShearLagConsidered ? "Connected Ag / Ag" : "Case 1",
				loadset, loadcombo, loadkey, null, Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Item2)
		{
		}

		/// <summary>
		/// Welded connection: no holes, so An is Ag.
		/// </summary>
		public CopedBeamTensionRuptureLS(string element, CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY, double demand,
			Cartesian loadDirection, bool isNoCopedConsidered, bool isShearLagConsidered, string loadset, string loadcombo, int loadkey)
			: base(element, (isNoCopedConsidered || beam.IsCoped) ? System.Math.Abs(demand) : 0, beam.Fu,
				Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Item1, AnWelded(beam, weldBoundary, shearConnectorLengthY),
				isShearLagConsidered ? UWelded(beam, weldBoundary, shearConnectorLengthY) : 1, isShearLagConsidered ? "Connected Ag / Ag" : "Case 1",
				loadset, loadcombo, loadkey, null, Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Item2)
		{
		}

		private static double UBolted(CopedBeam beam, BoltGroup group, double shearConnectorLengthY)
		{
			// Ratio of connected gross area to total gross area; for example, 3.0 / 6.0 gives U =
			// 0.5.
			return Spec.AgCopedBmConnectedBolted(beam, group, shearConnectorLengthY) / Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Item1;
		}

		private static double AnBolted(CopedBeam beam, BoltGroup group, double shearConnectorLengthY)
		{
			// Removes one hole per bolt row through the web: for example, Ag 6.0, web thickness
			// 0.3, hole diameter 0.875 and CountY 3 give 6.0 - 0.3 * 0.875 * 3 = 5.2125.
			return Spec.AgCopedBmBolted(beam, group, shearConnectorLengthY).Item1 - beam.WebThickness * Spec.CalcStandardHoleDiameter(group.Typical.Size, true) * group.CountY ;
		}

		/// <summary>
		/// Same ratio as in the bolted case, but using the welded gross areas.
		/// </summary>
		private static double UWelded(CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY)
		{
			return Spec.AgCopedBmConnectedWelded(beam, weldBoundary, shearConnectorLengthY) / Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Item1;
		}

		private static double AnWelded(CopedBeam beam, Polygon3D weldBoundary, double shearConnectorLengthY)
		{
			return Spec.AgCopedBmWelded(beam, weldBoundary, shearConnectorLengthY).Item1;
		}

	}
}

/*
 * Declares the read-only contract for softwood glulam bending-combination materials, extending
 * IGlulam with design values for the strong axis (x) and the weak axis (y). Identifying strings
 * come first, then the stress and stiffness values. Each value carries attributes that give its
 * display name or description and its unit type with a range. Every numeric value here is declared
 * in stress units with a positive range.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IGlulamSoftwoodBending : IGlulam
	{
		/// <summary>
		/// The description gives the naming pattern: with Fbx of 2400 psi and Ex of 1.8e6 psi, the
		/// stress class reads 24F-1.8E.
		/// </summary>
		[DisplayName("Stress Class")]
		[Description("{Fbx/(100 psi)}F-{Ex/(1e6 psi)}E")]
		string StressClass { get; }

		[DisplayName("Combination Symbol")]
		string CombinationSymbol { get; }

		string Species { get; }

		/// <summary>
		/// There are two strong-axis bending values because, per the descriptions, the tension zone
		/// and the compression zone can each be the face stressed in tension.
		/// </summary>
		[DisplayName("Fbx+")]
		[Description("Bending about the strong axis, tension zone stressed in tension")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fbxplus { get; }

		[Description("Bending about the strong axis, compression zone stressed in tension")]
		[DisplayName("Fbx-")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fbxminus { get; }

		/// <summary>
		/// Strong-axis bearing is split by which face takes the reaction: FcpxT for the tension
		/// face, FcpxC for the compression face.
		/// </summary>
		[Description("Allowable compression stress perpendicular to the grain, reaction parallel to weak axis (bearing on tension face).")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double FcpxT { get; }

		[Description("Allowable compression stress perpendicular to the grain, reaction parallel to weak axis (bearing on compression face).")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double FcpxC { get; }

		[Description("Allowable flexural shear stress, strong axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fvx { get; }

		/// <summary>
		/// Ex and Exmin pair strong-axis stiffness with its stability counterpart, and Ey and Eymin
		/// below repeat the pair for the weak axis.
		/// </summary>
		[Description("Modulus of elasticity, strong axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Ex { get; }

		[Description("Modulus of elasticity for stability calculations, buckling about strong axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Exmin { get; }

		[Description("Bending about the weak axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fby { get; }

		[Description("Allowable compression stress perpendicular to the grain, reaction parallel to strong axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fcpy { get; }

		[Description("Allowable flexural shear stress, weak axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fvy { get; }

		[Description("Modulus of elasticity, weak axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Ey { get; }

		[Description("Modulus of elasticity for stability calculations, buckling about weak axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Eymin { get; }

		/// <summary>
		/// Unlike the bending, shear and bearing values above, Fc has no axis suffix.
		/// </summary>
		[Description("Allowable compression stress parallel to the grain")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fc { get; }
	}
}

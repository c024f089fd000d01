/*
 * Declares the ISCL material contract directly on IMaterial rather than on ISolidWood. Because of
 * that, it declares its own Emin, Ft and Fc, and it splits bending, shear and perpendicular
 * compression by axis. Materials are identified by name and manufacturer. All stress values carry
 * a positive range.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ISCL : IMaterial
	{
		string Name { get; }
		string Manufacturer { get; }

		[Description("Modulus of elasticity for stability calculations")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Emin { get; }

		[Description("Allowable tension stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Ft { get; }

		[Description("Allowable compression stress parallel to the grain")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fc { get; }

		/// <summary>
		/// For bending, z denotes the strong axis and y the weak axis.
		/// </summary>
		[Description("Allowable bending stress, about strong axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fbz { get; }

		[Description("Allowable bending stress, about weak axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fby { get; }

		/// <summary>
		/// Per their descriptions, the shear suffixes pair the other way round from bending: Fvy
		/// goes with strong-axis bending and Fvz with weak-axis bending.
		/// </summary>
		[Description("Allowable flexural shear stress, strong axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fvy { get; }

		[Description("Allowable flexural shear stress, weak axis bending")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fvz { get; }

		/// <summary>
		/// For bearing, the suffix follows the axis the reaction is parallel to: z for the strong
		/// axis, y for the weak axis.
		/// </summary>
		[Description("Allowable compression stress perpendicular to the grain, reaction parallel to strong axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fcpz { get; }

		[Description("Allowable compression stress perpendicular to the grain, reaction parallel to weak axis")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fcpy { get; }
	}
}

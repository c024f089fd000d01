/*
 * Declares the solid-wood contract on IMaterial with a single set of allowable stresses that has
 * no axis suffixes, plus the stability modulus Emin. All of these are in stress units with a
 * positive range. ILumber, ITimber and IPilesAndPoles build on it, adding only identifying strings
 * or size limits.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ISolidWood : IMaterial
	{
		[Description("Modulus of elasticity for stability calculations")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Emin { get; }

		[Description("Allowable tension stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Ft { get; }

		[Description("Allowable compression stress parallel to the grain")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fc { get; }

		[Description("Allowable bending stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fb { get; }

		[Description("Allowable shear stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fv { get; }

		[Description("Allowable compression stress perpendicular to the grain")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fcp { get; }
	}
}

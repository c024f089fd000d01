/*
 * Declares the base material contract that IMasonry, ISCL, ISolidWood, ISteel and IWood extend. It
 * adds to IMeshMaterial the elastic modulus, Poisson's ratio, weight density and thermal expansion
 * coefficient, each tagged with a unit type.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface IMaterial : IMeshMaterial
	{
		[Description("Modulus of elasticity")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double E { get; }

		/// <summary>
		/// Nu is limited to a specified range from 0 to 1, while the other numeric values here must
		/// be positive.
		/// </summary>
		[DisplayName("ν")]
		[Description("Poisson's ratio")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
		double Nu { get; }

		[DisplayName("γ")]
		[Description("Weight density")]
		[Units(ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Gamma { get; }

		[Description("Coefficient of thermal expansion")]
		[DisplayName("α")]
		[Units(ETUnit.THERMAL_COEFFICIENT_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Alpha { get; }

		bool IsCustom { get; }
	}
}

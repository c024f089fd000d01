using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Tee section, flange at the top and stem below; IRolledTee splits both thicknesses in two.
	/// </summary>
	public interface ITee : ICrossSectionProperties
	{
		[Category("Dimensions")]
		[DisplayName("Flange Thickness")]
		[Description("Thickness of the flange, length units.")]
		[Abbreviation("tf")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double FlangeThickness { get; }

		[Category("Dimensions")]
		[DisplayName("Web Thickness")]
		[Description("Thickness of the stem, length units.")]
		[Abbreviation("tw")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double WebThickness { get; }
	}
}

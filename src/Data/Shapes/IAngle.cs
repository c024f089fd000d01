/*
 * Declares angle shapes as ICrossSectionProperties plus leg thickness, the design fillet distance
 * kdes and the mono-symmetry factor Beta1, all in small-length units. Of the three, only Thickness
 * is declared with a positive range, and Kdes and Beta1 pass no range at all.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
	public interface IAngle : ICrossSectionProperties
	{
		[DisplayName("Thickness")]
		[Description("Thickness of the legs, length units.")]
		[Category("Dimensions")]
		[Abbreviation("t")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Thickness { get; }

		[DisplayName("kdes")]
		[Description("Design distance from the bottom surface of the horizontal leg to the intersection of the vertical leg and center fillet, length units.")]
		[Category("Derived Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		double Kdes { get; }

		[DisplayName("Β1")]
		[Description("Mono-Symmetry factor about major principal axis.")]
		[Category("Derived Dimensions")]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		double Beta1 { get; }
	}
}

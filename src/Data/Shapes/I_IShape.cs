using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Doubly symmetric I-shape (W, M, S, HP). The XML readers take Kdes from it to find the web's
	/// flat depth T = d - 2·kdes.
	/// </summary>
	public interface I_IShape : ICrossSectionProperties
	{
		[Category("Dimensions")]
		[DisplayName("Web Thickness")]
		[Description("Thickness of the web, length units.")]
		[Abbreviation("tw")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double WebThickness { get; }

		[Category("Dimensions")]
		[DisplayName("Flange Thickness")]
		[Description("Thickness of the flange, length units.")]
		[Abbreviation("tf")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double FlangeThickness { get; }

		[Category("Derived Dimensions")]
		[DisplayName("kdes")]
		[Description("Design distance from the outer face of the flange to the web toe of the fillet, length units.")]
		[Units(ETUnit.LENGTH_SMALL_UNIT)]
		double Kdes { get; }
	}
}

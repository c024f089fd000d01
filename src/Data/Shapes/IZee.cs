using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
	/// <summary>
	/// Zee section with one thickness for the web and both flanges; IRolledZee adds the fillets.
	/// </summary>
	public interface IZee : ICrossSectionProperties
	{
		[Category("Dimensions")]
		[DisplayName("Thickness")]
		[Description("Thickness of the web and flanges, length units.")]
		[Abbreviation("t")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Thickness { get; }
	}
}

// STAND-IN for the Gigasoft ProEssentials charting library, which no registry serves. Only the
// enums that IXRARIX.UI.Graphics.Plotting.IPlotBase names as property types; no code uses a value
// of either, so they hold none.
namespace Gigasoft.ProEssentials.Enums
{
	/// <summary>
	/// How a chart draws its grid lines.
	/// </summary>
	public enum GridStyle
	{
	}

	/// <summary>
	/// How a chart shades its data.
	/// </summary>
	public enum DataShadows
	{
	}
}

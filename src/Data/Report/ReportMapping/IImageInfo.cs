/*
 * Declares the width and height of an image to be mapped.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
	public interface IImageInfo
	{
		int Width { get; }
		int Height { get; }
	}
}

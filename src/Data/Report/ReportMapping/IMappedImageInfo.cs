/*
 * Declares an image placed at an X, Y position within a sprite.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
	public interface IMappedImageInfo
	{
		int X { get; }
		int Y { get; }
		IImageInfo ImageInfo { get; }
	}
}

/*
 * Declares a packing canvas. Its dimensions are set first, then AddRectangle attempts to place one
 * rectangle, returning a bool along with the offsets and height deficit through out parameters.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
	public interface ICanvas
	{
		int UnlimitedSize { get; }

		void SetCanvasDimensions(int canvasWidth, int canvasHeight);

		bool AddRectangle(int rectangleWidth, int rectangleHeight, out int rectangleXOffset, out int rectangleYOffset, out int lowestFreeHeightDeficit);

		void GetStatistics(ICanvasStats canvasStats);
	}
}

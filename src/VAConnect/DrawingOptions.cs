/*
 * Holds mutable stroke and fill settings for drawing, with a default of a two-unit black solid
 * unfilled line and one shared preset for dimensions.
 */
using System.Windows.Media;

namespace IXRARIX.VAConnect
{
	public class DrawingOptions
	{
		public int LineThickness;
		public SolidColorBrush StrokeBrush;
		public bool Fill;
		public SolidColorBrush FillBrush;
		public bool DashedLine;

		static readonly DrawingOptions dimensions = new DrawingOptions()
		{
			LineThickness = 1,
		};

		public DrawingOptions()
		{
			this.LineThickness = 2;
			this.StrokeBrush = new SolidColorBrush(Colors.Black);
			this.Fill = false;
			this.FillBrush = new SolidColorBrush(Colors.Black);
			this.DashedLine = false;
		}

		/// <summary>
		/// Returns the same instance each time, so changing its fields changes them for every
		/// caller.
		/// </summary>
		public static DrawingOptions Dimensions => dimensions;
	}
}

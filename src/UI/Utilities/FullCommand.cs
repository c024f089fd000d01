using System;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Utilities
{
	/// <summary>
	/// A routed command with all that the ribbon shows of it: the label, the tool tip's title and
	/// description, and the large (32x32) and small (20x20) images.
	/// </summary>
	public class FullCommand : RoutedUICommand
	{
		#region Fields

		private readonly string mLargeImagePath;
		private readonly string mSmallImagePath;
		private ImageSource mLargeImage;
		private ImageSource mSmallImage;

		#endregion

		#region Constructors

		public FullCommand(string userText, string name, Type owner, InputGestureCollection gestures,
			string toolTipText, string toolTipDescription, string largeImagePath, string smallImagePath)
			: base(userText, name, owner, gestures)
		{
			ToolTipText = toolTipText;
			ToolTipDescription = toolTipDescription;
			mLargeImagePath = largeImagePath;
			mSmallImagePath = smallImagePath;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The tool tip's title: the label with the shortcut key.
		/// </summary>
		public string ToolTipText { get; }

		public string ToolTipDescription { get; }

		/// <summary>
		/// The 32x32 image, read on first use.
		/// </summary>
		public ImageSource LargeImage => mLargeImage ??= Image(mLargeImagePath);

		/// <summary>
		/// The 20x20 image, read on first use.
		/// </summary>
		public ImageSource SmallImage => mSmallImage ??= Image(mSmallImagePath);

		#endregion

		#region Private Methods

		private static ImageSource Image(string path) => path == null ? null : new BitmapImage(new Uri(path));

		#endregion
	}
}

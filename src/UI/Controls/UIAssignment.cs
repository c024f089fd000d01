using System.Windows;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Controls
{
	/// <summary>
	/// Links the program's dialogs to the code below the UI.
	/// </summary>
	public static class UIAssignment
	{
		/// <summary>
		/// Code below the UI warns and asks through WPF message boxes.
		/// </summary>
		public static void SetUI()
		{
			MessageBoxLink.ShowWarning = (message, caption) =>
				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
			MessageBoxLink.AskYesOrNo = (message, caption) =>
				MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
		}
	}
}

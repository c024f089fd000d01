using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace IXRARIX.UI.Utilities
{
	/// <summary>
	/// The clipboard, read when another program holds it open: a few tries before giving up.
	/// </summary>
	public static class SafeClipboard
	{
		private const int cTries = 5;

		/// <summary>
		/// The clipboard's text, or "" when it has none or stays locked.
		/// </summary>
		public static string GetText()
		{
			for (int i = 0; i < cTries; i++)
			{
				try
				{
					return Clipboard.ContainsText() ? Clipboard.GetText() : "";
				}
				catch (COMException)
				{
					Thread.Sleep(50);
				}
			}
			return "";
		}
	}
}

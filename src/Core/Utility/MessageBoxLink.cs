using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Message boxes for code below the UI. The program links its own dialogs here; without a UI
	/// a warning is logged and a question is answered no.
	/// </summary>
	public static class MessageBoxLink
	{
		/// <summary>
		/// Shows a warning: (message, caption).
		/// </summary>
		public static Action<string, string> ShowWarning { get; set; } = (message, caption) => Log.Warning(message);

		/// <summary>
		/// Asks a yes or no question: (message, caption); true for yes.
		/// </summary>
		public static Func<string, string, bool> AskYesOrNo { get; set; } = (message, caption) => false;
	}
}

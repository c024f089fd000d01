using System;
using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Crash reports.
	/// </summary>
	public static class CrashHandler
	{
		/// <summary>
		/// Whether the program reports its own crashes: not while a debugger is attached, which
		/// catches them itself.
		/// </summary>
		public static bool HandleCrashes()
		{
			return !Debugger.IsAttached;
		}

		/// <summary>
		/// Reports a failure that the program gets over, without troubling the user: it is logged
		/// with what the program was doing.
		/// </summary>
		public static void SilentCrashReport(string context, Exception e)
		{
			Log.Error($"{context}: {e}");
		}
	}
}

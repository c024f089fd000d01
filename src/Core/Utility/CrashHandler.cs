using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Crash reports.
	/// </summary>
	public static class CrashHandler
	{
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

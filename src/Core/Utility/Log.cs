using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The program's log of problems that don't stop the work: failed asserts, skipped data and
	/// other warnings. Messages go to the trace listeners.
	/// </summary>
	public static class Log
	{
		public static void Error(string message)
		{
			Trace.TraceError(message);
		}

		public static void Warning(string message)
		{
			Trace.TraceWarning(message);
		}
	}
}

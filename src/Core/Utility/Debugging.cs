using System.Diagnostics;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Debug assertions. A failed assert is logged and never throws, so release code relies on
	/// IsValid to report bad values; in a debug build it also stops in an attached debugger.
	/// </summary>
	public static class Debugging
	{
		/// <summary>
		/// Set by code that unit tests drive: a failed assert there is logged for the test to
		/// report, without stopping in the debugger.
		/// </summary>
		public static bool UNITTEST_EXPECTED { get; set; }

		public static void AssertCondition(bool condition, string message = null)
		{
			if (!condition)
				Fail(message ?? "condition failed");
		}

		public static void CheckCondition(bool condition)
		{
			AssertCondition(condition, "check failed");
		}

		/// <summary>
		/// Asserts that a value was supplied (not null).
		/// </summary>
		public static void AssertObject(this object value, string message)
		{
			AssertCondition(value != null, "null object: " + message);
		}

		/// <summary>
		/// Asserts that a string is neither null nor empty.
		/// </summary>
		public static void AssertString(string value, string message)
		{
			AssertCondition(!string.IsNullOrEmpty(value), "empty string: " + message);
		}

		/// <summary>
		/// Called by a builder's constructor with itself.
		/// </summary>
		public static void AssertSelfConstructing(object self)
		{
			AssertObject(self, "builder under construction");
		}

		/// <summary>
		/// Called by an immutable object's constructor with itself.
		/// </summary>
		public static void AssertSelfNotConstructed(object self)
		{
			AssertObject(self, "object under construction");
		}

		private static void Fail(string message)
		{
			Log.Error("Assert failed: " + message);
#if DEBUG
			if (Debugger.IsAttached && !UNITTEST_EXPECTED)
				Debugger.Break();
#endif
		}
	}

	/// <summary>
	/// The extension form of Debugging.AssertString, which is not an extension so that files
	/// with "using static Debugging" can call it bare.
	/// </summary>
	public static class DebuggingExtensions
	{
		public static void AssertString(this string value, string message)
		{
			Debugging.AssertString(value, message);
		}
	}
}

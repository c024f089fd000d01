using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// Who the running program is licensed to, as the reports, the settings and the views show it.
	/// Unlicensed (License None, no engineer or company) until a licence is found.
	/// </summary>
	public static class LicenseeInformation
	{
		/// <summary>
		/// The current licence, set by each <see cref="LicenseeResult"/> made; null when unlicensed.
		/// </summary>
		internal static LicenseeResult Licensee { get; set; }

		public static string Engineer => Licensee?.Engineer ?? "";

		public static string Company => Licensee?.Company ?? "";

		public static LicenseType License => Licensee?.Type ?? LicenseType.None;

		public static int LicenseID => Licensee?.LicenseID ?? 0;

		/// <summary>
		/// True for a trial licence, whose views and reports carry the free-trial mark.
		/// </summary>
		public static bool IsFreeTrial => License == LicenseType.FreeTrial || License == LicenseType.Trial;

		/// <summary>
		/// The kind of licence in words: "Free Trial", "Single User", "Unlicensed".
		/// </summary>
		public static string LicenseText(LicenseType license)
		{
			return license == LicenseType.None ? "Unlicensed" : license.ToString().SplitCamelCase();
		}
	}
}

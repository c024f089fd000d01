// STAND-IN for the commercial licence library ("Solo") and its licence server, which can't be had
// here. It ALWAYS REFUSES: no product, code, version, machine, date, setting or file makes it find
// a licence, and it makes no key. The program's licence check stays in force behind it.
using System;

namespace Solo
{
	/// <summary>
	/// Looks up the commercial licence of a product on this machine or on the licence server.
	/// </summary>
	public static class SoloLicensing
	{
		/// <summary>
		/// Looks for the product's commercial licence: on the licence server when network is true,
		/// else on this machine. The stand-in has no licence and no server: it always refuses.
		/// </summary>
		/// <returns>True with the licence when one is granted; here always false with null.</returns>
		public static bool TryFindLicense(int productID, string productCode, int majorVersion, bool network, out SoloLicense license)
		{
			license = null;
			return false;
		}

		/// <summary>
		/// Gives a granted licence back (a network licence frees its seat). The stand-in grants
		/// none, so there is nothing to give back.
		/// </summary>
		public static void Release(SoloLicense license)
		{
		}
	}

	/// <summary>
	/// A granted commercial licence.
	/// </summary>
	public sealed class SoloLicense
	{
		public string Company { get; set; }
		public string Engineer { get; set; }
		public string Email { get; set; }
		public int LicenseID { get; set; }
		public DateTime Expires { get; set; }
		public bool IsNetwork { get; set; }
	}
}

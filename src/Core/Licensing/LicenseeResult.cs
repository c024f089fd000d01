using System;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// The kinds of licence; None until one is found.
	/// </summary>
	public enum LicenseType
	{
		None,
		Trial,
		Commercial,
		Educational,
		FreeTrial,
		SingleUser
	}

	/// <summary>
	/// The level of the product that a licence opens.
	/// </summary>
	public enum ProductLevel
	{
		Advanced
	}

	/// <summary>
	/// A licence that was found: a commercial licence, an education or free-trial licence, or the
	/// licence that a parent program passes on. Made only when a licence is granted, it becomes the
	/// current licensee (<see cref="LicenseeInformation"/>).
	/// </summary>
	public sealed class LicenseeResult
	{
		/// <param name="email">The licensee's e-mail address.</param>
		/// <param name="expires">The day the licence ends.</param>
		/// <param name="network">Whether the licence is a seat of a network licence.</param>
		/// <param name="level">The level of the product that the licence opens.</param>
		public LicenseeResult(LicenseType type, string company, string engineer, string email, int licenseID,
			DateTime expires, bool network, ProductLevel level)
		{
			Type = type;
			Company = company;
			Engineer = engineer;
			LicenseID = licenseID;
			LicenseeInformation.Licensee = this;
		}

		public LicenseType Type { get; }

		public string Company { get; }

		public string Engineer { get; }

		public int LicenseID { get; }
	}
}

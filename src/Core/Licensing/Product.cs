using System;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// The products of the suite. The number of a product is its product ID.
	/// </summary>
	public enum IXRARIXProduct
	{
		VX
	}

	/// <summary>
	/// The running product: what it is, its version and its release. The program sets it once at
	/// start-up, before the licence check.
	/// </summary>
	public sealed class Product
	{
		#region Constructor

		private Product(IXRARIXProduct product, string name, int majorVersion, string buildNumber, DateTime releaseDate, string code)
		{
			P = product;
			Name = name;
			MajorVersion = majorVersion;
			BuildNumber = buildNumber;
			ReleaseDate = releaseDate;
			Code = code;
		}

		/// <summary>
		/// Sets the running product, read from then on through <see cref="Information"/>.
		/// </summary>
		/// <param name="code">The product's code at the commercial licence library.</param>
		public static void Construct(IXRARIXProduct product, string name, int majorVersion, string buildNumber, DateTime releaseDate, string code)
		{
			Information = new Product(product, name, majorVersion, buildNumber, releaseDate, code);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The running product, or null before <see cref="Construct"/>.
		/// </summary>
		public static Product Information { get; private set; }

		public IXRARIXProduct P { get; }

		public string Name { get; }

		public int MajorVersion { get; }

		/// <summary>
		/// The full version, e.g. "7.00.0005".
		/// </summary>
		public string BuildNumber { get; }

		/// <summary>
		/// The day this build was released; its free-trial and education licences stop 24 months later.
		/// </summary>
		public DateTime ReleaseDate { get; }

		public string Code { get; }

		#endregion
	}
}

using IXRARIX.Core.Licensing;

namespace IXRARIX.Licensing
{
	/// <summary>
	/// The products as the licence files and the licence server know them.
	/// </summary>
	internal static class SoloProducts
	{
		/// <summary>
		/// The product's number at the licence server.
		/// </summary>
		internal static int ProductID(IXRARIXProduct product)
		{
			return (int)product;
		}

		/// <summary>
		/// The product's short name, which begins the names of its licence files.
		/// </summary>
		internal static string Name(IXRARIXProduct product)
		{
			return product.ToString();
		}
	}
}

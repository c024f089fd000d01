using System;
using System.IO;

namespace IXRARIX.Core.Utility
{
	public static class DataFolders
	{
		/// <summary>
		/// A new file name with the extension (".png") in the user's temporary folder.
		/// </summary>
		public static string GetTempFile(string extension)
		{
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
		}
	}
}

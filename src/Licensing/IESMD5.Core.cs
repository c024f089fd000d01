using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace IXRARIX.Licensing
{
	internal static class IESMD5
	{

		/// <summary>
		/// Hashes the input string to a Hex32 wise hashed string
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		internal static string Hash(string s)
		{
			string retValue;
			using (SHA256 hash = SHA256.Create())
			{
				byte[] data = hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(s));
				var buff = new StringBuilder();
				
				for (int i = 0; i < data.Length; i++)
					buff.Append(data[i].ToString("x2"));

				// Get the first 32 digits
				retValue = buff.ToString(0, 32).ToLower();
			}

			return retValue;
		}
	}
}

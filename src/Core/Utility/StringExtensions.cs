using System.IO;
using System.Text.RegularExpressions;

namespace IXRARIX.Core.Utility
{
	public static class StringExtensions
	{
		/// <summary>
		/// Puts a space before each word of a camel-case name: "WoodBoltedShearProject" gives
		/// "Wood Bolted Shear Project", "HSSColumn" gives "HSS Column".
		/// </summary>
		public static string SplitCamelCase(this string text)
		{
			return Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
		}

		/// <summary>
		/// The first maxLength characters.
		/// </summary>
		public static string Truncate(this string text, int maxLength)
		{
			return text == null || text.Length <= maxLength ? text : text.Substring(0, maxLength);
		}

		/// <summary>
		/// The path shortened to maxLength characters for display: the root, "...", and as many of
		/// the last folders and the file name as fit.
		/// </summary>
		public static string ShortenPathname(this string path, int maxLength)
		{
			if (path == null || path.Length <= maxLength)
				return path;
			string root = Path.GetPathRoot(path) ?? "";
			string[] parts = path.Substring(root.Length).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string tail = parts[parts.Length - 1];
			if (root.Length + 4 + tail.Length > maxLength)
				return "..." + path.Substring(path.Length - System.Math.Max(0, maxLength - 3));
			for (int i = parts.Length - 2; i >= 0 && root.Length + 5 + parts[i].Length + tail.Length <= maxLength; i--)
				tail = parts[i] + Path.DirectorySeparatorChar + tail;
			return root + "..." + Path.DirectorySeparatorChar + tail;
		}
	}

	public static class StringHelpers
	{
		/// <summary>
		/// The integer at the start of the text (after blanks and a sign), or 0 when there is none.
		/// </summary>
		public static int atoi(string text)
		{
			Match m = Regex.Match(text ?? "", @"^\s*[-+]?\d+");
			return m.Success && int.TryParse(m.Value, out int value) ? value : 0;
		}
	}
}

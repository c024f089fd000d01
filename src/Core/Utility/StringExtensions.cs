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
	}
}

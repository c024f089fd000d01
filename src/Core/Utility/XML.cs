using System;
using System.Globalization;
using System.Xml.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Reads the value of a named child element. A required value that is missing or doesn't
	/// parse throws an exception that names it; numbers are read in the invariant culture.
	/// </summary>
	public static class XML
	{
		public static double ParseDouble(this XElement element, string name)
		{
			return Parse(element, name, Value(element, name), text => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Null when the element is missing.
		/// </summary>
		public static double? ParseNullDouble(this XElement element, string name)
		{
			string text = Value(element, name, true);
			return text == null ? (double?)null : Parse(element, name, text, t => double.Parse(t, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		public static int ParseInt(this XElement element, string name)
		{
			return Parse(element, name, Value(element, name), text => int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
		}

		public static bool ParseBool(this XElement element, string name)
		{
			return Parse(element, name, Value(element, name), bool.Parse);
		}

		/// <summary>
		/// An optional element that is missing gives null.
		/// </summary>
		public static string ParseString(this XElement element, string name, bool optional = false)
		{
			return Value(element, name, optional);
		}

		/// <summary>
		/// An optional element that is missing gives the default value.
		/// </summary>
		public static TEnum ParseEnum<TEnum>(this XElement element, string name, TEnum defaultValue, bool optional) where TEnum : struct
		{
			string text = Value(element, name, optional);
			if (text == null)
				return defaultValue;
			return Parse(element, name, text, t => Enum.TryParse(t.Trim(), true, out TEnum value) ? value : throw new FormatException());
		}

		private static T Parse<T>(XElement element, string name, string text, Func<string, T> parse)
		{
			try
			{
				return parse(text);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				throw new IXRARIXException("The XML value of " + name + " in " + element.Name + " is not valid: \"" + text + "\".");
			}
		}

		private static string Value(XElement element, string name, bool optional = false)
		{
			XElement child = element?.Element(name);
			if (child != null)
				return child.Value;
			if (optional)
				return null;
			throw new IXRARIXException("The XML is missing the required element " + name + (element == null ? "." : " in " + element.Name + "."));
		}
	}
}

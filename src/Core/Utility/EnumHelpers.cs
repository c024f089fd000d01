using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	public static class EnumHelpers
	{
		/// <summary>
		/// Every value of the enum, in declaration order or, when sorted, by name. Built once on
		/// first use.
		/// </summary>
		public static Lazy<IReadOnlyList<TEnum>> BuildLazyCollection<TEnum>(bool sorted = false) where TEnum : struct, Enum
		{
			return new Lazy<IReadOnlyList<TEnum>>(() =>
				(sorted ? EnumerateEnum<TEnum>().OrderBy(e => e.ToString(), StringComparer.Ordinal) : EnumerateEnum<TEnum>()).ToList());
		}

		public static IEnumerable<TEnum> EnumerateEnum<TEnum>() where TEnum : struct, Enum
		{
			return Enum.GetValues<TEnum>();
		}

		/// <summary>
		/// The value's number, as the binary files store it.
		/// </summary>
		public static int Int(this Enum value)
		{
			return Convert.ToInt32(value);
		}

		/// <summary>
		/// The value's name split into words: HeavyHex gives "Heavy Hex".
		/// </summary>
		public static string GetNiceName(this Enum value)
		{
			return value.ToString().SplitCamelCase();
		}
	}
}

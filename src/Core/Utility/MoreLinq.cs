using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Sequence helpers beyond System.Linq. MaxBy, MinBy and Min extend arrays only, where they
	/// bind before System.Linq's methods of the same name and result, so files with and without
	/// System.Linq both compile.
	/// </summary>
	public static class MoreLinq
	{
		public static IEnumerable<T> SequenceOne<T>(T item)
		{
			yield return item;
		}

		public static IEnumerable<T> Enumerate<T>(params T[] items)
		{
			return items;
		}

		public static IEnumerable<T> Enumerate<T>(this IEnumerable<T> items)
		{
			return items;
		}

		/// <summary>
		/// The largest selected value, or the given value when the source is empty.
		/// </summary>
		public static double MaxOrValue<T>(this IEnumerable<T> source, Func<T, double> selector, double value)
		{
			return source.Select(selector).DefaultIfEmpty(value).Max();
		}

		/// <summary>
		/// Builds the list once, so later reads don't filter the source again.
		/// </summary>
		public static IReadOnlyList<T> Execute<T>(this IEnumerable<T> source)
		{
			return source.ToList();
		}

		/// <summary>
		/// True with the item when exactly one element matches; no match or more than one gives
		/// false.
		/// </summary>
		public static bool SingleOrFalse<T>(IEnumerable<T> source, Func<T, bool> predicate, out T item)
		{
			var matches = source.Where(predicate).Take(2).ToList();
			item = matches.Count == 1 ? matches[0] : default;
			return matches.Count == 1;
		}

		public static T MaxBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, IComparer<TKey> comparer = null)
		{
			return Enumerable.MaxBy(source, selector, comparer);
		}

		public static T MaxBy<T, TKey>(this T[] source, Func<T, TKey> selector, IComparer<TKey> comparer = null)
		{
			return Enumerable.MaxBy(source, selector, comparer);
		}

		public static T MinBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, IComparer<TKey> comparer = null)
		{
			return Enumerable.MinBy(source, selector, comparer);
		}

		public static T MinBy<T, TKey>(this T[] source, Func<T, TKey> selector, IComparer<TKey> comparer = null)
		{
			return Enumerable.MinBy(source, selector, comparer);
		}

		public static double Min(this double[] values)
		{
			return Enumerable.Min(values);
		}

		public static bool HasDuplicates<T>(this IEnumerable<T> source)
		{
			var seen = new HashSet<T>();
			return source.Any(item => !seen.Add(item));
		}

		/// <summary>
		/// The result of comparing each element with each later one.
		/// </summary>
		public static IEnumerable<string> SelfCompare<T>(this IReadOnlyList<T> items, Func<T, T, string> compare)
		{
			for (int i = 0; i < items.Count; i++)
				for (int j = i + 1; j < items.Count; j++)
					yield return compare(items[i], items[j]);
		}

		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T item in source)
				action(item);
		}

		/// <summary>
		/// Adds the entry and returns the same dictionary, so it can seed Aggregate.
		/// </summary>
		public static Dictionary<TKey, TValue> AddExpression<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary.Add(key, value);
			return dictionary;
		}

		/// <summary>
		/// An immutable copy; null gives an empty list.
		/// </summary>
		public static ImmutableList<T> ToImmutableOrEmpty<T>(this IReadOnlyList<T> items)
		{
			return items?.ToImmutableList() ?? ImmutableList<T>.Empty;
		}

		/// <summary>
		/// True when not all the elements are equal.
		/// </summary>
		public static bool Varies<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null)
		{
			return source.Distinct(comparer ?? EqualityComparer<T>.Default).Skip(1).Any();
		}

		/// <summary>
		/// Count values evenly spaced from start to end, both included.
		/// </summary>
		public static IEnumerable<double> InclusiveRange_Count(this double start, double end, int count)
		{
			if (count == 1)
				return SequenceOne(start);
			return Enumerable.Range(0, count).Select(i => start + (end - start) * i / (count - 1));
		}

		/// <summary>
		/// The values of InclusiveRange_Count without its two end points: count - 2 values.
		/// </summary>
		public static IEnumerable<double> ExclusiveRange_Count(this double start, double end, int count)
		{
			return Enumerable.Range(1, Math.Max(0, count - 2)).Select(i => start + (end - start) * i / (count - 1));
		}
	}

	/// <summary>
	/// The extension form of MoreLinq.SequenceOne, which is not an extension so that files with
	/// "using static MoreLinq" can call it bare.
	/// </summary>
	public static class MoreLinqExtensions
	{
		public static IEnumerable<T> SequenceOne<T>(this T item)
		{
			return MoreLinq.SequenceOne(item);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Sequence helpers beyond System.Linq. MaxBy and MinBy are called in their static form
	/// only; the extension form is System.Linq's, which also returns one element.
	/// </summary>
	public static class MoreLinq
	{
		public static IEnumerable<T> SequenceOne<T>(this T item)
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

		public static T MinBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> selector, IComparer<TKey> comparer = null)
		{
			return Enumerable.MinBy(source, selector, comparer);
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
				return start.SequenceOne();
			return Enumerable.Range(0, count).Select(i => start + (end - start) * i / (count - 1));
		}
	}
}

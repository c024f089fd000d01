using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	public static class FunctionalExtensions
	{
		/// <summary>
		/// Runs the action on the item and returns the item.
		/// </summary>
		public static T Tee<T>(this T item, Action<T> action)
		{
			action(item);
			return item;
		}

		/// <summary>
		/// Runs the action on each element as the sequence is read.
		/// </summary>
		public static IEnumerable<T> TeeSequence<T>(this IEnumerable<T> source, Action<T> action)
		{
			return source.Select(item => item.Tee(action));
		}

		public static TResult Map<T, TResult>(this T item, Func<T, TResult> function)
		{
			return function(item);
		}

		/// <summary>
		/// The function of the item when the condition holds, else the item.
		/// </summary>
		public static T MapIf<T>(this T item, bool condition, Func<T, T> function)
		{
			return condition ? function(item) : item;
		}
	}
}

// STAND-IN for Actipro's WPF controls library, which no registry serves. Only the AddRange
// extension that StartupScreen calls on its ObservableCollection of connection types.
using System.Collections.Generic;

namespace ActiproSoftware.Windows.Extensions
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Adds the items in order.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				collection.Add(item);
			}
		}
	}
}

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The result of a step that can fail: the item on success, or the message of the error.
	/// Error is null on success.
	/// </summary>
	public class Return<T>
	{
		public Return(T item)
		{
			Item = item;
		}

		public Return(string error)
		{
			Error = error;
		}

		/// <summary>
		/// Null on success, else what went wrong.
		/// </summary>
		public string Error { get; }

		/// <summary>
		/// The result; the default of T when there is an error.
		/// </summary>
		public T Item { get; }

		public static implicit operator Return<T>(T item) => new Return<T>(item);

		public static implicit operator Return<T>(string error) => new Return<T>(error);

		public static implicit operator T(Return<T> result) => result.Item;
	}
}

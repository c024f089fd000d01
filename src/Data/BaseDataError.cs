namespace IXRARIX.Data
{
	/// <summary>
	/// A problem found while loading data (a database, a data file, the unit styles): what went
	/// wrong, where, and whether the program cannot go on without it.
	/// </summary>
	public class BaseDataError
	{
		public BaseDataError(string message, string source = null, bool isFatal = false)
		{
			Message = message;
			Source = source;
			IsFatal = isFatal;
		}

		public string Message { get; }

		/// <summary>
		/// The file path or database name the error comes from.
		/// </summary>
		public string Source { get; }

		public bool IsFatal { get; }

		public override string ToString() => Source == null ? Message : Source + ": " + Message;
	}
}

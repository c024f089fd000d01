namespace IXRARIX.Data.Annotations
{
	/// <summary>
	/// The program's own font for annotations: its family, size in points and style, free of any
	/// UI library.
	/// </summary>
	public sealed class IXRARIXFont
	{
		public IXRARIXFont(string family, double size, bool bold, bool italic)
		{
			Family = family;
			Size = size;
			Bold = bold;
			Italic = italic;
		}

		public string Family { get; }
		public double Size { get; }
		public bool Bold { get; }
		public bool Italic { get; }
	}
}

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The program's own colour: alpha, red, green and blue, one byte each, free of any UI
	/// library.
	/// </summary>
	public readonly struct IXRARIXColor
	{
		public IXRARIXColor(byte a, byte r, byte g, byte b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }
	}
}

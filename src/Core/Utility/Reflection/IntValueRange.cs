using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// The range an int property may be edited in: (maximum, minimum), or (minimum, false) for a
	/// lower bound only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class IntValueRange : Attribute
	{
		public IntValueRange(int maximum, int minimum)
		{
			Maximum = maximum;
			Minimum = minimum;
		}

		public IntValueRange(int minimum, bool hasMaximum)
		{
			Minimum = minimum;
			Maximum = int.MaxValue;
		}

		public int Minimum { get; }
		public int Maximum { get; }
	}
}

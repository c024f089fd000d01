using System;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// The unit of a property's base-unit value, used to show it and to check a typed value
	/// against its range (min and max bound a SPECIFIED_RANGE, in base units).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class UnitsAttribute : Attribute
	{
		public UnitsAttribute(ETUnit unit, ETUnitRange range = ETUnitRange.ANY_VALUE, double min = 0, double max = 0)
		{
			Unit = unit;
			Range = range;
			Min = min;
			Max = max;
		}

		public ETUnit Unit { get; }
		public ETUnitRange Range { get; }
		public double Min { get; }
		public double Max { get; }
	}
}

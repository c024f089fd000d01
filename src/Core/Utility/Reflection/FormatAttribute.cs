using System;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// How a property's value is rounded for display. numSigDigits -1 leaves the number of
	/// decimals to the unit system; deltaNice and deltaFixed add decimals to it in the NICE and
	/// FIXED formats.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FormatAttribute : Attribute
	{
		public FormatAttribute(ETUnitFormat format = ETUnitFormat.NICE_UNIT, int numSigDigits = -1, int deltaNice = 0, int deltaFixed = 0)
		{
			Format = format;
			NumSigDigits = numSigDigits;
			DeltaNice = deltaNice;
			DeltaFixed = deltaFixed;
		}

		public ETUnitFormat Format { get; }
		public int NumSigDigits { get; }
		public int DeltaNice { get; }
		public int DeltaFixed { get; }

		/// <summary>
		/// The precision to pass to Unit.show: -1 when neither the digits nor the delta are set.
		/// </summary>
		public int Precision
		{
			get
			{
				int delta = Format == ETUnitFormat.NICE_UNIT ? DeltaNice : DeltaFixed;
				if (NumSigDigits < 0 && delta == 0)
					return -1;
				return Math.Max((NumSigDigits < 0 ? Unit.DisplayDecimalPlaces : NumSigDigits) + delta, 0);
			}
		}
	}
}

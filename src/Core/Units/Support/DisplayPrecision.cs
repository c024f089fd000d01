namespace IXRARIX.Core.Units.Support
{
	/// <summary>
	/// The display precision that the precision commands change (Unit.DisplayDecimalPlaces).
	/// </summary>
	public static class DisplayPrecision
	{
		public const string PrecisionTooltip = "Change the number of decimal places shown in the values";
	}
}

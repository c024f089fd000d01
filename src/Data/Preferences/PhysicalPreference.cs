using System.Globalization;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A number with a unit, held in base units (kip, inch, ksi) and shown and typed in the
	/// current unit style.
	/// </summary>
	public class PhysicalPreference : PreferenceItem, IPhysicalPreference
	{
		#region Fields
		private readonly double mDefault;
		private readonly ETUnitRange mRange;
		/// <summary>
		/// Decimals shown; -1 leaves them to the unit system.
		/// </summary>
		private readonly int mPrecision;
		#endregion

		public PhysicalPreference(string name, double defaultValue, ETUnit unit, ETUnitRange range = ETUnitRange.ANY_VALUE, int precision = -1)
			: base(name)
		{
			mDefault = defaultValue;
			DoubleValue = defaultValue;
			UnitType = unit;
			mRange = range;
			mPrecision = precision;
		}

		public double DoubleValue { get; private set; }

		public ETUnit UnitType { get; }

		public override string ValueText => Unit.show(UnitType, DoubleValue, ETUnitFormat.NICE_UNIT, mPrecision);

		/// <summary>
		/// Text in the current unit style; refused when it is not a number or is out of range.
		/// </summary>
		public override bool SetValue(string text)
		{
			double value = Unit.parse(UnitType, text, mRange);
			if (double.IsNaN(value))
				return false;
			DoubleValue = value;
			return true;
		}

		public override void ResetDefault() => DoubleValue = mDefault;

		internal override string StoredText => DoubleValue.ToString("R", CultureInfo.InvariantCulture);

		internal override bool SetStoredText(string text)
		{
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
				return false;
			DoubleValue = value;
			return true;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.Core.Units
{
	/// <summary>
	/// Shows values held in base units (kip, inch, ksi, kip-in, radians) in the units of the
	/// current unit style, and parses typed values back into base units.
	/// </summary>
	public static class Unit
	{
		#region Unit styles
		/// <summary>
		/// One display unit of a style: its label and the factor that turns a base value into it.
		/// </summary>
		private struct DisplayUnit
		{
			public readonly string Label;
			public readonly double Factor;

			public DisplayUnit(string label, double factor)
			{
				Label = label;
				Factor = factor;
			}
		}

		private const double IN_TO_MM = 25.4;
		private const double KIP_TO_KN = 4.4482216152605;
		private const double KSI_TO_MPA = 6.894757293168361;
		private const double RAD_TO_DEG = 180.0 / Math.PI;

		private static readonly Dictionary<string, Dictionary<ETUnit, DisplayUnit>> mStyles =
			new Dictionary<string, Dictionary<ETUnit, DisplayUnit>>
			{
				["US Customary"] = new Dictionary<ETUnit, DisplayUnit>
				{
					[ETUnit.UNITLESS_UNIT] = new DisplayUnit("", 1),
					[ETUnit.LENGTH_SMALL_UNIT] = new DisplayUnit("in", 1),
					[ETUnit.LENGTH_LARGE_UNIT] = new DisplayUnit("ft", 1 / 12.0),
					[ETUnit.AREA_SMALL_UNIT] = new DisplayUnit("in²", 1),
					[ETUnit.SECTION_MODULUS_UNIT] = new DisplayUnit("in³", 1),
					[ETUnit.INERTIA_UNIT] = new DisplayUnit("in⁴", 1),
					[ETUnit.WARPING_CONSTANT_UNIT] = new DisplayUnit("in⁶", 1),
					[ETUnit.FORCE_UNIT] = new DisplayUnit("kip", 1),
					[ETUnit.LINEAR_FORCE_UNIT] = new DisplayUnit("kip/in", 1),
					[ETUnit.MOMENT_UNIT] = new DisplayUnit("kip-ft", 1 / 12.0),
					[ETUnit.LINEAR_MOMENT_UNIT] = new DisplayUnit("kip-in/in", 1),
					[ETUnit.STRESS_UNIT] = new DisplayUnit("ksi", 1),
					[ETUnit.PRESSURE_UNIT] = new DisplayUnit("psf", 144000),
					[ETUnit.DENSITY_UNIT] = new DisplayUnit("kip/in³", 1),
					[ETUnit.ANGLE_UNIT] = new DisplayUnit("°", RAD_TO_DEG),
					[ETUnit.TIME_UNIT] = new DisplayUnit("sec", 1),
					[ETUnit.THERMAL_COEFFICIENT_UNIT] = new DisplayUnit("/°F", 1),
				},
				["Metric"] = new Dictionary<ETUnit, DisplayUnit>
				{
					[ETUnit.UNITLESS_UNIT] = new DisplayUnit("", 1),
					[ETUnit.LENGTH_SMALL_UNIT] = new DisplayUnit("mm", IN_TO_MM),
					[ETUnit.LENGTH_LARGE_UNIT] = new DisplayUnit("m", IN_TO_MM / 1000),
					[ETUnit.AREA_SMALL_UNIT] = new DisplayUnit("mm²", Math.Pow(IN_TO_MM, 2)),
					[ETUnit.SECTION_MODULUS_UNIT] = new DisplayUnit("mm³", Math.Pow(IN_TO_MM, 3)),
					[ETUnit.INERTIA_UNIT] = new DisplayUnit("mm⁴", Math.Pow(IN_TO_MM, 4)),
					[ETUnit.WARPING_CONSTANT_UNIT] = new DisplayUnit("mm⁶", Math.Pow(IN_TO_MM, 6)),
					[ETUnit.FORCE_UNIT] = new DisplayUnit("kN", KIP_TO_KN),
					[ETUnit.LINEAR_FORCE_UNIT] = new DisplayUnit("kN/mm", KIP_TO_KN / IN_TO_MM),
					[ETUnit.MOMENT_UNIT] = new DisplayUnit("kN-m", KIP_TO_KN * IN_TO_MM / 1000),
					[ETUnit.LINEAR_MOMENT_UNIT] = new DisplayUnit("kN-m/m", KIP_TO_KN),
					[ETUnit.STRESS_UNIT] = new DisplayUnit("MPa", KSI_TO_MPA),
					[ETUnit.PRESSURE_UNIT] = new DisplayUnit("kPa", KSI_TO_MPA * 1000),
					[ETUnit.DENSITY_UNIT] = new DisplayUnit("kN/m³", KIP_TO_KN / Math.Pow(IN_TO_MM / 1000, 3)),
					[ETUnit.ANGLE_UNIT] = new DisplayUnit("°", RAD_TO_DEG),
					[ETUnit.TIME_UNIT] = new DisplayUnit("sec", 1),
					[ETUnit.THERMAL_COEFFICIENT_UNIT] = new DisplayUnit("/°C", 1.8),
				},
			};

		private static string mUnitStyle = mStyles.Keys.First();

		/// <summary>
		/// The name of the unit style values are shown in. A name that is not a style is ignored.
		/// </summary>
		public static string UnitStyle
		{
			get { return mUnitStyle; }
			set
			{
				if (value != null && mStyles.ContainsKey(value))
					mUnitStyle = value;
			}
		}

		public static IEnumerable<string> UnitStyleNames => mStyles.Keys;

		/// <summary>
		/// The number of decimals shown when a caller leaves the precision to the unit system (-1).
		/// </summary>
		public static int DisplayDecimalPlaces { get; set; } = 3;

		/// <summary>
		/// Checks that every unit style covers every kind of unit; each gap is returned as an error.
		/// </summary>
		public static IReadOnlyList<BaseDataError> InitializeUnitsStystem()
		{
			return (from style in mStyles
					from ETUnit unit in Enum.GetValues(typeof(ETUnit))
					where !style.Value.ContainsKey(unit)
					select new BaseDataError("The unit style '" + style.Key + "' has no unit for " + unit + ".", "Unit styles"))
					.ToList();
		}

		private static DisplayUnit Current(ETUnit unit) => mStyles[mUnitStyle][unit];
		#endregion

		#region Display
		/// <summary>
		/// The value in the current style's units, rounded by format and precision (-1 leaves the
		/// number of decimals to DisplayDecimalPlaces), with or without its unit label.
		/// </summary>
		public static string show(ETUnit unit, double value, ETUnitFormat format = ETUnitFormat.NICE_UNIT, int precision = -1, ETShowUnit showUnit = ETShowUnit.SHOW_UNIT)
		{
			int decimals = Math.Max(precision < 0 ? DisplayDecimalPlaces : precision, 0);
			double display = Math.Round(value * Current(unit).Factor, Math.Min(decimals, 15));
			if (display == 0)
				display = 0; // no "-0"
			string text = format == ETUnitFormat.FIXED_UNIT
				? display.ToString("F" + decimals, CultureInfo.InvariantCulture)
				: display.ToString("0." + new string('#', decimals), CultureInfo.InvariantCulture);
			if (showUnit == ETShowUnit.SHOW_UNIT && unit != ETUnit.UNITLESS_UNIT)
				text += (unit == ETUnit.ANGLE_UNIT ? "" : " ") + Unit.showUnit(unit);
			return text;
		}

		/// <summary>
		/// The unit label of the current style, e.g. "in" or "mm".
		/// </summary>
		public static string showUnit(ETUnit unit) => Current(unit).Label;

		/// <summary>
		/// A value for a calculation report, as show formats it; delta adds decimals to the
		/// precision (or to the default precision when it is -1).
		/// </summary>
		public static string report(ETUnit unit, double value, int delta = 0, ETUnitFormat format = ETUnitFormat.NICE_UNIT, int precision = -1, ETShowUnit showUnit = ETShowUnit.SHOW_UNIT)
		{
			return show(unit, value, format, (precision < 0 ? DisplayDecimalPlaces : precision) + delta, showUnit);
		}
		#endregion

		#region Parse
		/// <summary>
		/// 0 when the last parse succeeded, 1 when its text was not a number, 2 when the number was
		/// out of its range.
		/// </summary>
		public static int LastParseError { get; private set; }

		/// <summary>
		/// Reads a value typed in the current style's units (the unit label may follow it) and
		/// returns it in base units. min and max bound a SPECIFIED_RANGE, in base units. On an
		/// error LastParseError is set and NaN returned.
		/// </summary>
		public static double parse(ETUnit unit, string text, ETUnitRange range, double min = double.MinValue, double max = double.MaxValue)
		{
			var display = Current(unit);
			text = (text ?? "").Trim();
			if (display.Label != "" && text.EndsWith(display.Label, StringComparison.OrdinalIgnoreCase))
				text = text.Substring(0, text.Length - display.Label.Length).Trim();
			if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value))
			{
				LastParseError = 1;
				return double.NaN;
			}
			value /= display.Factor;
			bool inRange =
				range == ETUnitRange.POSITIVE_VALUE ? value > 0 :
				range == ETUnitRange.NOT_NEGATIVE_VALUE ? value >= 0 :
				range == ETUnitRange.SPECIFIED_RANGE ? value >= min && value <= max :
				true;
			LastParseError = inRange ? 0 : 2;
			return inRange ? value : double.NaN;
		}
		#endregion
	}
}

namespace IXRARIX.Core.Units
{
	/// <summary>
	/// The kind of physical quantity a value holds. Values are stored in base units (kip, inch,
	/// ksi, kip-in, radians) and shown in the units of the current unit style.
	/// </summary>
	public enum ETUnit
	{
		UNITLESS_UNIT,
		LENGTH_SMALL_UNIT,
		LENGTH_LARGE_UNIT,
		AREA_SMALL_UNIT,
		SECTION_MODULUS_UNIT,
		INERTIA_UNIT,
		WARPING_CONSTANT_UNIT,
		FORCE_UNIT,
		LINEAR_FORCE_UNIT,
		MOMENT_UNIT,
		LINEAR_MOMENT_UNIT,
		STRESS_UNIT,
		PRESSURE_UNIT,
		DENSITY_UNIT,
		ANGLE_UNIT,
		TIME_UNIT,
		THERMAL_COEFFICIENT_UNIT,
	}

	/// <summary>
	/// How a value is rounded for display: NICE drops trailing zeros, FIXED keeps a fixed number
	/// of decimals.
	/// </summary>
	public enum ETUnitFormat
	{
		NICE_UNIT,
		FIXED_UNIT,
	}

	/// <summary>
	/// The range a typed value must fall in.
	/// </summary>
	public enum ETUnitRange
	{
		ANY_VALUE,
		POSITIVE_VALUE,
		NOT_NEGATIVE_VALUE,
		SPECIFIED_RANGE,
	}

	/// <summary>
	/// Whether the unit label follows a displayed value.
	/// </summary>
	public enum ETShowUnit
	{
		SHOW_UNIT,
		NO_UNIT,
	}
}

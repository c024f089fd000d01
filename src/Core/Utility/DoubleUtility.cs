using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Comparisons of doubles within a tolerance, and the double extension methods.
	/// </summary>
	public static class DoubleUtility
	{
		/// <summary>
		/// Values closer than this (relative to values above 1) are equal; smaller magnitudes
		/// are zero.
		/// </summary>
		public const double Tolerance = 1e-9;

		public const double PI_OVER_2 = Math.PI / 2;

		/// <summary>
		/// Equality within Tolerance, so it can be used with Distinct.
		/// </summary>
		public static IEqualityComparer<double> EqualityComparer { get; } = new ToleranceComparer();

		#region Equality

		/// <summary>
		/// True when the values are equal within Tolerance, scaled by the larger magnitude when
		/// that is above 1.
		/// </summary>
		public static bool Equals(double a, double b)
		{
			if (a == b)
				return true;
			double scale = Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
			return Math.Abs(a - b) <= Tolerance * scale;
		}

		/// <summary>
		/// Two nulls are equal; a null and a value are not.
		/// </summary>
		public static bool Equals(double? a, double? b)
		{
			if (a == null || b == null)
				return a == null && b == null;
			return Equals(a.Value, b.Value);
		}

		public static bool EqualsWithTolerance(this double a, double b, double tolerance = Tolerance)
		{
			return Math.Abs(a - b) <= tolerance;
		}

		public static bool IsZero(double x)
		{
			return Math.Abs(x) < Tolerance;
		}

		public static bool NotZero(this double x)
		{
			return !IsZero(x);
		}

		public static bool IsZeroWithTolerance(this double x, double tolerance)
		{
			return Math.Abs(x) < tolerance;
		}

		public static bool NotZeroWithTolerance(this double x, double tolerance)
		{
			return !IsZeroWithTolerance(x, tolerance);
		}

		public static bool IsNanOrInfinity(this double x)
		{
			return double.IsNaN(x) || double.IsInfinity(x);
		}

		#endregion

		public static double Min(params double[] values)
		{
			return values.Min();
		}

		public static double Max(params double[] values)
		{
			return values.Max();
		}

		public static double ToDegrees(this double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		/// <summary>
		/// The number in the text, or null when it doesn't parse.
		/// </summary>
		public static double? TryParse(string text)
		{
			return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double d) ? d : (double?)null;
		}

		private class ToleranceComparer : IEqualityComparer<double>
		{
			public bool Equals(double x, double y) => DoubleUtility.Equals(x, y);

			// Values equal within the tolerance may differ in every bit, so all share one hash.
			public int GetHashCode(double obj) => 0;
		}
	}

	/// <summary>
	/// The extension form of DoubleUtility.IsZero. That one is not an extension, so that files
	/// with "using static DoubleUtility" can call it bare.
	/// </summary>
	public static class DoubleExtensions
	{
		public static bool IsZero(this double x)
		{
			return DoubleUtility.IsZero(x);
		}
	}
}

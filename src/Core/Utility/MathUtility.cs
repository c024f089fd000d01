/*
 * Converts degrees to radians, the inverse of DoubleUtility.ToDegrees.
 */
using System;

namespace IXRARIX.Core.Utility
{
	public static class MathUtility
	{
		public static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}
	}
}

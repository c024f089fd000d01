using System;

namespace IXRARIX.Core.Units
{
	/// <summary>
	/// The unit model that the whole program shares: the tolerances within which two values
	/// in base units count as the same.
	/// </summary>
	public static class fw_unit_model
	{
		public static readonly UnitModel mModel = new UnitModel();
	}

	public class UnitModel
	{
		/// <summary>
		/// Length tolerance in inches; level 0 is the finest, each level above it ten times coarser.
		/// </summary>
		public double ToleranceLength(int level) => 0.001 * Math.Pow(10, level);
	}
}

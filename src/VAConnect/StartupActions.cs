using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// The start-up steps that code which can run before or apart from the program's start
	/// (analysis threads, validation, tests) repeats for itself; each one runs once.
	/// </summary>
	public static class StartupActions
	{
		static readonly Lazy<IReadOnlyList<BaseDataError>> mUnitErrors = new Lazy<IReadOnlyList<BaseDataError>>(Unit.InitializeUnitsStystem);

		/// <summary>
		/// Sets up the unit system the first time it is called; a style that lacks a unit is
		/// asserted.
		/// </summary>
		public static void SetUnitSystem()
		{
			foreach (var error in mUnitErrors.Value)
				Debugging.AssertCondition(false, error.ToString());
		}
	}
}

/*
 * Declares steel materials as IMaterial plus IYield, adding ultimate stress and yield stress in
 * stress units and an ASTM designation string.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ISteel : IMaterial, IYield
	{
		[Description("Ultimate stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fu { get; }

		[Description("Yield stress")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fy { get; }

		[DisplayName("ASTM Designation")]
		string ASTMDesignation { get; }
	}
}

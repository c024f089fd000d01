/*
 * Declares the lumber material contract on top of ISolidWood. Each material is identified by
 * species, grade and grading procedure, and carries the depth and thickness bounds within which
 * its values apply. The four bounds are tagged as small-length units with a positive range.
 */
using System.ComponentModel;
using IXRARIX.Core;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
	public interface ILumber :ISolidWood
	{
		string Species { get; }
		string Grade { get; }

		[DisplayName("Grade Type")]
		[Description("The procedure used to grade the material.")]
		string GradeType { get; }

		[Description("Minimum valid element Depth (Width)")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Dmin { get; }

		[Description("Maximum valid element Depth (Width)")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Dmax { get; }

		[Description("Minimum valid element thickness")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Tmin { get; }

		[Description("Maximum valid element thickness")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Tmax { get; }
	}
}

/*
 * Declares the section properties an analysis uses for a cross-section. Every property sits under
 * the Cross-Section Properties category with a display name, a description and a unit tag. Values
 * are given about the principal axes, whose orientation relative to x is set by PrincipalAngle. J
 * and Cw are nullable, so a section can leave them without a value. Cw and both shear areas accept
 * zero, and the other properties are positive. PrincipalAngle carries no range.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
	public interface IAnalysisBlob
	{
		[DisplayName("Area")]
		[Description("Cross-sectional area, length^2 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Area { get; }

		[DisplayName("I1")]
		[Description("Moment of inertia about the major principal axis, length^4 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double I1 { get; }

		[DisplayName("I2")]
		[Description("Moment of inertia about the minor principal axis, length^4 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double I2 { get; }

		[DisplayName("J")]
		[Description("Torsional moment of inertia, length^4 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double? J { get; }

		[DisplayName("Cw")]
		[Description("Warping constant or warping moment of inertia, length^6 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.WARPING_CONSTANT_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double? Cw { get; }

		[DisplayName("S1plus")]
		[Description("Elastic Section Modulus about the major principal axis in the positive minor principal direction, length^3 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double S1Plus { get; }

		[DisplayName("S1minus")]
		[Description("Elastic Section Modulus about the major principal axis in the negative minor principal direction, length^3 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double S1Minus { get; }

		[DisplayName("S2plus")]
		[Description("Elastic Section Modulus about the minor principal axis in the positive major principal direction, length^3 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double S2Plus { get; }

		[DisplayName("S2minus")]
		[Description("Elastic Section Modulus about the minor principal axis in the negative major principal direction, length^3 units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double S2Minus { get; }

		/// <summary>
		/// Per the description, a shear area of 0 means shear deformation in that direction is
		/// ignored.
		/// </summary>
		[DisplayName("SA1")]
		[Description("Optional, Area of the cross section that is effective in resisting shear deformation in the major principal direction, generally 0 (ignored), length^2 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double ShearArea1 { get; }

		[DisplayName("SA2")]
		[Description("Optional, Area of the cross section that is effective in resisting shear deformation in the minor principal direction, generally 0 (ignored), length^2 units")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.AREA_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double ShearArea2 { get; }

		[DisplayName("α")]
		[Description("Orientation of the major principal axis, counterclockwise from the x axis, angle units.")]
		[Category("Cross-Section Properties")]
		[Units(ETUnit.ANGLE_UNIT)]
		double PrincipalAngle { get; }
	}
}

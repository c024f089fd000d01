/*
 * Defines the shared read-only set of section properties that every rolled and solid shape
 * interface in this namespace inherits. It covers overall size, centroidal and principal inertias,
 * elastic and plastic moduli, radii of gyration and shear-center data. Each member carries
 * display, description and unit attributes, so a property grid or report can group, label and
 * convert it without shape-specific code. The shear-center members are nullable so that a shape
 * can leave them unset, and callers must handle that case.
 */
using System.Linq;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface ICrossSectionProperties : IAnalysisBlob
    {
        #region Dimensions

        /// <summary>
        /// Depth runs along Y and Width along X. The Sx, Sy and centroid members below use the same
        /// axis convention.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Depth")]
        [Description("Overall length in the Y direction, length units.")]
        [Abbreviation("d")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double Depth { get; }

        [Category("Dimensions")]
        [DisplayName("Width")]
        [Description("Overall length in the X direction, length units.")]
        [Abbreviation("b")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double Width { get; }

        #endregion

        #region Cross-Section Properties

        /// <summary>
        /// Has no range tag because the product of inertia can be negative. It is zero when the
        /// section is symmetric about the centroidal x or y axis, for example a rectangle or an
        /// I-shape.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Ixy")]
        [Description("Product of inertia about the centroidal x and y axes, length^4 units.")]
        [Units(ETUnit.INERTIA_UNIT)]
        double Ixy { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("Ix")]
        [Description("Moment of inertia about the centroidal x axis, length^4 units.")]
        [Units(ETUnit.INERTIA_UNIT)]
        double Ix { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("Iy")]
        [Description("Moment of inertia about the centroidal y axis, length^4 units.")]
        [Units(ETUnit.INERTIA_UNIT)]
        double Iy { get; }

        /// <summary>
        /// By the perpendicular axis theorem, the polar moment about the centroid equals Ix + Iy.
        /// For example, Ix = 100 and Iy = 40 give Ip = 140.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Ip")]
        [Description("Polar moment of inertia about the centroid, length^4 units.")]
        [Units(ETUnit.INERTIA_UNIT)]
        double Ip { get; }

        /// <summary>
        /// Split into plus and minus because the extreme fibres of an unsymmetric section lie at
        /// different distances from the centroid, and S = I / c. With Ix = 120, Depth = 10 and
        /// CentroidY = 4, SxPlus = 120 / 6 = 20.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Sxplus")]
        [Description("Elastic Section Modulus about the x axis in the positive y direction, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double SxPlus { get; }

        /// <summary>
        /// Uses the distance from the centroid down to the bottom fibre. With the same Ix = 120 and
        /// CentroidY = 4, SxMinus = 120 / 4 = 30. For a doubly symmetric section, SxPlus and
        /// SxMinus are equal.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Sxminus")]
        [Description("Elastic Section Modulus about the x axis in the negative y direction, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double SxMinus { get; }

        /// <summary>
        /// Same plus/minus scheme about the y axis, dividing Iy by the distance from the centroid
        /// to the extreme fibre on the positive-x side.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Syplus")]
        [Description("Elastic Section Modulus about the y axis in the positive x direction, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double SyPlus { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("Syminus")]
        [Description("Elastic Section Modulus about the y axis in the negative x direction, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double SyMinus { get; }

        /// <summary>
        /// One value per axis, taken about the plastic neutral axis. For an unsymmetric section
        /// that axis need not pass through the centroid, which is why no plus/minus pair is needed
        /// here.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Zx")]
        [Description("Plastic section modulus about the x plastic neutral axis, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double Zx { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("Zy")]
        [Description("Plastic section modulus about the y plastic neutral axis, length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double Zy { get; }

        /// <summary>
        /// Measured from the centroid, not from the left edge as CentroidX is. Nullable, so a
        /// section without computed shear-center data can return null.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Xsc")]
        [Description("X coordinate of the shear center relative to the centroid, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double? ShearCenterX { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("Ysc")]
        [Description("Y coordinate of the shear center relative to the centroid, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double? ShearCenterY { get; }

        /// <summary>
        /// Gives the same shear-center location as ShearCenterX and ShearCenterY, but in the
        /// principal axes, which differ from x and y whenever Ixy is non-zero. It is a 3D point
        /// type even though the section is planar.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Principal S.C.")]
        [Description("Coordinate of the shear center, relative to the centroid,\r\nin the principal coordinate system.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        IPoint3D PrincipalShearCenter { get; }

        /// <summary>
        /// Radius of gyration r = sqrt(I / A), where A is the section area. For example, I = 100
        /// and A = 4 give r = 5. R1 and R2 use the principal inertias, while Rx and Ry use Ix and
        /// Iy.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("r1")]
        [Description("Radius of gyration about the major principal axis, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double R1 { get; }

        /// <summary>
        /// For a section whose Ixy is zero, the principal axes coincide with x and y, so R1 and R2
        /// match Rx and Ry in some order.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("r2")]
        [Description("Radius of gyration about the minor principal axis, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double R2 { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("rx")]
        [Description("Radius of gyration about the x axis, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double Rx { get; }

        [Category("Cross-Section Properties")]
        [DisplayName("ry")]
        [Description("Radius of gyration about the y axis, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double Ry { get; }

        /// <summary>
        /// Nullable like ShearCenterX and ShearCenterY, because it is measured about the shear
        /// center.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("ro")]
        [Description("Polar radius of gyration about the shear center, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double? Ro { get; }

        /// <summary>
        /// Nullable as Ro is, because the description derives it from Ro.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("H")]
        [Description("AISC flexural constant, derived from the polar radius of gyration about the shear center (see AISC 360 E4, unitless.)")]
        [Units(ETUnit.UNITLESS_UNIT)]
        double? H { get; }

        /// <summary>
        /// Measured from the extreme left side, whereas the shear center is relative to the
        /// centroid. So the shear center lies CentroidX + ShearCenterX from the left edge; for
        /// example, 1.2 + (-0.8) = 0.4.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Xc")]
        [Description("X coordinate of the cross-section's centroid relative to the extreme left side of the shape, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double CentroidX { get; }

        /// <summary>
        /// Sets the split between the plus and minus elastic moduli about x, since the bottom fibre
        /// lies CentroidY below the centroid and the top fibre lies Depth - CentroidY above it.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Yc")]
        [Description("Y coordinate of the cross-section's centroid relative to the extreme bottom of the shape, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double CentroidY { get; }

        #endregion
    }
}

/*
 * Defines rolled tees as ITee plus flange and web thicknesses each measured at two points, and
 * three fillet radii. FlangeThickness and WebThickness are exposed as derived values. All measured
 * thicknesses are tagged strictly positive, while all radii may be zero.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRolledTee : ITee, ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions

        /// <summary>
        /// Measured where the flange meets the center fillet. Together with FlangeEdgeThickness, it
        /// describes a flange whose thickness can differ between the stem side and the tip.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Flange Thickness 1")]
        [Description("Flange thickness where the flange intersects the center fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double FlangeCenterThickness { get; }

        /// <summary>
        /// Measured at the tip, or where the flange fillet starts.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Flange Thickness 2")]
        [Description("Flange thickness at the edge, or where the flange intersects the flange fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double FlangeEdgeThickness { get; }

        /// <summary>
        /// The web is given two thicknesses, at its top and bottom, so it can be tapered along its
        /// depth.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Web Thickness 1")]
        [Description("Thickness at the top of the web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double TopWebThickness { get; }

        /// <summary>
        /// The bottom of the web is where WebFillet is placed.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Web Thickness 2")]
        [Description("Thickness at the bottom of the web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double BottomWebThickness { get; }

        /// <summary>
        /// Has only a Category attribute, so reflection finds no display name, description or unit
        /// tag on this member.
        /// </summary>
        [Category("Derived Dimensions")]
        double FlangeThickness { get; }

        /// <summary>
        /// Like FlangeThickness, it is exposed as a derived value and carries no unit or range tag.
        /// </summary>
        [Category("Derived Dimensions")]
        double WebThickness { get; }

        #endregion

        #region Derived Dimensions

        /// <summary>
        /// The three radii are r1 at the flange–web junction, r2 at the flange tip and r3 at the
        /// bottom of the web. All are NOT_NEGATIVE_VALUE, so zero gives a square corner.
        /// </summary>
        [Description("Radius of the fillet at the intersection of the flange and web, length units.")]
        [Category("Dimensions")]
        [DisplayName("Center Fillet, r1")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        double CenterFillet { get; }

        [Category("Dimensions")]
        [DisplayName("Flange Fillet, r2")]
        [Description("Radius of the fillet at the end of the flange, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        double FlangeFillet { get; }

        [Category("Dimensions")]
        [DisplayName("Web Fillet, r3")]
        [Description("Radius of the fillet at the bottom of the web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double WebFillet { get; }

        #endregion
    }
}

/*
 * Defines rolled channels as IChannel plus flange thicknesses measured at two points and fillet
 * radii at the web junction and flange tip. It redeclares FlangeThickness so that the inherited
 * value is presented as derived rather than entered.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRolledChannel : IChannel, ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions

        /// <summary>
        /// Taken at the center fillet. Together with FlangeEdgeThickness, it describes a flange
        /// whose thickness can differ between the web side and the tip.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Flange Thickness 1")]
        [Description("Thickness of the flange where the flange intersects the center fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double FlangeCenterThickness { get; }

        /// <summary>
        /// Taken at the tip, or where the edge fillet starts. Like FlangeCenterThickness, it must
        /// be positive.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Flange Thickness 2")]
        [Description("Thickness of the flange at the at the edge, or where the flange intersects the edge fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double FlangeEdgeThickness { get; }

        /// <summary>
        /// Hides IChannel.FlangeThickness and keeps only a Category attribute. Reflection on
        /// IRolledChannel therefore finds no display name, description or unit tag on this member.
        /// </summary>
        [Category("Derived Dimensions")]
        double FlangeThickness { get; }

        /// <summary>
        /// Both radii are NOT_NEGATIVE_VALUE, so zero gives a square corner at the web junction or
        /// at the flange tip.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Center Fillet, r1")]
        [Description("Radius of the fillet at the intersection of the flange and web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        double CenterFillet { get; }

        [Category("Dimensions")]
        [DisplayName("Edge Fillet, r2")]
        [Description("Radius of the fillet at the end of the flange, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        double EdgeFillet { get; }

        #endregion
    }
}

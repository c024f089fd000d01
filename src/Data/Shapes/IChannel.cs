/*
 * Defines the read-only contract for channel sections. It adds web and flange thicknesses, two
 * nullable warping properties and the derived kdes distance to the members of
 * ICrossSectionProperties. IRolledChannel extends it with measured flange thicknesses and fillet
 * radii.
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
    public interface IChannel : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        [Category("Dimensions")]
        [DisplayName("Web Thickness")]
        [Description("Thickness of the web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("tw")]
        double WebThickness { get; }

        /// <summary>
        /// IRolledChannel redeclares this member under Derived Dimensions, so a rolled channel
        /// exposes the value as derived from its two measured flange thicknesses.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Flange Thickness")]
        [Description("Average thickness of the flange, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("tf")]
        double FlangeThickness { get; }



        #endregion

        #region Cross-Section Properties
        /// <summary>
        /// Nullable, unlike the plain dimensions, so an implementer can report no value. Callers
        /// must check HasValue before using it in a warping calculation.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("Wno")]
        [Description("Maximum value of the normalized warping function (see AISC Design Guide 9), length^2 units.")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        double? Wno { get; }

        /// <summary>
        /// Nullable for the same reason as Wno, and tagged in inertia units because the description
        /// gives it in length^4.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("SwMax")]
        [Description("Maximum value of the warping statical moment function (see AISC Design Guide 9), length^4 units.")]
        [Units(ETUnit.INERTIA_UNIT)]
        double? SwMax { get; }
        #endregion

        #region Derived Dimensions

        /// <summary>
        /// Its unit tag carries no range, unlike the entered dimensions above, so implementers are
        /// not held to a positive value here.
        /// </summary>
        [Category("Derived Dimensions")]
        [DisplayName("kdes")]
        [Description("Design distance from the outer face of the flange to the intersection of the web and fillet, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        double Kdes { get; }

        #endregion
    }
}

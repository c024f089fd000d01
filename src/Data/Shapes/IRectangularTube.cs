/*
 * Defines the read-only contract for rectangular tubes. It adds wall thickness, a torsional
 * constant and two width-to-thickness ratios to the inherited section properties.
 * IRolledRectangularTube extends it with corner fillet radii.
 */
using System.ComponentModel;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRectangularTube : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        [Category("Dimensions")]
        [DisplayName("Thickness")]
        [Description("Thickness of the wall, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("t")]
        double Thickness { get; }
        #endregion

        #region Cross-Section Properties

        /// <summary>
        /// Tagged with the section-modulus unit because the description gives it in length^3 units.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("C")]
        [Description("HSS torsional constant, relating to pure torsional shear stress (See AISC 360 H3), length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double C { get; }

        /// <summary>
        /// Uses the horizontal clear distance, not the overall Width. It is tagged unitless, so no
        /// conversion is applied when units change.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("b/t")]
        [Description("Slenderness ratio for horizontal clear distance, unitless.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        double B_t { get; }

        /// <summary>
        /// The vertical counterpart of B_t, based on the clear distance rather than the overall
        /// Depth, and also unitless.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("h/t")]
        [Description("Slenderness ratio for vertical clear distance, unitless.")]
        [Units(ETUnit.UNITLESS_UNIT)]
        double Ht_t { get; }
        #endregion
    }
}

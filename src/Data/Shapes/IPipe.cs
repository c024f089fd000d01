/*
 * Declares a read-only contract for a hollow circular section: its wall and diameter sizes plus a
 * torsional constant and slenderness ratio, added to the inherited section properties and analysis
 * data. Each property carries attributes for category, display name, description and unit kind, so
 * code that reads them can group, label and convert values.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// Only getters are declared, so implementers choose whether values are stored or computed.
    /// </summary>
    public interface IPipe : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        /// <summary>
        /// All three dimensions use the small length unit, are tagged positive-only, and give the
        /// symbol shown beside the value.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Thickness")]
        [Description("Thickness of the wall, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("t")]
        double Thickness { get; }

        [Category("Dimensions")]
        [DisplayName("Outer Diameter")]
        [Description("Outside diameter, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("do")]
        double OuterDiameter { get; }

        [Category("Dimensions")]
        [DisplayName("Inner Diameter")]
        [Description("Inside diameter, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("di")]
        double InnerDiameter { get; }

        #endregion

        #region Cross-Section Properties

        [Category("Cross-Section Properties")]
        [DisplayName("C")]
        [Description("HSS torsional constant, relating to pure torsional shear stress (See AISC 360, section H3), length^3 units.")]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        double C { get; }

        /// <summary>
        /// Being a ratio of two lengths, it is tagged unitless.
        /// </summary>
        [Category("Cross-Section Properties")]
        [DisplayName("D/t")]
        [Description("Slenderness ratio, diameter / thickness")]
        [Units(ETUnit.UNITLESS_UNIT)]
        double D_t { get; }
        #endregion
    }
}

/*
 * Defines the read-only contract for solid circular sections. Diameter is the only entered
 * dimension, and Depth and Width are listed as derived values.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface ICircle : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        [Category("Dimensions")]
        [DisplayName("Diameter")]
        [Description("Diameter of the circular section, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Abbreviation("d")]
        double Diameter { get; }
        #endregion

        #region Derived Dimensions
        /// <summary>
        /// Redeclares the inherited Depth and Width with only a Category attribute, which files
        /// them under Derived Dimensions instead of as entered values. For a circle both equal the
        /// diameter.
        /// </summary>
        [Category("Derived Dimensions")]
        double Depth { get; }
        [Category("Derived Dimensions")]
        double Width { get; }
        #endregion
    }
}

/*
 * Defines the contract for cold-formed shapes. Unlike the other shape interfaces, it does not
 * inherit ICrossSectionProperties. It exposes only overall depth and width, the name of an
 * external design file and a validity check, so section properties for these shapes come from
 * elsewhere.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IColdFormedShape : IAnalysisBlob
    {
        #region Design Dimensions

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

        #region Design Properties

        [Description("Name of the .scl or .cfsl file containing this shape's cold formed design information.")]
        string CFSPath { get; }

        #endregion

        /// <summary>
        /// Returns a string rather than a bool. The meaning of its content for valid versus invalid
        /// shapes is left to each implementer.
        /// </summary>
        string IsValid();
    }
}

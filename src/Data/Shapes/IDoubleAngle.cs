/*
 * Defines the read-only contract for back-to-back double angles. It adds leg thickness and the gap
 * between the legs to the inherited section properties. IRolledDoubleAngle extends it with fillet
 * radii.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IDoubleAngle : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        [Category("Dimensions")]
        [DisplayName("Thickness")]
        [Description("Thickness of the legs, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double Thickness { get; }

        /// <summary>
        /// Tagged NOT_NEGATIVE_VALUE rather than POSITIVE_VALUE, so a spacing of zero, meaning legs
        /// in contact, stays in range while a negative gap does not.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Spacing")]
        [Description("Spacing between back-to-back legs, length units. ")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double Spacing { get; }
        #endregion
    }
}

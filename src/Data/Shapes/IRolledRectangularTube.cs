/*
 * Defines rolled rectangular tubes as IRectangularTube plus separate inside and outside corner
 * radii. Both radii may be zero.
 */
using System.ComponentModel;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRolledRectangularTube : IRectangularTube, ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions

        /// <summary>
        /// Inside and outside radii are entered separately, not derived from each other through
        /// Thickness.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Inside Fillet, r1")]
        [Description("Radius of the inside corner fillets, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double InsideFillet { get; }

        [Category("Dimensions")]
        [DisplayName("Outside Fillet, r2")]
        [Description("Radius of the outside corner fillets, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double OutsideFillet { get; }

        #endregion
    }
}

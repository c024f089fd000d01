/*
 * Defines rolled zees as IZee plus a fillet radius at each flange–web junction and one at each
 * flange tip.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRolledZee : IZee, ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions
        /// <summary>
        /// Both radii are tagged NOT_NEGATIVE_VALUE, so zero is in range and gives a sharp corner.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Center Fillet, r1")]
        [Description("Radius of the fillet at the intersection of the flange and web, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double CenterFillet { get; }

        [Category("Dimensions")]
        [DisplayName("Edge Fillet, r2")]
        [Description("Radius of the fillet at the end of the flange, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.NOT_NEGATIVE_VALUE)]
        double EdgeFillet { get; }

        #endregion
    }
}

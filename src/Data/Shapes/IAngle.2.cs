/*
 * Defines the read-only contract for angle sections. It adds one leg thickness to the depth, width
 * and section properties inherited from ICrossSectionProperties. IRolledAngle builds on it by
 * adding fillet radii.
 */
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry.Booleans;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces.Common;
using IXRARIX.Core.Reflection;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Geometry.Primitives;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IAngle : ICrossSectionProperties, IAnalysisBlob
    {
        #region Dimensions

        /// <summary>
        /// The POSITIVE_VALUE range tag excludes zero, while the fillet radii in IRolledAngle are
        /// tagged NOT_NEGATIVE_VALUE.
        /// </summary>
        [Category("Dimensions")]
        [DisplayName("Thickness")]
        [Description("Thickness of the legs, length units.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.POSITIVE_VALUE)]
        double Thickness { get; }

        #endregion
    }
}

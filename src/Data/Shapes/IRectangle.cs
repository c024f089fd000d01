/*
 * Defines rectangular solid sections by the inherited section properties plus a single flag that
 * reports whether the rectangle is square.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Shapes
{
    public interface IRectangle : ICrossSectionProperties, IAnalysisBlob
    {
        #region Derived Dimensions
        bool IsSquare { get; }
        #endregion
    }
}

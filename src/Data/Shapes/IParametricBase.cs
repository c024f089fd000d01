/*
 * Combines ISection with the arc, polygon and outline geometry interfaces for shapes built from
 * parameters. Its one method returns a concrete BaseParametricShape copy.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes
{
    public interface IParametricBase : ISection, IAnalysisBlob, IShapeGeometry, IShapeArcs, IShapeOutline, IShapePolygons
    {
        BaseParametricShape CloneAsParametric();
    }
}

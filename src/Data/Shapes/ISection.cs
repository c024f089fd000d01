/*
 * Defines the common section contract: a source, a name, geometry for drawing, a shape comparison
 * and a cloning call. It inherits the outline, polygon and arc interfaces.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Shapes;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data.Shapes
{
    public interface ISection : IAnalysisBlob, IShapeGeometry, IShapeArcs, IShapeOutline, IShapePolygons
    {
        ShapeSource Source { get; }
        /// <summary>
        /// Returned separately from the section's own IShapeGeometry, so the geometry used for
        /// drawing can differ from the geometry used for analysis.
        /// </summary>
        IShapeGeometry DrawingGeometry {get;}
        string SectionName { get; }

        /// <summary>
        /// Takes another ISection, so any two sections can be compared through this contract.
        /// </summary>
        bool IsSameShape(ISection shape);

        ISection CloneIfMutable();

    }
}

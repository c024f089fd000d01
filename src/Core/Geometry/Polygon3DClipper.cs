using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// Intersection and union of polygons in the XY plane, done by the Clipper2 library.
    /// </summary>
    public class Polygon3DClipper
    {
        /// <summary>Decimal places kept by the clipper (coordinates in inches).</summary>
        private const int Precision = 6;

        public static Polygon3DClipper Default { get; } = new Polygon3DClipper();

        /// <summary>
        /// The regions common to both polygons; false when there are none.
        /// </summary>
        public bool Intersect(IPolygon3D a, IPolygon3D b, out List<Polygon3D> result)
        {
            result = ToPolygons(Clipper.Intersect(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
            return result.Count > 0;
        }

        /// <summary>
        /// The union of the two polygons. When mustJoin is set the union must be a single region
        /// (the two overlap or share an edge), else the merge fails and returns false.
        /// </summary>
        public bool Merge(IPolygon3D a, IPolygon3D b, out List<Polygon3D> result, bool mustJoin)
        {
            result = ToPolygons(Clipper.Union(ToPaths(a), ToPaths(b), FillRule.NonZero, Precision));
            return mustJoin ? result.Count == 1 : result.Count > 0;
        }

        private static PathsD ToPaths(IPolygon3D polygon) =>
            new PathsD { new PathD(polygon.CornerPoints.Select(p => new PointD(p.X, p.Y))) };

        /// <summary>
        /// The outer outlines of the result, counter-clockwise; holes (clockwise paths) are left out.
        /// </summary>
        private static List<Polygon3D> ToPolygons(PathsD paths) =>
            paths.Where(path => Clipper.Area(path) > 0)
                 .Select(path => new Polygon3D(path.Select(p => (IPoint3D)new Point3D(p.x, p.y))))
                 .ToList();
    }
}

using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using Xunit;

namespace IXRARIX.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Two anchors 6 apart with hef' = 4: each projected cone is a 12 x 12 square. Their union
        /// is 18 x 12 = 216; cut by a pedestal edge at x = 20 and y = 14 it is 16 x 10 = 160, the
        /// same as the group's 1.5 hef' hull cut by the pedestal.
        /// </summary>
        [Fact]
        public void OverlappingAnchorConesGiveTheUnionCutByThePedestal()
        {
            var cone1 = Cone(10, 10, 4);
            var cone2 = Cone(16, 10, 4);
            var pedestal = Polygon3D.TryConstructRectangle(0, 20, 0, 14);

            Assert.True(Polygon3DClipper.Default.Merge(cone1, cone2, out List<Polygon3D> union, true));
            Assert.Single(union);
            Assert.Equal(216, union[0].Area, 6);
            Assert.True(Polygon3DClipper.Default.Intersect(union[0], pedestal, out List<Polygon3D> cut));
            Assert.Equal(160, Assert.Single(cut).Area, 6);

            var hull = new Convex2DHull(1.5 * 4);
            hull.AddPoint(10, 10);
            hull.AddPoint(16, 10);
            Polygon3DClipper.Default.Intersect(hull.Hull, pedestal, out List<Polygon3D> groupArea);
            Assert.Equal(160, Assert.Single(groupArea).Area, 6);

            Assert.False(Polygon3DClipper.Default.Merge(cone1, Cone(30, 10, 4), out _, true));
        }

        /// <summary>
        /// A bolt outline whose edge lies on the plate edge, and a point on that edge: a strict
        /// containment refuses them, a containment that allows boundary contact takes them.
        /// </summary>
        [Fact]
        public void APointOnThePolygonEdgeCountsOnlyWhenBoundaryContactIsAllowed()
        {
            var plate = Polygon3D.TryConstructRectangle(0, 10, 0, 10);
            var atEdge = Polygon3D.TryConstructRectangle(9, 10, 4, 5);
            IPolygon3D asInterface = plate;

            Assert.False(asInterface.IsPolygonContained(atEdge, strictContainment: true));
            Assert.True(asInterface.IsPolygonContained(atEdge, strictContainment: false));
            Assert.True(plate.IsPolygonContained(atEdge, allowIntersection: true));
            Assert.False(plate.IsPolygonContained(atEdge, allowIntersection: false));

            var onEdge = new Point3D(10, 4.5);
            Assert.False(plate.IsPointContained(onEdge, false, out bool onBoundary, out bool atCorner, out int side, 1e-9));
            Assert.True(onBoundary);
            Assert.False(atCorner);
            Assert.Equal(1, side);
            Assert.True(plate.IsPointContained(onEdge, true, out _, out _, out _, 1e-9));
        }

        private static Polygon3D Cone(double x, double y, double hefPrime)
        {
            double h = 1.5 * hefPrime;
            return Polygon3D.TryConstructRectangle(x - h, x + h, y - h, y + h);
        }
    }
}

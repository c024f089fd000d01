using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VAConnect;
using Xunit;

namespace IXRARIX.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Pedestal 20 x 14. Tension anchors at (10, 10) and (16, 10) with hef' = 4 have 12 x 12
        /// cones: one cut by the pedestal is 10 x 10 = 100, the group 16 x 10 = 160. Shear anchors at
        /// (4, 5) and (4, 9) break out toward x = 0: each shape is 71/3, and their union, which
        /// overlaps by 32/3, is 110/3.
        /// </summary>
        [Fact]
        public void OverlappingAnchorConesGiveTheirUnionCutByThePedestal()
        {
            var pedestal = Polygon3D.TryConstructRectangle(0, 20, 0, 14);
            var tension = new List<AnchorGeometryBolt> { Bolt(10, 10, "T1"), Bolt(16, 10, "T2") };
            var shearX = new List<AnchorGeometryBolt> { Bolt(4, 5, "S1"), Bolt(4, 9, "S2") };

            var geometry = new AnchorGeometryClass(tension, shearX, new List<AnchorGeometryBolt>(), pedestal, 30);

            Assert.Equal(100, geometry.SingleAncBoundaryArea(tension[1], 4), 6);
            Assert.Equal(160, geometry.AncGroup(4, out double eccentricity).Area, 6);
            Assert.Equal(0, eccentricity, 6);

            var minus = AnchorGeometryClass.MINUS_DIRECTION;
            Assert.Equal(71.0 / 3, geometry.shearXBreakoutData[0].singlePoly[minus].Area, 6);
            Assert.All(geometry.shearXBreakoutData, d => Assert.Equal(110.0 / 3, d.groupPoly[minus].Area, 6));
            Assert.All(geometry.shearXBreakoutData, d => Assert.Equal(2, d.groupIndices[minus].Count));
        }

        /// <summary>
        /// A plate whose edge lies on the pedestal edge, and a point on that edge: strict containment
        /// refuses them, containment that allows boundary contact takes them. The bearing area A2 of
        /// a plate 4 x 4 grows until it touches the pedestal (3.5 times, 196), and stays A1 (16) for
        /// a plate already on the edge.
        /// </summary>
        [Fact]
        public void APointOnThePolygonEdgeCountsOnlyWhenBoundaryContactIsAllowed()
        {
            var pedestal = Polygon3D.TryConstructRectangle(0, 20, 0, 14);
            var atEdge = Polygon3D.TryConstructRectangle(0, 4, 5, 9);
            IPolygon3D asInterface = pedestal;

            Assert.False(asInterface.IsPolygonContained(atEdge, strictContainment: true));
            Assert.True(asInterface.IsPolygonContained(atEdge, strictContainment: false));
            Assert.True(pedestal.IsPolygonContained(atEdge, allowIntersection: true));
            Assert.False(pedestal.IsPolygonContained(atEdge, allowIntersection: false));

            var onEdge = new Point3D(0, 7);
            Assert.False(pedestal.IsPointContained(onEdge, false, out bool onBoundary, out bool atCorner, out int side, 1e-9));
            Assert.True(onBoundary);
            Assert.False(atCorner);
            Assert.Equal(3, side);
            Assert.True(pedestal.IsPointContained(onEdge, true, out _, out _, out _, 1e-9));

            Assert.Equal(196, ConcreteBearingLS.LargestBoundedArea(Polygon3D.TryConstructRectangle(8, 12, 5, 9), pedestal), 3);
            Assert.Equal(16, ConcreteBearingLS.LargestBoundedArea(atEdge, pedestal), 3);
        }

        private static AnchorGeometryBolt Bolt(double x, double y, string name) => new AnchorGeometryBolt(new Point3D(x, y), name);
    }
}

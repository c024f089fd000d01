using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BasePlate;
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
        /// An outline on the edge of another: the base plate model takes an anchor bolt whose
        /// outline reaches the plate edge (edge distance = radius) and refuses a column as wide as
        /// the plate (strict containment). The bearing area A2 of a 4 x 4 plate grows until it
        /// touches the pedestal (3.5 times, 196) and stays A1 (16) for a plate already on its edge.
        /// </summary>
        [Fact]
        public void AnOutlineOnTheEdgeCountsOnlyWhereBoundaryContactIsAllowed()
        {
            var boltsOnEdge = new ModelBuilder();
            boltsOnEdge.Anchorage.EX = boltsOnEdge.Anchorage.EY = 0.375;
            Assert.Equal(0.75, boltsOnEdge.ToImmutable().Anchorage.Bolt.Diameter);
            Assert.Null(boltsOnEdge.ToImmutable().IsValid());

            var columnOnEdge = new ModelBuilder();
            columnOnEdge.Plate.LengthX = columnOnEdge.Column.Width;
            columnOnEdge.Plate.LengthY = columnOnEdge.Column.Depth;
            Assert.Equal("Column must be on the base plate.", columnOnEdge.ToImmutable().IsValid());

            var pedestal = Polygon3D.TryConstructRectangle(0, 20, 0, 14);
            Assert.Equal(196, ConcreteBearingLS.LargestBoundedArea(Polygon3D.TryConstructRectangle(8, 12, 5, 9), pedestal), 3);
            Assert.Equal(16, ConcreteBearingLS.LargestBoundedArea(Polygon3D.TryConstructRectangle(0, 4, 5, 9), pedestal), 3);
        }

        private static AnchorGeometryBolt Bolt(double x, double y, string name) => new AnchorGeometryBolt(new Point3D(x, y), name);
    }
}

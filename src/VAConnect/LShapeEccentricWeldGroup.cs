/*
 * Builds a two-segment L-shaped weld outline. A horizontal leg of length lengthX runs along +x
 * from a corner, and a vertical leg of length lengthY runs down from the same corner. The outline
 * is shifted so that its computed centroid is the origin, which is why Centroid is set to the
 * origin.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class LShapeEccentricWeldGroup : EccentricWeldGroup
    {
        public LShapeEccentricWeldGroup(double size, double fexxEffective, double lengthX, double lengthY, double ecc, double demandX, double demandY)
            : base(ecc, demandX, demandY, size, fexxEffective)
        {
            Debugging.AssertCondition(lengthX > 0, "must have a positive width");
            Debugging.AssertCondition(lengthY > 0, "must have a positive depth");

            WeldGroup = MakeWeldGroup(lengthX, lengthY).Execute();
            Centroid = Point3D.Origin;
            CharacteristicLength = lengthY;
        }
        private static IEnumerable<ILine3D> MakeWeldGroup(double width, double depth)
        {
            var xd = new Point3D(0, 0);
            var xk = new Point3D(width, 0);
            var mcgill = new Point3D(0, -depth);
            var temp = new List<Line3D> { new(xk, xd), new(xd, mcgill) };
            var cg = CalcCentroid(temp);
            // Each line is moved by the negative centroid, so the corner itself is generally no
            // longer at the origin.
            return temp.TeeSequence(i => i.MoveBy(-cg.X, -cg.Y, 0));
        }
    }
}

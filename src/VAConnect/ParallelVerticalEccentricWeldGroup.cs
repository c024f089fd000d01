/*
 * Builds two vertical weld lines of length lengthY, spaced lengthX apart. They are placed
 * symmetrically about the origin, so the group centroid is the origin without any shift. For
 * example, width 6 and depth 4 give lines from y = -2 to y = 2 at x = -3 and x = 3.
 * CharacteristicLength is the depth.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class ParallelVerticalEccentricWeldGroup : EccentricWeldGroup
    {
        public ParallelVerticalEccentricWeldGroup(double size, double fexxEffective, double lengthX, double lengthY, double ecc, double demandX, double demandY)
            : base(ecc, demandX, demandY, size, fexxEffective)
        {
            // A width of zero is allowed and places both lines on x = 0, one on top of the other.
            Debugging.AssertCondition(lengthX >= 0, "must have a non-negative width");
            Debugging.AssertCondition(lengthY > 0, "must have a positive depth");

            WeldGroup = MakeWeldGroup(lengthX, lengthY).Execute();
            Centroid = Point3D.Origin;
            CharacteristicLength = lengthY;
        }

        private static IEnumerable<ILine3D> MakeWeldGroup(double width, double depth)
        {
            var negHalfWidth = -0.5 * width;
            var posHalfWidth = 0.5 * width;
            var negHalfDepth = -0.5 * depth;
            var posHalfDepth = 0.5 * depth;

            var lowerLeft = new Point3D(negHalfWidth, negHalfDepth);
            var lowerRight = new Point3D(posHalfWidth, negHalfDepth);
            var upperRight = new Point3D(posHalfWidth, posHalfDepth);
            var upperLeft = new Point3D(negHalfWidth, posHalfDepth);

            // Each line runs upward, from the lower corner to the upper corner on its side.
            yield return new Line3D(lowerLeft, upperLeft);
            yield return new Line3D(lowerRight, upperRight);
        }
    }
}

/*
 * Builds two horizontal weld lines of length lengthX, spaced lengthY apart. They are placed
 * symmetrically about the origin, so the group centroid is the origin without any shift. For
 * example, width 6 and depth 4 give lines from x = -3 to x = 3 at y = -2 and y = 2.
 * CharacteristicLength is the width.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class ParallelHorizontalEccentricWeldGroup : EccentricWeldGroup
    {
        public ParallelHorizontalEccentricWeldGroup(double size, double fexxEffective, double lengthX, double lengthY, double ecc, double demandX, double demandY)
            : base(ecc, demandX, demandY, size, fexxEffective)
        {
            Debugging.AssertCondition(lengthX > 0, "must have a positive width");
            // A depth of zero is allowed and places both lines on y = 0, one on top of the other.
            Debugging.AssertCondition(lengthY >= 0, "must have a non-negative depth");

            WeldGroup = MakeWeldGroup(lengthX, lengthY).Execute();
            Centroid = Point3D.Origin;
            CharacteristicLength = lengthX;
        }

        private static IEnumerable<ILine3D> MakeWeldGroup(double width, double depth)
        {
            var negHalfWidth = -0.5 * width;
            var posHalfWidth = 0.5 * width;
            var negHalfDepth = -0.5 * depth;
            var posHalfDepth = 0.5 * depth;

            var lowerLeft = new Point3D(negHalfWidth, negHalfDepth);
            var lowerRight = new Point3D(posHalfWidth, negHalfDepth);
            var upperLeft = new Point3D(negHalfWidth, posHalfDepth);
            var upperRight = new Point3D(posHalfWidth, posHalfDepth);

            // The lines come from an iterator, so Execute in the constructor is what materialises
            // them into WeldGroup.
            yield return new Line3D(lowerLeft, lowerRight);
            yield return new Line3D(upperLeft, upperRight);
        }
    }
}

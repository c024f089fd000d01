/*
 * Builds a closed rectangular weld perimeter centred on the origin and hands it, with size,
 * strength, eccentricity and demands, to the eccentric weld group analysis.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class BoxEccentricWeldGroup : EccentricWeldGroup
    {
        public BoxEccentricWeldGroup(double size, double fexxEffective, double lengthX, double lengthY, double characteristicLength, double ecc, double demandX, double demandY) : base(ecc, demandX, demandY, size, fexxEffective)
        {
            Debugging.AssertCondition(lengthX > 0, "must have a positive width");
            Debugging.AssertCondition(lengthY > 0, "must have a positive depth");

            // The width and depth are only checked as positive; Execute turns the lazy
            // corner-to-corner sequence into the list the base class reads.
            this.WeldGroup = MakeWeldGroup(lengthX, lengthY).Execute();
            // A rectangle centred on the origin has its length-weighted centroid there, so
            // CalcCentroid is not needed.
            Centroid = Point3D.Origin;
            CharacteristicLength = characteristicLength;
        }

        static IEnumerable<ILine3D> MakeWeldGroup(double width, double depth)
        {
            // Corners sit at half width and half depth each way: width 4 and depth 6 give (-2,-3),
            // (2,-3), (2,3) and (-2,3), joined counterclockwise back to the start.
            double xl = -0.5 * width;
            double xu = 0.5 * width;
            double yl = -0.5 * depth;
            double yu = 0.5 * depth;
            var ll = new Point3D(xl, yl);
            var lr = new Point3D(xu, yl);
            var ur = new Point3D(xu, yu);
            var ul = new Point3D(xl, yu);
            yield return new Line3D(ll, lr);
            yield return new Line3D(lr, ur);
            yield return new Line3D(ur, ul);
            yield return new Line3D(ul, ll);
        }
    }
}

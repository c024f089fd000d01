/*
 * Builds a three-segment C-shaped weld outline for the eccentric weld base class. Two horizontal
 * legs of length lengthX are joined by a vertical web of length lengthY. The outline is then
 * shifted so that its computed centroid lies at the origin, and the constructor records this by
 * setting Centroid to the origin.
 */
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class CShapeEccentricWeldGroup : EccentricWeldGroup
    {
        public CShapeEccentricWeldGroup(double size, double fexxEffective, double lengthX, double lengthY, double ecc, double demandX, double demandY,
            bool legsTowardsEccentricity = true)
            : base(ecc, demandX, demandY, size, fexxEffective)
        {
            Debugging.AssertCondition(lengthX > 0, "must have a positive leg length");
            Debugging.AssertCondition(lengthY > 0, "must have a positive depth");

            // Execute materialises the shifted lines, so WeldGroup holds geometry already centred
            // on the origin, which matches the Centroid assigned next.
            WeldGroup = MakeWeldGroup(lengthX, lengthY, legsTowardsEccentricity).Execute();
            Centroid = Point3D.Origin;

            CharacteristicLength = lengthY;
        }
        private static IEnumerable<ILine3D> MakeWeldGroup(double width, double depth, bool legsTowardsEccentricity)
        {
            // if legs are Towards eccentricity == true, then legsfact = 1;
            // otherwise legs = -1;
            var legsFact = legsTowardsEccentricity ? 1.0 : -1.0;
            // legsFact puts the leg ends on +x when the legs face the eccentricity and on -x
            // otherwise. With width 4 and depth 10, the ends are at x = 4 or x = -4, and y = -5 or
            // y = 5.
            var xd = new Point3D(legsFact * width, -0.5 * depth);
            var mcgill = new Point3D(0, -0.5 * depth);
            var wisconsin = new Point3D(0, 0.5 * depth);
            var columbia = new Point3D(legsFact * width, 0.5 * depth);

            var temp = new List<Line3D> { new(xd, mcgill), new(mcgill, wisconsin), new(wisconsin, columbia) };
            var cg = CalcCentroid(temp);
            // Each line is moved by the negative of the outline's centroid. As a result, the group
            // centroid sits at the origin and no longer at the web.
            return temp.TeeSequence(i => i.MoveBy(-cg.X, -cg.Y, 0));
        }
    }
}

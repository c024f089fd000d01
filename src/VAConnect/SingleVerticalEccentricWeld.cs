using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// A single vertical weld line of the given length, centred on the origin.
    /// </summary>
    public class SingleVerticalEccentricWeld : EccentricWeldGroup
    {

        /// <summary>
        /// for columns; bolted with no moments, to a shallow plate using a long vertical weld
        /// </summary>
        public SingleVerticalEccentricWeld(double size, double fexxEffective, double length, double ecc, double demandX, double demandY)
            : base(ecc, demandX, demandY, size, fexxEffective)
        {
            Debugging.AssertCondition(length > 0, "must have a positive depth");

            WeldGroup = new List<ILine3D>
            {
                new Line3D(0, -0.5 * length, 0, 0.5 * length), 
            };
            Centroid = Point3D.Origin;
            // Characteristic length is the full weld length.
            CharacteristicLength = length;
        }

    }
}

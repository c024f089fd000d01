/*
 * Names an anchor position and serves its coordinates as an IPoint3D, reading them from the
 * wrapped location on each access.
 */
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect
{
    public class AnchorGeometryBolt : IPoint3D
    {
        public readonly string Name;
        private readonly IPoint3D mLocation;
        public AnchorGeometryBolt(IPoint3D location, string name)
        {
            this.mLocation = location;
            this.Name = name;
        }
        public AnchorGeometryBolt(AnchorGeometryBolt bolt)
        {
            // The copy shares the same location object, so it reports whatever that object holds.
            this.mLocation = bolt.mLocation;
            this.Name = bolt.Name;
        }
        public double X { get { return this.mLocation.X; } }
        public double Y { get { return this.mLocation.Y; } }
        public double Z { get { return this.mLocation.Z; } }
    }
}

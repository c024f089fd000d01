using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// The plane through an origin spanned by two directions.
    /// </summary>
    public class Plane3D
    {
        private readonly Vector3D mNormal;
        private readonly Point3D mOrigin;

        public Plane3D(IVector3D u, IVector3D v, IPoint3D origin)
        {
            mNormal = new Vector3D(u.Cross(v), true);
            mOrigin = new Point3D(origin);
        }

        /// <summary>The mirror image of the point in the plane.</summary>
        public Point3D Mirror(IPoint3D p)
        {
            double d = (p.X - mOrigin.X) * mNormal.X + (p.Y - mOrigin.Y) * mNormal.Y + (p.Z - mOrigin.Z) * mNormal.Z;
            return p.WithAdd(-2 * d * mNormal.X, -2 * d * mNormal.Y, -2 * d * mNormal.Z);
        }
    }
}

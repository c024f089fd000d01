using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// An axis-aligned box. A new box is empty and grows to hold the points it is given.
    /// </summary>
    public class Box3D : IBox3D
    {
        private Point3D mMin;
        private Point3D mMax;

        public Box3D()
        {
            mMin = new Point3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            mMax = new Point3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
        }

        public Box3D(IBox3D box)
        {
            mMin = new Point3D(box.MinimumPoint);
            mMax = new Point3D(box.MaximumPoint);
        }

        public IPoint3D MinimumPoint => mMin;
        public IPoint3D MaximumPoint => mMax;

        public void ExpandToInclude(IPoint3D p)
        {
            mMin = new Point3D(Math.Min(mMin.X, p.X), Math.Min(mMin.Y, p.Y), Math.Min(mMin.Z, p.Z));
            mMax = new Point3D(Math.Max(mMax.X, p.X), Math.Max(mMax.Y, p.Y), Math.Max(mMax.Z, p.Z));
        }

        /// <summary>
        /// Makes the Y extent the given height, moving both ends equally about the centre.
        /// </summary>
        public void SetHeight(double height)
        {
            double center = 0.5 * (mMin.Y + mMax.Y);
            mMin.Y = center - 0.5 * height;
            mMax.Y = center + 0.5 * height;
        }
    }
}

using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A point that can be moved. Polygons hand out their corners as these, so changing one changes
    /// the polygon.
    /// </summary>
    public class Point3D : IPoint3D
    {
        #region Constructors

        public Point3D() { }

        public Point3D(double x, double y) : this(x, y, 0) { }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(IPoint3D p) : this(p.X, p.Y, p.Z) { }

        #endregion

        /// <summary>A new point at the origin each time, so no caller can move the origin.</summary>
        public static Point3D Origin => new Point3D();

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public void MoveBy(double dx, double dy, double dz = 0)
        {
            X += dx;
            Y += dy;
            Z += dz;
        }

        /// <summary>
        /// Turns the point by the angle (radians, right-handed) about the axis through the centre.
        /// </summary>
        public void RotateAbout(IPoint3D center, double angle, IVector3D axis)
        {
            double len = axis.Length;
            double kx = axis.X / len, ky = axis.Y / len, kz = axis.Z / len;
            double vx = X - center.X, vy = Y - center.Y, vz = Z - center.Z;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double dot = kx * vx + ky * vy + kz * vz;
            // Rodrigues: v cosθ + (k × v) sinθ + k (k·v)(1 − cosθ)
            X = center.X + vx * cos + (ky * vz - kz * vy) * sin + kx * dot * (1 - cos);
            Y = center.Y + vy * cos + (kz * vx - kx * vz) * sin + ky * dot * (1 - cos);
            Z = center.Z + vz * cos + (kx * vy - ky * vx) * sin + kz * dot * (1 - cos);
        }

        /// <summary>A turned copy; this point stays where it is.</summary>
        public Point3D WithRotateAbout(IPoint3D center, double angle, IVector3D axis)
        {
            var p = new Point3D(this);
            p.RotateAbout(center, angle, axis);
            return p;
        }

        /// <summary>Reads X, Y and Z.</summary>
        public void Read(BinaryReader stream)
        {
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            Z = stream.ReadDouble();
        }

        public static Point3D operator +(Point3D a, Point3D b) => new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public override string ToString() => $"({X}, {Y}, {Z})";
    }

    /// <summary>
    /// A point that never changes.
    /// </summary>
    public sealed class ImmutablePoint3D : IPoint3D
    {
        public ImmutablePoint3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A location in space. Everything else about points is in <see cref="IPoint3DExtensions"/>, so
    /// any class with coordinates (bolts, mesh nodes) can be a point.
    /// </summary>
    public interface IPoint3D
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }

    /// <summary>
    /// Operations on points. None of them changes the point it is called on.
    /// </summary>
    public static class IPoint3DExtensions
    {
        #region Single points

        /// <summary>
        /// A new point moved by the given amounts.
        /// </summary>
        public static Point3D WithAdd(this IPoint3D p, double dx, double dy = 0, double dz = 0) =>
            new Point3D(p.X + dx, p.Y + dy, p.Z + dz);

        /// <summary>
        /// A new point moved by the coordinates of another point.
        /// </summary>
        public static Point3D WithAdd(this IPoint3D p, IPoint3D offset) =>
            p.WithAdd(offset.X, offset.Y, offset.Z);

        /// <summary>
        /// A new point with every coordinate multiplied by the factor.
        /// </summary>
        public static Point3D WithMultiply(this IPoint3D p, double factor) =>
            new Point3D(p.X * factor, p.Y * factor, p.Z * factor);

        /// <summary>
        /// A new point with the same X and Y and the given Z.
        /// </summary>
        public static Point3D WithZ(this IPoint3D p, double z) => new Point3D(p.X, p.Y, z);

        public static double DistanceSquaredTo(this IPoint3D a, IPoint3D b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        public static double DistanceTo(this IPoint3D a, IPoint3D b) => Math.Sqrt(a.DistanceSquaredTo(b));

        /// <summary>
        /// True when the two points are no farther apart than the tolerance.
        /// </summary>
        public static bool IsClose(this IPoint3D a, IPoint3D b, double tolerance) => a.DistanceTo(b) <= tolerance;

        public static ImmutablePoint3D ToImmutable(this IPoint3D p) => new ImmutablePoint3D(p.X, p.Y, p.Z);

        /// <summary>
        /// The coordinate along one axis.
        /// </summary>
        public static double XYZ(this IPoint3D p, Cartesian axis)
        {
            switch (axis)
            {
                case Cartesian.X: return p.X;
                case Cartesian.Y: return p.Y;
                case Cartesian.Z: return p.Z;
                default: throw new ArgumentOutOfRangeException(nameof(axis));
            }
        }

        /// <summary>
        /// "(x, y)" with the given number of decimals; a negative precision gives three.
        /// </summary>
        public static string PrintXY(this IPoint3D p, int precision = -1)
        {
            string format = "F" + (precision < 0 ? 3 : precision);
            return $"({p.X.ToString(format, CultureInfo.CurrentCulture)}, {p.Y.ToString(format, CultureInfo.CurrentCulture)})";
        }

        #endregion

        #region Point sets

        /// <summary>
        /// True when any of the points lies within the radius of the location.
        /// </summary>
        public static bool AnyAt(this IEnumerable<IPoint3D> points, IPoint3D location, double radius) =>
            points.Any(p => p.DistanceTo(location) <= radius);

        /// <summary>
        /// The points in order, leaving out each one that lies within the tolerance of an earlier one.
        /// </summary>
        public static IEnumerable<T> DistinctByLocation<T>(this IEnumerable<T> points, double tolerance = 1e-6) where T : IPoint3D
        {
            var kept = new List<T>();
            foreach (var p in points)
            {
                if (!kept.Any(k => k.DistanceTo(p) <= tolerance))
                {
                    kept.Add(p);
                    yield return p;
                }
            }
        }

        /// <summary>
        /// The mean of the points.
        /// </summary>
        public static IPoint3D Average<T>(this IEnumerable<T> points) where T : IPoint3D
        {
            var list = points.ToList();
            if (list.Count == 0)
                throw new InvalidOperationException("The average of no points is undefined.");
            return new ImmutablePoint3D(list.Average(p => p.X), list.Average(p => p.Y), list.Average(p => p.Z));
        }

        /// <summary>
        /// The smallest axis-aligned box holding every point.
        /// </summary>
        public static IBox3D Bounds<T>(this IEnumerable<T> points) where T : IPoint3D
        {
            var box = new Box3D();
            foreach (var p in points)
                box.ExpandToInclude(p);
            return box;
        }

        #endregion
    }
}

using System;
using System.Globalization;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A direction with a magnitude. A line is a vector too: end minus start.
    /// </summary>
    public interface IVector3D
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
        double Length { get; }
    }

    /// <summary>
    /// Operations on vectors. None of them changes the vector it is called on.
    /// </summary>
    public static class IVector3DExtensions
    {
        /// <summary>Lengths and angles below this count as zero.</summary>
        private const double Tolerance = 1e-9;

        public static IVector3D WithMultiply(this IVector3D v, double factor) =>
            new Vector3D(v.X * factor, v.Y * factor, v.Z * factor);

        public static IVector3D WithAdd(this IVector3D a, IVector3D b) =>
            new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static double Dot(this IVector3D a, IVector3D b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        /// <summary>
        /// The right-handed cross product, this × other.
        /// </summary>
        public static IVector3D Cross(this IVector3D a, IVector3D b) =>
            new Vector3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>
        /// The angle between the two, from 0 to π, with no sign.
        /// </summary>
        public static double Angle(this IVector3D a, IVector3D b)
        {
            double la = a.Length, lb = b.Length;
            if (la < Tolerance || lb < Tolerance)
                return 0;
            double cos = a.Dot(b) / (la * lb);
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }

        public static bool IsZeroLength(this IVector3D v) => v.Length < Tolerance;

        /// <summary>
        /// True when the two point the same way or opposite ways, within the angle tolerance
        /// (radians).
        /// </summary>
        public static bool IsParallel(this IVector3D a, IVector3D b, double tolerance = 1e-6)
        {
            double angle = a.Angle(b);
            return angle <= tolerance || angle >= Math.PI - tolerance;
        }

        /// <summary>
        /// True when the two are at right angles, within the angle tolerance (radians).
        /// </summary>
        public static bool IsOrthogonal(this IVector3D a, IVector3D b, double tolerance = 1e-6) =>
            Math.Abs(a.Angle(b) - Math.PI / 2) <= tolerance;

        /// <summary>
        /// True when the vector points along the global axis; the opposite sense counts when
        /// allowOpposite is set.
        /// </summary>
        public static bool IsAligned(this IVector3D v, Cartesian axis, bool allowOpposite)
        {
            IVector3D global = axis == Cartesian.X ? Vector3D.GlobalX
                : axis == Cartesian.Y ? Vector3D.GlobalY
                : axis == Cartesian.Z ? Vector3D.GlobalZ
                : throw new ArgumentOutOfRangeException(nameof(axis));
            double angle = v.Angle(global);
            return angle <= 1e-6 || (allowOpposite && angle >= Math.PI - 1e-6);
        }

        /// <summary>
        /// "&lt;x, y, z&gt;" with the given number of decimals; a negative precision gives three.
        /// </summary>
        public static string PrintVector(this IVector3D v, int precision = -1)
        {
            string format = "F" + (precision < 0 ? 3 : precision);
            return "<" + v.X.ToString(format, CultureInfo.CurrentCulture) + ", "
                + v.Y.ToString(format, CultureInfo.CurrentCulture) + ", "
                + v.Z.ToString(format, CultureInfo.CurrentCulture) + ">";
        }
    }
}

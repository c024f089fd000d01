using System;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// The six directions along the global axes.
    /// </summary>
    public enum VectorDirection
    {
        PlusX,
        MinusX,
        PlusY,
        MinusY,
        PlusZ,
        MinusZ
    }

    /// <summary>
    /// A vector given by its components.
    /// </summary>
    public class Vector3D : IVector3D
    {
        #region Constructors

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>A copy, scaled to unit length when normalize is set.</summary>
        public Vector3D(IVector3D v, bool normalize) : this(v.X, v.Y, v.Z)
        {
            if (normalize)
                Normalize();
        }

        /// <summary>The vector from one point to another.</summary>
        public Vector3D(IPoint3D from, IPoint3D to) : this(to.X - from.X, to.Y - from.Y, to.Z - from.Z) { }

        /// <summary>The vector from one point to another, scaled to unit length when normalize is set.</summary>
        public Vector3D(IPoint3D from, IPoint3D to, bool normalize) : this(from, to)
        {
            if (normalize)
                Normalize();
        }

        public Vector3D(VectorDirection direction)
        {
            switch (direction)
            {
                case VectorDirection.PlusX: X = 1; break;
                case VectorDirection.MinusX: X = -1; break;
                case VectorDirection.PlusY: Y = 1; break;
                case VectorDirection.MinusY: Y = -1; break;
                case VectorDirection.PlusZ: Z = 1; break;
                case VectorDirection.MinusZ: Z = -1; break;
                default: throw new ArgumentOutOfRangeException(nameof(direction));
            }
        }

        #endregion

        public static Vector3D GlobalX => new Vector3D(1, 0, 0);
        public static Vector3D GlobalY => new Vector3D(0, 1, 0);
        public static Vector3D GlobalZ => new Vector3D(0, 0, 1);

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        /// <summary>A zero vector stays zero.</summary>
        private void Normalize()
        {
            double len = Length;
            if (len == 0)
                return;
            X /= len;
            Y /= len;
            Z /= len;
        }

        public override string ToString() => this.PrintVector();
    }

    /// <summary>
    /// A vector that never changes, with the global directions.
    /// </summary>
    public sealed class ImmutableVector : IVector3D
    {
        public ImmutableVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static ImmutableVector GlobalX { get; } = new ImmutableVector(1, 0, 0);
        public static ImmutableVector GlobalY { get; } = new ImmutableVector(0, 1, 0);
        public static ImmutableVector GlobalZ { get; } = new ImmutableVector(0, 0, 1);
        public static ImmutableVector MinusGlobalZ { get; } = new ImmutableVector(0, 0, -1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public override string ToString() => this.PrintVector();
    }
}

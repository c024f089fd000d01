using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A segment from StartPoint to EndPoint. As a vector it is EndPoint − StartPoint. The ends are
    /// the line's own copies, so moving the line moves no one else's points.
    /// </summary>
    public class Line3D : ILine3D
    {
        /// <summary>Distances below this count as zero.</summary>
        private const double Tolerance = 1e-9;

        private Point3D mStart;
        private Point3D mEnd;

        #region Constructors

        public Line3D() : this(new Point3D(), new Point3D()) { }

        public Line3D(IPoint3D start, IPoint3D end)
        {
            mStart = new Point3D(start);
            mEnd = new Point3D(end);
        }

        public Line3D(double x1, double y1, double x2, double y2) : this(new Point3D(x1, y1), new Point3D(x2, y2)) { }

        public Line3D(ILine3D line) : this(line.StartPoint, line.EndPoint) { }

        /// <summary>
        /// The line from the start along the direction for the length; a negative length runs the
        /// other way.
        /// </summary>
        public Line3D(IVector3D direction, IPoint3D start, double length)
        {
            var unit = new Vector3D(direction, true);
            mStart = new Point3D(start);
            mEnd = start.WithAdd(unit.X * length, unit.Y * length, unit.Z * length);
        }

        #endregion

        #region Properties

        public IPoint3D StartPoint
        {
            get => mStart;
            set => mStart = new Point3D(value);
        }

        public IPoint3D EndPoint
        {
            get => mEnd;
            set => mEnd = new Point3D(value);
        }

        public double X => mEnd.X - mStart.X;
        public double Y => mEnd.Y - mStart.Y;
        public double Z => mEnd.Z - mStart.Z;
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        #endregion

        #region Points and pieces

        public Point3D MidPoint() => PointAtRatio(0.5);

        public Point3D PointAtRatio(double ratio) => mStart.WithAdd(ratio * X, ratio * Y, ratio * Z);

        public IEnumerable<ILine3D> SubLines(int n)
        {
            for (int i = 0; i < n; i++)
                yield return new Line3D(PointAtRatio((double)i / n), PointAtRatio((double)(i + 1) / n));
        }

        /// <summary>
        /// A copy moved by the distance along the direction.
        /// </summary>
        public Line3D WithOffset(double distance, IVector3D direction)
        {
            var unit = new Vector3D(direction, true);
            var line = new Line3D(this);
            line.MoveBy(unit.X * distance, unit.Y * distance, unit.Z * distance);
            return line;
        }

        #endregion

        #region Distances

        /// <summary>The ratio along the infinite line of the foot of the perpendicular from p.</summary>
        private double FootRatio(IPoint3D p)
        {
            double len2 = X * X + Y * Y + Z * Z;
            if (len2 < Tolerance * Tolerance)
                return 0;
            return ((p.X - mStart.X) * X + (p.Y - mStart.Y) * Y + (p.Z - mStart.Z) * Z) / len2;
        }

        public double ShortestDistanceToSegment(IPoint3D p) =>
            PointAtRatio(Math.Max(0, Math.Min(1, FootRatio(p)))).DistanceTo(p);

        public double ShortestDistanceToInfiniteLine(IPoint3D p) => PointAtRatio(FootRatio(p)).DistanceTo(p);

        public bool IsPointOnEndPoints(IPoint3D p) =>
            mStart.DistanceTo(p) <= Tolerance || mEnd.DistanceTo(p) <= Tolerance;

        #endregion

        #region Comparisons of segments

        /// <summary>Same start and same end.</summary>
        public bool IsIdenticalSegment(Line3D other) =>
            mStart.DistanceTo(other.mStart) <= Tolerance && mEnd.DistanceTo(other.mEnd) <= Tolerance;

        /// <summary>The other's start is this end and its end is this start.</summary>
        public bool IsReversedSegment(Line3D other) =>
            mStart.DistanceTo(other.mEnd) <= Tolerance && mEnd.DistanceTo(other.mStart) <= Tolerance;

        /// <summary>On one straight line and sharing some length.</summary>
        public bool IsOverlapping(Line3D other)
        {
            if (ShortestDistanceToInfiniteLine(other.mStart) > Tolerance || ShortestDistanceToInfiniteLine(other.mEnd) > Tolerance)
                return false;
            double a = FootRatio(other.mStart), b = FootRatio(other.mEnd);
            double lo = Math.Max(0, Math.Min(a, b)), hi = Math.Min(1, Math.Max(a, b));
            return (hi - lo) * Length > Tolerance;
        }

        #endregion

        #region Moves

        public void MoveBy(double dx, double dy, double dz = 0)
        {
            mStart.MoveBy(dx, dy, dz);
            mEnd.MoveBy(dx, dy, dz);
        }

        public void RotateAbout(IPoint3D center, double angle, IVector3D axis)
        {
            mStart.RotateAbout(center, angle, axis);
            mEnd.RotateAbout(center, angle, axis);
        }

        #endregion

        /// <summary>Reads the start point, then the end point.</summary>
        public void Read(BinaryReader stream)
        {
            mStart.Read(stream);
            mEnd.Read(stream);
        }

        public override string ToString() => $"{mStart} - {mEnd}";
    }
}

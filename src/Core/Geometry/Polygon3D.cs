using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A closed outline in the XY plane, given by its corners in order. The corners are live
    /// points: moving one of them reshapes the polygon, and area and centroid follow.
    /// </summary>
    public class Polygon3D : IPolygon3D
    {
        /// <summary>Distances below this count as zero (a point this close to a side is on it).</summary>
        private const double Tolerance = 1e-9;

        private readonly List<Point3D> mCorners = new List<Point3D>();

        #region Constructors

        public Polygon3D() { }

        /// <summary>A copy with its own corners.</summary>
        public Polygon3D(IPolygon3D polygon) : this(polygon.CornerPoints) { }

        public Polygon3D(IEnumerable<IPoint3D> corners)
        {
            foreach (var c in corners)
                AddCorner(c);
        }

        public Polygon3D(params IPoint3D[] corners) : this((IEnumerable<IPoint3D>)corners) { }

        /// <summary>
        /// A regular polygon whose corners lie on the circle of the radius about the centre,
        /// counter-clockwise from +X.
        /// </summary>
        public Polygon3D(double radius, int sides, IPoint3D center)
        {
            for (int i = 0; i < sides; i++)
            {
                double a = 2 * Math.PI * i / sides;
                mCorners.Add(new Point3D(center.X + radius * Math.Cos(a), center.Y + radius * Math.Sin(a), center.Z));
            }
        }

        /// <summary>
        /// The axis-aligned rectangle between the limits, or null when it has no area.
        /// </summary>
        public static Polygon3D TryConstructRectangle(double xMin, double xMax, double yMin, double yMax)
        {
            if (!(xMax - xMin > Tolerance) || !(yMax - yMin > Tolerance))
                return null;
            return new Polygon3D(new Point3D(xMin, yMin), new Point3D(xMax, yMin), new Point3D(xMax, yMax), new Point3D(xMin, yMax));
        }

        /// <summary>
        /// The polygon of the corners, or null when they enclose no area.
        /// </summary>
        public static Polygon3D TryConstructPolygon3D(IEnumerable<IPoint3D> corners)
        {
            var p = new Polygon3D(corners);
            return p.mCorners.Count >= 3 && p.Area > Tolerance ? p : null;
        }

        /// <summary>Adds a corner after the last one; the flag marks the last corner and changes nothing.</summary>
        public void AddCorner(IPoint3D corner, bool lastCorner = false) => mCorners.Add(new Point3D(corner));

        #endregion

        #region Corners and sides

        /// <summary>The live corners, in order.</summary>
        public IReadOnlyList<Point3D> CornerPoints => mCorners;

        IEnumerable<IPoint3D> IPolygon3D.CornerPoints => mCorners;

        public int SideCount => mCorners.Count;

        /// <summary>The side from corner i to the next corner (the last side closes the loop).</summary>
        public ILine3D Side(int index) => new Line3D(mCorners[index], mCorners[(index + 1) % mCorners.Count]);

        public IEnumerable<ILine3D> Sides => Enumerable.Range(0, SideCount).Select(Side).ToList();

        #endregion

        #region Area and extents

        /// <summary>Twice the signed area; positive when the corners run counter-clockwise.</summary>
        private double SignedArea2()
        {
            double sum = 0;
            for (int i = 0; i < mCorners.Count; i++)
            {
                var a = mCorners[i];
                var b = mCorners[(i + 1) % mCorners.Count];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum;
        }

        public double Area => Math.Abs(SignedArea2()) / 2;

        /// <summary>The centroid of the enclosed area; the mean of the corners when there is no area.</summary>
        public IPoint3D Centroid
        {
            get
            {
                double a2 = SignedArea2();
                if (Math.Abs(a2) <= Tolerance * Tolerance || mCorners.Count < 3)
                    return mCorners.Count == 0 ? new Point3D() : (IPoint3D)new Point3D(mCorners.Average());
                double cx = 0, cy = 0;
                for (int i = 0; i < mCorners.Count; i++)
                {
                    var a = mCorners[i];
                    var b = mCorners[(i + 1) % mCorners.Count];
                    double cross = a.X * b.Y - b.X * a.Y;
                    cx += (a.X + b.X) * cross;
                    cy += (a.Y + b.Y) * cross;
                }
                return new Point3D(cx / (3 * a2), cy / (3 * a2), mCorners.Average(c => c.Z));
            }
        }

        public IBox3D GetBounds() => mCorners.Bounds();

        public IPoint3D ExtremeMaximum => GetBounds().MaximumPoint;
        public IPoint3D ExtremeMinimum => GetBounds().MinimumPoint;
        public double MaximumLengthX => GetBounds().Width();
        public double MaximumLengthY => GetBounds().Height();

        /// <summary>Four corners with right angles at each.</summary>
        public bool IsARectangle() =>
            SideCount == 4 && Enumerable.Range(0, 4).All(i => Side(i).IsOrthogonal(Side((i + 1) % 4)));

        #endregion

        #region Moves

        public void MoveBy(double dx, double dy, double dz = 0)
        {
            foreach (var c in mCorners)
                c.MoveBy(dx, dy, dz);
        }

        /// <summary>Moves the polygon so its area centroid is at the target.</summary>
        public void MoveCentroidTo(IPoint3D target)
        {
            var c = Centroid;
            MoveBy(target.X - c.X, target.Y - c.Y, target.Z - c.Z);
        }

        public void RotateAbout(IPoint3D center, double angle, IVector3D axis)
        {
            foreach (var c in mCorners)
                c.RotateAbout(center, angle, axis);
        }

        #endregion

        #region Points against the polygon

        /// <summary>True when the point is inside or on the boundary.</summary>
        public bool IsPointContained(IPoint3D p) => IsPointContained(p, true, out _, out _, out _, Tolerance);

        /// <summary>
        /// Whether the point is inside. onBoundary: it lies on a side (outSide is the first such
        /// side, else −1); clip: it lies on a corner. A point on the boundary counts as contained
        /// when includeOnBoundary is set.
        /// </summary>
        public bool IsPointContained(IPoint3D p, bool includeOnBoundary, out bool onBoundary, out bool clip, out int outSide, double tolerance)
        {
            clip = mCorners.Any(c => Math.Abs(c.X - p.X) <= tolerance && Math.Abs(c.Y - p.Y) <= tolerance);
            outSide = -1;
            for (int i = 0; i < SideCount && outSide < 0; i++)
            {
                if (DistanceToSide2D(i, p) <= tolerance)
                    outSide = i;
            }
            onBoundary = outSide >= 0;
            if (onBoundary)
                return includeOnBoundary;
            return IsInside2D(p.X, p.Y);
        }

        /// <summary>Even-odd ray test, for points off the boundary.</summary>
        private bool IsInside2D(double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = mCorners.Count - 1; i < mCorners.Count; j = i++)
            {
                var a = mCorners[i];
                var b = mCorners[j];
                if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>The plan distance from the point to side i.</summary>
        private double DistanceToSide2D(int i, IPoint3D p)
        {
            var a = mCorners[i];
            var b = mCorners[(i + 1) % mCorners.Count];
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len2 = dx * dx + dy * dy;
            double t = len2 <= 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2));
            double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return Math.Sqrt(ex * ex + ey * ey);
        }

        public IPoint3D OutwardRayCrossing(IPoint3D p, double angle)
        {
            double ux = Math.Cos(angle), uy = Math.Sin(angle);
            double best = double.PositiveInfinity;
            for (int i = 0; i < SideCount; i++)
            {
                var a = mCorners[i];
                var b = mCorners[(i + 1) % mCorners.Count];
                if (RaySegment(p.X, p.Y, ux, uy, a, b, out double t) && t > Tolerance && t < best)
                    best = t;
            }
            return double.IsInfinity(best) ? null : new Point3D(p.X + best * ux, p.Y + best * uy, p.Z);
        }

        /// <summary>Where the ray (origin, direction u) meets segment ab, as the distance t along the ray.</summary>
        private static bool RaySegment(double ox, double oy, double ux, double uy, IPoint3D a, IPoint3D b, out double t)
        {
            double sx = b.X - a.X, sy = b.Y - a.Y;
            double denom = ux * sy - uy * sx;
            t = 0;
            if (Math.Abs(denom) < 1e-15)
                return false;
            double wx = a.X - ox, wy = a.Y - oy;
            t = (wx * sy - wy * sx) / denom;
            double s = (wx * uy - wy * ux) / denom;
            return t >= 0 && s >= -1e-12 && s <= 1 + 1e-12;
        }

        public double S(IPoint3D p)
        {
            double s = 0;
            for (int i = 0; i < SideCount; i++)
            {
                var side = Side(i);
                if (DistanceToSide2D(i, p) <= 1e-6)
                    return s + side.StartPoint.DistanceTo(p);
                s += side.Length;
            }
            return -1;
        }

        /// <summary>
        /// The pieces of the segment that lie inside the polygon, nearest the segment's start first.
        /// </summary>
        public IEnumerable<ILine3D> Intersect(ILine3D line)
        {
            var start = line.StartPoint;
            double len = line.Length;
            if (len <= Tolerance)
                return Enumerable.Empty<ILine3D>();
            double ux = line.X / len, uy = line.Y / len;
            var cuts = new List<double> { 0, len };
            for (int i = 0; i < SideCount; i++)
            {
                if (RaySegment(start.X, start.Y, ux, uy, mCorners[i], mCorners[(i + 1) % mCorners.Count], out double t) && t < len)
                    cuts.Add(t);
            }
            cuts.Sort();
            var pieces = new List<ILine3D>();
            for (int i = 0; i + 1 < cuts.Count; i++)
            {
                double a = cuts[i], b = cuts[i + 1], m = 0.5 * (a + b);
                if (b - a > Tolerance && IsPointContained(new Point3D(start.X + m * ux, start.Y + m * uy, start.Z)))
                    pieces.Add(new Line3D(line.PointAtRatio(a / len), line.PointAtRatio(b / len)));
            }
            return pieces;
        }

        #endregion

        #region Polygons against the polygon

        /// <summary>
        /// True when the other polygon lies inside this one; where allowIntersection is set it may
        /// touch this boundary.
        /// </summary>
        public bool IsPolygonContained(IPolygon3D other, bool allowIntersection = true)
        {
            var corners = other.CornerPoints.ToList();
            // every corner, and the middle of every side, inside (or on the boundary when allowed)
            var probes = corners.Concat(other.Sides.Select(s => s.MidPoint()));
            foreach (var p in probes)
            {
                if (!IsPointContained(p, allowIntersection, out _, out _, out _, Tolerance))
                    return false;
            }
            // no side of the other crosses a side of this one
            foreach (var s in other.Sides)
            {
                for (int i = 0; i < SideCount; i++)
                {
                    if (ProperCross(s.StartPoint, s.EndPoint, mCorners[i], mCorners[(i + 1) % mCorners.Count]))
                        return false;
                }
            }
            if (!allowIntersection)
            {
                // a corner of this one on the other's boundary is a touch too
                var otherPolygon = new Polygon3D(corners);
                foreach (var c in mCorners)
                {
                    otherPolygon.IsPointContained(c, true, out bool on, out _, out _, Tolerance);
                    if (on)
                        return false;
                }
            }
            return true;
        }

        bool IPolygon3D.IsPolygonContained(IPolygon3D other, bool strictContainment) =>
            IsPolygonContained(other, !strictContainment);

        /// <summary>True when the two cross at one point inside both segments.</summary>
        private static bool ProperCross(IPoint3D a, IPoint3D b, IPoint3D c, IPoint3D d)
        {
            double d1 = Orient(c, d, a), d2 = Orient(c, d, b), d3 = Orient(a, b, c), d4 = Orient(a, b, d);
            return ((d1 > Tolerance && d2 < -Tolerance) || (d1 < -Tolerance && d2 > Tolerance))
                && ((d3 > Tolerance && d4 < -Tolerance) || (d3 < -Tolerance && d4 > Tolerance));
        }

        private static double Orient(IPoint3D a, IPoint3D b, IPoint3D c) =>
            (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);

        public bool Overlaps(IPolygon3D other) =>
            Polygon3DClipper.Default.Intersect(this, other, out var common) && common.Sum(p => p.Area) > Tolerance;

        public bool IsSameLocation(IPolygon3D other)
        {
            var others = other.CornerPoints.ToList();
            return others.Count == mCorners.Count
                && mCorners.All(c => others.Any(o => o.DistanceTo(c) <= Tolerance))
                && others.All(o => mCorners.Any(c => c.DistanceTo(o) <= Tolerance));
        }

        #endregion

        /// <summary>Reads the corner count, then each corner's X, Y and Z.</summary>
        public void Read(BinaryReader stream)
        {
            mCorners.Clear();
            int count = stream.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var p = new Point3D();
                p.Read(stream);
                mCorners.Add(p);
            }
        }
    }
}

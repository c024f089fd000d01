using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// The convex hull of points in the XY plane, each point first grown into an axis-aligned
    /// square reaching the offset to either side. With an offset of 1.5 hef this gives the
    /// projected concrete breakout area of a group of anchors.
    /// </summary>
    public class Convex2DHull
    {
        private readonly double mOffset;
        private readonly List<(double X, double Y)> mPoints = new List<(double X, double Y)>();

        public Convex2DHull(double offset)
        {
            mOffset = offset;
        }

        public void AddPoint(double x, double y)
        {
            if (mOffset > 0)
            {
                mPoints.Add((x - mOffset, y - mOffset));
                mPoints.Add((x + mOffset, y - mOffset));
                mPoints.Add((x + mOffset, y + mOffset));
                mPoints.Add((x - mOffset, y + mOffset));
            }
            else
            {
                mPoints.Add((x, y));
            }
        }

        /// <summary>
        /// The hull, counter-clockwise, without collinear corners (monotone chain).
        /// </summary>
        public Polygon3D Hull
        {
            get
            {
                var pts = mPoints.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
                if (pts.Count < 3)
                    return new Polygon3D(pts.Select(p => (IPoint3D)new Point3D(p.X, p.Y)));
                var hull = new List<(double X, double Y)>();
                for (int pass = 0; pass < 2; pass++)
                {
                    int start = hull.Count;
                    foreach (var p in pts)
                    {
                        while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                            hull.RemoveAt(hull.Count - 1);
                        hull.Add(p);
                    }
                    hull.RemoveAt(hull.Count - 1);
                    pts.Reverse();
                }
                return new Polygon3D(hull.Select(p => (IPoint3D)new Point3D(p.X, p.Y)));
            }
        }

        private static double Cross((double X, double Y) o, (double X, double Y) a, (double X, double Y) b) =>
            (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
    }
}

/*
 * Computes how much of a bending line the anchor bolts on one side of a base connection cover. The
 * constructor stores the bolts, the line and the offset x, then calls SetEffectiveWidth. That
 * method projects each bolt onto the line and lays a segment of 2·x centred on it, clamped to the
 * line's ends. It then sorts the segments along the line, trims overlaps and sums what is left.
 * Finally f is set from the column centre and the first bolt, measured across the line's axis.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public class TensionSideInfo
    {
        /// <summary>
        /// Set in the constructor as the absolute X or Y offset from the column centre to the first
        /// bolt, whichever axis the bending line is not parallel to.
        /// </summary>
        public readonly double f;
        public readonly double x;

        public double EffectiveWidth { get { return mEffectiveWidth; } }
        private double mEffectiveWidth;

        public readonly ILine3D BendingLine;
        public readonly IEnumerable<DesignGuideAnchorBolt> Bolts;

        public IEnumerable<Line3D> Widths { get { return mWidths; } }
        /// <summary>
        /// One segment per bolt, sorted by position along the bending line with overlaps trimmed;
        /// stays empty when x is 0.
        /// </summary>
        private List<Line3D> mWidths;

        public TensionSideInfo(double _x, IPoint3D columnCenter, ILine3D bendingLine, IEnumerable<DesignGuideAnchorBolt> bolts)
        {
            Debugging.AssertCondition(_x >= 0, "_x should not be negative in TensionSideInfo");
            Debugging.AssertObject(columnCenter, "column center can't be null in TensionSideInfo");
            Debugging.AssertObject(bendingLine, "line cannot be null in TensionSideInfo");
            Debugging.AssertObject(bolts, "failed while finding effective anchor bolts");
            Debugging.AssertCondition(bolts.Count() > 1, "should always have at least two bolts");

            x = _x;
            BendingLine = bendingLine;
            Bolts = bolts;

            // SetEffectiveWidth reads x, BendingLine and Bolts, so it must run after they are
            // assigned.
            SetEffectiveWidth();

            // A line parallel to the Y axis gives an X offset; any other line must be parallel to
            // the X axis and gives a Y offset.
            if (BendingLine.IsParallel(new Line3D(new Point3D(), new Point3D(0, 1, 0))))
            {
                f = Math.Abs(columnCenter.X - Bolts.First().X);
            }
            else
            {
                Debugging.AssertCondition(BendingLine.IsParallel(new Line3D(new Point3D(), new Point3D(1, 0, 0))),
                    "bad set of bolts in TensionSideInfo");
                f = Math.Abs(columnCenter.Y - Bolts.First().Y);
            }
        }

        private void SetEffectiveWidth()
        {
            mEffectiveWidth = 0;
            mWidths = new List<Line3D>();
            var ratios = new List<double>();
            if (x > 0)
            {
                foreach (var b in Bolts.Select(b => b.Location))
                {
                    var v = new Vector3D(b, BendingLine.StartPoint);
                    // Treats x as the bolt's perpendicular distance from the line. For example,
                    // with a line length of 10, x = 2 and |v| = √20, the ratio is √(20−4)/10 =
                    // 0.4, giving a segment from 0.2 to 0.6.
                    var testRatio = (Math.Sqrt(Math.Pow(v.Length, 2) - Math.Pow(x, 2))) / BendingLine.Length;
                    var start = testRatio - (x / BendingLine.Length);
                    // A ratio below 0 or above 1 would place the point outside the bending line.
                    start = start < 0 ? 0 : start;
                    var end = testRatio + (x / BendingLine.Length);
                    end = end > 1 ? 1 : end;
                    var startPoint = BendingLine.PointAtRatio(start);
                    var endPoint = BendingLine.PointAtRatio(end);
                    mWidths.Add(new Line3D(startPoint, endPoint));
                    ratios.Add(testRatio);
                }

                // need to remove overlap
                var objects = mWidths.Select(a => new { line = a, ratio = ratios[mWidths.IndexOf(a)] });
                // Sorting makes list neighbours adjacent along the line, so comparing each segment
                // only with the one before it is enough to find overlaps.
                mWidths = objects.OrderBy(o => o.ratio).Select(o => o.line).ToList();
                for (int i = mWidths.Count() - 1; i >= 0; i--)
                {
                    var current = mWidths[i];
                    if (i > 0)
                    {
                        var prev = mWidths[i - 1];
                        if (current.IsIdenticalSegment(prev) || current.IsReversedSegment(prev))
                        {
                            mEffectiveWidth -= current.Length;
                            mWidths.RemoveAt(i);
                        }
                        else if (current.IsOverlapping(prev))
                        {
                            // Segments [0.2, 0.6] and [0.5, 0.9] become [0.2, 0.6] and [0.6, 0.9].
                            current.StartPoint = prev.EndPoint;
                        }
                    }
                    mEffectiveWidth += current.Length;
                }
                Debugging.AssertCondition(mEffectiveWidth <= BendingLine.Length + DoubleUtility.Tolerance,
                    "our overlap removal work failed");
            }
            else
            {
                // With x of 0, no segments are built and the width is fixed at 0.1.
                mEffectiveWidth = 0.1;
            }
        }
    }
}

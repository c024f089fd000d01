/*
 * Turns a MeshArea into a triangle mesh using NetTopologySuite's conforming Delaunay builder.
 * Build reads the outline, holes and embedded outlines as open coordinate rings and splits the
 * outer and embedded rings to an edge length taken from the maximum element area. It gathers ring
 * corners, constraint points and an interior seed grid into a SiteSet, which drops points that lie
 * too close together. It then triangulates repeatedly, adding the centroid of each oversized
 * triangle as a new site, and at the end numbers the nodes, marks them by the outline they lie on
 * and orients each element counterclockwise. MeshArea wraps Build so that a failure comes back as
 * error text, while cancellation still propagates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Prepared;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.Triangulate;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace IXRARIX.Core.Mesher
{
    /// <summary>
    /// Meshes a planar area into triangles by conforming Delaunay triangulation, refined until
    /// no element is larger than the area's maximum element area.
    /// </summary>
    public static class Mesher2D
    {
        private static readonly GeometryFactory sFactory = new GeometryFactory();

        /// <summary>
        /// Meshes the area. Triangles only are formed, whatever quads asks. Returns false with the
        /// error set when meshing fails; cancelling throws from checkCancel.
        /// </summary>
        public static bool MeshArea(MeshArea area, bool quads, double tolerance, Action checkCancel, out Mesh? mesh, out string? error)
        {
            // Both outs are cleared first so that every path leaves them set, with mesh null on
            // any failure.
            mesh = null;
            error = null;

            try
            {
                mesh = Build(area, tolerance, checkCancel);

                // An empty mesh is reported as a failure, so a true return always comes with at
                // least one element.
                if (mesh.ElementCount == 0)
                {
                    error = "The area gave no elements.";
                    mesh = null;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown before the general catch so that checkCancel's
                // exception reaches the caller instead of becoming an error message.
                throw;
            }
            catch (Exception e)
            {
                error = e.Message;
                mesh = null;
            }

            return mesh != null;
        }

        private static Mesh Build(MeshArea area, double tolerance, Action checkCancel)
        {
            double maxArea = area.MeshElementMaximumArea;
            // The length is the leg of a right isosceles triangle of the maximum area: maxArea 50
            // gives sqrt(100) = 10. An unlimited area leaves the length infinite, which turns off
            // both outline splitting and the seed grid.
            double length = double.IsInfinity(maxArea) ? double.PositiveInfinity : Math.Sqrt(2 * maxArea);

            // Ring keeps only X and Y of the corner points and leaves the ring open; Close adds
            // the closing point only where a geometry is built.
            Coordinate[] outer = Ring(area.Boundary);
            Coordinate[][] holes = area.Holes.Select(Ring).ToArray();
            Coordinate[][] embeds = area.Embeds.Select(e => Ring(e.Boundary)).ToArray();

            Polygon plate = sFactory.CreatePolygon(sFactory.CreateLinearRing(Close(outer)), holes.Select(h => sFactory.CreateLinearRing(Close(h))).ToArray());
            // Prepared geometries speed up the many point tests below; Covers accepts points on
            // the boundary, Contains does not.
            IPreparedGeometry inside = PreparedGeometryFactory.Prepare(plate);
            IPreparedGeometry[] embedAreas = embeds.Select(e => PreparedGeometryFactory.Prepare(sFactory.CreatePolygon(Close(e)))).ToArray();

            // Constraint points in a hole or off the plate are dropped.
            List<Coordinate> points = area.InteriorConstraintPoints
                .Select(p => new Coordinate(p.X, p.Y))
                .Where(c => inside.Covers(sFactory.CreatePoint(c)))
                .ToList();

            // The outline and the embedded outlines are split to the element length; the holes
            // keep their own corners so that every hole carries the same nodes.
            List<Coordinate[]> rings = new List<Coordinate[]> { Split(outer, length) };
            rings.AddRange(holes);
            rings.AddRange(embeds.Select(e => Split(e, length)));

            // Points that lie on a constraint edge split it, so the edge and the point meet.
            rings = rings.Select(r => WithPointsOn(r, points, tolerance)).ToList();

            // Ring coordinates go in before the constraint points, so a constraint point closer
            // than the tolerance to a ring coordinate is dropped in favour of it.
            SiteSet sites = new SiteSet(tolerance);
            foreach (Coordinate c in rings.SelectMany(r => r).Concat(points))
            {
                sites.Add(c);
            }

            // A grid of seed points, kept clear of the points already placed, gives the interior
            // an even start.
            if (!double.IsInfinity(length))
            {
                Envelope box = plate.EnvelopeInternal;
                // With a length of 10, h is 9.5, seeds start 4.75 in from the bounding box corner,
                // and each seed must stay at least 3.8 from existing sites and from other seeds.
                double h = 0.95 * length;
                // near is a separate, coarser set prefilled with the current sites; only seeds it
                // accepts are passed on to sites.
                SiteSet near = new SiteSet(0.4 * h);
                foreach (Coordinate c in sites.All)
                {
                    near.Add(c);
                }

                for (double x = box.MinX + h / 2; x < box.MaxX; x += h)
                {
                    checkCancel();

                    for (double y = box.MinY + h / 2; y < box.MaxY; y += h)
                    {
                        Coordinate c = new Coordinate(x, y);

                        // Contains excludes the boundary, so seeds never sit on the outline or a
                        // hole edge, and seeds inside holes are rejected.
                        if (inside.Contains(sFactory.CreatePoint(c)) && near.Add(c))
                        {
                            sites.Add(c);
                        }
                    }
                }
            }

            // Each ring becomes a closed line string, so the split outline segments, hole edges
            // and inserted points all stay as triangle edges.
            NtsGeometry constraints = sFactory.CreateMultiLineString(rings.Select(r => sFactory.CreateLineString(Close(r))).ToArray());

            List<Coordinate[]> triangles;

            // Each pass triangulates all current sites from scratch; the loop ends on the first
            // pass that adds no site.
            for (int pass = 0; ; pass++)
            {
                checkCancel();

                ConformingDelaunayTriangulationBuilder builder = new ConformingDelaunayTriangulationBuilder { Tolerance = tolerance };
                builder.SetSites(sFactory.CreateMultiPointFromCoords(sites.All.ToArray()));
                builder.Constraints = constraints;

                triangles = new List<Coordinate[]>();
                NtsGeometry all = builder.GetTriangles(sFactory);
                bool refined = false;

                for (int i = 0; i < all.NumGeometries; i++)
                {
                    // A triangle polygon repeats its first vertex at the end, so only the first
                    // three coordinates are used.
                    Coordinate[] t = all.GetGeometryN(i).Coordinates;
                    Coordinate centroid = new Coordinate((t[0].X + t[1].X + t[2].X) / 3, (t[0].Y + t[1].Y + t[2].Y) / 3);

                    // The triangulation covers holes and the hull around the sites, so a triangle
                    // is kept only when its centroid is strictly inside the plate.
                    if (!inside.Contains(sFactory.CreatePoint(centroid)))
                    {
                        continue;
                    }

                    triangles.Add(new[] { t[0], t[1], t[2] });

                    // From pass 30 on no sites are added, so at most 31 passes run. A centroid the
                    // SiteSet rejects does not count as refinement, so the loop can also stop with
                    // triangles still larger than maxArea. With an infinite maxArea the test never
                    // holds, and a single pass is made.
                    if (Area(t[0], t[1], t[2]) > maxArea && pass < 30)
                    {
                        refined |= sites.Add(centroid);
                    }
                }

                if (!refined)
                {
                    break;
                }
            }

            // Holes and embeds may be absent; On then returns false for them.
            IndexedFacetDistance onHoles = holes.Length == 0 ? null : new IndexedFacetDistance(sFactory.CreateMultiLineString(holes.Select(r => sFactory.CreateLineString(Close(r))).ToArray()));
            IndexedFacetDistance onOuter = new IndexedFacetDistance(sFactory.CreateLineString(Close(outer)));
            IndexedFacetDistance onEmbeds = embeds.Length == 0 ? null : new IndexedFacetDistance(sFactory.CreateMultiLineString(embeds.Select(r => sFactory.CreateLineString(Close(r))).ToArray()));

            bool On(IndexedFacetDistance facets, Coordinate c) => facets != null && facets.Distance(sFactory.CreatePoint(c)) <= tolerance;

            List<MeshNode> nodes = new List<MeshNode>();
            // Coordinate equality compares X and Y, and triangles from one triangulation share
            // exact vertex values, so each vertex becomes one node however many elements use it.
            Dictionary<Coordinate, MeshNode> byLocation = new Dictionary<Coordinate, MeshNode>();

            MeshNode NodeAt(Coordinate c)
            {
                if (!byLocation.TryGetValue(c, out MeshNode node))
                {
                    // The tests run in order, so a node lying on both a hole and the outer outline
                    // gets 3.
                    int mark = On(onHoles, c) ? 3 : On(onOuter, c) ? 1 : On(onEmbeds, c) ? 2 : 0;
                    // Node ids run 0, 1, 2… in the order vertices are first met while walking the
                    // kept triangles.
                    node = new MeshNode(nodes.Count, c.X, c.Y, mark);
                    nodes.Add(node);
                    byLocation.Add(c, node);
                }

                return node;
            }

            List<MeshElement> elements = new List<MeshElement>();

            foreach (Coordinate[] t in triangles)
            {
                checkCancel();

                Point centroid = sFactory.CreatePoint(new Coordinate((t[0].X + t[1].X + t[2].X) / 3, (t[0].Y + t[1].Y + t[2].Y) / 3));
                // The first embedded region that strictly contains the centroid supplies the mark;
                // with overlapping embeds, the earlier one wins.
                int embed = Array.FindIndex(embedAreas, e => e.Contains(centroid));
                int mark = embed < 0 ? area.Mark : area.Embeds[embed].Mark;

                // The cross product is positive for counterclockwise order, e.g. (0,0),(1,0),(0,1)
                // gives 1; otherwise t1 and t2 are swapped.
                bool counterClockwise = (t[1].X - t[0].X) * (t[2].Y - t[0].Y) - (t[2].X - t[0].X) * (t[1].Y - t[0].Y) > 0;

                elements.Add(counterClockwise
                    ? new MeshElement(NodeAt(t[0]), NodeAt(t[1]), NodeAt(t[2]), mark)
                    : new MeshElement(NodeAt(t[0]), NodeAt(t[2]), NodeAt(t[1]), mark));
            }

            return new Mesh(nodes, elements);
        }

        private static double Area(Coordinate a, Coordinate b, Coordinate c)
        {
            // Half the absolute cross product: (0,0),(2,0),(0,2) gives |2·2 − 0·0| / 2 = 2.
            return Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
        }

        private static Coordinate[] Ring(IPolygon3D polygon)
        {
            return polygon.CornerPoints.Select(p => new Coordinate(p.X, p.Y)).ToArray();
        }

        private static Coordinate[] Close(Coordinate[] ring)
        {
            return ring.Append(ring[0]).ToArray();
        }

        private static Coordinate[] Split(Coordinate[] ring, double length)
        {
            List<Coordinate> result = new List<Coordinate>();

            for (int i = 0; i < ring.Length; i++)
            {
                Coordinate a = ring[i];
                Coordinate b = ring[(i + 1) % ring.Length];
                // A 25-long edge with length 10 gives 3 pieces of about 8.33. Only the start and
                // the inner points are added, since the end is the next edge's start, and the last
                // edge wraps to the first corner.
                int count = double.IsInfinity(length) ? 1 : Math.Max(1, (int)Math.Ceiling(a.Distance(b) / length));

                for (int k = 0; k < count; k++)
                {
                    result.Add(new Coordinate(a.X + (b.X - a.X) * k / count, a.Y + (b.Y - a.Y) * k / count));
                }
            }

            return result.ToArray();
        }

        private static Coordinate[] WithPointsOn(Coordinate[] ring, List<Coordinate> points, double tolerance)
        {
            List<Coordinate> result = new List<Coordinate>();

            for (int i = 0; i < ring.Length; i++)
            {
                Coordinate a = ring[i];
                Coordinate b = ring[(i + 1) % ring.Length];
                LineSegment segment = new LineSegment(a, b);

                result.Add(a);
                // Points within the tolerance of the edge but farther than it from both ends are
                // moved onto the edge and inserted in order along it. Points near a corner are
                // left for the site set to merge with that corner.
                result.AddRange(points
                    .Where(p => segment.Distance(p) <= tolerance && p.Distance(a) > tolerance && p.Distance(b) > tolerance)
                    .OrderBy(p => segment.ProjectionFactor(p))
                    .Select(p => segment.Project(p)));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Points kept apart by at least a distance, found through a grid of cells of that size.
        /// </summary>
        private class SiteSet
        {
            private readonly double mDistance;
            /// <summary>
            /// Cells are as wide as the distance, so any point closer than the distance lies in the
            /// 3×3 block of cells around the new point.
            /// </summary>
            private readonly Dictionary<(long, long), List<Coordinate>> mCells = new Dictionary<(long, long), List<Coordinate>>();
            private readonly List<Coordinate> mAll = new List<Coordinate>();

            public SiteSet(double distance)
            {
                mDistance = distance;
            }

            public IEnumerable<Coordinate> All => mAll;

            /// <summary>Adds the point unless one lies within the distance; true when added.</summary>
            public bool Add(Coordinate c)
            {
                // With a distance of 2, the point (5, -1) falls in cell (2, -1).
                long cx = (long)Math.Floor(c.X / mDistance);
                long cy = (long)Math.Floor(c.Y / mDistance);

                for (long i = cx - 1; i <= cx + 1; i++)
                {
                    for (long j = cy - 1; j <= cy + 1; j++)
                    {
                        // The test is strict, so a point exactly at the distance is accepted.
                        if (mCells.TryGetValue((i, j), out List<Coordinate> cell) && cell.Any(p => p.Distance(c) < mDistance))
                        {
                            return false;
                        }
                    }
                }

                if (!mCells.TryGetValue((cx, cy), out List<Coordinate> own))
                {
                    mCells[(cx, cy)] = own = new List<Coordinate>();
                }

                own.Add(c);
                // mAll keeps insertion order, which sets the order in which sites are handed to
                // the triangulation.
                mAll.Add(c);
                return true;
            }
        }
    }
}

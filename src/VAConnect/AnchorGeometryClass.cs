using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// holds the geometry of an anchor and provides some helper functions
    /// Central to this class is the computation of breakout data
    /// </summary>
    public class AnchorGeometryClass
    {
        #region constants

        public const int MINUS_DIRECTION = 0;
        public const int PLUS_DIRECTION = 1;

        public const int LINE1 = 0;
        public const int LINE2 = 1;

        #endregion

        #region class members
        /// <summary>
        /// the tension bars
        /// </summary>
        public readonly List<AnchorGeometryBolt> tensionBars;

        /// <summary>
        /// shear bars along the x-direction, should all have the same x-value
        /// </summary>
        public readonly List<AnchorGeometryBolt> shearXBars;

        /// <summary>
        /// shear bars along the y-direction, should all have the same y-value
        /// </summary>
        public readonly List<AnchorGeometryBolt> shearYBars;

        /// <summary>
        /// the breakout data from shear along the x direction
        /// </summary>
        public List<ShearBreakoutData> shearXBreakoutData;

        /// <summary>
        /// the breakout data for shear along the y direction
        /// </summary>
        public List<ShearBreakoutData> shearYBreakoutData;

        /// <summary>
        /// a list containing the distance of each tension bar to the nearest side
        /// </summary>
        public readonly List<double> tensionBarCa1Distances;

        /// <summary>
        /// a list containing for each tension bar, the distance to the second nearest
        /// side
        /// </summary>
        public readonly List<double> tensionBarCa2Distances;

        /// <summary>
        /// the pedestal boundary
        /// </summary>
        public IPolygon3D pedestalBoundary;

        /// <summary>
        /// the thickness of the pedestal
        /// </summary>
        readonly double pedestalThickness;

        public static double MinSideDistance(IEnumerable<IPoint3D> bolts, IPolygon3D pedestal)
        {
            // With no bolts, or a pedestal without sides, this returns Double.MaxValue.
            double retVal = Double.MaxValue;
            foreach (var bolt in bolts)
            {
                for (int i = 0; i < pedestal.SideCount; i++)
                {
                    // Segment distance is used here, so a side's extension beyond its end points
                    // is ignored.
                    double d = pedestal.Side(i).ShortestDistanceToSegment(bolt);
                    retVal = Math.Min(retVal, d);
                }
            }

            return retVal;
        }
        /// <summary>
        /// a flag if it is true then all of the forces are equal
        /// </summary>
        bool mAllBoltsHaveEqualForce;
        #endregion

        #region constructor
        /// <summary>
        /// constructor, do major computations here
        /// the breakout data is computed here
        /// </summary>
        /// <param name="_tensionBars"></param>
        /// <param name="_shearXBars"></param>
        /// <param name="_shearYBars"></param>
        /// <param name="_pedestalBoundary"></param>
        /// <param name="_pedestalThickness"></param>
        public AnchorGeometryClass(List<AnchorGeometryBolt> _tensionBars, List<AnchorGeometryBolt> _shearXBars,
            List<AnchorGeometryBolt> _shearYBars, IPolygon3D _pedestalBoundary, double _pedestalThickness, bool allBoltsHaveEqualForce = true)
        {
            // zero the class members
            tensionBars = new List<AnchorGeometryBolt>();
            shearXBars = new List<AnchorGeometryBolt>();
            shearYBars = new List<AnchorGeometryBolt>();
            tensionBarCa1Distances = new List<double>();
            tensionBarCa2Distances = new List<double>();
            shearXBreakoutData = new List<ShearBreakoutData>();
            shearYBreakoutData = new List<ShearBreakoutData>();
            mAllBoltsHaveEqualForce = allBoltsHaveEqualForce;
            pedestalThickness = _pedestalThickness;


            // copy the input vectors
            pedestalBoundary = _pedestalBoundary;
            // The caller's lists are stored by reference, not copied, so later changes to them
            // show up in this object. This also replaces the empty lists created above.
            tensionBars = _tensionBars;
            shearXBars = _shearXBars;
            shearYBars = _shearYBars;

            // do tension bar stuff, compute CaX distances, i.e. the smallest 2 distances of the
            // tension bars to the edges of the pedestal
            for (int i = 0; i < tensionBars.Count(); i++)
            {
                IPoint3D t = tensionBars[i];
                List<double> distancesToSides = new List<double>();
                for (int j = 0; j < _pedestalBoundary.SideCount; j++)
                {
                    ILine3D side = _pedestalBoundary.Side(j);
                    // Infinite side lines are used here, unlike MinSideDistance, which uses
                    // segments. On a non-convex outline, a side whose extension passes near the
                    // bar can count as a near edge.
                    distancesToSides.Add(side.ShortestDistanceToInfiniteLine(t));
                }
                // Ascending sort, so index 0 is Ca1 (the nearest side) and index 1 is Ca2 (the
                // second nearest).
                distancesToSides.Sort();
                // At least three sides are required, so the two smallest distances always come
                // from separate sides.
                Debugging.AssertCondition(distancesToSides.Count > 2, "anchorage and pedestal are not correctly defined");
                tensionBarCa1Distances.Add(distancesToSides[0]);
                tensionBarCa2Distances.Add(distancesToSides[1]);

            }

            // compute raw breakout data for shear bars in +X and -X direction
            for (int i = 0; i < shearXBars.Count; i++)
            {
                ShearBreakoutData sbd = new ShearBreakoutData(shearXBars[i]);
                shearXBreakoutData.Add(sbd);

                IPoint3D pt = sbd.point;

                // ++++
                // ++++ shear breakout shape for shearing in plus x direction
                double theta = Math.Atan2(1.5, 1.0);
                // For plus X the rays are cast toward -X (angle PI), so a is measured as pt.X -
                // p2.X and stays non-negative for a bar inside the outline.
                Point3D p1 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI - theta));
                Point3D p3 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI + theta));
                Point3D p2 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI));
                sbd.isolatedEdgePoints[0, 0] = p1;
                sbd.isolatedEdgePoints[1, 0] = p3;
                double a = pt.X - p2.X;
                // Each cap is measured only along Y, so a ray that stops early on a side face
                // gives a shorter cap. That is why the short and long lengths can differ.
                double p1Cap = p1.Y - pt.Y;
                double p3Cap = pt.Y - p3.Y;
                sbd.isolatedFullLength[0] = p1Cap + p3Cap;
                sbd.isolatedShortLength[0] = Math.Min(p1Cap, p3Cap);
                sbd.isolatedLongLength[0] = Math.Max(p1Cap, p3Cap);
                sbd.isolatedEdgeDistance[0] = a;
                // Depth is 1.5 times the edge distance, capped at the pedestal thickness.
                sbd.isolatedDepth[0] = Math.Min(pedestalThickness, 1.5 * a);
                // determine the trapezoid shape for shearing in the plus x direction
                Func<IPoint3D, bool> plusXDirection = x => x.X > pt.X;
                IPolygon3D plusShearPoly = SingleShearBreakoutShape(pt, p1, p3, p2, plusXDirection);
                sbd.singlePoly[0] = plusShearPoly;

                // ----
                // ---- shear breakout shape for the shearing in -x direction
                p1 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, theta));
                p3 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, -theta));
                p2 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, 0));
                sbd.isolatedEdgePoints[0, 1] = p1;
                sbd.isolatedEdgePoints[1, 1] = p3;
                a = p2.X - pt.X;
                p1Cap = p1.Y - pt.Y;
                p3Cap = pt.Y - p3.Y;
                // lengths that used in the computation of Tc,V
                sbd.isolatedFullLength[1] = p1Cap + p3Cap;
                sbd.isolatedShortLength[1] = Math.Min(p1Cap, p3Cap);
                sbd.isolatedLongLength[1] = Math.Max(p1Cap, p3Cap);
                sbd.isolatedEdgeDistance[1] = a;
                sbd.isolatedDepth[1] = Math.Min(pedestalThickness, 1.5 * a);

                // determine the trapezoid shape for shearing in the minus x direction
                Func<IPoint3D, bool> negXDirection = x => x.X < pt.X;
                plusShearPoly = SingleShearBreakoutShape(pt, p1, p3, p2, negXDirection);
                sbd.singlePoly[1] = plusShearPoly;
            }


            // compute breakout data for shear bars in plus and minus y direction
            for (int i = 0; i < shearYBars.Count; i++)
            {
                ShearBreakoutData sbd = new ShearBreakoutData(shearYBars[i]);
                shearYBreakoutData.Add(sbd);

                IPoint3D pt = sbd.point;

                // ++++ compute the shear breakout shape in the +Y direction
                Point3D p1, p2;
                // rotate to get breakout wedge
                double theta = Math.Atan2(1.5, 1.0);
                // For plus Y the central ray points down (3PI/2), so a = pt.Y - p.Y. Caps are
                // measured along X.
                p1 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, (3.0 * Math.PI) / 2.0 + theta));
                p2 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, (3.0 * Math.PI) / 2.0 - theta));
                IPoint3D p = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, (3.0 * Math.PI) / 2.0));
                sbd.isolatedEdgePoints[0, 0] = p1;
                sbd.isolatedEdgePoints[1, 0] = p2;
                double a = pt.Y - p.Y;
                double p1Cap = p1.X - pt.X;
                double p2Cap = pt.X - p2.X;
                sbd.isolatedFullLength[0] = p1Cap + p2Cap;
                sbd.isolatedShortLength[0] = Math.Min(p1Cap, p2Cap);
                sbd.isolatedLongLength[0] = Math.Max(p1Cap, p2Cap);
                sbd.isolatedEdgeDistance[0] = a;
                sbd.isolatedDepth[0] = Math.Min(pedestalThickness, 1.5 * a);

                // determine the nature of the trapezoid for shearing in the plus y direction
                Func<IPoint3D, bool> plusYDirection = x => x.Y > pt.Y;
                IPolygon3D plusShearPoly = SingleShearBreakoutShape(pt, p1, p2, p, plusYDirection);
                sbd.singlePoly[0] = plusShearPoly;

                // ---- shear breakout shape in the -y direction
                p1 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI / 2.0 - theta));
                p2 = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI / 2.0 + theta));
                p = new Point3D(_pedestalBoundary.OutwardRayCrossing(pt, Math.PI / 2.0));
                sbd.isolatedEdgePoints[0, 1] = p1;
                sbd.isolatedEdgePoints[1, 1] = p2;
                a = p.Y - pt.Y;
                p1Cap = p1.X - pt.X;
                p2Cap = pt.X - p2.X;
                sbd.isolatedFullLength[1] = p1Cap + p2Cap;
                sbd.isolatedShortLength[1] = Math.Min(p1Cap, p2Cap);
                sbd.isolatedLongLength[1] = Math.Max(p1Cap, p2Cap);
                sbd.isolatedEdgeDistance[1] = a;
                sbd.isolatedDepth[1] = Math.Min(pedestalThickness, 1.5 * a);
                // determine the nature of the trapezoid in the -y direction
                Func<IPoint3D, bool> negYDirection = x => x.Y < pt.Y;
                plusShearPoly = SingleShearBreakoutShape(pt, p1, p2, p, negYDirection);
                sbd.singlePoly[1] = plusShearPoly;
            }




            // compute group shear shape for plus and minus x direction
            SetGroupShearShape(shearXBreakoutData, PLUS_DIRECTION, Cartesian.X, pedestalThickness);
            SetGroupShearShape(shearXBreakoutData, MINUS_DIRECTION, Cartesian.X, pedestalThickness);


            // compute group shear shape for plus and minus y direction
            SetGroupShearShape(shearYBreakoutData, PLUS_DIRECTION, Cartesian.Y, pedestalThickness);
            SetGroupShearShape(shearYBreakoutData, MINUS_DIRECTION, Cartesian.Y, pedestalThickness);

        }
        #endregion

        #region helper function for shear and tension functions

        /// <summary>
        /// returns the force for the anchor at location for a given direction
        /// must all be equal for now
        /// uses the saved boolean flag to determine whether all loads are equal
        /// </summary>
        /// <param name="location"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private double GetForce(IPoint3D location, Cartesian direction)
        {
            // Only the equal-force case is supported. Every bolt gets a force of 1.0, so the
            // weighted centroids below equal the plain averages.
            if (!mAllBoltsHaveEqualForce)
            {
                throw new NotImplementedException("bolts must have equal force for now");
            }
            return 1.0;
        }

        /// <summary>
        /// determines whether a particular breakout group will control an anchor group
        /// in breakout from shear forces
        /// </summary>
        /// <param name="group"></param>
        /// <param name="direction"></param>
        /// <param name="isPositive"></param>
        /// <returns></returns>
        public bool IsBackrowBreakoutGroup(ShearBreakoutData group, Cartesian direction, bool isPositive)
        {
            // find the front/back (minimum and maximum distance) bolts
            // for positive direction, the min is the back
            double back = 0.0;
            double front = 0.0;
            double pointValue = 0.0;
            if (direction == Cartesian.X)
            {
                pointValue = group.point.X;
                back = shearXBars.Select(b => b.X).Min();
                front = shearXBars.Select(b => b.X).Max();
            } else {
                pointValue = group.point.Y;
                back = shearYBars.Select(b => b.Y).Min();
                front = shearYBars.Select(b => b.Y).Max();
            }
            // false positive and not less than back
            // false negative and not greater than front
            bool retVal = true;
            // The group is a back row only if its bolt lies at the extreme coordinate, within
            // tolerance. That is the minimum for positive and the maximum for negative. An empty
            // bar list makes Min or Max throw.
            if (isPositive && pointValue > back + DoubleUtility.Tolerance)
            {
                retVal = false;
            } else if (!isPositive && pointValue < front - DoubleUtility.Tolerance)
            {
                retVal = false;
            }
            // return the answer
            return retVal;
        }

        /// <summary>
        /// returns whether an anchor is close to 3 sides of the pedestal
        /// </summary>
        /// <param name="anchor"></param>
        /// <param name="hef"></param>
        /// <param name="maxSideDistance"></param>
        /// <returns></returns>
        public bool IsCloseToThreeBoundaries(IPoint3D anchor, double hef, out double maxSideDistance)
        {
            int count = 0;
            // This stays at Double.MinValue when no side is within 1.5 * hef.
            maxSideDistance = Double.MinValue;
            for (int i = 0; i < pedestalBoundary.SideCount; i++)
            {
                double d = pedestalBoundary.Side(i).ShortestDistanceToInfiniteLine(anchor);
                // Distances are measured to infinite side lines. A side counts as close when it
                // lies at most 1.5 * hef away.
                if (d <= 1.5 * hef)
                {
                    count++;
                    maxSideDistance = Math.Max(maxSideDistance, d);
                }
            }
            return count >= 3;
        }

        /// <summary>
        /// computes the single tension anchor area
        /// </summary>
        /// <param name="anchor"></param>
        /// <param name="hef_prime"></param>
        /// <returns></returns>
        public double SingleAncBoundaryArea(IPoint3D anchor, double hef_prime)
        {
            // The clip below must give exactly one region, which the asserts expect when the
            // anchor is inside the outline.
            Debugging.AssertCondition(pedestalBoundary.IsPointContained(anchor), "anchor needs to be on the pedestal");
            Polygon3D retVal;
            Polygon3D tensionBoundary = anchorTensionBoundary(hef_prime, anchor);
            Polygon3D singlePed = new Polygon3D(pedestalBoundary);
            Polygon3DClipper clip = Polygon3DClipper.Default;
            List<Polygon3D> intersections;

            clip.Intersect(singlePed, tensionBoundary, out intersections);
            Debugging.AssertObject(intersections.Count == 1, "failed to create a single tension anc boundary.");
            retVal = intersections[0];
            return retVal.Area;
        }

        /// <summary>
        /// anchorTensionBoundary
        /// </summary>
        /// <param name="hef_prime"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        private Polygon3D anchorTensionBoundary(double hef_prime, IPoint3D center)
        {
            // This is a square with side 3 * hef_prime, centred on the anchor. For hef_prime = 6
            // it is 18 by 18, an area of 324 before clipping to the pedestal.
            Polygon3D geom = new Polygon3D(new List<IPoint3D>()
            {
                new Point3D(0, 0, 0),
                new Point3D(3.0 * hef_prime, 0, 0),
                new Point3D(3.0 * hef_prime, 3.0 * hef_prime, 0),
                new Point3D(0, 3 * hef_prime, 0)
            });

            geom.MoveCentroidTo(center);
            return geom;
        }

        /// <summary>
        /// returns true if for a given shearDirection and positive or negative direction
        /// </summary>
        /// <param name="boltInQuestion"></param>
        /// <param name="baseBolt"></param>
        /// <param name="shearDirection"></param>
        /// <param name="plus_minus"></param>
        /// <returns></returns>
        bool IsOnCorrectSideOfBolt(IPoint3D boltInQuestion, IPoint3D baseBolt, Cartesian shearDirection,
            int plus_minus)
        {
            bool retVal = false;
            if (shearDirection == Cartesian.X)
            {
                if (plus_minus == MINUS_DIRECTION)
                {
                    // The tolerance includes the base bolt itself and bolts level with it. Bolts
                    // behind it are excluded from its group.
                    retVal = boltInQuestion.X <= baseBolt.X + DoubleUtility.Tolerance;
                } else
                {
                    retVal = boltInQuestion.X >= baseBolt.X - DoubleUtility.Tolerance;
                }
            } else
            {
                if (plus_minus == MINUS_DIRECTION)
                {
                    retVal = boltInQuestion.Y <= baseBolt.Y + DoubleUtility.Tolerance;
                } else
                {
                    retVal = boltInQuestion.Y >= baseBolt.Y - DoubleUtility.Tolerance;
                }
            }
            return retVal;
        }

        /// <summary>
        /// controlling point selector
        /// </summary>
        /// <param name="points"></param>
        /// <param name="shearDirection"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        double SelectCoordinate(IEnumerable<IPoint3D> points, Cartesian shearDirection, bool max)
        {
            IEnumerable<double> select = null;
            if (shearDirection == Cartesian.Y)
            {
                // The axes are swapped on purpose. For shear along Y, the lateral extent is
                // measured in X, and for shear along X it is measured in Y.
                select = points.Select(s => s.X); // notice here
            }
            else
            {
                select = points.Select(s => s.Y);
            }

            double retVal = 0;
            if (max)
            {
                // Max and Min throw on an empty sequence, so perimeterBolts must have at least one
                // entry.
                retVal = select.Max();
            }
            else
            {
                retVal = select.Min();
            }
            return retVal;
        }

        /// <summary>
        /// sets the group shear shape for both the x and the y direction
        /// </summary>
        /// <param name="breakData"></param>
        /// <param name="plus_minus"></param>
        /// <param name="shearDirection"></param>
        /// <param name="pedestalThickness"></param>
        void SetGroupShearShape(List<ShearBreakoutData> breakData, int plus_minus, Cartesian shearDirection, double pedestalThickness)
        {
            // get the number of shear breakout shapes in this direction
            int count = breakData.Count();
            // loop over all the bolts
            for (int i = 0; i < count; i++)
            {
                // istantiate some class members
                ShearBreakoutData breakout = breakData[i];
                IPoint3D point = breakout.point;
                IPolygon3D breakoutPoint = breakout.singlePoly[plus_minus];
                Polygon3D merged = new Polygon3D(breakoutPoint);

                // array for bitwise sets of indices
                bool[] mergedIndices = new bool[count];
                // Start above the tolerance so that the loop runs at least once.
                double changeInArea = 1;
                // Repeat passes until the area stops growing. Merging one shape can make an
                // earlier, non-overlapping shape touch the union, and a single pass would miss it.
                while (changeInArea > DoubleUtility.Tolerance)
                {
                    double area = merged.Area;
                    for (int j = 0; j < count; j++)
                    {
                        if (!mergedIndices[j])
                        {
                            ShearBreakoutData sbd = breakData[j];
                            if (IsOnCorrectSideOfBolt(sbd.point, point, shearDirection, plus_minus))
                            {
                                IPolygon3D otherPoly = sbd.singlePoly[plus_minus];
                                // This is reference equality, so the bolt's own shape is
                                // recognised and skipped without a merge.
                                if (otherPoly == breakoutPoint)
                                {
                                    mergedIndices[j] = true;
                                }

                                // if the merged set already contains the outer poly
                                // set the flag to indicate that we have added the shape
                                else if (merged.IsPolygonContained(otherPoly, true))
                                {
                                    mergedIndices[j] = true;
                                }
                                else
                                {
                                    // merge the polygons, if they overlap
                                    List<Polygon3D> clipped = new List<Polygon3D>();
                                    // A false result means the shapes did not overlap on this
                                    // pass. The index stays open and is retried in the next pass
                                    // if the area grew.
                                    if (Polygon3DClipper.Default.Merge(merged, otherPoly, out clipped, true))
                                    {
                                        Debugging.AssertCondition(clipped.Count == 1,
                                            "should be exactly one merged polygon");
                                        merged = clipped[0];
                                        mergedIndices[j] = true;
                                    }
                                }
                            }
                            else
                            {
                                // fake out the ones that do not satisfy the left/right test
                                mergedIndices[j] = true;
                            }
                        }
                    }
                    // compute the change in the area
                    changeInArea = merged.Area - area;

                } // while loop for merging shears

                // set merged polygon into the breakout for this direction
                breakout.groupPoly[plus_minus] = merged;
                List<AnchorGeometryBolt> perimeterBolts = new List<AnchorGeometryBolt>();
                foreach (ShearBreakoutData sbd in breakData)
                {
                    bool includeOnBoundary = true;
                    bool onBoundary;
                    bool clip;
                    int outSide;
                    // Bolts on the boundary count as members. Those on the boundary or clipped
                    // also become perimeter bolts, which set the caps below.
                    if (merged.IsPointContained(sbd.point, includeOnBoundary, out onBoundary, out clip, out outSide, DoubleUtility.Tolerance))
                    {
                        breakout.groupIndices[plus_minus].Add(sbd.point);
                        if (onBoundary || clip)
                        {
                            perimeterBolts.Add(sbd.point);
                        }
                    }
                }
                breakout.perimeterBolts[plus_minus] = perimeterBolts;

                // get the control points
                double min = SelectCoordinate(perimeterBolts, shearDirection, false);
                double max = SelectCoordinate(perimeterBolts, shearDirection, true);
                double pedMax = SelectCoordinate(merged.CornerPoints, shearDirection, true);
                double pedMin = SelectCoordinate(merged.CornerPoints, shearDirection, false);



                // Caps are the lateral overhang of the merged shape beyond the outermost perimeter
                // bolts. For example, with shape extents 0..30 and perimeter bolts at 8..20, the
                // caps are 10 and 8, the full length is 30, the short length is 8 and the long
                // length is 10.
                double upperCap = pedMax - max;
                double lowerCap = min - pedMin;
                // set the full length as the difference between the maximum and minimum
                // coordinate along a specific direction
                breakout.groupFullLength[plus_minus] = pedMax - pedMin;
                // set the short and long lengths
                breakout.groupShortLength[plus_minus] = Math.Min(upperCap, lowerCap);
                breakout.groupLongLength[plus_minus] = Math.Max(upperCap, lowerCap);
                // set the edge distance to the edge distance from the single breakout
                breakout.groupEdgeDistance[plus_minus] = breakout.isolatedEdgeDistance[plus_minus];
                // set the depth of the breakout group
                breakout.groupDepth[plus_minus] = Math.Min(pedestalThickness, 1.5 * breakout.groupEdgeDistance[plus_minus]);
                // compute the group eccentricity
                List<AnchorGeometryBolt> boltsInBreakout = breakout.groupIndices[plus_minus];
                double sum = 0.0;
                double sum2 = 0.0;
                double distY = 0.0;
                double eDoublePrime = 0.0;
                if (shearDirection == Cartesian.X)
                {
                    for (int k = 0; k < boltsInBreakout.Count; k++)
                    {
                        sum += GetForce(boltsInBreakout[k], shearDirection) * boltsInBreakout[k].Y;
                        sum2 += boltsInBreakout[k].Y;
                        distY += GetForce(boltsInBreakout[k], shearDirection);
                    }

                    // A total force of zero leaves the eccentricity at 0 and avoids dividing by
                    // zero.
                    if (DoubleUtility.NotZero(distY))
                    {
                        // The force-weighted centroid is compared with the plain centroid. With
                        // all forces equal to 1.0, both equal the mean and the eccentricity is 0.
                        double yBar = sum / distY;
                        double y = sum2 / boltsInBreakout.Count;
                        eDoublePrime = Math.Abs(yBar - y);
                    }
                } else
                {

                    for (int k = 0; k < boltsInBreakout.Count; k++)
                    {
                        sum += GetForce(boltsInBreakout[k], shearDirection) * boltsInBreakout[k].X;
                        sum2 += boltsInBreakout[k].X;
                        distY += GetForce(boltsInBreakout[k], shearDirection);
                    }

                    if (DoubleUtility.NotZero(distY))
                    {
                        double xBar = sum / distY;
                        double x = sum2 / boltsInBreakout.Count;
                        eDoublePrime = Math.Abs(xBar - x);
                    }
                }

                breakout.ePrime[plus_minus] = eDoublePrime;
            }
        }

        /// <summary>
        /// finds the breakout shape of shear from a single bar
        /// for SOME direction, return only the poly OTHER than the trapezoidal poly
        /// because this will go on the front, regardless
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="edge1"></param>
        /// <param name="edge2"></param>
        /// <param name="edge3"></param>
        /// <returns></returns>
        IPolygon3D SingleShearBreakoutShape(IPoint3D pt, IPoint3D edge1, IPoint3D edge2, IPoint3D edge3,
            Func<IPoint3D, bool> directionFunction)
        {
            // first determine the breakout shape using a corner polygon
            Convex2DHull poly = new Convex2DHull(0.0);
            // add the center, and points closest to the edge
            poly.AddPoint(pt.X, pt.Y);
            poly.AddPoint(edge1.X, edge1.Y);
            poly.AddPoint(edge2.X, edge2.Y);
            poly.AddPoint(edge3.X, edge3.Y);


            // the existing boundary contains the closest point
            // here we want to project those points outwards so that they intersect the boundaries of the breakout shape

            // determine the closest arc distance to edge1
            double s1 = pedestalBoundary.S(edge1);
            Debugging.AssertCondition(s1 >= 0.0, "point wasn't on the boundary");
            double s2 = pedestalBoundary.S(edge2);
            Debugging.AssertCondition(s2 >= 0.0, "point wasn't on the boundary");

            // swap so that s1 < s2
            if (s1 > s2)
            {
                double temp = s1;
                s1 = s2;
                s2 = temp;
            }


            // get two different sets of corners, one between the two distances
            // and the other outside of the two distances
            List<IPoint3D> firstSet = new List<IPoint3D>();
            List<IPoint3D> secondSet = new List<IPoint3D>();
            foreach (IPoint3D corner in pedestalBoundary.CornerPoints)
            {
                double corner_s = pedestalBoundary.S(corner);
                Debugging.AssertCondition(corner_s >= 0.0, "point wasn't on boundary");
                if (corner_s > s1 && corner_s < s2)
                {
                    firstSet.Add(corner);
                }
                if ((corner_s > s1 && corner_s > s2) || ((corner_s < s1 && corner_s < s2)))
                {
                    secondSet.Add(corner);
                }
            }

            // decide which of the two sets to use
            List<IPoint3D> realSet = null;
            // A corner arc is added only if none of its corners lie on the shear side of the bar.
            // The other arc wraps past the edge being broken out.
            if (firstSet.Count > 0 && firstSet.Where(directionFunction).Count() == 0)
            {
                realSet = firstSet;
            }
            if (secondSet.Count > 0 && secondSet.Where(directionFunction).Count() == 0)
            {
                // Both arcs should not qualify at once. When neither does, only the bar and the
                // three ray hits form the hull.
                Debugging.AssertCondition(realSet == null, "realSet does not exist");
                realSet = secondSet;
            }
            if (realSet != null)
            {
                foreach (var corner in realSet)
                {
                    poly.AddPoint(corner.X, corner.Y);
                }
            }


            return poly.Hull;
        }
        #endregion

        #region anchor group and tension capacity functions

        /// <summary>
        /// computes the tension breakout area of the anchor group within the pedestal
        /// and the eccentricity of the group
        /// </summary>
        /// <param name="hefPrime"></param>
        /// <param name="ePrimeN"></param>
        /// <returns></returns>
        public IPolygon3D AncGroup(double hefPrime, out double ePrimeN)
        {
            // Needs more than one tension bar.
            Debugging.AssertCondition(tensionBars.Count > 1, "make sure we really have a group before calling this function");
            // use the centroid of the anchors, a 3Dpolygon cannot be empty,
            // but it can contain two points in the same place.  Therefore, instead of
            // returning a null polygon, our anchor group will be the same as the centroid
            // of the points into which we're trying to intersect the boundary.
            Convex2DHull hull = new Convex2DHull(1.5 * hefPrime);
            IPoint3D tempPoint;
            // The tiny offset gives a valid polygon even when bars coincide, so a centroid always
            // exists.
            Convex2DHull centroidHull = new Convex2DHull(0.001);
            // add all the points to the hull
            for (int i = 0; i < tensionBars.Count(); i++)
            {
                tempPoint = tensionBars[i];
                hull.AddPoint(tempPoint.X, tempPoint.Y);
                centroidHull.AddPoint(tempPoint.X, tempPoint.Y);
            }
            double eCapN = 0;
            double eDoublePrimeDistN = 0;
            double temp = 0;

            List<Polygon3D> intersections;
            Debugging.AssertCondition(Polygon3DClipper.Default.Intersect(hull.Hull, pedestalBoundary, out intersections), "Unable to intersect tension boundary");
            Debugging.AssertCondition(intersections.Count == 1, "should be exactly 1 intersection in AncGroup(double hefPrime, out double ePrimeN)");

            Polygon3D centroidPolygon = centroidHull.Hull;
            double centroidX = centroidPolygon.Centroid.X;
            double centroidY = centroidPolygon.Centroid.Y;

            for (int i = 0; i < tensionBars.Count(); i++)
            {
                // Offsets are taken from the hull centroid, which is not the bar mean when bars
                // are uneven or repeated. The X and Y parts are combined into a radial
                // eccentricity.
                eDoublePrimeDistN += GetForce(tensionBars[i], Cartesian.Z) * (tensionBars[i].X - centroidX);
                eCapN += GetForce(tensionBars[i], Cartesian.Z) * (tensionBars[i].Y - centroidY);
                temp += GetForce(tensionBars[i], Cartesian.Z);
            }
            ePrimeN = 0.0;
            if (DoubleUtility.NotZero(temp))
            {
                double dist1 = eCapN / temp;
                double dist2 = eDoublePrimeDistN / temp;
                ePrimeN = Math.Sqrt(dist1 * dist1 + dist2 * dist2);
            }

            return intersections[0];
        }


        /// <summary>
        /// computes the min edge distance across all the tension bars
        /// </summary>
        /// <returns></returns>
        public double MinTensionEdgeCa1(out int controllingBolt)
        {
            // With no tension bars, this returns 1E10 and controllingBolt stays -1.
            double minCa1 = 1E10;
            controllingBolt = -1;
            for (int i = 0; i < tensionBarCa1Distances.Count(); i++)
            {
                // A strict comparison means the first bar wins a tie.
                if (tensionBarCa1Distances[i] < minCa1)
                {
                    minCa1 = tensionBarCa1Distances[i];
                    controllingBolt = i;
                }
            }
            return minCa1;
        }
        #endregion

        #region other functions

        public double MaxTensionBoltSpacing()
        {
            return MaxBoltSpacing(tensionBars);
        }

        public double MaxBoltSpacing(IEnumerable<IPoint3D> bolts)
        {
            Debugging.AssertObject(bolts, "points sent to MaxTensionBarSpacing was null");
            List<IPoint3D> points = bolts.ToList();
            double retVal = 0;
            // Only pairs lying on a common vertical or horizontal line count. For each bolt, the
            // spacing to the nearest aligned bolt later in the list is kept, and the largest of
            // these is returned. For bolts at (0,0), (4,0) and (10,0), the spacings 4 and 6 give
            // 6.
            for (int i = 0; i < bolts.Count(); i++)
            {
                IPoint3D p = points[i];
                double xSpacing = Double.MaxValue;
                double ySpacing = Double.MaxValue;
                for (int j = i + 1; j < bolts.Count(); j++)
                {
                    IPoint3D indexPt = points[j];
                    double spacing = p.DistanceTo(indexPt);
                    // When X matches, the pair lies on a vertical line, so the spacing is recorded
                    // as ySpacing.
                    if (DoubleUtility.Equals(indexPt.X, p.X))
                    {
                        ySpacing = Math.Min(ySpacing, spacing);
                    } else if (DoubleUtility.Equals(indexPt.Y, p.Y)){
                        xSpacing = Math.Min(xSpacing, spacing);
                    }
                }
                if (xSpacing < Double.MaxValue)
                {
                    retVal = Math.Max(retVal, xSpacing);
                }

                if (ySpacing < Double.MaxValue)
                {
                    retVal = Math.Max(retVal, ySpacing);
                }
            }
            // This is 0 when no two bolts are aligned or when there are fewer than two bolts.
            return retVal;
        }

        public int NumberOfBolts(Cartesian loadDirection)
        {
            if(loadDirection == Cartesian.X)
            {
                return shearXBars.Count();
            } else if(loadDirection == Cartesian.Y)
            {
                return shearYBars.Count();
            } else if(loadDirection == Cartesian.Z)
            {
                return tensionBars.Count();
            }
            // Any other direction gives 0.
            return 0;
        }
        /// <summary>
        /// compute the minimum bolt spacing for a set of points
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public double MinBoltSpacing(Cartesian direction)
        {
            IEnumerable<IPoint3D> bolts = null; 
            switch (direction)
            {
                case Cartesian.X: bolts = shearXBars; break;
                case Cartesian.Y: bolts = shearYBars; break;
                case Cartesian.Z: bolts = tensionBars; break;
                default:
                    // For an unknown direction, bolts stays null and is passed on.
                    Debugging.AssertCondition(false, "bad direction in MinSpacing");
                    break;
            }
            return MinBoltSpacing(bolts);
        }

        public static double MinBoltSpacing(IEnumerable<IPoint3D> points)
        {
            Debugging.AssertObject(points, "points in MinBoltSpacing");
            List<IPoint3D> retVal = points.ToList();
            double min = double.MaxValue;
            for (int i = 0; i < retVal.Count; i++)
            {
                IPoint3D p = retVal[i];
                for (int j = i + 1; j < retVal.Count; j++)
                {
                    IPoint3D indexPt = retVal[j];
                    double spacing = p.DistanceTo(indexPt);
                    // The spacing is the full 3D distance over all pairs, not only aligned ones.
                    if (spacing < min) min = spacing;
                }
            }

            // With fewer than two points, the result stays double.MaxValue.
            return min;
        }

        /// <summary>
        /// compute the maximum bolt spacing for a set of points
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public double MaxBoltSpacing(Cartesian direction)
        {
            IEnumerable<IPoint3D> bolts = null;
            switch (direction)
            {
                case Cartesian.X: bolts = shearXBars; break;
                case Cartesian.Y: bolts = shearYBars; break;
                case Cartesian.Z: bolts = tensionBars; break;
                default:
                    Debugging.AssertCondition(false, "bad direction in MaxSpacing");
                    break;
            }
            return MaxBoltSpacing(bolts);
        }
        #endregion

    }

}

/*
 * Assembles the anchor design checks from one AnchorProblemParameters object, where every limit
 * state reads the same load, bolt, geometry and concrete inputs. Tension builds six limit states
 * in a single pass. Shear takes one of two routes. If bars prevent breakout, the direction's bar
 * list is treated as one group. Otherwise each breakout group for the direction is checked, with
 * its own share of the force, and the worst result of each limit state is kept. Interaction and
 * detailing checks only wrap their limit-state constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorProblemClass
    {
        public static AnchorageTensionDesign CalculateTensionCapacity(AnchorProblemParameters param)
        {
            var boltStrength = new BoltTensionLS(param);
            var singleConcreteBreakout = new SingleTensionBreakoutLS(param);
            var groupConcreteBreakout = new GroupTensionBreakoutLS(param);
            var pullout = new ConcretePulloutLS(param);
            var singleSideBlowout = new SingleSideBlowoutLS(param);
            var groupSideBlowout = new GroupSideBlowoutLS(param);

            // The design object just bundles the six limit states; it does no comparison of its
            // own.
            var design = new AnchorageTensionDesign(boltStrength, singleConcreteBreakout, groupConcreteBreakout, pullout, singleSideBlowout, groupSideBlowout);
            return design;
        }

        public static AnchorageShearDesign CalculateShearCapacity(AnchorProblemParameters param, Cartesian direction)
        {
            var concrete = param.Concrete;
            // The else branch runs when bars prevent breakout, so it skips the per-group search
            // below.
            if (!concrete.BarsPreventShearBreakout) //breakout
            {
                // The sign of the load picks which side's group data is used; a load of exactly
                // zero counts as positive.
                bool positive = param.Load.Force(direction) >= 0.0;

                // Stays null until a group passes the filter, so null is returned if the direction
                // has no breakout data or if welded anchors have no backrow group.
                AnchorageShearDesign maxCaese = null;
                foreach (var data in direction == Cartesian.X ? param.Geometry.shearXBreakoutData : param.Geometry.shearYBreakoutData)
                {
                    // When the anchors are not welded, every breakout group is checked.
                    if (!param.Bolt.anchorsWelded || param.Geometry.IsBackrowBreakoutGroup(data, direction, positive)) //only check groups shearing towards the backrow for anchors that are welded.
                    {
                        var groupBolts = data.GroupMembers(positive);
                        var shearBars = direction == Cartesian.X ? param.Geometry.shearXBars : param.Geometry.shearYBars;
                        // A case-3 group is given the full directional force instead of its share
                        // of it.
                        bool case3 = IsCase3(shearBars, data, direction, positive, param.Geometry.pedestalBoundary);

                        var perimeterBolts = data.PerimeterBolts(positive);
                        // The share is in proportion to bolt count: 2 group bolts out of 8, with
                        // vX = 3.0, gives 2 * 3.0 / 8 = 0.75. In case 3 the force stays 3.0.
                        double force = param.Load.Force(groupBolts, direction, param.Geometry.NumberOfBolts(direction), case3);
                        var boltShear = new BoltShearLS(param.Load, force, param.Bolt, param.AnchorDesign, direction, perimeterBolts);
                        var groupShearBreakout = new GroupShearBreakoutLS(param, direction, data,case3);
                        var singlePryout = new SingleShearPryoutLS(param, direction, groupBolts);
                        var groupPryout = new GroupShearPryoutLS(param, direction, groupBolts);
                        var design = new AnchorageShearDesign(boltShear, groupShearBreakout, singlePryout, groupPryout);
                        // Update keeps the highest unity value of each limit state on its own, so
                        // the returned design can mix limit states taken from different groups.
                        maxCaese = Update(maxCaese, design);
                    }
                }
                return maxCaese;
            }
            else //Bars prevent breakout
            {
                // The direction's shear bar list is the bolt set for the force share and for all
                // four limit states.
                var allBolts = direction == Cartesian.X ? param.Geometry.shearXBars : param.Geometry.shearYBars;
                double force = param.Load.Force(allBolts, direction, param.Geometry.NumberOfBolts(direction));
                var boltShear = new BoltShearLS(param.Load, force, param.Bolt, param.AnchorDesign, direction, allBolts);
                var breakout = new GroupShearBreakoutLS(param.Load,direction,concrete, allBolts);
                var singlePryout = new SingleShearPryoutLS(param, direction, allBolts);
                var groupPryout = new GroupShearPryoutLS(param, direction, allBolts);
                return new AnchorageShearDesign(boltShear, breakout, singlePryout, groupPryout);
            }
        }

        /// <summary>
        /// True when the group lies in a single row closest to the loaded edge and the farthest
        /// bolt in allBolts is less than the group's ca1 beyond that row. For example, a group at 4
        /// with other bolts at 4 and 10 and ca1 = 8 gives 10 - 4 = 6 &lt; 8, so the result is true.
        /// </summary>
        private static bool IsCase3(List<AnchorGeometryBolt> allBolts, ShearBreakoutData data, Cartesian direction, bool positive, IPolygon3D concrete)
        {
            var bolts = data.GroupMembers(positive);
            var bounds = concrete.GetBounds();

            // The group's edge distances must not vary under the tolerance comparer, and that
            // shared distance must be at most the smallest distance in allBolts plus the
            // tolerance.
            bool optionB1 = !MoreLinq.Varies(bolts.Select(b => DistanceFromEdge(b)), DoubleUtility.EqualityComparer)
                && GroupDistance() <= allBolts.Min(b => DistanceFromEdge(b)) + DoubleUtility.Tolerance;
            return optionB1 && allBolts.Max(b => DistanceFromEdge(b)) - GroupDistance() < data.GroupCa1(positive);

            double GroupDistance()
            {
                // Takes the first member's distance, so the group must not be empty or First
                // throws.
                return bolts.Select(b => DistanceFromEdge(b)).First();
            }

            double DistanceFromEdge(AnchorGeometryBolt bolt)
            {
                // The loaded edge is the pedestal bounds maximum for positive loads and the
                // minimum for negative loads, measured on the load direction's coordinate.
                double edgeSpot = (positive ? bounds.MaximumPoint : bounds.MinimumPoint).XYZ(direction);
                var dist = Math.Abs(bolt.XYZ(direction) - edgeSpot);
                return dist;
            }
        }

        /// <summary>
        /// The first candidate is returned as it is. After that, each of the four limit states is
        /// picked separately.
        /// </summary>
        private static AnchorageShearDesign Update(AnchorageShearDesign current, AnchorageShearDesign consider)
        {
            if (current == null)
                return consider;

            var boltShear = Select(current.BoltShear, consider.BoltShear);
            var breakoutShear = Select(current.GroupShearBreakout, consider.GroupShearBreakout);
            var singlePryout = Select(current.SinglePryout, consider.SinglePryout);
            var groupPryout = Select(current.GroupPryout, consider.GroupPryout);
            return new AnchorageShearDesign(boltShear, breakoutShear, singlePryout, groupPryout);


            T Select<T>(T a, T b) where T:BaseLS
            {
                // On equal unity values the current one is kept, so earlier groups win ties.
                if (a.UnityValue >= b.UnityValue)
                    return a; 
                else 
                    return b;
            }
        }

        public static AnchorageInteractionLS InteractionCheck(AnchorageTensionDesign Tdesign, AnchorageShearDesign Vxdesgin, AnchorageShearDesign Vydesgin, AnchorLoadClass loads)
        {
            var result = new AnchorageInteractionLS(Tdesign, Vxdesgin, Vydesgin, loads);
            return result;
        }

        public AnchorageDetailingLS DetainingSpacingCoverCheck(IPolygon3D pedestalBoundary, double boltDiameter, List<Point3D> allPoints, bool isTorqued)
        {
            var result = new AnchorageDetailingLS(pedestalBoundary, boltDiameter, allPoints, isTorqued);
            return result;
        }
    }
}

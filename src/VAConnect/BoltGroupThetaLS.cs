/*
 * Computes the strength of a rectangular bolt grid under an inclined load by splitting it into one
 * corner bolt, two edge lines and the interior, each checked as a single bolt in shear, bearing
 * and tearout. The constructor turns the X and Y demands into a resultant and an angle. It builds
 * one BoltShearBearingTearoutLS per bolt class with that class's governing clear distance, then
 * multiplies each single-bolt capacity by its count and sums them. Read-only properties forward
 * each class's lc, tearout and message values for reporting, and the details text is built last
 * from the finished values.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
    public class BoltGroupThetaLS : BoltGroupBaseLS
    {
        /// <summary>
        /// Single-bolt checks for the four bolt classes, set once in the constructor and read by
        /// the numbered properties: 1 corner, 2 edge 1, 3 edge 2, 4 interior.
        /// </summary>
        private readonly BoltShearBearingTearoutLS mCornerBoltSBT;
        private readonly BoltShearBearingTearoutLS mEdge1BoltSBT;
        private readonly BoltShearBearingTearoutLS mEdge2BoltSBT;
        private readonly BoltShearBearingTearoutLS mInteriorBoltSBT;

        /// <summary>
        /// Resource name of the report layout used to render this limit state.
        /// </summary>
        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltGroupThetaLS.rdlc";

        /// <summary>
        /// Builds the details text, one name = value line per class capacity and count plus phi. It
        /// reads the capacity and count properties, so it must run after they are set.
        /// </summary>
        private string GetDetails()
        {
            IEnumerable<string> lines = MoreLinq.Enumerate(
                    Format("Corner Bolt Capacity",ETUnit.FORCE_UNIT, SingleBoltCapacity1),
                    Format("Corner Bolt Count", ETUnit.UNITLESS_UNIT, Count1),
                    Format("Edge 1 Bolt Capacity", ETUnit.FORCE_UNIT, SingleBoltCapacity2),
                    Format("Edge 1 Bolt Count", ETUnit.UNITLESS_UNIT, Count2),
                    Format("Edge 2 Bolt Capacity", ETUnit.FORCE_UNIT, SingleBoltCapacity3),
                    Format("Edge 2 Bolt Count", ETUnit.UNITLESS_UNIT, Count3),
                    Format("Interior Bolt Capacity", ETUnit.FORCE_UNIT, SingleBoltCapacity4),
                    Format("Interior Bolt Count", ETUnit.UNITLESS_UNIT, Count4),
                    string.Format("{0} = {1}", "ϕ", Phi)
                );
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Inclined load on a grid: one corner bolt, the rest of the line nearest the X edge (edge
        /// 1), the rest of the line nearest the Y edge (edge 2) and the interior bolts. Each takes
        /// the smallest lc it can have, toward an unsupported edge or the next bolt.
        /// </summary>
        public BoltGroupThetaLS(string element, DesignBolt bolt, double thickness, int plateCount, double fu, double demandX, double demandY,
            int shearPlanes, bool isDeformationConsidered, bool supportOppositeX, bool supportOppositeY, int countX, int countY,
            double spacingX, double spacingY, double distanceX, double distanceY, string loadset, string loadcombo, int loadkey)
            : base(element, bolt, thickness, plateCount, fu, shearPlanes, isDeformationConsidered, loadset, loadcombo, loadkey)
        {
            Rux = demandX;
            Ruy = demandY;
            // Angle of the resultant from the Y axis, using magnitudes only, so it lies in 0 to
            // π/2. For demandX 3 and demandY 4, Theta is atan2(3, 4), about 0.644 rad, and Demand
            // below is 5.
            Theta = Math.Atan2(Math.Abs(demandX), Math.Abs(demandY));
            // Must be assigned before the single-bolt checks below, since BuildBoltSBT passes this
            // resultant to each of them as its demand.
            Demand = Math.Sqrt(demandX * demandX + demandY * demandY);
            var args = new Params { element = element, bolt = bolt, owner = this, plateCount = plateCount, _planes = shearPlanes,
                isDeformationConsidered = isDeformationConsidered, loadset = loadset, loadcombo = loadcombo, loadkey = loadkey };
            // A supported opposite side means there is no free edge in that direction, marked by
            // double.MaxValue, so tearout toward that edge never governs.
            double toEdgeX = supportOppositeX ? double.MaxValue : distanceX;
            double toEdgeY = supportOppositeY ? double.MaxValue : distanceY;
            // With only one bolt in a direction there is no neighbour that way, which is likewise
            // marked by double.MaxValue.
            double nextX = countX > 1 ? spacingX : double.MaxValue;
            double nextY = countY > 1 ? spacingY : double.MaxValue;
            BoltShearBearingTearoutLS Smallest(double edge, double next, ref Params p)
            {
                // Compares the lc toward the edge with the lc toward the next bolt (the last
                // argument tells the two cases apart) and keeps the smaller; a tie goes to the
                // edge. When both distances are double.MaxValue, le is double.MaxValue either way
                // and tearout is flagged as not applicable.
                bool toEdge = Spec.Lc(edge, bolt.Size, false) <= Spec.Lc(next, bolt.Size, true);
                double le = toEdge ? edge : next;
                return BuildBoltSBT(le, le < double.MaxValue, !toEdge, ref p);
            }
            // The corner bolt has no bolt ahead of it, so only the nearer free edge counts. Edge 1
            // bolts face the X edge or the next bolt in Y, edge 2 bolts face the Y edge or the
            // next bolt in X, and interior bolts face only the closer neighbour.
            mCornerBoltSBT = Smallest(Math.Min(toEdgeX, toEdgeY), double.MaxValue, ref args);
            mEdge1BoltSBT = Smallest(toEdgeX, nextY, ref args);
            mEdge2BoltSBT = Smallest(toEdgeY, nextX, ref args);
            mInteriorBoltSBT = Smallest(double.MaxValue, Math.Min(nextX, nextY), ref args);
            // The counts add up to the full grid: 1 + (countY - 1) + (countX - 1) + (countX -
            // 1)(countY - 1) = countX·countY. For example, a 3 by 4 grid gives 1 + 3 + 2 + 6 = 12.
            Count1 = 1;
            Count2 = countY - 1;
            Count3 = countX - 1;
            Count4 = (countX - 1) * (countY - 1);
            SingleBoltCapacity1 = mCornerBoltSBT.NominalCapacity;
            SingleBoltCapacity2 = mEdge1BoltSBT.NominalCapacity;
            SingleBoltCapacity3 = mEdge2BoltSBT.NominalCapacity;
            SingleBoltCapacity4 = mInteriorBoltSBT.NominalCapacity;
            // Group strength is the count-weighted sum of the four single-bolt nominal capacities,
            // so each class contributes at its own strength rather than all bolts taking the
            // weakest value.
            NominalCapacity = Count1 * SingleBoltCapacity1 + Count2 * SingleBoltCapacity2 + Count3 * SingleBoltCapacity3 + Count4 * SingleBoltCapacity4;
            Details = GetDetails();
        }

        #region Columns
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double SingleBoltCapacity1 { get; }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Count1 { get; }

        /// <summary>
        /// Read from the corner bolt's check each time rather than stored; the other lc, tearout
        /// and message properties forward from their class's check the same way.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Lc1 { get { return mCornerBoltSBT.Lc; } }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double TearoutSingle1 { get { return mCornerBoltSBT.TearoutCapacity; } }

        public string LcStr1 { get { return mCornerBoltSBT.LcStr; } }
        public string LcMsg1 { get { return mCornerBoltSBT.LcMsg; } }
        public string TearoutSingleStr1 { get { return mCornerBoltSBT.TearoutCapacityStr; } }
        public string ControlsMsg1 { get { return mCornerBoltSBT.ControlsMsg; } }
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double SingleBoltCapacity2 { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        public double Count2 { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Lc2 { get { return mEdge1BoltSBT.Lc; } }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double TearoutSingle2 { get { return mEdge1BoltSBT.TearoutCapacity; } }

        public string LcStr2 { get { return mEdge1BoltSBT.LcStr; } }
        public string LcMsg2 { get { return mEdge1BoltSBT.LcMsg; } }
        public string TearoutSingleStr2 { get { return mEdge1BoltSBT.TearoutCapacityStr; } }
        public string ControlsMsg2 { get { return mEdge1BoltSBT.ControlsMsg; } }
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double SingleBoltCapacity3 { get; }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Count3 { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Lc3 { get { return mEdge2BoltSBT.Lc; } }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double TearoutSingle3 { get { return mEdge2BoltSBT.TearoutCapacity; } }

        public string LcStr3 { get { return mEdge2BoltSBT.LcStr; } }
        public string LcMsg3 { get { return mEdge2BoltSBT.LcMsg; } }
        public string TearoutSingleStr3 { get { return mEdge2BoltSBT.TearoutCapacityStr; } }
        public string ControlsMsg3 { get { return mEdge2BoltSBT.ControlsMsg; } }
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double SingleBoltCapacity4 { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        public double Count4 { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Lc4 { get { return mInteriorBoltSBT.Lc; } }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double TearoutSingle4 { get { return mInteriorBoltSBT.TearoutCapacity; } }

        public string LcStr4 { get { return mInteriorBoltSBT.LcStr; } }
        public string LcMsg4 { get { return mInteriorBoltSBT.LcMsg; } }
        public string TearoutSingleStr4 { get { return mInteriorBoltSBT.TearoutCapacityStr; } }
        public string ControlsMsg4 { get { return mInteriorBoltSBT.ControlsMsg; } }

        /// <summary>
        /// Holds radians, as returned by Math.Atan2.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("θ")]
        [Units(ETUnit.ANGLE_UNIT)]
        public double Theta { get; }

        /// <summary>
        /// The signed demand as passed in. Only its magnitude enters Theta, and Demand squares it,
        /// so its sign affects neither.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Rux { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ruy { get; }
        #endregion

        public override string Details { get; }

        /// <summary>
        /// Creates one single-bolt check from the shared arguments plus this group's Thick, Fu and
        /// resultant Demand. le is the governing distance, and Smallest chooses the two tearout
        /// flags.
        /// </summary>
        private BoltShearBearingTearoutLS BuildBoltSBT(double le, bool isTearoutApplicable, bool isTearoutBetweenBolts, ref Params args)
        {
            return new BoltShearBearingTearoutLS(args.element, args.bolt, Thick, args.plateCount, Fu, Demand, args._planes, le, args.isDeformationConsidered, isTearoutApplicable, isTearoutBetweenBolts, args.loadset, args.loadcombo, args.loadkey);
        }

        /// <summary>
        /// Formats one name = value line with its unit shown. GetDetails uses it for every line
        /// except phi, which is written as a bare number.
        /// </summary>
        internal static string Format(string name, ETUnit unit, double value)
            {
                return name + " = " + Unit.report(unit, value, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }

        /// <summary>
        /// Bundles the constructor arguments that every single-bolt check shares, so Smallest and
        /// BuildBoltSBT can pass them together.
        /// </summary>
        private struct Params
        {
            public string element;
            public DesignBolt bolt;
            public BoltGroupThetaLS owner;
            public int plateCount;
            public int _planes;
            public bool isDeformationConsidered;
            public string loadset;
            public string loadcombo;
            public int loadkey;
        }
    }
}

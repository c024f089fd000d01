/*
 * Holds the shear breakout measurements around one bolt for both load senses. Each array has two
 * entries: index 0 is the negative direction and index 1 the positive. Each accessor turns a bool
 * into that index and returns the matching value, such as the edge distance (ca1), the side
 * lengths (ca2) and the eccentricity. It can also return the member and perimeter bolt lists
 * themselves. The constructor only allocates storage, and the values are filled in by other code.
 * AnchorProblemClass reads group members, perimeter bolts and ca1 from here to build the shear
 * checks.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Global shear breakout data so that Modal Results can have access to break out areas
    /// </summary>
    public class ShearBreakoutData
    {
        /// <summary>
        /// After construction every double is zero, both bolt lists in each array are empty, and
        /// the polygon slots are null.
        /// </summary>
        public ShearBreakoutData(AnchorGeometryBolt _point)
        {
            this.point = _point;
            isolatedDepth = new double[2]; //positive direction and negative direction
            isolatedFullLength = new double[2];
            isolatedShortLength = new double[2];
            isolatedEdgeDistance = new double[2];
            isolatedEdgePoints = new Point3D[2,2];
            groupDepth = new double[2];
            groupFullLength = new double[2];
            groupShortLength = new double[2];
            groupLongLength = new double[2];
            groupEdgeDistance = new double[2];
            groupIndices = new List<AnchorGeometryBolt>[2];
            groupIndices[0] = new List<AnchorGeometryBolt>();
            groupIndices[1] = new List<AnchorGeometryBolt>();
            perimeterBolts = new List<AnchorGeometryBolt>[2]{new List<AnchorGeometryBolt>(), new List<AnchorGeometryBolt>()};
            isolatedLongLength = new double[2];
            groupPoly = new IPolygon3D[2];
            singlePoly = new IPolygon3D[2];
            ePrime = new double[2];
        }
        public double[] ePrime;
        public double[] groupDepth;
        public List<AnchorGeometryBolt>[] groupIndices;
        public double[] groupFullLength;
        public double[] groupShortLength;
        public double[] groupLongLength;
        public double[] groupEdgeDistance;
        public List<AnchorGeometryBolt>[] perimeterBolts;

        public double[] isolatedDepth;
        public Point3D[,] isolatedEdgePoints;
        public double[] isolatedFullLength;
        public double[] isolatedShortLength;
        public double[] isolatedLongLength;
        public double[] isolatedEdgeDistance;

        public AnchorGeometryBolt point;

        public IPolygon3D[] groupPoly;
        public IPolygon3D[] singlePoly;

        /// <summary>
        /// The area is depth times full length; a depth of 6 and a length of 18 give 108.
        /// </summary>
        public double IsolatedShearArea(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return isolatedDepth[index] * isolatedFullLength[index];
        }

        /// <summary>
        /// Uses the same index rule as the other accessors, written as a conditional.
        /// </summary>
        public double GroupShearArea(bool positiveDirection)
        {
            int index = positiveDirection ? 1 : 0;
            return groupDepth[index] * groupFullLength[index];
        }

        /// <summary>
        /// AnchorProblemClass.IsCase3 uses this edge distance as its threshold.
        /// </summary>
        public double GroupCa1(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return groupEdgeDistance[index];
        }

        public double GroupCa2Min(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return groupShortLength[index];
        }

        public double GroupCa2Max(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return groupLongLength[index];
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller change this data.
        /// </summary>
        public List<AnchorGeometryBolt> GroupMembers(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return groupIndices[index];
        }

        /// <summary>
        /// True when the largest of the pedestal thickness and the two side lengths is below 1.5
        /// times the edge distance. For example, an edge distance of 10 gives a limit of 15, and a
        /// thickness of 12 with lengths 8 and 6 gives 12 &lt; 15, which is true.
        /// </summary>
        public bool GroupThreeEdges(bool positiveDirection, double pedestalThickness)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            double edgeDist = groupEdgeDistance[index];
            double longLength = groupLongLength[index];
            double shortLength = groupShortLength[index];
            double maxLength = DoubleUtility.Max(pedestalThickness, longLength, shortLength);
            return (maxLength < (1.5 * edgeDist));

        }
        /// <summary>
        /// Like GroupMembers, this returns the stored list rather than a copy.
        /// </summary>
        public List<AnchorGeometryBolt> PerimeterBolts(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return perimeterBolts[index];
        }

        /// <summary>
        /// Returns the stored ePrime value for the chosen direction; nothing is computed here.
        /// </summary>
        public double Eccentricity(bool positiveDirection)
        {
            int index = 0;
            if (positiveDirection)
                index = 1;
            return ePrime[index];
        }
    }
}

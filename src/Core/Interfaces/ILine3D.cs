using System.Collections.Generic;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A straight segment. As a vector it is EndPoint − StartPoint, and Length is its length.
    /// </summary>
    public interface ILine3D : IVector3D
    {
        IPoint3D StartPoint { get; }
        IPoint3D EndPoint { get; }

        Point3D MidPoint();

        /// <summary>Start + ratio·(End − Start).</summary>
        Point3D PointAtRatio(double ratio);

        /// <summary>The segment cut into n equal consecutive pieces; none when n is zero.</summary>
        IEnumerable<ILine3D> SubLines(int n);

        double ShortestDistanceToSegment(IPoint3D p);

        double ShortestDistanceToInfiniteLine(IPoint3D p);

        /// <summary>A copy moved by the distance along the direction.</summary>
        Line3D WithOffset(double distance, IVector3D direction);

        /// <summary>True when the point is at either end.</summary>
        bool IsPointOnEndPoints(IPoint3D p);
    }
}

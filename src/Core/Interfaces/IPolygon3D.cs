using System.Collections.Generic;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// A closed planar outline, given by its corners in order.
    /// </summary>
    public interface IPolygon3D
    {
        IEnumerable<IPoint3D> CornerPoints { get; }

        /// <summary>The closed edge loop, the last side running back to the first corner.</summary>
        IEnumerable<ILine3D> Sides { get; }
        int SideCount { get; }
        ILine3D Side(int index);

        /// <summary>The enclosed area, positive in either corner order.</summary>
        double Area { get; }
        IPoint3D Centroid { get; }

        double MaximumLengthX { get; }
        double MaximumLengthY { get; }
        IPoint3D ExtremeMaximum { get; }
        IPoint3D ExtremeMinimum { get; }
        IBox3D GetBounds();

        /// <summary>
        /// True when the other polygon lies inside this one; a strict containment lets it not touch
        /// this boundary.
        /// </summary>
        bool IsPolygonContained(IPolygon3D other, bool strictContainment);

        /// <summary>True when the insides of the two share some area.</summary>
        bool Overlaps(IPolygon3D other);

        /// <summary>True when both have the same corners, whatever the start corner or direction.</summary>
        bool IsSameLocation(IPolygon3D other);

        /// <summary>True when the point is inside or on the boundary.</summary>
        bool IsPointContained(IPoint3D p);

        /// <summary>
        /// Where a ray from the point, at the angle (radians from +X), first crosses the boundary;
        /// null when it never does.
        /// </summary>
        IPoint3D OutwardRayCrossing(IPoint3D p, double angle);

        /// <summary>
        /// The distance along the boundary from the first corner to a point on it; negative when
        /// the point is not on the boundary.
        /// </summary>
        double S(IPoint3D p);
    }
}

/*
 * Describes an axis-aligned box by its two opposite corners; the extension methods work out its
 * extents and centre from those corners alone.
 */
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// An axis-aligned box.
    /// </summary>
    public interface IBox3D
    {
        /// <summary>
        /// Width and Height subtract this corner from MaximumPoint, so they come out negative where
        /// its coordinates exceed the maximum's.
        /// </summary>
        IPoint3D MinimumPoint { get; }
        IPoint3D MaximumPoint { get; }
    }

    public static class IBox3DExtensions
    {
        /// <summary>The extent along X.</summary>
        public static double Width(this IBox3D box) => box.MaximumPoint.X - box.MinimumPoint.X;

        /// <summary>The extent along Y.</summary>
        public static double Height(this IBox3D box) => box.MaximumPoint.Y - box.MinimumPoint.Y;

        /// <summary>
        /// The midpoint of the X range: a box from X 2 to X 6 gives 4.
        /// </summary>
        public static double CenterX(this IBox3D box) => 0.5 * (box.MinimumPoint.X + box.MaximumPoint.X);

        public static Point3D Center(this IBox3D box) =>
            new Point3D(0.5 * (box.MinimumPoint.X + box.MaximumPoint.X),
                        0.5 * (box.MinimumPoint.Y + box.MaximumPoint.Y),
                        0.5 * (box.MinimumPoint.Z + box.MaximumPoint.Z));
    }
}

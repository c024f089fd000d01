/*
 * Represents one bolt as a selectable model object at a fixed point. Its diameter comes from the
 * size category, and it lazily builds a circular outline around that point. X, Y and Z pass
 * through to the stored location.
 */
namespace IXRARIX.VAConnect
{
    using System;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Utility;

    public class Bolt : ModelObject, IPoint3D
    {
        private readonly Lazy<Polygon3D> mBoundary;

        public Bolt(bool selected, string name, BoltDiameter size, IPoint3D location)
            : base(selected)
        {
            Debugging.AssertString(name, "name sent to Bolt");
            Debugging.AssertObject(location, "location sent to Bolt");
            Name = name;
            Size = size;
            Location = location.ToImmutable();
            // The outline is built only on the first read of Boundary and then reused. Its radius
            // is half the diameter and it is centred on the stored location.
            mBoundary = new Lazy<Polygon3D>(() =>
                new Polygon3D(Diameter / 2, 25, Location));
        }

        public string Name { get; }

        public BoltDiameter Size { get; }

        public ImmutablePoint3D Location { get; }

        public double Diameter => BoltUtilities.Diameter(Size);

        /// <summary>
        /// This is πd²/4, so a diameter of 20 gives about 314.16.
        /// </summary>
        public double Area => Math.PI * Diameter * Diameter / 4;

        public IPolygon3D Boundary => mBoundary.Value;

        public override string IsValid()
        {
            return null;
        }

        public double X => Location.X;

        public double Y => Location.Y;

        public double Z => Location.Z;
    }
}

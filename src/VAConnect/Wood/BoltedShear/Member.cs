using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// An immutable WBS member model.
    /// </summary>
    public class Member : ModelObject
    {
        private readonly string mName;
        private readonly bool mIsMain;
        private readonly Material mMaterial;
        private readonly double mWidth;
        private readonly double mThickness;
        private readonly double mIEndDistance;
        private readonly double mJEndDistance;
        private readonly double mTheta;

        /// <summary>
        /// Create a new member with the given information.
        /// </summary>
        /// <param name="selected">Whether this model object is selected.</param>
        /// <param name="name">The member name (must not be null or empty)</param>
        /// <param name="isMain">Is this the main member (true to place in the center or main member line, false to offset it by half the member thickness).</param>
        /// <param name="material">The member material (must not be null).</param>
        /// <param name="width">The member width.</param>
        /// <param name="thickness">The member thickness.</param>
        /// <param name="iEndDistance">The member start distance from the centroid of the bolt group.</param>
        /// <param name="jEndDistance">The member end distance from the centroid of the bolt group.</param>
        /// <param name="theta">Rotation angle of the member measured from the horizontal. Positive angles are counter-clockwise.</param>
        public Member(bool selected, string name, bool isMain, Material material, double width, double thickness, double iEndDistance, double jEndDistance, double theta) : base(selected)
        {
            // Assertions only; a null name or material in a release build is not stopped here.
            Debugging.AssertString(name, "name sent to Member");
            Debugging.AssertObject(material, "material sent to Member");

            mName = name;
            mIsMain = isMain;
            mMaterial = material;
            mWidth = width;
            mThickness = thickness;
            mIEndDistance = iEndDistance;
            mJEndDistance = jEndDistance;
            mTheta = theta;
        }

        /// <summary>
        /// Get a <see cref="MemberBuilder"/> for building a new member based on this one.
        /// </summary>
        /// <returns>The member builder.</returns>
        public MemberBuilder ToBuilder() => new MemberBuilder(this);

        /// <summary>
        /// The member name.
        /// </summary>
        public string Name => mName;

        /// <summary>
        /// Whether this is the main bolted shear member, or a side member of many.
        /// </summary>
        public bool IsMain => mIsMain;

        /// <summary>
        /// The member material.
        /// </summary>
        public Material Material => mMaterial;

        /// <summary>
        /// The width of the member.
        /// </summary>
        public double Width => mWidth;

        /// <summary>
        /// The thickness of the member.
        /// </summary>
        public double Thickness => mThickness;

        /// <summary>
        /// The distance from the centroid of the bolt group to the start of the member.
        /// </summary>
        public double IEndDistance => mIEndDistance;

        /// <summary>
        /// The distance from the centroid of the bolt group to the end of the member.
        /// </summary>
        public double JEndDistance => mJEndDistance;

        /// <summary>
        /// The rotation angle of the member, measured from the horizontal. Counter-clockwise is positive.
        /// </summary>
        public double Theta => mTheta;

        /// <summary>
        /// True if this member's end is not perpendicular to its centerline.
        /// </summary>
        public bool IsSkewed => !(Theta % (Math.PI / 2)).IsZero();

        /// <summary>
        /// Retrieve the centerline of this member. This line will be parallel to the X-axis.
        /// </summary>
        public ILine3D Centerline()
        {
            // Built along X from -IEndDistance to JEndDistance with the bolt group centroid at the
            // origin, then rotated. Example: 8 and 8 gives a 16 long line centred on the origin.
            var result = new Line3D(new Point3D(-IEndDistance, 0), new Point3D(JEndDistance, 0));

            // Rotation is about the origin, which is the bolt group centroid, so the end distances
            // stay measured from that point.
            result.RotateAbout(Point3D.Origin, Theta, Vector3D.GlobalZ);

            return result;
        }

        /// <summary>
        /// Gets the boundary for the front view of this member.
        /// </summary>
        public Polygon3D FrontBoundary()
        {
            double offset = 0.5 * Width;

            var result = new Polygon3D();
            result.AddCorner(new Point3D(-IEndDistance,  offset), false);
            result.AddCorner(new Point3D(-IEndDistance, -offset), false);
            result.AddCorner(new Point3D( JEndDistance, -offset), false);
            result.AddCorner(new Point3D( JEndDistance,  offset), true);

            // The rectangle is rotated only after it is built axis aligned, so Width always lies
            // across the member axis.
            result.RotateAbout(Point3D.Origin, Theta, Vector3D.GlobalZ);

            return result;
        }

        /// <summary>
        /// Retrieve the boundary for the side view of this member. Gives doubly-defined boundaries if the connection is
        /// double-shear. Will return an empty list if this is a single-shear connection and this is the main member.
        /// </summary>
        /// <param name="xOffset">The board plane offset.</param>
        /// <param name="otherThickness">The thickness of the other member.</param>
        /// <param name="doubleShear">True if double-shear, false if single shear (will cause empty return for main member).</param>
        public IEnumerable<Polygon3D> SideBoundary(double xOffset, double otherThickness, bool doubleShear)
        {
            // Main members extend forward from the offset plane and side members extend backward
            // from it, so the two meet at the shared face.
            var thicknessOffset = new Point3D(Thickness, 0, 0).MapIf(!IsMain, p => p.WithMultiply(-1));
            var fbound = FrontBoundary();
            // Height in the side view comes from the rotated front boundary's extremes, so a
            // rotated member shows taller than its width.
            var xUpper = new Point3D(x: xOffset, y: fbound.ExtremeMaximum.Y);
            var xLower = new Point3D(x: xOffset, y: fbound.ExtremeMinimum.Y);
            var aUpper = xUpper.WithAdd(thicknessOffset);
            var aLower = xLower.WithAdd(thicknessOffset);

            var result = new Polygon3D(xUpper, aUpper, aLower, xLower);

            // A main member or a single shear side member has only one face, so one polygon is
            // returned.
            if (IsMain || !doubleShear)
            {
                return result.SequenceOne();
            }

            // The second board is a copy moved past the main member: side thickness plus main
            // thickness. Example: 1.5 and 3.5 moves it 5.0.
            var second = new Polygon3D(result);
            second.MoveBy(Thickness + otherThickness, 0, 0);

            return new[] { result, second }.Enumerate();
        }

        public override string IsValid()
        {
            // Messages chain with the first non-null one returned, so a bad material hides the
            // wood and dimension checks.
            return Material.IsValid() ?? CheckWood() ??
                CheckPositive((Width, nameof(Width)), (Thickness, nameof(Thickness)), (IEndDistance, nameof(IEndDistance)), (JEndDistance, nameof(JEndDistance)));
        }

        private string CheckWood()
        {
            // Only the main member must be wood; side members may be steel.
            if (IsMain && !Material.IsWood())
            {
                return "Main member must be a wood material.";
            }

            return null;
        }

    }
}

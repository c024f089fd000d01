using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// An instance of <see cref="Bolt"/> with some Wood Bolted Shear specifics tagged on, like
    /// <see cref="IsDoubleShear"/> and <see cref="Fyb"/>. A method for retrieving a builder is also
    /// included.
    /// </summary>
    public class WoodBolt : Bolt, IDowelFastener
    {
        private readonly bool mIsDoubleShear;
        private readonly double mDr;
        private readonly bool mUseRootDiameter;
        private readonly double mFyb;

        /// <summary>
        /// The maximum bolt diameter for this application.
        /// </summary>
        public const BoltDiameter MaxDiameter = BoltDiameter.D1000;

        /// <summary>
        /// Initialize with values specific to a wood bolt and a <see cref="ModelObject"/>.
        /// </summary>
        /// <param name="selected">Whether this model object is selected.</param>
        /// <param name="name">The bolt name.</param>
        /// <param name="isDoubleShear">True if this bolt is part of a double-shear member, false if single-shear.</param>
        /// <param name="size">The bolt diameter from <see cref="BoltDiameter"/>.</param>
        /// <param name="useRootDiameter">Whether to return the root diameter when the <see cref="DesignDiameter"/> property is actually called.</param>
        /// <param name="fyb">The bolt yield strength.</param>
        /// <param name="location">The global coordinate location of this bolt.</param>
        public WoodBolt(bool selected, string name, bool isDoubleShear, BoltDiameter size, bool useRootDiameter, double fyb, IPoint3D location) : base(selected, name, size, location)
        {
            // Only an assertion, so a non-positive strength can still reach the bolt; IsValid
            // reports it through the positive check.
            Debugging.AssertCondition(fyb > 0, "fby must be greater than zero in WoodBolt");

            mIsDoubleShear = isDoubleShear;
            // Root diameter is taken once from the nominal size, so it never changes with the
            // preference flag; only DesignDiameter chooses between the two.
            mDr = NDS.RootDiameter(size);
            mUseRootDiameter = useRootDiameter;
            mFyb = fyb;            
        }

        /// <summary>
        /// Retrieve a <see cref="WoodBoltBuilder"/> with this as its starting point.
        /// </summary>
        public WoodBoltBuilder ToBuilder() => new WoodBoltBuilder(this);
        
        /// <summary>
        /// True if this bolt is part of a double-shear member, false if single-shear.
        /// </summary>
        public bool IsDoubleShear => mIsDoubleShear;

        /// <summary>
        /// The bolt root diameter, in inches.
        /// </summary>
        public double Dr => mDr;

        /// <summary>
        /// True if this should return the root diameter when the <see cref="DesignDiameter"/> property is actually called.
        /// </summary>
        public bool UseRootDiameter => mUseRootDiameter;

        /// <summary>
        /// The bolt yield strength, in connection units.
        /// </summary>
        public double Fyb => mFyb;

        /// <summary>
        /// Gets the <see cref="Bolt.Diameter"/>, unless <see cref="UseRootDiameter"/> is true, which will then return <see cref="Dr"/>.
        /// </summary>
        public double DesignDiameter => UseRootDiameter ? Dr : Diameter;

        /// <inheritdoc/>
        public override string IsValid()
        {
            // Checks run in order and the first message wins, so a base failure hides the strength
            // and diameter messages. Example: a bolt over 1.0 in diameter with a valid base and
            // positive values reports only the diameter limit.
            return base.IsValid() ?? CheckPositive((Fyb, nameof(Fyb)), (Dr, nameof(Dr))) ??
                (Diameter > 1 ? "Diameter cannot exceed 1.0" : null) ??
                (Dr <= Diameter ? null : "Root diameter cannot be greater than the bolt diameter.");

        }

        /// <summary>
        /// Retrieve the bolt's boundary. The edges are defined by the extreme points of the head and nut.
        /// </summary>
        /// <param name="xOffset">The offset from the origin for the plate or board this bolt belongs to.</param>
        /// <param name="mainThickness">The thickness of the main (steel) plate or the other (wood) member.</param>
        /// <param name="sideThickness">The thickness of the board.</param>
        /// <returns>A <see cref="Polygon3D"/> representing this bolt's boundary.</returns>
        public Polygon3D SideBoundary(double xOffset, double mainThickness, double sideThickness)
        {
            // Head sits one board thickness before the plane offset, on the side member's outer
            // face.
            double xS = xOffset - sideThickness;
            // For double shear the far end passes through the main member and a second board of
            // equal thickness. Example: offset 0, main 3.5, side 1.5 gives xS = -1.5 and xA = 3.5
            // single, 5.0 double.
            double xA = (xOffset + mainThickness).MapIf(IsDoubleShear, o => o + sideThickness);
            // Half the shank diameter each way from the bolt's Y gives a band one diameter tall.
            double length = 0.5 * Diameter;

            var result = new Polygon3D();
            result.AddCorner(new Point3D(xS, Y + length), false);
            result.AddCorner(new Point3D(xS, Y - length), false);
            result.AddCorner(new Point3D(xA, Y - length), false);
            // Only the last corner closes the polygon; adding more corners after it would leave
            // them outside the closed shape.
            result.AddCorner(new Point3D(xA, Y + length), true);
            return result;
        }

        /// <summary>
        /// Gets a line through this bolt in the XY plane.
        /// </summary>
        public Line3D SideCenterline(double xOffset, double mainThickness, double sideThickness)
        {
            // Extends one unit past each face so the line shows beyond the boundary drawn by
            // SideBoundary.
            double xS = xOffset - sideThickness - 1.0;
            double xA = (xOffset + mainThickness + 1.0).MapIf(IsDoubleShear, o => o + sideThickness);

            return new Line3D(new Point3D(xS, Y), new Point3D(xA, Y));
        }
    }
}

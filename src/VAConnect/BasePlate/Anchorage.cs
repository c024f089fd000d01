/*
 * Describes the anchor layout: bolt counts along x and y, edge distances, whether the bolts are
 * welded to the plate, the bolt itself, and the tension and shear reinforcing. IsValid first
 * checks the counts, then defers to the bolt's own IsValid, then checks the edge distances against
 * the bolt radius, stopping at the first failure.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;

#nullable enable

namespace IXRARIX.VAConnect.BasePlate
{
    public class Anchorage : ModelObject
    {
        public Anchorage(bool isSelected, int xBoltCount, int yBoltCount, double edgeDistanceX, double edgeDistanceY, bool weldedToPlate, AnchorBolt bolt,
            TensionReinforcing tensionReinf, ShearReinforcing shearReinf)
            : base(isSelected)
        {
            // Only the bolt is asserted; the two reinforcing arguments are stored as given.
            Debugging.AssertObject(bolt, "bolt sent to BasePlateAnchorage");
            mXBoltCount = xBoltCount;
            mYBoltCount = yBoltCount;
            mEdgeX = edgeDistanceX;
            mEdgeY = edgeDistanceY;
            mWelded = weldedToPlate;
            mAnchor = bolt;
            mTensionReinf = tensionReinf;
            mShearReinf = shearReinf;
        }

        public AnchorageBuilder ToBuilder() => new AnchorageBuilder(this);

        public int XCount => mXBoltCount;

        public int YCount => mYBoltCount;

        /// <summary>
        /// Counts bolts around the perimeter only: two full rows of XCount, plus the two side
        /// columns without their corner bolts. With XCount 3 and YCount 4 that is 6 + 4 = 10. With
        /// YCount 2 it reduces to 2 * XCount, and the minimum IsValid allows is 4.
        /// </summary>
        public int BoltCount => 2 * XCount + 2 * (YCount - 2);

        public double EdgeX => mEdgeX;

        public double EdgeY => mEdgeY;

        public bool Welded => mWelded;

        public AnchorBolt Bolt => mAnchor;

        public TensionReinforcing TensionReinforcing => mTensionReinf;

        public ShearReinforcing ShearReinforcing  => mShearReinf;

        #region Interface
        public override string? IsValid()
        {
            if (XCount < 2)
                return "There must by at least two anchor bolts in the x direction.";
            if (YCount < 2)
                return "The anchor bolts in the y direction are not well defined.";
            string? s = Bolt.IsValid();
            if (s != null)
                return s;
            double diameter = Bolt.Diameter;
            // The comparison is strict, so an edge distance exactly equal to the radius passes; a
            // 1.0 diameter needs at least 0.5 on both edges. The reinforcing is not checked here.
            if (EdgeX < diameter / 2 || EdgeY < diameter / 2)
                return "Anchor bolt edge distance must be greater than the anchor bolt radius.";

            return null;
        }

        readonly int mXBoltCount, mYBoltCount;
        readonly double mEdgeX, mEdgeY;
        readonly bool mWelded;
        readonly AnchorBolt mAnchor;
        readonly TensionReinforcing mTensionReinf;
        readonly ShearReinforcing mShearReinf;
        #endregion
    }
}

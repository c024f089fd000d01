/*
 * Holds the fixed data of a rectangular steel plate: its dimensions, thickness, Fy and Fu, and a
 * center point on z = 0. It builds its outline polygon lazily around that center. CrossSectionArea
 * picks the area that matches a normal axis. IsValid requires every dimension and strength to be
 * positive.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Utility.Debugging;
using static IXRARIX.Core.Utility.FunctionalExtensions;

namespace IXRARIX.VAConnect
{
    public class SteelPlate : ModelObject
    {
        /// <summary>
        /// Built on first access to Boundary, using LengthX, LengthY and Location as they were set
        /// in the constructor.
        /// </summary>
        private readonly System.Lazy<IPolygon3D> mBoundary;

        private readonly string mName;
        private readonly double mLengthX;
        private readonly double mLengthY;
        private readonly double mThickness;
        private readonly double mFy;
        private readonly double mFu;
        private readonly IPoint3D mLocation;

        public SteelPlate(bool selected, string name, double lengthX, double lengthY, double thickness, double fy, double fu, double centerX, double centerY)
            :base(selected)
        {
            // The name is checked before anything is stored.
            AssertString(name, "name sent to SteelPlate");
            mName = name;
            mLengthX = lengthX;
            mLengthY = lengthY;
            mThickness = thickness;
            mFy = fy;
            mFu = fu;
            mLocation = new ImmutablePoint3D(centerX, centerY, 0);
            // Builds a rectangle from 0 to LengthX and from 0 to LengthY, then moves its centroid
            // to Location. For a 10 by 4 plate centered at (0,0), it spans -5..5 by -2..2. If
            // construction returns null, the ?. makes Boundary null.
            mBoundary = new System.Lazy<IPolygon3D>(() => Polygon3D.TryConstructRectangle(0, LengthX, 0, LengthY)?.Tee(p => p.MoveCentroidTo(Location)));
        }

        public string Name => mName;
        public double LengthX => mLengthX;
        public double LengthY => mLengthY;
        public double Thickness => mThickness;
        public double Fy => mFy;
        public double Fu => mFu;
        public IPoint3D Location => mLocation;
        public IPolygon3D Boundary => mBoundary.Value;

        public override string IsValid()
            => CheckPositive((LengthX, nameof(LengthX)), (LengthY, nameof(LengthY)), (Thickness, nameof(Thickness)), (Fy, nameof(Fy)), (Fu, nameof(Fu)));

        public double CrossSectionArea(Cartesian normalDirection)
        {
            // For a plate 0.5 thick and 10 by 4: an X normal gives 0.5*4 = 2, a Y normal gives
            // 0.5*10 = 5, and a Z normal gives the plan area, 40.
            switch (normalDirection)
            {
                case Cartesian.X:
                    return Thickness * LengthY;
                case Cartesian.Y:
                    return Thickness * LengthX;
                case Cartesian.Z:
                    return LengthX * LengthY;
                default:
                    // Any Cartesian value other than X, Y or Z throws.
                    throw new IXRARIXException("Add a new Cartesian?");
            }
        }
    }
}

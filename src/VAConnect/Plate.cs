/*
 * Holds the yield strength, ultimate strength, width and thickness of a plate, each set once by
 * the constructor and exposed read-only; FlangePlateBS.Check reads all four for both pieces it
 * compares.
 */
namespace IXRARIX.VAConnect
{
    public class Plate
    {
        private readonly double mFy;
        private readonly double mFu;
        private readonly double mWidth;
        private readonly double mThickness;

        public Plate( double fy, double fu, double width, double thickness )
        {
            mFy = fy;
            mFu = fu;
            mWidth = width;
            mThickness = thickness;
        }

        public double Fy { get { return mFy; } }
        public double Fu { get { return mFu; } }
        public double Width { get { return mWidth; } }
        public double Thickness { get { return mThickness; } }
    }
}

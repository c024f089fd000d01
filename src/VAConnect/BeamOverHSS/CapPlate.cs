/*
 * Immutable cap plate that adds weld electrode strength and fillet weld size to a steel plate. It
 * exposes two cross-section outlines that are built lazily on first access. Both outlines are
 * rectangles centred on the origin, with the thickness along their second axis.
 */
using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public class CapPlate : SteelPlate
    {
        public CapPlate(bool selected, string name, double lengthX, double lengthY, double thickness, double fy, double fu, double fexx, double weldSize) : base(selected, name, lengthX, lengthY, thickness, fy, fu, 0, 0)
        {
            Fexx      = fexx;
            WeldSize  = weldSize;
            // The Lazy wrappers are created after the base constructor has set the dimensions they
            // read.
            this.mSideGeometry = new Lazy<IPolygon3D>(MakeSideGeometry);
            this.mEndGeometry = new Lazy<IPolygon3D>(MakeEndGeometry);
        }
        public double        Fexx { get; }

        public double        WeldSize { get; }

        public CapPlateBuilder ToBuilder()
        {
            return new CapPlateBuilder(this);
        }


        public IPolygon3D SideGeometry
        {
            get
            {
                return mSideGeometry.Value;
            }
        }

        public IPolygon3D EndGeometry
        {
            get
            {
                return mEndGeometry.Value;
            }
        }


        // Coordinate system. Assumes an overhanging HSS. X is an cap plate length/HSS width dimension; Y is a cap plate width/HSS depth dimension
        private readonly Lazy<IPolygon3D> mSideGeometry; 
        private readonly Lazy<IPolygon3D> mEndGeometry;

        private IPolygon3D MakeSideGeometry()
        {
            // Section along the plate length: with LengthX 14 and Thickness 0.5, it spans -7 to 7
            // by -0.25 to 0.25.
            return Polygon3D.TryConstructRectangle(-0.5*LengthX, 0.5*LengthX, -0.5*Thickness, 0.5*Thickness);
        }

        private IPolygon3D MakeEndGeometry()
        {
            return Polygon3D.TryConstructRectangle(-0.5*LengthY, 0.5*LengthY, -0.5*Thickness, 0.5*Thickness);
        }
    }
}

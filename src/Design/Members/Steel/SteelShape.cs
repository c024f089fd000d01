using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// A steel cross-section: a parametric shape of a steel material, with the section moduli that
    /// flexural checks need. The strong axis (x, z) bends across the depth, the weak axis (y)
    /// across the width.
    /// </summary>
    public class SteelShape
    {
        public enum ShapeType
        {
            Rectangle,
            Tube,
            Other
        }

        private readonly ShapeType mType;
        private readonly double mDepth;
        private readonly double mWidth;
        private readonly double mFy;
        private readonly double mE;

        public SteelShape(BaseParametricShape shape, ISteel steel)
        {
            mFy = steel.Fy;
            mE = steel.E;
            if (shape is RectangleShape rectangle)
            {
                mType = ShapeType.Rectangle;
                mDepth = rectangle.Depth;
                mWidth = rectangle.Width;
            }
            else
            {
                mType = ShapeType.Other;
            }
        }

        public ShapeType Type => mType;
        public double Depth => mDepth;
        public double Width => mWidth;
        public double Fy => mFy;
        public double E_Fy => mE / mFy;

        /// <summary>
        /// Plastic moduli of the solid rectangle: b·d²/4 about the strong axis, d·b²/4 about the
        /// weak one.
        /// </summary>
        public double ZSecX => mWidth * mDepth * mDepth / 4.0;
        public double ZSecY => mDepth * mWidth * mWidth / 4.0;

        /// <summary>
        /// Elastic moduli of the solid rectangle, the same at both faces: b·d²/6 and d·b²/6.
        /// </summary>
        public double SzMinimum => mWidth * mDepth * mDepth / 6.0;
        public double SyMinimum => mDepth * mWidth * mWidth / 6.0;
    }
}

/*
 * Immutable column section: shape type, depth, width and, for I-shapes, web and flange thickness.
 * Validation works by building the matching parametric shape. A constructor exception becomes the
 * error message, and a null message means the column is valid. TryToParametric exposes that same
 * shape to callers.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;

#nullable enable

namespace IXRARIX.VAConnect.BasePlate
{
    public class Column : ModelObject
    {
        private readonly ColumnType mShapeType;
        private readonly double mDepth, mWidth, mWebThickness, mFlangeThickness;

        public Column(bool selected, ColumnType shapeType, double depth, double width, double webThickness, double flangeThickness)
            : base(selected)
        {
            mShapeType = shapeType;
            mDepth = depth;
            mWidth = width;
            mWebThickness = webThickness;
            mFlangeThickness = flangeThickness;
        }

        public ColumnBuilder ToBuilder() => new ColumnBuilder(this);

        public ColumnType ShapeType => mShapeType;

        public double Depth => mDepth;

        public double Width => mWidth;

        public double WebThickness => mWebThickness;

        public double FlangeThickness => mFlangeThickness;

        public Cartesian StrongDirection
        {
            get
            {
                // X only for a rectangle wider than it is deep: width 12 with depth 8 gives X.
                // Equal sides, I-beams and round columns give Y.
                if (ShapeType == ColumnType.RECTANGLE && Width > Depth)
                    return Cartesian.X;
                return Cartesian.Y; 
            }
        }

        #region Interface
        public override string? IsValid() => ToParametric().Error;
        #endregion

        public BaseParametricShape? TryToParametric() => ToParametric().Item;

        #region Helper Code
        /// <summary>
        /// Depth serves as the diameter of a round column. The IShape arguments go in the order
        /// depth, width, flange thickness, web thickness. Shape constructor exceptions are caught
        /// and returned as messages. An unlisted ColumnType falls out of the switch and throws
        /// outside the try, so that case is not caught.
        /// </summary>
        private Return<BaseParametricShape> ToParametric()
        {
            try
            {
                switch (ShapeType)
                {
                    case ColumnType.IBEAM:
                        return new IShape(Depth, Width, FlangeThickness, WebThickness);
                    case ColumnType.RECTANGLE:
                        return new RectangleShape(Depth, Width);
                    case ColumnType.ROUND:
                        return new CircleShape(Depth);
                }
            }
            catch (System.Exception exc)
            {
                return exc.Message;
            }
            throw new IXRARIXException("Add a new ColumnType?");
        }
        #endregion
    }
}

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using System.Windows.Media;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;

    /// <summary>
    /// This concatenates all the graphics for the connected beam, the support, the double angles and the welds.
    /// </summary>
    /// <seealso cref="GraphicView2D" />
    public class Graphics : GraphicView2D
    {
        /// <summary>
        /// The weld color
        /// </summary>
        protected static readonly Color WeldColor = Colors.LightSeaGreen;

        /// <summary>
        /// The steel plate color
        /// </summary>
        protected static readonly Color PlateColor = Colors.DarkRed;

        /// <summary>
        /// The beam color
        /// </summary>
        protected static readonly Color BeamColor = Colors.LightGray;

        /// <summary>
        /// The filter specifying which parts of the model to draw
        /// </summary>
        private readonly IViewFilter mFilter;

        /// <summary>
        /// The function used to fetch the model to draw
        /// </summary>
        private readonly Func<Model> mGetModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Graphics"/> class.
        /// </summary>
        /// <param name="getModel">The function used to fetch the model to draw</param>
        /// <param name="canvas">The canvas on which to draw</param>
        /// <param name="filter">The filter specifying what parts of the model to draw</param>
        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter)
            : base(canvas, filter)
        {
            Debugging.AssertObject(filter, "filter sent to DoubleAngleWeldedGraphics");
            Debugging.AssertObject(getModel, "getModel sent to DoubleWeldedAngleGraphics");
            mFilter = filter;
            mGetModel = getModel;
        }

        /// <summary>
        /// Main method for redrawing
        /// </summary>
        protected override void Draw()
        {
            // This is drawing order: beam first, then angles, support and welds, so later shapes
            // paint over earlier ones. Each step also draws its own dimensions, whether or not the
            // shape itself is filtered out.
            DrawBeam();
            DrawBeamFrontView();
            DrawDoubleAngle();
            DrawAngleFrontView();
            DrawSupport();
            DrawWelds();
            DrawWeldsFrontView();
            // Loads are drawn at mid-leg of the angle on the y = 0 centreline.
            DrawLoads(0.0, new Point3D(0.5 * DoubleAngleWelded.TogetherLegLength, 0));
        }

        /// <summary>
        /// Draws the beam
        /// </summary>
        private void DrawBeam()
        {
            if (mFilter.DrawBeam)
            {
                // draw the basic rectangle
                DrawPolygon(BeamBoundary,
                            DrawingOptions(ConnectedBeam.Selected, BeamColor),
                            BeamHit);

                // draw the top line of the remaining flange
                var yUpper = BeamBoundary.CornerPoints.Max(p => p.Y);
                // Ordering by Y and then X, the last corner is the one furthest right on the top
                // edge, which is the far end of the beam. Both flange lines are drawn out to that
                // x.
                double x = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
                // The flange line starts where the top cope ends, at the offset plus the top cope
                // length, and runs one flange thickness below the top edge.
                var p0 = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, yUpper - ConnectedBeam.FlangeThickness);
                var p1 = new Point3D(x, yUpper - ConnectedBeam.FlangeThickness);
                var topLine = GetLine(p0, p1);
                mCanvas.Children.Add(topLine);

                if (ConnectedBeam.IsTopCoped)
                {
                    // When the top cope is shallower than the flange, the flange line stops short
                    // of the cope corner, so a short vertical segment is added to join it up to
                    // the cope floor.
                    if (ConnectedBeam.Dct < ConnectedBeam.FlangeThickness)
                    {
                        // the top line needs to move inward
                        var horLine = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, yUpper - ConnectedBeam.Dct);
                        var insideLine = GetLine(p0, horLine);
                        mCanvas.Children.Add(insideLine);
                    }
                }

                // draw the lower line of the full remaining flange
                p0 = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, yUpper - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                p1 = new Point3D(x, yUpper - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                var bottomLine = GetLine(p0, p1);
                mCanvas.Children.Add(bottomLine);

                if (ConnectedBeam.IsBottomCoped)
                {
                    // This is the same as the top case, mirrored for a bottom cope shallower than
                    // the flange.
                    if (ConnectedBeam.Dcb < ConnectedBeam.FlangeThickness)
                    {
                        // the bottom line needs to move inward
                        var horLine = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, yUpper - ConnectedBeam.Depth + ConnectedBeam.Dcb);
                        var insideLine = GetLine(p0, horLine);
                        mCanvas.Children.Add(insideLine);
                    }
                }
            }

            DrawBeamDimensions();
        }

        /// <summary>
        /// Draws the double angle
        /// </summary>
        private void DrawDoubleAngle()
        {
            var options = DrawingOptions(DoubleAngleWelded.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle)
            {
                var polygon = new Polygon3D(DoubleAngleWelded.LLTogether.Boundary);
                // The angle boundary is defined starting at y = 0, so it is shifted down by half
                // its length to centre it on y = 0 like the beam.
                polygon.MoveBy(0.0, -DoubleAngleWelded.Length / 2.0, 0.0);

                DrawPolygon(polygon, options, DoubleAngleWeldedHit);

                // This line marks the inner face of the angle's outstanding leg, drawn one
                // thickness from the support face across the full angle length.
                var p0 = new Point3D(DoubleAngleWelded.Thickness, 0.5 * DoubleAngleWelded.Length);
                var p1 = new Point3D(DoubleAngleWelded.Thickness, -0.5 * DoubleAngleWelded.Length);
                var c = new Line3D(p0, p1);
                DrawLine(c, options, DoubleAngleWeldedHit);
            }

            DrawDoubleAngleDimensions();
        }

        /// <summary>
        /// Draws the support
        /// </summary>
        private void DrawSupport()
        {
            if (mFilter.DrawSupport)
            {
                DrawPolygon(SupportElement.Boundary,
                            DrawingOptions(SupportElement.Selected, BeamColor),
                            SupportHit);
            }

            DrawSupportDimensions();
        }

        /// <summary>
        /// Draws the welds between the support and double angle, and between the beam and double angle
        /// </summary>
        private void DrawWelds()
        {
            if (mFilter.DrawWelds)
            {
                // The support weld runs the full angle length, plus one more weld size below the
                // angle when the bottom of the angle is also welded. Its rectangle is moved down
                // by that same extra size so its top stays flush with the angle top.
                var dimension = DoubleAngleWelded.Length + SupportWeld.Size * (DoubleAngleWelded.WeldAngleBottom ? 2 : 1);
                var options = DrawingOptions(DoubleAngleWelded.Selected, WeldColor);

                var rect = Rectangle(SupportWeld.Size, dimension, 0,
                            -DoubleAngleWelded.Length / 2 - (DoubleAngleWelded.WeldAngleBottom ? SupportWeld.Size : 0));
                DrawPolygon(rect, options, DoubleAngleWeldedHit);

                double dim = DoubleAngleWelded.Length;
                double leg = DoubleAngleWelded.TogetherLegLength;

                // FILLET WELD TO BEAM
                var p = new Polygon3D();
                // The beam weld outline is a C shape. It runs along the top edge of the angle from
                // the beam end, down the angle toe as a strip one weld size wide, and back along
                // the bottom edge, with the top and bottom strips each one weld size thick.
                p.AddCorner(new Point3D(ConnectedBeam.Offset, 0.5 * dim), false);
                p.AddCorner(new Point3D(ConnectedBeam.Offset, 0.5 * dim + BeamWeld.Size), false);
                p.AddCorner(new Point3D(leg + BeamWeld.Size, 0.5 * dim + BeamWeld.Size), false);
                p.AddCorner(new Point3D(leg + BeamWeld.Size, -(0.5 * dim + BeamWeld.Size)), false);
                p.AddCorner(new Point3D(ConnectedBeam.Offset, -(0.5 * dim + BeamWeld.Size)), false);
                p.AddCorner(new Point3D(ConnectedBeam.Offset, -0.5 * dim), false);
                p.AddCorner(new Point3D(leg, -0.5 * dim), false);
                p.AddCorner(new Point3D(leg, 0.5 * dim), true);
                DrawPolygon(p, options, DoubleAngleWeldedHit);
            }

            DrawWeldDimensions();
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the beam
        /// </summary>
        private void DrawBeamDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawBeam)
            {
                // This uses the same far-end x as DrawBeam, so the depth dimensions are drawn at
                // the cut end of the beam.
                var x = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
                var depth = ConnectedBeam.Depth;
                var s = ConnectedBeam.Offset;
                var y0 = -depth / 2;

                var p0 = new Point3D(x, depth + y0);
                var p1 = new Point3D(x, y0);
                DrawDimension(p0, p1, 50, TextLocation.Right);

                // The T dimension is centred within the depth, with equal margins of (depth - T) /
                // 2 at the top and bottom.
                p0 = new Point3D(x, depth + y0 - ((depth - ConnectedBeam.TDimension) / 2));
                p1 = new Point3D(x, y0 + ((depth - ConnectedBeam.TDimension) / 2));
                DrawDimension(p0, p1, 50, TextLocation.Left, " (T)");

                // Bottom
                p0 = new Point3D(0, y0 + ConnectedBeam.Dcb);
                p1 = new Point3D(s, y0 + ConnectedBeam.Dcb);
                // When a bottom cope is flagged but its depth is zero, the text goes to the left,
                // presumably to avoid clashing with other text along the bottom edge.
                DrawDimension(p0, p1, DimensionOffset, DoubleUtility.IsZero(ConnectedBeam.Dcb) && ConnectedBeam.IsBottomCoped ? TextLocation.Left : TextLocation.Bottom);

                if (ConnectedBeam.IsTopCoped)
                {
                    // TOP - LEFT
                    var originPoint = new Point3D(s, depth + y0 - ConnectedBeam.Dct);
                    var yExtremityPoint = new Point3D(s, depth + y0);
                    var xExtremityPoint = new Point3D(s + ConnectedBeam.Ct, depth + y0);

                    DrawDimension(originPoint,
                                  yExtremityPoint,
                                  xExtremityPoint,
                                  xExtremityPoint,
                                  DimensionOffset, TextLocation.Top);
                }

                // The cope-depth dimension is keyed on the depth alone, so it still appears when
                // IsTopCoped is false but Dct is positive.
                if (ConnectedBeam.Dct > 0)
                {
                    // TOP - RIGHT
                    p0 = new Point3D(s + ConnectedBeam.Ct, depth + y0 - ConnectedBeam.Dct);
                    p1 = new Point3D(s + ConnectedBeam.Ct, depth + y0);
                    DrawDimension(p0, p1, DimensionOffset, TextLocation.Left);
                }

                if (ConnectedBeam.IsBottomCoped)
                {
                    // BOTTOM - LEFT
                    var originPoint = new Point3D(s, y0 + ConnectedBeam.Dcb);
                    var yExtremityPoint = new Point3D(s, y0);
                    var xExtremityPoint = new Point3D(s + ConnectedBeam.Cb, y0);

                    DrawDimension(originPoint,
                                  yExtremityPoint,
                                  xExtremityPoint,
                                  xExtremityPoint,
                                  DimensionOffset, TextLocation.Bottom);
                }

                if (ConnectedBeam.Dcb > 0)
                {
                    // BOTTOM - RIGHT
                    p0 = new Point3D(s + ConnectedBeam.Cb, y0 + ConnectedBeam.Dcb);
                    p1 = new Point3D(s + ConnectedBeam.Cb, y0);
                    DrawDimension(p0, p1, DimensionOffset, TextLocation.Left);
                }
            }
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the double angle
        /// </summary>
        private void DrawDoubleAngleDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawDoubleAngle)
            {
                // the length
                var p0 = new Point3D(-Support.Thickness, +DoubleAngleWelded.Length / 2.0);
                var p1 = new Point3D(-Support.Thickness, -DoubleAngleWelded.Length / 2.0);
                DrawDimension(p0, p1, 30.0, TextLocation.Left);

                // the leg length
                p0 = new Point3D(0.0, +DoubleAngleWelded.Length / 2.0);
                p1 = new Point3D(DoubleAngleWelded.TogetherLegLength, +DoubleAngleWelded.Length / 2.0);
                DrawDimension(p0, p1, 30.0, TextLocation.Top);
            }
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the front view of the angles
        /// </summary>
        private void DrawDoubleAngleFrontDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
            {
                double depth = DoubleAngleWelded.Length;
                double thick = ConnectedBeam.WebThickness;
                double width = DoubleAngleWelded.OutstandingLegLength;

                // the left outstanding leg
                var p0 = new Point3D(FrontViewCenterX - 0.5 * thick - width, 0.5 * depth);
                var p1 = new Point3D(FrontViewCenterX - 0.5 * thick, 0.5 * depth);
                DrawDimension(p0, p1, 30.0, TextLocation.Top);

                // the right outstanding leg
                p0 = new Point3D(FrontViewCenterX + 0.5 * thick, 0.5 * depth);
                p1 = new Point3D(FrontViewCenterX + 0.5 * thick + width, 0.5 * depth);
                DrawDimension(p0, p1, 30.0, TextLocation.Top);
            }
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the support
        /// </summary>
        private void DrawSupportDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawSupport)
            {
                // The support depth dimension is placed along the bottom edge of the support. A
                // blank suffix is passed in place of a label.
                double lower = SupportElement.Boundary.CornerPoints.Min(p => p.Y);

                // the depth
                var p0 = new Point3D(-SupportElement.LengthX, lower);
                var p1 = new Point3D(0.0, lower);
                DrawDimension(p0, p1, 25.0, TextLocation.BottomLeft, "  ");
            }
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the welds
        /// </summary>
        private void DrawWeldDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawWelds)
            {
                // draw the dimensions on the support weld
                // the horizontal element
                double dim = DoubleAngleWelded.TogetherLegLength;
                // The support weld leader is dropped 0.8 below the support bottom. The leader then
                // runs horizontally for 5 units, with a tick mark at its midpoint.
                double lowest = SupportElement.Boundary.CornerPoints.Min(p => p.Y) - 0.8;
                double dist = 1.0;
                var p0 = new Point3D(0.0, 0.0);
                var p1 = new Point3D(dim, lowest);
                var p2 = new Point3D(dim + dist * 5, lowest);
                var arrowPoint = new Point3D(dim + dist * 2.5, lowest);
                // The tick is two short strokes, each 1 unit up or down from the leader with a
                // 0.707 diagonal return, giving the fillet-weld symbol. The text is placed against
                // the lower stroke.
                var a1p0 = new Point3D(arrowPoint.X, arrowPoint.Y - 1.0);
                var a1p1 = new Point3D(a1p0.X + 0.707, arrowPoint.Y);
                var a2p0 = new Point3D(arrowPoint.X, arrowPoint.Y + 1.0);
                var a2p1 = new Point3D(a2p0.X + 0.707, arrowPoint.Y);

                // draw the dimension itself
                DrawDimensionLine(new Line3D(p0, p1), null);
                DrawDimensionLine(new Line3D(p1, p2), null);
                DrawDimensionLine(new Line3D(arrowPoint, a1p0), null);
                DrawDimensionLine(new Line3D(a1p0, a1p1), null);
                DrawDimensionLine(new Line3D(arrowPoint, a2p0), null);
                DrawDimensionLine(new Line3D(a2p0, a2p1), null);

                // label it with the correct dimension
                var dimString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, SupportWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                LabelLine(GetLine(arrowPoint, a1p0), dimString, TextLocation.BottomLeft);

                // DRAW WELD DIM ON BEAM WELD
                double length = DoubleAngleWelded.Length;
                p0 = new Point3D(dim, 0.0);
                // Both leader lines of the beam weld start at 0.625 of the leg length, on the top
                // and bottom edges of the angle. That point lies inside the weld strip along those
                // edges.
                var partialPoint = new Point3D(0.625 * dim, 0.5 * length);
                var corner = new Point3D(0.625 * dim, -0.5 * length);
                var arrowEmanator = new Point3D(dim + 0.5, -0.5 * length - 1.0);
                // The label for the beam weld is mirrored above the drawing at -lowest, so it does
                // not run into the support weld label below.
                p1 = new Point3D(dim + dist * 3, -lowest);
                p2 = new Point3D(dim + dist * 8, -lowest);
                arrowPoint = new Point3D(dim + dist * 5.5, -lowest);
                a1p0 = new Point3D(arrowPoint.X, arrowPoint.Y - 1.0);
                a1p1 = new Point3D(a1p0.X + 0.707, arrowPoint.Y);
                a2p0 = new Point3D(arrowPoint.X, arrowPoint.Y + 1.0);
                a2p1 = new Point3D(a2p0.X + 0.707, arrowPoint.Y);

                // draw the dimension itself
                DrawDimensionLine(new Line3D(p0, p1), null);
                DrawDimensionLine(new Line3D(partialPoint, p1), null);
                DrawDimensionLine(new Line3D(corner, arrowEmanator), null);
                DrawDimensionLine(new Line3D(arrowEmanator, p1), null);
                DrawDimensionLine(new Line3D(p1, p2), null);
                DrawDimensionLine(new Line3D(arrowPoint, a1p0), null);
                DrawDimensionLine(new Line3D(a1p0, a1p1), null);
                DrawDimensionLine(new Line3D(arrowPoint, a2p0), null);
                DrawDimensionLine(new Line3D(a2p0, a2p1), null);

                // label it with the correct dimension
                dimString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, BeamWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                LabelLine(GetLine(arrowPoint, a1p0), dimString, TextLocation.BottomLeft);
            }
        }

        /// <summary>
        /// Draw all of the necessary dimensional annotations for the weld in the front view
        /// </summary>
        private void DrawWeldDimensionsFrontView()
        {
            if (mFilter.DrawDimensions && mFilter.DrawWelds && mFilter.DrawFrontView)
            {
                // draw the dimensions on the bottom weld
                // the horizontal element
                double thickness = DoubleAngleWelded.LLOutstanding.LengthX;
                double left = FrontViewCenterX - 0.5 * thickness;
                double right = FrontViewCenterX + 0.5 * thickness;
                double leftInterior = FrontViewCenterX - 0.25 * thickness;
                double rightInterior = FrontViewCenterX + 0.25 * thickness;
                double lowest = SupportElement.Boundary.CornerPoints.Min(p => p.Y) - 0.8;
                double dist = 1.0;
                var p0 = new Point3D(left, 0.0);
                var p1 = new Point3D(right, 0.0);
                var p2 = new Point3D(FrontViewCenterX, lowest);
                var p3 = new Point3D(FrontViewCenterX + dist * 5, lowest);
                var arrowPoint = new Point3D(FrontViewCenterX + dist * 2.5, lowest);
                var a1p0 = new Point3D(arrowPoint.X, arrowPoint.Y - 1.0);
                var a1p1 = new Point3D(a1p0.X + 0.707, arrowPoint.Y);
                var q0 = new Point3D(leftInterior, -0.5 * DoubleAngleWelded.Length);
                var q1 = new Point3D(rightInterior, -0.5 * DoubleAngleWelded.Length);

                // draw the dimension itself
                DrawDimensionLine(new Line3D(p0, p2), null);
                DrawDimensionLine(new Line3D(p1, p2), null);
                DrawDimensionLine(new Line3D(p2, p3), null);
                DrawDimensionLine(new Line3D(arrowPoint, a1p0), null);
                DrawDimensionLine(new Line3D(a1p0, a1p1), null);
                DrawDimensionLine(new Line3D(a1p1, p2), null);

                // The bottom-weld leaders are only drawn when the bottom of the angle is welded,
                // matching the extra polygon corners in DrawWeldsFrontView.
                if (DoubleAngleWelded.WeldAngleBottom)
                {
                    DrawDimensionLine(new Line3D(q0, p2), null);
                    DrawDimensionLine(new Line3D(q1, p2), null);
                }

                // label it with the correct dimension
                var dimString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, SupportWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                LabelLine(GetLine(arrowPoint, a1p0), dimString, TextLocation.BottomLeft);

                // DRAW WELD DIM ON TOP WELD
                left = FrontViewCenterX - 0.5 * ConnectedBeam.WebThickness;
                right = FrontViewCenterX + 0.5 * ConnectedBeam.WebThickness;
                double highest = SupportElement.Boundary.CornerPoints.Max(p => p.Y) + 0.8;
                p0 = new Point3D(left, 0.0);
                p1 = new Point3D(right, 0.0);
                // The top weld label is shifted left by a quarter of the flange width, so it does
                // not sit directly over the beam centre.
                p2 = new Point3D(FrontViewCenterX - 0.25 * ConnectedBeam.FlangeWidth, highest);
                p3 = new Point3D(p2.X + dist * 5, highest);
                arrowPoint = new Point3D(p2.X + dist * 2.5, highest);
                a1p0 = new Point3D(arrowPoint.X, arrowPoint.Y - 1.0);
                a1p1 = new Point3D(a1p0.X + 0.707, arrowPoint.Y);

                // draw the dimension itself
                DrawDimensionLine(new Line3D(p0, p2), null);
                DrawDimensionLine(new Line3D(p1, p2), null);
                DrawDimensionLine(new Line3D(p2, p3), null);
                DrawDimensionLine(new Line3D(arrowPoint, a1p0), null);
                DrawDimensionLine(new Line3D(a1p0, a1p1), null);
                DrawDimensionLine(new Line3D(a1p1, p2), null);

                // label it with the correct dimension
                dimString = Unit.show(ETUnit.LENGTH_SMALL_UNIT, BeamWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                LabelLine(GetLine(arrowPoint, a1p0), dimString, TextLocation.BottomLeft);
            }
        }

        /// <summary>
        /// Create a rectangular polygon with the size that is specified and the lower left corner at the prescribed location
        /// </summary>
        /// <param name="sizeX">The size in the global x direction</param>
        /// <param name="sizeY">The size in the global y direction</param>
        /// <param name="locationX">The x ordinate of the lower left corner</param>
        /// <param name="locationY">The y ordinate of the lower left corner</param>
        /// <returns>a simple polygon</returns>
        protected static Polygon3D Rectangle(double sizeX, double sizeY, double locationX, double locationY)
        {
            var polygon = new Polygon3D();
            polygon.AddCorner(new Point3D(0, 0), false);
            polygon.AddCorner(new Point3D(0, sizeY), false);
            polygon.AddCorner(new Point3D(sizeX, sizeY), false);
            polygon.AddCorner(new Point3D(sizeX, 0), true);
            polygon.MoveBy(locationX, locationY, 0);
            return polygon;
        }

        /// <summary>
        /// Draw the beam in the front view
        /// </summary>
        private void DrawBeamFrontView()
        {
            // draw the basic rectangle
            if (mFilter.DrawBeam && mFilter.DrawFrontView)
            {
                DrawPolygon(BeamFrontBoundary,
                            DrawingOptions(ConnectedBeam.Selected, BeamColor),
                            BeamHit);
            }
        }

        /// <summary>
        /// Draw the angle in the front view.  Since the double angles are defined centered at the origin, this is easy.
        /// </summary>
        private void DrawAngleFrontView()
        {
            var angleOptions = DrawingOptions(DoubleAngleWelded.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
            {
                var l = DoubleAngleWelded.Length;
                var t = DoubleAngleWelded.Thickness;
                var outstand = DoubleAngleWelded.OutstandingLegLength;
                var thickness = ConnectedBeam.WebThickness;

                // These lines mark the angle thickness out from each face of the web. They use the
                // web thickness rather than Separation, so they only line up with the angle
                // boundaries when the two are equal.
                var c0 = new Line3D(new Point3D(FrontViewCenterX - 0.5 * thickness - t, -0.5 * l),
                                    new Point3D(FrontViewCenterX - 0.5 * thickness - t, +0.5 * l));

                var c1 = new Line3D(new Point3D(FrontViewCenterX + 0.5 * thickness + t, -0.5 * l),
                                    new Point3D(FrontViewCenterX + 0.5 * thickness + t, +0.5 * l));

                DrawPolygon(LeftAngleFrontBoundary, angleOptions, DoubleAngleWeldedHit);
                DrawPolygon(RightAngleFrontBoundary, angleOptions, DoubleAngleWeldedHit);
                DrawLine(c0, angleOptions, DoubleAngleWeldedHit);
                DrawLine(c1, angleOptions, DoubleAngleWeldedHit);
            }

            DrawDoubleAngleFrontDimensions();
        }

        /// <summary>
        /// Draws the weld from the support and the beam to the double angle
        /// </summary>
        private void DrawWeldsFrontView()
        {
            if (mFilter.DrawWelds && mFilter.DrawFrontView)
            {
                var options = DrawingOptions(DoubleAngleWelded.Selected, WeldColor);
                var end = 0.5 * DoubleAngleWelded.LLOutstanding.LengthX;
                var thickness = DoubleAngleWelded.Length;
                var left = new Polygon3D();
                left.AddCorner(new Point3D(FrontViewCenterX - end - SupportWeld.Size, 0.5 * thickness + SupportWeld.Size), false);
                // Each support weld outline is an L shape. It has a cap running two weld sizes
                // inward across the top of the leg end, and a strip one weld size wide down the
                // outside of the leg. When the bottom is welded, a strip one weld size deep runs
                // under the leg to the beam web.
                left.AddCorner(new Point3D(FrontViewCenterX - end + 2 * SupportWeld.Size, 0.5 * thickness + SupportWeld.Size), false);
                left.AddCorner(new Point3D(FrontViewCenterX - end + 2 * SupportWeld.Size, 0.5 * thickness), false);
                left.AddCorner(new Point3D(FrontViewCenterX - end, 0.5 * thickness), false);
                left.AddCorner(new Point3D(FrontViewCenterX - end, -0.5 * thickness), false);
                if (DoubleAngleWelded.WeldAngleBottom)
                {
                    left.AddCorner(new Point3D(FrontViewCenterX - 0.5 * ConnectedBeam.WebThickness, -0.5 * thickness), false);
                    left.AddCorner(new Point3D(FrontViewCenterX - 0.5 * ConnectedBeam.WebThickness, -0.5 * thickness - SupportWeld.Size), false);
                    left.AddCorner(new Point3D(FrontViewCenterX - end - SupportWeld.Size, -0.5 * thickness - SupportWeld.Size), false);
                }

                left.AddCorner(new Point3D(FrontViewCenterX - end - SupportWeld.Size, -0.5 * thickness), true);

                var right = new Polygon3D();
                right.AddCorner(new Point3D(FrontViewCenterX + end + SupportWeld.Size, 0.5 * thickness + SupportWeld.Size), false);
                right.AddCorner(new Point3D(FrontViewCenterX + end - 2 * SupportWeld.Size, 0.5 * thickness + SupportWeld.Size), false);
                right.AddCorner(new Point3D(FrontViewCenterX + end - 2 * SupportWeld.Size, 0.5 * thickness), false);
                right.AddCorner(new Point3D(FrontViewCenterX + end, 0.5 * thickness), false);
                right.AddCorner(new Point3D(FrontViewCenterX + end, -0.5 * thickness), false);
                if (DoubleAngleWelded.WeldAngleBottom)
                {
                    right.AddCorner(new Point3D(FrontViewCenterX + 0.5 * ConnectedBeam.WebThickness, -0.5 * thickness), false);
                    right.AddCorner(new Point3D(FrontViewCenterX + 0.5 * ConnectedBeam.WebThickness, -0.5 * thickness - SupportWeld.Size), false);
                    right.AddCorner(new Point3D(FrontViewCenterX + end + SupportWeld.Size, -0.5 * thickness - SupportWeld.Size), false);
                }

                right.AddCorner(new Point3D(FrontViewCenterX + end + SupportWeld.Size, -0.5 * thickness), true);

                DrawPolygon(left, options, DoubleAngleWeldedHit);
                DrawPolygon(right, options, DoubleAngleWeldedHit);

                // also draw the fillet between the beam and the angle
                var beam = Rectangle(BeamWeld.Size, thickness + 2.0 * BeamWeld.Size,
                    FrontViewCenterX - 0.5 * ConnectedBeam.WebThickness - BeamWeld.Size,
                    -0.5 * thickness - BeamWeld.Size);
                var angle = Rectangle(BeamWeld.Size, thickness + 2.0 * BeamWeld.Size,
                                      FrontViewCenterX + 0.5 * ConnectedBeam.WebThickness,
                                      -0.5 * thickness - BeamWeld.Size);

                DrawPolygon(beam, options, DoubleAngleWeldedHit);
                DrawPolygon(angle, options, DoubleAngleWeldedHit);
            }

            DrawWeldDimensionsFrontView();
        }

        /// <summary>
        /// Returns the drawing options for centerlines
        /// </summary>
        /// <param name="selected">Whether the member is selected</param>
        /// <param name="fillColor">the fill color</param>
        /// <returns>
        /// A DrawingOptions object with the settings
        /// </returns>
        protected DrawingOptions CenterlineOptions(bool selected, Color fillColor)
        {
            // The fill flag is off for a transparent colour, so the brush is still created but not
            // used for filling.
            return new DrawingOptions
            {
                StrokeBrush = selected ? new SolidColorBrush(System.Windows.Media.Colors.GreenYellow) : new SolidColorBrush(System.Windows.Media.Colors.Black),
                LineThickness = 2,
                Fill = fillColor != Colors.Transparent,
                FillBrush = new SolidColorBrush(fillColor),
            };
        }

        /// <summary>
        /// Select the beam
        /// </summary>
        /// <param name="sender">the object sender</param>
        /// <param name="e">the event args</param>
        protected virtual void BeamHit(object sender, MouseButtonEventArgs e) => Select(b => b.Beam, e);

        /// <summary>
        /// Select the double angle
        /// </summary>
        /// <param name="sender">the object sender</param>
        /// <param name="e">the event args</param>
        protected virtual void DoubleAngleWeldedHit(object sender, MouseButtonEventArgs e) => Select(b => b.DoubleAngle, e);

        /// <summary>
        /// Select the support.
        /// </summary>
        /// <param name="sender">the object sender</param>
        /// <param name="e">the event args</param>
        protected virtual void SupportHit(object sender, MouseButtonEventArgs e) => Select(b => b.Support, e);

        /// <summary>
        /// Constructs a new model builder for the model, using the function to extract which part to select,
        /// and marks the mouse event as handled
        /// </summary>
        /// <param name="get">The function that returns the part of the model being selected</param>
        /// <param name="e">The mouse event arguments</param>
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            // The event is marked handled even when selection is disabled, so the click never
            // reaches elements underneath.
            if (mAllowSelection)
            {
                // The model is immutable. Selection clears every part, marks just one, and passes
                // a rebuilt model to the controller, so only one part is ever selected at a time.
                var builder = Model.ToBuilder();
                builder.UnselectAll();
                get(builder).Selected = true;

                // modify the model via the controller
                VAC.Controller.ModifySelection(builder.ToImmutable());
            }

            e.Handled = true;
        }

        /// <summary>
        /// The extents always cover the side view of the beam and the support. The front view is
        /// included only when it is drawn, so a hidden front view does not shrink the scale.
        /// </summary>
        protected override IBox3D ModelExtents()
        {
            var box = new Box3D();
            foreach (var p in BeamBoundary.CornerPoints)
            {
                box.ExpandToInclude(p);
            }

            foreach (var p in SupportElement.Boundary.CornerPoints)
            {
                box.ExpandToInclude(p);
            }

            if (mFilter.DrawFrontView)
            {
                foreach (var p in BeamFrontBoundary.CornerPoints)
                {
                    box.ExpandToInclude(p);
                }

                foreach (var p in DoubleAngleWelded.LLOutstanding.Boundary.CornerPoints)
                {
                    box.ExpandToInclude(p);
                }
            }

            return box;
        }

        /// <summary>
        /// Gets the model by invoking the getModel function passed to the constructor
        /// </summary>
        /// <value>
        /// The model that is being drawn
        /// </value>
        private Model Model => mGetModel();

        /// <summary>
        /// Gets the connected beam.
        /// </summary>
        /// <value>
        /// The connected beam.
        /// </value>
        private CopedBeam ConnectedBeam => Model.Beam;

        /// <summary>
        /// Gets the double angle.
        /// </summary>
        /// <value>
        /// The double angle.
        /// </value>
        private DoubleAngleWelded DoubleAngleWelded => Model.DoubleAngleWelded;

        /// <summary>
        /// Gets the support.
        /// </summary>
        /// <value>
        /// The support.
        /// </value>
        private Support Support => Model.Support;

        /// <summary>
        /// Gets the top of the support
        /// </summary>
        /// <value>
        /// The support top.
        /// </value>
        protected virtual double SupportTop => (DoubleAngleWelded.Length + ConnectedBeam.Depth) / 2.0 + 1.0;

        /// <summary>
        /// Gets the bottom of the support
        /// </summary>
        /// <value>
        /// The support bottom.
        /// </value>
        protected virtual double SupportBottom => (DoubleAngleWelded.Length - ConnectedBeam.Depth) / 2.0 - 1.0;

        /// <summary>
        /// Gets the support center.
        /// </summary>
        /// <value>
        /// The support center.
        /// </value>
        protected virtual double SupportCenterY => 0.0;

        /// <summary>
        /// Gets the support element.
        /// </summary>
        /// <value>
        /// The support element.
        /// </value>
        protected SteelPlate SupportElement
        {
            get
            {
                // A fresh plate is built on every access, centred half a thickness to the left of
                // x = 0 so that its right face lies on x = 0 at the angle.
                return new SteelPlate(Support.Selected,
                         "support",
                         Support.Thickness,
                         SupportTop - SupportBottom,
                         1.0,
                         Support.Fy,
                         Support.Fu,
                         -Support.Thickness / 2,
                         SupportCenterY);
            }
        }

        private FilletWeld SupportWeld => DoubleAngleWelded.SupportFilletWeld;

        private FilletWeld BeamWeld => DoubleAngleWelded.BeamFilletWeld;

        /// <summary>
        /// Gets the front view center X.
        /// </summary>
        /// <value>
        /// The front view center X.
        /// </value>
        private double FrontViewCenterX
        {
            get
            {
                var beamWidth = (ConnectedBeam.IsChannel ? 1.0 : 0.5) * ConnectedBeam.FlangeWidth;
                var welds = DoubleAngleWelded.OutstandingLegLength + 0.5 * ConnectedBeam.WebThickness;
                // The front view sits to the right of the side view, 5 units past the end of the
                // beam plus the wider of the beam half-width (or full flange width for a channel,
                // whose flange extends to one side only) and the angle leg plus half the web, so
                // the two views never overlap.
                return ConnectedBeam.Offset + BeamLength + 5.0 + Math.Max(beamWidth, welds);
            }
        }

        /// <summary>
        /// Gets the boundary for the beam
        /// </summary>
        /// <value>
        /// The beam boundary.
        /// </value>
        protected Polygon3D BeamBoundary
        {
            get
            {
                // the size
                var depth = ConnectedBeam.Depth;
                var slotWidth = ConnectedBeam.Ct;
                var slotDepth = ConnectedBeam.Dct;
                var copeWidth = ConnectedBeam.Cb;
                var copeDepth = ConnectedBeam.Dcb;
                var beamLen = BeamLength;
                // The beam is built with its bottom at y = 0 and then shifted down by half its
                // depth, so it ends up centred on y = 0, the same centre as the angles and the
                // support.
                var beamOffset = new[] { ConnectedBeam.Offset, -ConnectedBeam.Depth / 2.0 };

                // the shape
                var p = new Polygon3D();
                // With a bottom cope the outline starts at the end of the cope on the bottom edge;
                // otherwise it starts at the beam end. A cope depth of zero or less is treated as
                // no cope, even when a cope length is set.
                p.AddCorner(new Point3D((copeDepth > 0.0) ? copeWidth : 0.0, 0.0), false);
                if (copeDepth > 0.0)
                {
                    p.AddCorner(new Point3D(copeWidth, copeDepth), false);
                    p.AddCorner(new Point3D(0.0, copeDepth), false);
                }

                // The top cope is only cut into the outline when its depth is positive, matching
                // how the bottom cope is handled.
                if (slotDepth > 0.0)
                {
                    p.AddCorner(new Point3D(0.0, depth - slotDepth), false);
                    p.AddCorner(new Point3D(slotWidth, depth - slotDepth), false);
                }

                p.AddCorner(new Point3D((slotDepth > 0.0) ? slotWidth : 0.0, depth), false);
                p.AddCorner(new Point3D(beamLen, depth), false);

                // a break symbol at the cut end of the beam
                p.AddCorner(new Point3D(beamLen, depth / 2 + 1.414), false);
                p.AddCorner(new Point3D(beamLen - 0.707, depth / 2 + 0.707), false);
                p.AddCorner(new Point3D(beamLen + 0.707, depth / 2 - 0.707), false);
                p.AddCorner(new Point3D(beamLen, depth / 2 - 1.414), false);

                p.AddCorner(new Point3D(beamLen, 0.0), true);

                // move
                p.MoveBy(beamOffset[0], beamOffset[1], 0);
                return p;
            }
        }

        /// <summary>
        /// Gets the boundary of the front of the beam.
        /// </summary>
        /// <value>
        /// The beam front boundary.
        /// </value>
        private Polygon3D BeamFrontBoundary
        {
            get
            {
                // the size
                var depth = ConnectedBeam.Depth;
                var flgWidth = ConnectedBeam.FlangeWidth;
                var flgThk = ConnectedBeam.FlangeThickness;
                var web = ConnectedBeam.WebThickness;
                var dr = new[] { FrontViewCenterX, -0.5 * depth };

                // the shape
                var p = new Polygon3D();
                if (ConnectedBeam.IsChannel)
                {
                    p.AddCorner(new Point3D(-flgWidth + 0.5 * web, 0.0), false);
                    p.AddCorner(new Point3D(0.5 * web, 0.0), false);
                    p.AddCorner(new Point3D(0.5 * web, depth), false);
                    p.AddCorner(new Point3D(-flgWidth + 0.5 * web, depth), false);
                    p.AddCorner(new Point3D(-flgWidth + 0.5 * web, depth - flgThk), false);
                    p.AddCorner(new Point3D(-0.5 * web, depth - flgThk), false);
                    p.AddCorner(new Point3D(-0.5 * web, flgThk), false);
                    p.AddCorner(new Point3D(-flgWidth + 0.5 * web, flgThk), false);
                }
                else
                {
                    p.AddCorner(new Point3D(-0.5 * flgWidth, 0.0), false);
                    p.AddCorner(new Point3D(0.5 * flgWidth, 0.0), false);
                    p.AddCorner(new Point3D(0.5 * flgWidth, flgThk), false);
                    p.AddCorner(new Point3D(0.5 * web, flgThk), false);
                    p.AddCorner(new Point3D(0.5 * web, depth - flgThk), false);
                    p.AddCorner(new Point3D(0.5 * flgWidth, depth - flgThk), false);
                    p.AddCorner(new Point3D(0.5 * flgWidth, depth), false);
                    p.AddCorner(new Point3D(-0.5 * flgWidth, depth), false);
                    p.AddCorner(new Point3D(-0.5 * flgWidth, depth - flgThk), false);
                    p.AddCorner(new Point3D(-0.5 * web, depth - flgThk), false);
                    p.AddCorner(new Point3D(-0.5 * web, flgThk), false);
                    p.AddCorner(new Point3D(-0.5 * flgWidth, flgThk), false);
                }

                p.MoveBy(dr[0], dr[1], 0);
                return p;
            }
        }

        /// <summary>
        /// Gets the boundary of the left angle in the front view.
        /// </summary>
        /// <value>
        /// The front boundary of the left angle
        /// </value>
        private Polygon3D LeftAngleFrontBoundary
        {
            get
            {
                var length = DoubleAngleWelded.Length;
                var legLength = DoubleAngleWelded.OutstandingLegLength;
                var separation = DoubleAngleWelded.Separation;
                // The angles are placed symmetrically about the front view centre, separated by
                // Separation, with their legs extending outward.
                return Rectangle(legLength, length, FrontViewCenterX - 0.5 * separation - legLength, -0.5 * length);
            }
        }

        /// <summary>
        /// Gets the boundary of the right angle in the front view.
        /// </summary>
        /// <value>
        /// The front boundary of the right angle
        /// </value>
        private Polygon3D RightAngleFrontBoundary
        {
            get
            {
                var length = DoubleAngleWelded.Length;
                var inLength = DoubleAngleWelded.OutstandingLegLength;
                var separation = DoubleAngleWelded.Separation;
                return Rectangle(inLength, length, FrontViewCenterX + 0.5 * separation, -0.5 * length);
            }
        }

        /// <summary>
        /// Gets the length of the beam.
        /// </summary>
        /// <value>
        /// The length of the beam.
        /// </value>
        protected virtual double BeamLength
        {
            get
            {
                // Beam length is whichever is larger: the deepest cope plus 6, or the distance
                // from the beam end to past the angle leg plus 10. For example, with cope lengths
                // of 4 and 3, a together leg of 3.5 and an offset of 0.5, the test 4 < 3.5 - 0.5 +
                // 4 = 7 holds, so the length is 3.5 - 0.5 + 10 = 13. With a cope of 9 the test
                // fails and the length is 9 + 6 = 15. Written as a negated less-than, so a NaN
                // cope or leg length takes the cope branch.
                if (!(DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) < DoubleAngleWelded.TogetherLegLength - ConnectedBeam.Offset + 4.0))
                {
                    return DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) + 6.0;
                }

                return DoubleAngleWelded.TogetherLegLength - ConnectedBeam.Offset + 10.0;
            }
        }

        /// <summary>
        /// Gets offset for the dims for the beam.
        /// </summary>
        /// <value>
        /// The dimension offset.
        /// </value>
        protected virtual double DimensionOffset => 25.0;
    }
}

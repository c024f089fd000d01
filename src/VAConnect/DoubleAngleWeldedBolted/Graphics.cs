/*
 * Draws a side view and an optional front view of a double-angle connection onto a WPF canvas: the
 * coped beam, the angles, the support plate, bolts, welds, dimensions and weld symbols. Draw calls
 * one drawer per part and view. Each drawer checks its own view-filter flags and builds Polygon3D
 * and Line3D geometry from the model. The model is read through mGetModel on every property
 * access, so nothing is cached between redraws. Most part drawers then call a dimension drawer
 * that checks its own flags. Clicking a shape routes to Select, which sends the controller a copy
 * of the model with only that part selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Line = System.Windows.Shapes.Line;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using MouseButtonEventHandler = System.Windows.Input.MouseButtonEventHandler;
using Polygon = System.Windows.Shapes.Polygon;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class Graphics : GraphicView2D
    {
        /// <summary>
        /// Flags that decide which parts, the front view and the dimensions are drawn; every drawer
        /// and ModelExtents read them.
        /// </summary>
        private readonly IViewFilter mFilter;
        /// <summary>
        /// Source of the model. It is called again on every access through the Model property, so
        /// each drawing pass sees the current model.
        /// </summary>
        private readonly Func<Model> mGetModel;

        /// <summary>
        /// Both the model getter and the filter are asserted present, because every drawing step
        /// reads them without further checks.
        /// </summary>
        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        /// <summary>
        /// Takes any model source; the public constructor binds it to the open project's model.
        /// </summary>
        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter) : base(canvas, filter)
        {
            Debugging.AssertObject(filter, "filter sent to DoubleAngleWeldedBoltedGraphics");
            Debugging.AssertObject(getModel, "getModel sent to DoubleWeldedAngleBoltedGraphics");
            mFilter = filter;
            mGetModel = getModel;
        }

        /// <summary>
        /// Side-view and front-view drawers alternate part by part. The load is drawn at x = half
        /// the together leg length on y = 0, which is the beam's mid-depth line because
        /// BeamBoundary centres the beam there.
        /// </summary>
        protected override void Draw()
        {
            DrawBeam();
            DrawBeamFrontView();
            DrawDoubleAngle();
            DrawAngleFrontView();
            DrawSupport();
            DrawBolts();
            DrawBoltsFrontView();
            DrawWelds();
            DrawWeldsFrontView();
            DrawLoads(0, new Point3D(0.5 * DoubleAngleWeldedBolted.TogetherLegLength, 0));
        }

        private void DrawBeam()
        {
            if (mFilter.DrawBeam)
            {
                // The beam outline is BeamBoundary; the flange lines below are separate lines
                // drawn over it.
                DrawPolygon(BeamBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);

                // outline beam top flange
                var beamRight = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
                var beamTop = BeamBoundary.CornerPoints.Max(p => p.Y);
                // The top-flange underside line starts at the end of the top cope (Offset + Ct)
                // and runs to the beam end.
                var start = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, beamTop - ConnectedBeam.FlangeThickness);
                var end = new Point3D(beamRight, beamTop - ConnectedBeam.FlangeThickness);
                var tfTop = GetLine(start, end);
                mCanvas.Children.Add(tfTop);

                // When the top cope is shallower than the flange, the cut end of the flange is
                // closed by a vertical line from the flange underside up to the cope bottom. For
                // example, with flange 0.5 and Dct 0.25 it runs from beamTop - 0.5 to beamTop -
                // 0.25.
                if (ConnectedBeam.IsTopCoped && ConnectedBeam.Dct < ConnectedBeam.FlangeThickness)
                {
                    var point = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, beamTop - ConnectedBeam.Dct);
                    var line = GetLine(start, point);
                    mCanvas.Children.Add(line);
                }

                // outline beam bottom flange
                start = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, beamTop - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                // The bottom-flange line mirrors the top one: it sits one flange thickness above
                // the beam bottom and starts at the end of the bottom cope.
                end = new Point3D(beamRight, beamTop - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                var tfBot = GetLine(start, end);
                mCanvas.Children.Add(tfBot);

                // This mirrors the top-cope case: the line closes the flange end from the flange
                // top face down to the shallower bottom cope.
                if (ConnectedBeam.IsBottomCoped && ConnectedBeam.Dcb < ConnectedBeam.FlangeThickness)
                {
                    var point = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, beamTop - ConnectedBeam.Depth + ConnectedBeam.Dcb);
                    var line = GetLine(start, point);
                    mCanvas.Children.Add(line);
                }
            }

            // Called outside the filter check; DrawBeamDimensions tests DrawBeam itself, so a
            // hidden beam gets no dimensions.
            DrawBeamDimensions();
        }

        private void DrawDoubleAngle()
        {
            // Options are built before the filter check so that they share the angle's selection
            // state with the middle line.
            var options = DrawingOptions(DoubleAngleWeldedBolted.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle)
            {
                // Copies the leg boundary, so the shift below does not touch the model. It is
                // moved down by half the angle length, the same shift the bolts get, so that angle
                // and bolts stay aligned on the beam's centred y axis.
                var doubleAngle = new Polygon3D(DoubleAngleWeldedBolted.LLTogether.Boundary);
                doubleAngle.MoveBy(0, -DoubleAngleWeldedBolted.Length / 2, 0);
                DrawPolygon(doubleAngle, options, DoubleAngleWeldedBoltedHit);

                // middle line
                var top = new Point3D(DoubleAngleWeldedBolted.Thickness, 0.5 * DoubleAngleWeldedBolted.Length);
                var bottom = new Point3D(DoubleAngleWeldedBolted.Thickness, -0.5 * DoubleAngleWeldedBolted.Length);
                var line = new Line3D(top, bottom);
                DrawLine(line, options, DoubleAngleWeldedBoltedHit);
            }

            DrawDoubleAngleDimensions();
        }

        private void DrawSupport()
        {
            if (mFilter.DrawSupport)
            {
                // The support uses the beam colour. Its geometry comes from SupportElement, which
                // is rebuilt on every access.
                DrawPolygon(SupportElement.Boundary, DrawingOptions(SupportElement.Selected, BeamColor), SupportHit);
            }

            DrawSupportDimensions();
        }

        private void DrawBolts()
        {
            var options = DrawingOptions(BoltGroup.Selected, BoltColor);
            if (mFilter.DrawBolts)
            {
                // Each bolt boundary is copied and shifted by -Length/2, exactly like the angle in
                // DrawDoubleAngle, so the bolts land inside it. Clicking a bolt selects the double
                // angle, not the bolt group.
                foreach (var bolt in BoltGroup.Bolts)
                {
                    var boundary = new Polygon3D(bolt.Boundary);
                    boundary.MoveBy(0, -DoubleAngleWeldedBolted.Length / 2, 0);
                    DrawPolygon(boundary, options, DoubleAngleWeldedBoltedHit);
                    DrawBoltCenterMarker(boundary.Centroid, bolt.Diameter, BoltGroup.Selected, DoubleAngleWeldedBoltedHit);
                }
            }

            DrawBoltDimensions();
        }

        private void DrawWelds()
        {
            if (mFilter.DrawWelds)
            {
                // The weld strip always reaches one weld size above the angle top, and reaches one
                // weld size below it only when WeldAngleBottom is set. With Length 12 and Size
                // 0.25 it spans y -6.25 to 6.25 with the bottom weld and -6 to 6.25 without it.
                var sizeY = DoubleAngleWeldedBolted.Length + Weld.Size * (DoubleAngleWeldedBolted.WeldAngleBottom ? 2 : 1);
                var options = DrawingOptions(DoubleAngleWeldedBolted.Selected, WeldColor);
                // The strip is Weld.Size wide and starts at x = 0, the support face.
                var top = Rectangle(Weld.Size, sizeY, 0, -DoubleAngleWeldedBolted.Length / 2 - (DoubleAngleWeldedBolted.WeldAngleBottom ? Weld.Size : 0));
                DrawPolygon(top, options, DoubleAngleWeldedBoltedHit);
            }

            DrawWeldDimensions();
        }

        private void DrawBeamDimensions()
        {
            // Dimensions appear only when both dimensions and the beam are enabled.
            if (mFilter.DrawDimensions && mFilter.DrawBeam)
            {
                // The same top-right corner lookup as in DrawBeam places the depth dimensions at
                // the beam's right end.
                var locationX = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
                var sizeY = ConnectedBeam.Depth;

                var offset = ConnectedBeam.Offset;
                // A shift of -Depth/2 matches BeamBoundary's vertical move, so y = shift is the
                // beam bottom and sizeY + shift its top.
                var shift = -sizeY / 2;

                var start = new Point3D(locationX, sizeY + shift);
                var end = new Point3D(locationX, shift);

                DrawDimension(start, end, 50, TextLocation.Right);

                // The T dimension is centred inside the full depth. For depth 18 and TDimension 15
                // it runs from 7.5 to -7.5, leaving 1.5 at each end.
                start = new Point3D(locationX, sizeY + shift - (sizeY - ConnectedBeam.TDimension) / 2);
                end = new Point3D(locationX, shift + (sizeY - ConnectedBeam.TDimension) / 2);

                DrawDimension(start, end, 50, TextLocation.Left, " (T)");

                // A horizontal dimension from the support face (x = 0) to the beam end (x =
                // Offset), placed at the bottom cope depth.
                start = new Point3D(0, shift + ConnectedBeam.Dcb);
                end = new Point3D(offset, shift + ConnectedBeam.Dcb);

                // The text moves to the bottom-left only for a bottom cope with zero depth.
                DrawDimension(start, end, DimensionOffset, DoubleUtility.IsZero(ConnectedBeam.Dcb) && ConnectedBeam.IsBottomCoped ? TextLocation.BottomLeft : TextLocation.Bottom);

                if (ConnectedBeam.IsTopCoped)
                {
                    // The top cope is dimensioned along the beam top, from the beam end to Offset
                    // + Ct, using the four-point overload with a point at the cope depth.
                    var middle = new Point3D(offset, sizeY + shift - ConnectedBeam.Dct);
                    start = new Point3D(offset, sizeY + shift);
                    end = new Point3D(offset + ConnectedBeam.Ct, sizeY + shift);

                    DrawDimension(middle, start, end, end, DimensionOffset, TextLocation.Top);
                }

                // The top cope depth is dimensioned at the cope's end whenever it is positive,
                // whether or not IsTopCoped is set.
                if (ConnectedBeam.Dct > 0)
                {
                    start = new Point3D(offset + ConnectedBeam.Ct, sizeY + shift - ConnectedBeam.Dct);
                    end = new Point3D(offset + ConnectedBeam.Ct, sizeY + shift);
                    DrawDimension(start, end, DimensionOffset, TextLocation.Left);
                }

                if (ConnectedBeam.IsBottomCoped)
                {
                    // This mirrors the top cope, along the beam bottom.
                    var middle = new Point3D(offset, shift + ConnectedBeam.Dcb);
                    start = new Point3D(offset, shift);
                    end = new Point3D(offset + ConnectedBeam.Cb, shift);

                    DrawDimension(middle, start, end, end, DimensionOffset, TextLocation.Bottom);
                }

                if (ConnectedBeam.Dcb > 0)
                {
                    start = new Point3D(offset + ConnectedBeam.Cb, shift + ConnectedBeam.Dcb);
                    end = new Point3D(offset + ConnectedBeam.Cb, shift);
                    DrawDimension(start, end, DimensionOffset, TextLocation.Left);
                }
            }
        }

        private void DrawDoubleAngleDimensions()
        {
            // The angle length is dimensioned one support thickness left of x = 0, and the
            // together leg width along the angle top from x = 0.
            if (mFilter.DrawDimensions && mFilter.DrawDoubleAngle)
            {
                var top = new Point3D(-Support.Thickness, DoubleAngleWeldedBolted.Length / 2);
                var bottom = new Point3D(-Support.Thickness, -DoubleAngleWeldedBolted.Length / 2);
                DrawDimension(top, bottom, 30, TextLocation.Left);

                top = new Point3D(0, DoubleAngleWeldedBolted.Length / 2);
                var right = new Point3D(DoubleAngleWeldedBolted.TogetherLegLength, DoubleAngleWeldedBolted.Length / 2);
                DrawDimension(top, right, 30, TextLocation.Top);
            }
        }

        private void DrawDoubleAngleFrontDimensions()
        {
            // This needs the front view as well as dimensions and the angle.
            if (mFilter.DrawDimensions && mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
            {
                var sizeY = DoubleAngleWeldedBolted.Length;
                var locationX = ConnectedBeam.WebThickness;
                var size = DoubleAngleWeldedBolted.OutstandingLegLength;

                // Each outstanding leg is measured outward from a web face at FrontViewCenterX ±
                // WebThickness/2, first to the left and then to the right.
                var start = new Point3D(FrontViewCenterX - 0.5 * locationX - size, 0.5 * sizeY);
                var end = new Point3D(FrontViewCenterX - 0.5 * locationX, 0.5 * sizeY);

                DrawDimension(start, end, 30, TextLocation.Top);

                start = new Point3D(FrontViewCenterX + 0.5 * locationX, 0.5 * sizeY);
                end = new Point3D(FrontViewCenterX + 0.5 * locationX + size, 0.5 * sizeY);

                DrawDimension(start, end, 30, TextLocation.Top);
            }
        }

        private void DrawSupportDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawSupport)
            {
                // The support width is dimensioned along its lowest corner, from -LengthX to the x
                // = 0 face.
                var shift = SupportElement.Boundary.CornerPoints.Min(p => p.Y);

                var start = new Point3D(-SupportElement.LengthX, shift);
                var end = new Point3D(0, shift);

                DrawDimension(start, end, 25, TextLocation.BottomLeft, "  ");
            }
        }

        private void DrawBoltDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawBolts)
            {
                // The leg's centre location and extents drive both dimension chains; locationY is
                // not read.
                double locationX = DoubleAngleWeldedBolted.LLTogether.Location.X, lengthX = DoubleAngleWeldedBolted.LLTogether.LengthX, locationY = DoubleAngleWeldedBolted.LLTogether.Location.Y;
                double lengthY = DoubleAngleWeldedBolted.LLTogether.LengthY;

                // Horizontal chain: the distinct bolt X positions plus both leg edges, sorted,
                // give one dimension per consecutive pair. For a leg centred at 1.5 with length 3
                // and bolts at 1.75, the dimensions are 0–1.75 and 1.75–3. With no bolts there is
                // one dimension across the leg, and a bolt exactly on an edge yields a zero-length
                // dimension.
                List<double> spacing = BoltGroup.Bolts.Select(b => b.Location.X).Distinct().ToList();

                spacing.Add(locationX - lengthX / 2);
                spacing.Add(locationX + lengthX / 2);
                spacing.Sort();

                for (int i = 0; i < spacing.Count - 1; i++)
                {
                    // The chain is placed along the leg's lower edge, in the same -lengthY/2 shift
                    // used for the drawn bolts.
                    var start = new Point3D(spacing[i], -lengthY / 2);
                    var end = new Point3D(spacing[i + 1], -lengthY / 2);
                    DrawDimension(start, end, 30, TextLocation.Bottom);
                }

                // vertical spacing
                var sizeY = BoltGroup.Bolts.Select(b => b.Location.Y - lengthY / 2).Distinct().ToList();
                sizeY.Add(-lengthY / 2);
                sizeY.Add(lengthY / 2);
                sizeY.Sort();
                for (int i = 0; i < sizeY.Count - 1; i++)
                {
                    var start = new Point3D(lengthX, sizeY[i]);
                    var end = new Point3D(lengthX, sizeY[i + 1]);
                    DrawDimension(start, end, 30, TextLocation.Right);
                }
            }
        }

        private void DrawWeldDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawWelds)
            {
                var height = DoubleAngleWeldedBolted.TogetherLegLength;
                var depth = SupportElement.Boundary.CornerPoints.Min(p => p.Y) - 0.8;
                const int dimensionLength = 1;

                var p1 = new Point3D(0, 0);
                var p2 = new Point3D(height + dimensionLength * 3, depth);
                var p3 = new Point3D(height + dimensionLength * 8, depth);

                var middleWeldPoint = new Point3D(height + dimensionLength * 5.5, depth);
                var middleWeldPointTop = new Point3D(middleWeldPoint.X, middleWeldPoint.Y - 1);
                // The fillet mark is two triangles: a vertical tick one unit to each side of the
                // reference line, each joined back to it 0.707 to the right.
                var seventhPoint = new Point3D(middleWeldPointTop.X + 0.707, middleWeldPoint.Y);
                var middleWeldPointBottom = new Point3D(middleWeldPoint.X, middleWeldPoint.Y + 1);
                var eithPoint = new Point3D(middleWeldPointBottom.X + 0.707, middleWeldPoint.Y);

                DrawDimensionLine(new Line3D(p1, p2));
                DrawDimensionLine(new Line3D(p2, p3));
                DrawDimensionLine(new Line3D(middleWeldPoint, middleWeldPointTop));
                DrawDimensionLine(new Line3D(middleWeldPointTop, seventhPoint));
                DrawDimensionLine(new Line3D(middleWeldPoint, middleWeldPointBottom));
                DrawDimensionLine(new Line3D(middleWeldPointBottom, eithPoint));

                // The label is the weld size formatted as a small length with its unit, placed
                // against the upper tick.
                LabelLine(GetLine(middleWeldPoint, middleWeldPointTop), Unit.show(ETUnit.LENGTH_SMALL_UNIT, Weld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
            }
        }

        private void DrawWeldDimensionsFrontView()
        {
            if (mFilter.DrawDimensions && mFilter.DrawWelds && mFilter.DrawFrontView)
            {
                // The fillet leaders start at the outer edges of the outstanding legs (centre ±
                // half the leg's LengthX, y = 0) and meet at a point below the support on the
                // front-view centre line.
                var leftFillet = FrontViewCenterX - 0.5 * DoubleAngleWeldedBolted.LLOutstanding.LengthX;
                var rightFillet = FrontViewCenterX + 0.5 * DoubleAngleWeldedBolted.LLOutstanding.LengthX;

                var leftTop = FrontViewCenterX - 0.25 * DoubleAngleWeldedBolted.LLOutstanding.LengthX;
                var rightTop = FrontViewCenterX + 0.25 * DoubleAngleWeldedBolted.LLOutstanding.LengthX;

                var depth = SupportElement.Boundary.CornerPoints.Min(p => p.Y) - 0.8;
                const int dimensionLength = 5;

                var startL = new Point3D(leftFillet, 0);
                var startR = new Point3D(rightFillet, 0);
                var endWeld = new Point3D(FrontViewCenterX, depth);

                // The reference line runs five units right from the meeting point, with a single
                // triangle mark at its middle (2.5 along).
                var p1 = new Point3D(FrontViewCenterX + dimensionLength, depth);

                var middleWeldPoint = new Point3D(FrontViewCenterX + dimensionLength / 2.0, depth);
                var middleWeldPointTop = new Point3D(middleWeldPoint.X, middleWeldPoint.Y - 1);
                var p3 = new Point3D(middleWeldPointTop.X + 0.707, middleWeldPoint.Y);

                // These start at the quarter points along the angle bottom and get leaders only
                // when the angle bottom is welded.
                var startV = new Point3D(leftTop, -0.5 * DoubleAngleWeldedBolted.Length);
                var endV = new Point3D(rightTop, -0.5 * DoubleAngleWeldedBolted.Length);

                DrawDimensionLine(new Line3D(startL, endWeld));
                DrawDimensionLine(new Line3D(startR, endWeld));
                DrawDimensionLine(new Line3D(endWeld, p1));

                DrawDimensionLine(new Line3D(middleWeldPoint, middleWeldPointTop));
                DrawDimensionLine(new Line3D(middleWeldPointTop, p3));
                DrawDimensionLine(new Line3D(p3, endWeld));

                // Extra leaders to the bottom weld are drawn only when WeldAngleBottom is set,
                // matching the bottom return drawn in DrawWeldsFrontView.
                if (DoubleAngleWeldedBolted.WeldAngleBottom)
                {
                    DrawDimensionLine(new Line3D(startV, endWeld));
                    DrawDimensionLine(new Line3D(endV, endWeld));
                }

                LabelLine(GetLine(middleWeldPoint, middleWeldPointTop), Unit.show(ETUnit.LENGTH_SMALL_UNIT, Weld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
            }
        }

        /// <summary>
        /// Builds an axis-aligned rectangle with its lower-left corner at (locationX, locationY).
        /// For example, Rectangle(2, 3, 1, -1) spans x 1..3 and y -1..2. As with every polygon
        /// here, only the last AddCorner passes true.
        /// </summary>
        protected static Polygon3D Rectangle(double sizeX, double sizeY, double locationX, double locationY)
        {
            var result = new Polygon3D();
            result.AddCorner(new Point3D(0, 0), false);
            result.AddCorner(new Point3D(0, sizeY), false);
            result.AddCorner(new Point3D(sizeX, sizeY), false);
            result.AddCorner(new Point3D(sizeX, 0), true);
            result.MoveBy(locationX, locationY, 0);
            return result;
        }

        /// <summary>
        /// Draws a cross through the bolt centre that extends half a unit beyond the bolt on each
        /// side; a 0.75 diameter gives arms 1.75 long.
        /// </summary>
        protected void DrawBoltCenterMarker(IPoint3D center, double boltDiameter, bool selected, MouseButtonEventHandler hit)
        {
            var horizontal = new Line3D(new Point3D(center.X - 0.5 * boltDiameter - 0.5, center.Y), new Point3D(center.X + 0.5 * boltDiameter + 0.5, center.Y));
            var vertical = new Line3D(new Point3D(center.X, center.Y - 0.5 * boltDiameter - 0.5), new Point3D(center.X, center.Y + 0.5 * boltDiameter + 0.5));
            DrawLine(horizontal, CenterlineOptions(selected, BoltColor), hit);
            DrawLine(vertical, CenterlineOptions(selected, BoltColor), hit);
        }

        private void DrawBeamFrontView()
        {
            if (mFilter.DrawBeam && mFilter.DrawFrontView)
            {
                DrawPolygon(BeamFrontBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);
            }
        }

        private void DrawAngleFrontView()
        {
            // Options are built before the filter check; both rectangles and both lines share
            // them.
            var options = DrawingOptions(DoubleAngleWeldedBolted.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
            {
                var sizeY = DoubleAngleWeldedBolted.Length;
                var locationX = DoubleAngleWeldedBolted.Thickness;

                var outSize = DoubleAngleWeldedBolted.OutstandingLegLength;
                var thickness = ConnectedBeam.WebThickness;

                // Vertical lines at one angle thickness outside each web face, spanning the angle
                // length.
                var left = new Line3D(new Point3D(FrontViewCenterX - 0.5 * thickness - locationX, -0.5 * sizeY), new Point3D(FrontViewCenterX - 0.5 * thickness - locationX, 0.5 * sizeY));
                var right = new Line3D(new Point3D(FrontViewCenterX + 0.5 * thickness + locationX, -0.5 * sizeY), new Point3D(FrontViewCenterX + 0.5 * thickness + locationX, 0.5 * sizeY));

                // The leg rectangles are placed by Separation, while the lines above are placed by
                // WebThickness and Thickness.
                DrawPolygon(LeftAngleFrontBoundary, options, DoubleAngleWeldedBoltedHit);
                DrawPolygon(RightAngleFrontBoundary, options, DoubleAngleWeldedBoltedHit);

                DrawLine(left, options, DoubleAngleWeldedBoltedHit);
                DrawLine(right, options, DoubleAngleWeldedBoltedHit);
            }

            // Called unconditionally; DrawDoubleAngleFrontDimensions checks its own flags,
            // including DrawFrontView.
            DrawDoubleAngleFrontDimensions();
        }

        private void DrawBoltsFrontView()
        {
            var options = DrawingOptions(BoltGroup.Selected, BoltColor);
            if (mFilter.DrawBolts && mFilter.DrawFrontView)
            {
                var sizeY = DoubleAngleWeldedBolted.Length;
                var locationX = DoubleAngleWeldedBolted.Thickness;

                var thickness = ConnectedBeam.WebThickness;

                foreach (var bolt in BoltGroup.Bolts)
                {
                    // Each bolt shank is drawn across both angle thicknesses and the web. With
                    // Thickness 0.375 and web 0.5 it is 1.25 wide.
                    var locationOffset = 2 * locationX + thickness ;
                    // The height comes from the group's typical diameter, not from each bolt.
                    var diameter = BoltGroup.Typical.Diameter;
                    var leftX = FrontViewCenterX - locationX - 0.5 * thickness;
                    // The bottom edge is the bolt Y, shifted by -Length/2 like the side view, less
                    // half the diameter, so the rectangle is centred on the bolt.
                    var boltSizeY = bolt.Y - 0.5 * diameter - 0.5 * sizeY;

                    // The centre line overshoots the shank by half a unit on each side.
                    var middle = new Line3D(new Point3D(leftX - 0.5, boltSizeY + 0.5 * diameter), new Point3D(leftX + 2 * locationX + thickness + 0.5, boltSizeY + 0.5 * diameter));

                    DrawPolygon(Rectangle(locationOffset, diameter, leftX, boltSizeY), options, DoubleAngleWeldedBoltedHit);
                    DrawLine(middle, CenterlineOptions(BoltGroup.Selected, BoltColor), DoubleAngleWeldedBoltedHit);
                }
            }
        }

        private void DrawWeldsFrontView()
        {
            if (mFilter.DrawWelds && mFilter.DrawFrontView)
            {
                var web = ConnectedBeam.WebThickness;
                var options = DrawingOptions(DoubleAngleWeldedBolted.Selected, WeldColor);
                // Each front-view weld is one outline per angle, hugging the outer edge of the
                // outstanding leg at FrontViewCenterX ± LengthX/2.
                var locationOut = 0.5 * DoubleAngleWeldedBolted.LLOutstanding.LengthX;
                var sizeY = DoubleAngleWeldedBolted.Length;
                var left = new Polygon3D();
                // Left weld: a return along the top, one weld size thick and reaching two weld
                // sizes inward, then a strip one weld size wide down the full outer edge.
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut - Weld.Size, 0.5 * sizeY + Weld.Size), false);
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut + 2 * Weld.Size, 0.5 * sizeY + Weld.Size), false);
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut + 2 * Weld.Size, 0.5 * sizeY), false);
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut, 0.5 * sizeY), false);
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut, -0.5 * sizeY), false);
                // With a bottom weld the outline adds a return under the angle, reaching in to the
                // web face, before closing one weld size below the angle.
                if (DoubleAngleWeldedBolted.WeldAngleBottom)
                {
                    left.AddCorner(new Point3D(FrontViewCenterX - 0.5 * web, -0.5 * sizeY), false);
                    left.AddCorner(new Point3D(FrontViewCenterX - 0.5 * web, -0.5 * sizeY - Weld.Size), false);
                    left.AddCorner(new Point3D(FrontViewCenterX - locationOut - Weld.Size, -0.5 * sizeY - Weld.Size), false);
                }
                // The final corner closes the outline at the outer strip's bottom whether or not
                // the bottom return was added.
                left.AddCorner(new Point3D(FrontViewCenterX - locationOut - Weld.Size, -0.5 * sizeY), true);


                // The right weld mirrors the left about FrontViewCenterX, with every x offset
                // reversed.
                var right = new Polygon3D();
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut + Weld.Size, 0.5 * sizeY + Weld.Size), false);
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut - 2 * Weld.Size, 0.5 * sizeY + Weld.Size), false);
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut - 2 * Weld.Size, 0.5 * sizeY), false);
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut, 0.5 * sizeY), false);
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut, -0.5 * sizeY), false);

                if (DoubleAngleWeldedBolted.WeldAngleBottom)
                {
                    right.AddCorner(new Point3D(FrontViewCenterX + 0.5 * web, -0.5 * sizeY), false);
                    right.AddCorner(new Point3D(FrontViewCenterX + 0.5 * web, -0.5 * sizeY - Weld.Size), false);
                    right.AddCorner(new Point3D(FrontViewCenterX + locationOut + Weld.Size, -0.5 * sizeY - Weld.Size), false);
                }
                right.AddCorner(new Point3D(FrontViewCenterX + locationOut + Weld.Size, -0.5 * sizeY), true);

                DrawPolygon(left, options, DoubleAngleWeldedBoltedHit);
                DrawPolygon(right, options, DoubleAngleWeldedBoltedHit);
            }

            DrawWeldDimensionsFrontView();
        }

        /// <summary>
        /// Centre lines are green-yellow when selected and black otherwise, 2 thick, and filled
        /// only for a non-transparent colour. New brushes are created on every call.
        /// </summary>
        protected DrawingOptions CenterlineOptions(bool selected, Color fillColor) => new DrawingOptions
        {
            StrokeBrush = selected ? new SolidColorBrush(Colors.GreenYellow) : new SolidColorBrush(Colors.Black),
            LineThickness = 2,
            Fill = fillColor != Colors.Transparent,
            FillBrush = new SolidColorBrush(fillColor),
        };

        protected virtual void BeamHit(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the beam handler selects the beam; bolts and welds route to
            // DoubleAngleWeldedBoltedHit instead.
            Select(builder => builder.Beam, e);
        }

        protected virtual void DoubleAngleWeldedBoltedHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.DoubleAngle, e);
        }

        protected virtual void SupportHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Support, e);
        }

        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            // Works on a builder copy of the model: it clears every selection, marks the one part
            // selected and hands an immutable model to the controller.
            if (mAllowSelection)
            {
                var newModel = Model.ToBuilder();
                newModel.UnselectAll();
                get(newModel).Selected = true;
                VAC.Controller.ModifySelection(newModel.ToImmutable());
            }
            // The click is marked handled even when selection is disabled, so it does not route
            // further up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// The bounding box covers the side-view beam and support corners, plus the front-view beam
        /// and outstanding leg when the front view is on. Dimensions, weld symbols and loads are
        /// not added.
        /// </summary>
        protected override IBox3D ModelExtents()
        {
            var result = new Box3D();

            foreach (var point in BeamBoundary.CornerPoints)
            {
                result.ExpandToInclude(point);
            }

            foreach (var point in SupportElement.Boundary.CornerPoints)
            {
                result.ExpandToInclude(point);
            }

            if (mFilter.DrawFrontView)
            {
                foreach (var point in BeamFrontBoundary.CornerPoints)
                {
                    result.ExpandToInclude(point);
                }

                foreach (var point in DoubleAngleWeldedBolted.LLOutstanding.Boundary.CornerPoints)
                {
                    result.ExpandToInclude(point);
                }
            }

            return result;
        }

        /// <summary>
        /// Each access calls the getter again; the properties below all derive from this without
        /// caching.
        /// </summary>
        private Model Model => mGetModel();
        private CopedBeam ConnectedBeam => Model.Beam;
        private DoubleAngleWeldedBolted DoubleAngleWeldedBolted => Model.DoubleAngleWeldedBolted;
        private Support Support => Model.Support;

        /// <summary>
        /// The support is one beam depth plus two units tall, whatever the angle length. With
        /// Length 12 and Depth 18, top is 16, bottom is -4 and height is 20.
        /// </summary>
        protected virtual double SupportTop => 0.5 * (DoubleAngleWeldedBolted.Length + ConnectedBeam.Depth) + 1;
        protected virtual double SupportBottom => 0.5 * (DoubleAngleWeldedBolted.Length - ConnectedBeam.Depth) - 1;
        protected virtual double SupportCenterY => 0;

        /// <summary>
        /// A fresh plate is built on every access from the model's support, copying its selection
        /// and strengths. Its centre sits half a thickness left of x = 0, on SupportCenterY.
        /// </summary>
        protected SteelPlate SupportElement =>
            new SteelPlate(Support.Selected, "support", Support.Thickness, SupportTop - SupportBottom, 1, Support.Fy,
                Support.Fu, -0.5 * Support.Thickness, SupportCenterY);
        private BoltGroup BoltGroup => DoubleAngleWeldedBolted.Bolts;
        private FilletWeld Weld => DoubleAngleWeldedBolted.SupportFilletWeld;
        /// <summary>
        /// The front view sits five units right of the beam end, plus enough room for the wider of
        /// the half flange (the full flange for a channel) and the leg plus half the web. With
        /// offset 0.5, BeamLength 10, flange 7.5, leg 4 and web 0.4 this gives 0.5 + 10 + 5 +
        /// max(3.75, 4.2) = 19.7.
        /// </summary>
        private double FrontViewCenterX => ConnectedBeam.Offset + BeamLength +
                                           5 + Math.Max((ConnectedBeam.IsChannel ? 1 : 0.5) * ConnectedBeam.FlangeWidth,
                                               DoubleAngleWeldedBolted.OutstandingLegLength + 0.5 * ConnectedBeam.WebThickness);

        /// <summary>
        /// The side-view web outline is built with its bottom-left at the origin, then moved right
        /// by Offset and down by half the depth so that it centres on y = 0.
        /// </summary>
        protected Polygon3D BeamBoundary
        {
            get
            {
                var webDepth = ConnectedBeam.Depth;
                var topCope = ConnectedBeam.Ct;
                var topClip = ConnectedBeam.Dct;
                var bottomCope = ConnectedBeam.Cb;
                var bottomClip = ConnectedBeam.Dcb;
                var length = BeamLength;

                var move = new[]{ConnectedBeam.Offset, -ConnectedBeam.Depth / 2};

                var result = new Polygon3D();

                // A cope notch is added only when its depth is positive. With a zero Dcb the
                // bottom starts at x = 0 whatever Cb is, and likewise at the top.
                result.AddCorner(new Point3D(bottomClip > 0 ? bottomCope : 0, 0), false);
                if (bottomClip > 0)
                {
                    result.AddCorner(new Point3D(bottomCope, bottomClip), false);
                    result.AddCorner(new Point3D(0, bottomClip), false);
                }

                if (topClip > 0)
                {
                    result.AddCorner(new Point3D(0, webDepth - topClip), false);
                    result.AddCorner(new Point3D(topCope, webDepth - topClip), false);
                }
                result.AddCorner(new Point3D((topClip > 0 ? topCope : 0), webDepth), false);
                result.AddCorner(new Point3D(length, webDepth), false); // top

                // These four points form a zigzag break line about mid-depth, 2.828 tall and 0.707
                // to either side of the beam end.
                result.AddCorner(new Point3D(length, webDepth / 2 + 1.414), false); // right triangle
                result.AddCorner(new Point3D(length - 0.707, webDepth / 2 + 0.707), false);
                result.AddCorner(new Point3D(length + 0.707, webDepth / 2 - 0.707), false);
                result.AddCorner(new Point3D(length, webDepth / 2 - 1.414), false);

                result.AddCorner(new Point3D(length, 0), true);
                result.MoveBy(move[0], move[1], 0);
                return result;
            }
        }

        private Polygon3D BeamFrontBoundary
        {
            get
            {
                // Front-view section outline, centred on FrontViewCenterX with its mid-depth on y
                // = 0.
                var webDepth = ConnectedBeam.Depth;
                var flangeWidth = ConnectedBeam.FlangeWidth;
                var flangeThickness = ConnectedBeam.FlangeThickness;
                var webThickness = ConnectedBeam.WebThickness;

                var move = new[] { FrontViewCenterX, -0.5 * webDepth };

                var result = new Polygon3D();

                // A channel keeps its web on the right, between ±WebThickness/2, with the flanges
                // reaching left by FlangeWidth. The other shape is symmetric about the web centre.
                if (ConnectedBeam.IsChannel)
                {
                    result.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, 0), false);
                    result.AddCorner(new Point3D(0.5 * webThickness, 0), false);
                    result.AddCorner(new Point3D(0.5 * webThickness, webDepth), false);
                    result.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, webDepth), false);
                    result.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(-0.5 * webThickness, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(-0.5 * webThickness, flangeThickness), false);
                    result.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, flangeThickness), false);
                }
                else
                {
                    result.AddCorner(new Point3D(-0.5 * flangeWidth, 0), false);
                    result.AddCorner(new Point3D(0.5 * flangeWidth, 0), false);
                    result.AddCorner(new Point3D(0.5 * flangeWidth, flangeThickness), false);
                    result.AddCorner(new Point3D(0.5 * webThickness, flangeThickness), false);
                    result.AddCorner(new Point3D(0.5 * webThickness, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(0.5 * flangeWidth, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(0.5 * flangeWidth, webDepth), false);
                    result.AddCorner(new Point3D(-0.5 * flangeWidth, webDepth), false);
                    result.AddCorner(new Point3D(-0.5 * flangeWidth, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(-0.5 * webThickness, webDepth - flangeThickness), false);
                    result.AddCorner(new Point3D(-0.5 * webThickness, flangeThickness), false);
                    result.AddCorner(new Point3D(-0.5 * flangeWidth, flangeThickness), false);
                }
                result.MoveBy(move[0], move[1], 0);
                return result;
            }
        }

        /// <summary>
        /// The left angle leg is a full-length rectangle ending half the Separation left of the
        /// front-view centre.
        /// </summary>
        private Polygon3D LeftAngleFrontBoundary
        {
            get
            {
                var sizeY = DoubleAngleWeldedBolted.Length;
                var sizeX = DoubleAngleWeldedBolted.OutstandingLegLength;
                var distance = DoubleAngleWeldedBolted.Separation;
                return Rectangle(sizeX, sizeY, FrontViewCenterX - 0.5 * distance - sizeX, -0.5 * sizeY);
            }
        }
        /// <summary>
        /// This mirrors the left leg, starting half the Separation right of the centre.
        /// </summary>
        private Polygon3D RightAngleFrontBoundary
        {
            get
            {
                var sizeY = DoubleAngleWeldedBolted.Length;
                var locationX = DoubleAngleWeldedBolted.OutstandingLegLength;
                var sizeX = DoubleAngleWeldedBolted.Separation;
                return Rectangle(locationX, sizeY, FrontViewCenterX + 0.5 * sizeX, -0.5 * sizeY);
            }
        }

        /// <summary>
        /// The drawn beam is always at least six units longer than its longer cope, and at least
        /// ten beyond the angle leg less Offset. With leg 3, offset 0.5 and copes 4, 4 &lt; 6.5
        /// gives 12.5; copes of 8 give 14. Both branches give 12.5 at the 6.5 threshold.
        /// </summary>
        protected virtual double BeamLength => DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) <
                                               DoubleAngleWeldedBolted.TogetherLegLength - ConnectedBeam.Offset + 4
            ? DoubleAngleWeldedBolted.TogetherLegLength - ConnectedBeam.Offset + 10
            : DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) + 6;
        protected virtual double DimensionOffset => 25;

        /// <summary>
        /// The beam and support share BeamColor; welds, bolts and the angle each have their own.
        /// </summary>
        protected static readonly Color BoltColor = Colors.SteelBlue;
        protected static readonly Color WeldColor = Colors.LightSeaGreen;
        protected static readonly Color PlateColor = Colors.DarkRed;
        protected static readonly Color BeamColor = Colors.LightGray;
    }
}

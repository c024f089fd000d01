/*
 * Draws a two-dimensional picture of a beam seated on an HSS column through a cap plate. It shows
 * a side view, plus an end view placed to its right when the filter asks for one. Every geometric
 * property re-reads the model through the supplied delegate, so each draw reflects the current
 * project. Draw runs labels, then the side view, then the end view, then the loads. Each part
 * builds its outline from the model's dimensions and moves it into a shared frame where y = 0 is
 * the beam's bottom face. Mouse hits on a part replace the whole selection with that part and hand
 * the result back to the controller.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    class Graphics : GraphicView2D
    {
        /// <summary>
        /// Palette shared by both views. Welds reuse the cap plate's selection state and hit
        /// handler, and stiffeners reuse the beam's, so clicking either one selects its parent
        /// part.
        /// </summary>
        private static readonly Color FlangeColor = Colors.RosyBrown;
        private static readonly Color WebColor = Colors.LightGray;
        private static readonly Color CapPlateColor = Colors.DarkRed;
        private static readonly Color StiffenerPlateColor = Colors.SaddleBrown;
        private static readonly Color BoltColor = Colors.SteelBlue;
        private static readonly Color WeldColor = Colors.LightSeaGreen;

        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        /// <summary>
        /// The delegate is stored rather than its result, so the model is fetched again on every
        /// property access. That keeps the drawing current after the project changes, at the cost
        /// of rebuilding geometry on each call.
        /// </summary>
        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter)
            : base(canvas, filter)
        {
            BoltLineExtension = 1.0;
            Debugging.AssertObject(filter, "filter sent to BOHGraphics");
            Debugging.AssertObject(getModel, "getModel sent to BOHGraphics");
            mFilter = filter;
            mGetModel = getModel;
        }

        private readonly IViewFilter mFilter;
        private readonly Func<Model> mGetModel;
        /// <summary>
        /// Distance the bolt centerlines run past the cap plate's underside and past the top of the
        /// bottom flange. The bolt dimension lines are also placed this far below the plate.
        /// </summary>
        private readonly double BoltLineExtension;

        /// <summary>
        /// The side-view box covers only the column and beam outlines. When the end view is on, the
        /// cap plate's end outline is added, because that outline sits to the right at
        /// EndViewCenterX and would otherwise fall outside the box.
        /// </summary>
        protected override IBox3D ModelExtents()
        {
            Box3D extents = SideViewExtents();
            if (!mFilter.DrawEndView)
                return extents;
            // Execute enumerates the corner sequence so that ExpandToInclude actually runs for
            // each corner.
            CapPlateEndBoundary.CornerPoints.TeeSequence(p => extents.ExpandToInclude(p)).Execute();
            return extents;
        }

        /// <summary>
        /// Builds a fresh box each call from the column and beam side outlines. EndViewCenterX,
        /// LabelCenterY and the beam depth dimension all depend on it, so changing which parts feed
        /// it moves the end view and the labels.
        /// </summary>
        private Box3D SideViewExtents()
        {
            var extents = new Box3D();
            var points = HSSSideBoundary.CornerPoints.Concat(WShapeSideBoundary.CornerPoints);
            points.TeeSequence(p => extents.ExpandToInclude(p)).Execute();
            return extents;
        }

        protected override void Draw()
        {
            DrawLabels();
            DrawSideView();
            DrawEndView();
            // The load anchor sits one eighth of the beam depth above the beam's bottom face, at
            // the side view's x = 0.
            DrawLoads(0, new Point3D(0, WShape.Depth * 0.125));
        }

        private void DrawLabels()
        {
            // Titles are drawn only if at least one structural part is visible. This way an
            // all-off filter leaves an empty canvas with no stray captions.
            if (mFilter.DrawBeam || mFilter.DrawColumn || mFilter.DrawCapPlate || mFilter.DrawBolts ||
                mFilter.DrawWelds)
            {
                // Both titles share one baseline 5 units below the side view's lowest point. The
                // side title is centred on the side view's horizontal midpoint.
                DrawLabel(new Point3D(SideViewExtents().CenterX(), LabelCenterY), 0, "Side View", 14);
                if (mFilter.DrawEndView)
                    DrawLabel(new Point3D(EndViewCenterX, LabelCenterY), 0, "End View", 14);
            }
        }

        private void DrawSideView()
        {
            DrawWShapeSide();
            DrawHSSSide();
            DrawCapPlateSide();
            DrawWeldsSide();
            DrawStiffenersSide();
            DrawBoltsSide();
        }

        private void DrawEndView()
        {
            if (!mFilter.DrawEndView)
                return;
            DrawWShapeEnd();
            DrawHSSEnd();
            DrawCapPlateEnd();
            DrawWeldsEnd();
            DrawStiffenersEnd();
            DrawBoltsEnd();
        }

        /// <summary>
        /// The beam's side body is drawn in web colour, and the two flange strips are then drawn
        /// over its top and bottom edges in flange colour.
        /// </summary>
        private void DrawWShapeSide()
        {
            if (!mFilter.DrawBeam)
                return;
            DrawPolygon(WShapeSideBoundary, DrawingOptions(WShape.Selected, WebColor), WShapeHit);
            foreach (Polygon3D boundary in WShapeSideFlangeBoundary)
                DrawPolygon(boundary, DrawingOptions(WShape.Selected, FlangeColor), WShapeHit);
            DrawWSahpeSideDimensions();
        }

        private void DrawWSahpeSideDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            // The overall depth dimension is placed at the right edge of the whole side view
            // rather than at the beam's own edge, so it clears the cap plate and the column.
            double xMaximum = SideViewExtents().MaximumPoint.X;
            double yMaximum = WShapeSideBoundary.ExtremeMaximum.Y;
            double yMinimum = WShapeSideBoundary.ExtremeMinimum.Y;
            Draw(xMaximum, yMaximum, xMaximum, yMinimum, TextLocation.Right);

            // When the beam stops at a column, the distance from the beam end to x = 0 is
            // dimensioned at the height of the flange thickness. For example, a right-hand end at
            // x = 10 gives a dimension from (10, t) to (0, t).
            if (WShape.IsColumnAtEnd)
            {
                double thickness = WShape.FlangeThickness;
                double xEndOfBeam = WShape.ColumnAtRightEnd ? WShapeSideBoundary.ExtremeMaximum.X : WShapeSideBoundary.ExtremeMinimum.X;
                Draw(xEndOfBeam, thickness, 0, thickness, TextLocation.Top);
            }
        }

        private void DrawWShapeEnd()
        {
            if (!mFilter.DrawBeam)
                return;
            DrawPolygon(WShapeEndBoundary, DrawingOptions(WShape.Selected, FlangeColor), WShapeHit);
            DrawWShapeEndDimensions();
        }

        private void DrawWShapeEndDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            // The flange width dimension goes at the top of the full model box, so it lines up
            // above both views.
            double yMaximum = ModelExtents().MaximumPoint.Y;
            double xMinimum = WShapeEndBoundary.ExtremeMinimum.X;
            double xMaximum = WShapeEndBoundary.ExtremeMaximum.X;
            Draw(xMinimum, yMaximum, xMaximum, yMaximum, TextLocation.Top);
        }

        /// <summary>
        /// The column body is drawn as a solid outline, and the inner wall faces are drawn over it
        /// as dashed lines.
        /// </summary>
        private void DrawHSSSide()
        {
            if (!mFilter.DrawColumn)
                return;
            DrawPolygon(HSSSideBoundary, DrawingOptions(HSS.Selected, WebColor), HSSHit);
            foreach (Line3D boundary in HSSSideFlangeBoundary)
                DrawLine(boundary, HSSFlangeLineOptions(), HSSHit);
            DrawHSSSideDimensions();
        }

        private void DrawHSSSideDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            double yMinimum = HSSSideBoundary.ExtremeMinimum.Y;
            double xMinimum = HSSSideBoundary.ExtremeMinimum.X;
            double xMaximum = HSSSideBoundary.ExtremeMaximum.X;
            Draw(xMinimum, yMinimum, xMaximum, yMinimum, TextLocation.Bottom);

            // The wall thickness is dimensioned 0.5 above the column's cut bottom, spanning from
            // the inner face of the right wall to the outer face.
            double secondYValue = HSSSideBoundary.ExtremeMinimum.Y + 0.5;
            double x1 = HSSSideBoundary.ExtremeMaximum.X - HSS.Thickness;
            double x2 = HSSSideBoundary.ExtremeMaximum.X;
            Draw(x1, secondYValue, x2, secondYValue, TextLocation.BottomRight);
        }

        private void DrawHSSEnd()
        {
            if (!mFilter.DrawColumn)
                return;
            DrawPolygon(HSSEndBoundary, DrawingOptions(HSS.Selected, WebColor), HSSHit);
            foreach (Line3D boundary in HSSEndFlangeBoundary)
                DrawLine(boundary, HSSFlangeLineOptions(), HSSHit);
            DrawHSSEndDimensions();
        }

        private void DrawHSSEndDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            double yMinimum = HSSEndBoundary.ExtremeMinimum.Y;
            double xMinimum = HSSEndBoundary.ExtremeMinimum.X;
            double xMaximum = HSSEndBoundary.ExtremeMaximum.X;
            Draw(xMinimum, yMinimum, xMaximum, yMinimum, TextLocation.Bottom);
        }

        /// <summary>
        /// Dashed lines mark the column walls' inner faces. Their stroke switches to the selection
        /// colour together with the column.
        /// </summary>
        private DrawingOptions HSSFlangeLineOptions()
        {
            return new DrawingOptions
            {
                StrokeBrush = HSS.Selected ? new SolidColorBrush(SelectedStroke) : new SolidColorBrush(Colors.Black),
                LineThickness = 1,
                DashedLine = true
            };
        }

        private void DrawCapPlateSide()
        {
            if (!mFilter.DrawCapPlate)
                return;
            DrawPolygon(CapPlateSideBoundary, DrawingOptions(CapPlate.Selected, CapPlateColor), CapPlateHit);
            DrawCapPlateSideDimensions();
        }

        private void DrawCapPlateSideDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            // Cap plate length is dimensioned along its underside; thickness is dimensioned on its
            // left edge, bottom to top.
            double yMinimum = CapPlateSideBoundary.ExtremeMinimum.Y;
            double xMinimum = CapPlateSideBoundary.ExtremeMinimum.X;
            double xMaximum = CapPlateSideBoundary.ExtremeMaximum.X;
            Draw(xMinimum, yMinimum, xMaximum, yMinimum, TextLocation.Bottom);

            double bottomX = CapPlateSideBoundary.ExtremeMinimum.X;
            double bottomY = CapPlateSideBoundary.ExtremeMinimum.Y;
            double topY = CapPlateSideBoundary.ExtremeMaximum.Y;
            Draw(bottomX, bottomY, bottomX, topY, TextLocation.Left);
        }

        private void DrawCapPlateEnd()
        {
            if (!mFilter.DrawCapPlate)
                return;
            DrawPolygon(CapPlateEndBoundary, DrawingOptions(CapPlate.Selected, CapPlateColor), CapPlateHit);
            DrawCapPlateEndDimensions();
        }

        private void DrawCapPlateEndDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            double yMinimum = CapPlateEndBoundary.ExtremeMinimum.Y;
            double xMinimum = CapPlateEndBoundary.ExtremeMinimum.X;
            double xMaximum = CapPlateEndBoundary.ExtremeMaximum.X;
            Draw(xMinimum, yMinimum, xMaximum, yMinimum, TextLocation.Bottom);
        }

        private void DrawBoltsSide()
        {
            if (!mFilter.DrawBolts)
                return;
            // Bolts that share an X overlap in the side view, so only one per distinct X is drawn.
            // Each is a rectangle as wide as the diameter, running from the cap plate's underside
            // up to the top of the bottom flange.
            foreach (DesignBolt bolt in BoltGroup.Bolts.DistinctBy(b => b.X))
            {
                Polygon3D bolt_end = Polygon3D.TryConstructRectangle(
                    bolt.X - 0.5 * bolt.Diameter,
                    bolt.X + 0.5 * bolt.Diameter,
                    -CapPlate.Thickness,
                    WShape.FlangeThickness);
                DrawPolygon(bolt_end, DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit);

                // The centerline overshoots the bolt rectangle by BoltLineExtension at both ends.
                var line = new Line3D(new Point3D(bolt.X, -CapPlate.Thickness - BoltLineExtension), new Point3D(bolt.X, WShape.FlangeThickness + BoltLineExtension));
                DrawLine(line, CenterlineOptions(), BoltHit);
            }
            DrawBoltSideDimensions();
        }

        private void DrawBoltSideDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            // The spacing dimension is drawn centred on x = 0 with half the spacing on each side,
            // and its offset is scaled 1.5 times. For example, SpacingX = 6 spans -3 to +3.
            double y = -CapPlate.Thickness - BoltLineExtension;
            double xStart = -0.5 * BoltGroup.SpacingX;
            double xEnd = 0.5 * BoltGroup.SpacingX;
            Draw(xStart, y, xEnd, y, TextLocation.Bottom, 1.5);
        }

        private void DrawBoltsEnd()
        {
            if (!mFilter.DrawBolts)
                return;
            // The end view looks along the beam, so the bolts are grouped by Y instead. Each
            // distinct Y is drawn horizontally at EndViewCenterX + Y.
            foreach (DesignBolt bolt in BoltGroup.Bolts.DistinctBy(b => b.Y))
            {
                Polygon3D boltEnd = new Polygon3D(Polygon3D.TryConstructRectangle(
                    bolt.Y - 0.5 * bolt.Diameter,
                    bolt.Y + 0.5 * bolt.Diameter,
                    -CapPlate.Thickness,
                    WShape.FlangeThickness)).Tee(p => p.MoveBy(EndViewCenterX, 0, 0));
                DrawPolygon(boltEnd, DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit);

                var line = new Line3D(
                    new Point3D(bolt.Y, -CapPlate.Thickness - BoltLineExtension),
                    new Point3D(bolt.Y, WShape.FlangeThickness + BoltLineExtension))
                    .Tee(l => l.MoveBy(EndViewCenterX, 0, 0));
                DrawLine(line, CenterlineOptions(), BoltHit);
            }
            DrawBoltEndDimensions();
        }

        private void DrawBoltEndDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            double y = -CapPlate.Thickness - BoltLineExtension;
            // The same centred spacing dimension as in the side view, shifted right by
            // EndViewCenterX and using SpacingY.
            double xStart = -0.5 * BoltGroup.SpacingY + EndViewCenterX;
            double xEnd = 0.5 * BoltGroup.SpacingY + EndViewCenterX;
            Draw(xStart, y, xEnd, y, TextLocation.Bottom, 1.5);
        }

        /// <summary>
        /// Bolt centerlines are solid and 2 thick. They use the bolt group's selection state for
        /// their colour.
        /// </summary>
        private DrawingOptions CenterlineOptions()
        {
            return new DrawingOptions
            {
                StrokeBrush = BoltGroup.Selected ? new SolidColorBrush(SelectedStroke) : new SolidColorBrush(Colors.Black),
                LineThickness = 2
            };
        }

        private void DrawWeldsSide()
        {
            if (!mFilter.DrawWelds)
                return;
            // The weld polygon sits directly below the cap plate, and clicking it selects the cap
            // plate.
            DrawPolygon(WeldSideBoundary, DrawingOptions(CapPlate.Selected, WeldColor), CapPlateHit);
            DrawWeldSideDimensions();
        }

        private void DrawWeldSideDimensions()
        {
            if (!mFilter.DrawDimensions)
                return;
            // The weld callout starts at the weld's centroid. Its leader runs down and to the
            // right, and the fillet symbol hangs below the base line.
            DrawFilletWeld(CapPlate.WeldSize, WeldSideBoundary.Centroid.X, WeldSideBoundary.Centroid.Y, drawUp: false, addTopSymbol: false, addBottomSymbol: true);
        }

        /// <summary>
        /// Builds a weld callout from a 45° leader of length offsetFactor in x and y, a horizontal
        /// base line that continues from the leader's end, and the fillet symbol halves. For
        /// example, a start of (2, -1) with drawUp false gives a leader ending at (7, -6) and a
        /// base line to (12, -6).
        /// </summary>
        private void DrawFilletWeld(double weldSize, double startX, double startY, bool drawUp, bool addTopSymbol,
            bool addBottomSymbol, double offsetFactor = 5.0)
        {
            Line3D leftLine = WeldLeader(startX, startY, drawUp, offsetFactor);
            Line3D bottomLine = WeldBaseLine(leftLine);
            IEnumerable<Line3D> symbol = FilletSymbol(bottomLine, addTopSymbol, addBottomSymbol);

            DrawDimensionLine(leftLine);
            DrawDimensionLine(bottomLine);
            // Select is lazy, so Execute is what draws the lines. Only the first symbol line (i ==
            // 0) carries the weld size text, which keeps the label from being repeated on the
            // second stroke.
            symbol.Select((l, i) =>
            {
                if (i == 0)
                {
                    LabelLine(GetLine(l.StartPoint, l.EndPoint), Unit.show(ETUnit.LENGTH_SMALL_UNIT, weldSize, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
                }
                return DrawDimensionLine(l);
            }).Execute();

            // A small polygon is placed at the point where the leader meets the base line, drawn
            // in the shared dimension style.
            var triangle = new Polygon3D(0.4, 25, leftLine.EndPoint);
            DrawPolygon(triangle, IXRARIX.VAConnect.DrawingOptions.Dimensions);
        }

        private Line3D WeldLeader(double startX, double startY, bool drawUp, double offsetFactor)
        {
            // drawUp picks whether the leader's far end goes up or down. The x offset always goes
            // to the right.
            int sign = drawUp ? +1 : -1;
            return new Line3D(new Point3D(startX, startY), new Point3D(startX + offsetFactor, startY + sign * offsetFactor));
        }

        private Line3D WeldBaseLine(Line3D leader, double length = 5.0)
        {
            return new Line3D(leader.EndPoint, leader.EndPoint.WithAdd(length, 0, 0));
        }

        private void DrawWeldsEnd()
        {
            if (!mFilter.DrawWelds)
                return;
            DrawPolygon(WeldEndBoundary, DrawingOptions(CapPlate.Selected, WeldColor), CapPlateHit);
        }

        /// <summary>
        /// Each requested half is a right triangle of legs 1 built from the base line's midpoint,
        /// as the vertical stroke and then the diagonal to a point 1 to the right. For a midpoint
        /// of (9.5, -6), the bottom half gives (9.5, -6) to (9.5, -7), then (9.5, -7) to (10.5,
        /// -6). Because this is an iterator, the condition check runs only when the sequence is
        /// enumerated.
        /// </summary>
        private IEnumerable<Line3D> FilletSymbol(Line3D baseLine, bool addTopSymbol, bool addBottomSymbol)
        {
            Debugging.CheckCondition(addTopSymbol || addBottomSymbol);

            Point3D midPoint = baseLine.MidPoint();
            Point3D top = midPoint.WithAdd(0, +1, 0);
            Point3D bottom = midPoint.WithAdd(0, -1, 0);
            Point3D right = midPoint.WithAdd(+1, 0, 0);
            if (addBottomSymbol)
            {
                yield return new Line3D(midPoint, bottom);
                yield return new Line3D(bottom, right);
            }
            if (addTopSymbol)
            {
                yield return new Line3D(midPoint, top);
                yield return new Line3D(top, right);
            }
        }

        /// <summary>
        /// Stiffeners are controlled only by the beam's stiffener flag and are drawn in the beam's
        /// colours with the beam's selection.
        /// </summary>
        private void DrawStiffenersSide()
        {
            if (!WShape.HasStabilityStiffener)
                return;
            DrawPolygon(StiffenerSideBoundary, DrawingOptions(WShape.Selected, FlangeColor), WShapeHit);
        }

        private void DrawStiffenersEnd()
        {
            if (!WShape.HasStabilityStiffener)
                return;
            foreach (Polygon3D boundary in StiffenerEndBoundary)
                DrawPolygon(boundary, DrawingOptions(WShape.Selected, WebColor), WShapeHit);
        }

        /// <summary>
        /// All dimension helpers go through here. The offset passed to DrawDimension is 25 times
        /// the factor, so bolt spacings use 37.5.
        /// </summary>
        private void Draw(double x1, double y1, double x2, double y2, TextLocation l, double factor = 1.0)
        {
            DrawDimension(new Point3D(x1, y1), new Point3D(x2, y2), factor * 25.0, l);
        }

        /// <summary>
        /// The end view's origin sits 20 units to the right of the side view's right edge. Anything
        /// that widens the side view shifts the entire end view.
        /// </summary>
        private double EndViewCenterX => SideViewExtents().MaximumPoint.X + 20;
        private double LabelCenterY => SideViewExtents().MinimumPoint.Y - 5;
        /// <summary>
        /// In the side view the beam runs 6 units beyond each end of the cap plate. For example,
        /// LengthX = 12 gives a half-length of 12.
        /// </summary>
        private double WShapeContinuousLength => 0.5 * (CapPlate.LengthX + 12);
        private double WShapeSideShiftX => WShape.IsColumnAtEnd ? (0.5 * (CapPlate.LengthX + 12) - WShape.DistToEndOfBeam.Value) * (WShape.ColumnAtRightEnd ? +1 : +1) : 0;
        /// <summary>
        /// The beam outlines are built centred on y = 0, and this shift lifts them so that the
        /// beam's bottom face rests on y = 0.
        /// </summary>
        private double WShapeShiftY => 0.5 * WShape.Depth;
        /// <summary>
        /// The column is lowered by the plate thickness so that its top meets the cap plate's
        /// underside.
        /// </summary>
        private double HSSShiftY => -CapPlate.Thickness;
        /// <summary>
        /// The drawn column stub is half the beam depth tall, below its top edge.
        /// </summary>
        private double HSSBottomY => -0.5 * WShape.Depth;

        /// <summary>
        /// Each boundary property builds new geometry from the model and moves it into the shared
        /// frame. The side view uses x offset 0, and the end view adds EndViewCenterX.
        /// </summary>
        private Polygon3D WShapeSideBoundary => new Polygon3D(WShapeSideGeometry)
            .Tee(p => p.MoveBy(0, WShapeShiftY, 0));

        /// <summary>
        /// TeeSequence is not executed here, so the moves happen as the caller enumerates the
        /// flanges.
        /// </summary>
        private IEnumerable<Polygon3D> WShapeSideFlangeBoundary => WShapeSideFlangeGeometry
            .Select(p => new Polygon3D(p)).TeeSequence(p => p.MoveBy(0, WShapeShiftY, 0));

        private Polygon3D WShapeEndBoundary => new Polygon3D(WShapeEndGeometry)
            .Tee(p => p.MoveBy(EndViewCenterX, WShapeShiftY, 0));

        private Polygon3D HSSSideBoundary => new Polygon3D(HSSGeometry(HSS.Depth))
            .Tee(p => p.MoveBy(0, HSSShiftY, 0));

        private IEnumerable<Line3D> HSSSideFlangeBoundary => HSSFlangeGeometry(HSS.Depth)
            .Select(l => new Line3D(l)).TeeSequence(l => l.MoveBy(0, HSSShiftY, 0));

        private Polygon3D HSSEndBoundary => new Polygon3D(HSSGeometry(HSS.Width))
            .Tee(p => p.MoveBy(EndViewCenterX, HSSShiftY, 0));

        private IEnumerable<Line3D> HSSEndFlangeBoundary => HSSFlangeGeometry(HSS.Width)
            .Select(l => new Line3D(l)).TeeSequence(l => l.MoveBy(EndViewCenterX, HSSShiftY, 0));

        /// <summary>
        /// The weld shape's top edge starts at y = 0, so moving it down by the plate thickness puts
        /// that edge on the plate's underside.
        /// </summary>
        private Polygon3D WeldSideBoundary => new Polygon3D(WeldGeometry(HSS.Depth))
            .Tee(p => p.MoveBy(0, -CapPlate.Thickness, 0));

        private Polygon3D WeldEndBoundary => new Polygon3D(WeldGeometry(HSS.Width))
            .Tee(p => p.MoveBy(EndViewCenterX, -CapPlate.Thickness, 0));

        /// <summary>
        /// The stiffener rectangle starts at 0, and this shift raises it onto the top of the bottom
        /// flange.
        /// </summary>
        private Polygon3D StiffenerSideBoundary => new Polygon3D(StiffenerSideGeometry)
            .Tee(p => p.MoveBy(0, WShape.FlangeThickness, 0));

        private IEnumerable<Polygon3D> StiffenerEndBoundary => StiffenerEndGeometry
            .Select(p => new Polygon3D(p)).TeeSequence(p => p.MoveBy(EndViewCenterX, 0, 0));

        /// <summary>
        /// Builds a new polygon from each input and moves it by the shift vector. The
        /// single-polygon overload below routes through this one by wrapping its input in a
        /// one-element sequence.
        /// </summary>
        private static IEnumerable<Polygon3D> ShiftGeometry(IPoint3D shift, IEnumerable<IPolygon3D> geometry)
        {
            return geometry.Select(i => new Polygon3D(i))
                .TeeSequence(i => i.MoveBy(shift.X, shift.Y, shift.Z));
        }

        private static Polygon3D ShiftGeometry(IPoint3D shift, IPolygon3D geometry)
        {
            return ShiftGeometry(shift, geometry.SequenceOne()).FirstOrDefault();
        }

        /// <summary>
        /// The cap plate geometry is lowered by half its thickness, which suggests it is centred on
        /// y = 0 so that its top lands on the beam's bottom face.
        /// </summary>
        private Polygon3D CapPlateSideBoundary => ShiftGeometry(
            new Point3D(0, -0.5 * CapPlate.Thickness), CapPlate.SideGeometry);
        private Polygon3D CapPlateEndBoundary => ShiftGeometry(
            new Point3D(EndViewCenterX, -0.5 * CapPlate.Thickness), CapPlate.EndGeometry);

        /// <summary>
        /// The outline is traced up the left edge, across the top, and down the right edge. It
        /// closes through (0, -halfDepth) back along the bottom. An end that stops at a column
        /// becomes a straight edge at DistToEndOfBeam; any other end becomes a break symbol at the
        /// continuous half-length. The left break points are reversed so that they run bottom to
        /// top, matching the winding of the straight-edge case.
        /// </summary>
        private Polygon3D WShapeSideGeometry
        {
            get
            {
                var polygon = new Polygon3D();
                double halfDepth = 0.5 * WShape.Depth;
                if (WShape.IsColumnAtEnd && !WShape.ColumnAtRightEnd)
                {
                    polygon.AddCorner(new Point3D(-WShape.DistToEndOfBeam.Value, -halfDepth), false);
                    polygon.AddCorner(new Point3D(-WShape.DistToEndOfBeam.Value, +halfDepth), false);
                }
                else
                    foreach (Point3D p in VerticalBreakSymbol(new Point3D(-WShapeContinuousLength, 0), WShape.Depth).Reverse().Execute())
                        polygon.AddCorner(p, false);

                if (WShape.IsColumnAtEnd && WShape.ColumnAtRightEnd)
                {
                    polygon.AddCorner(new Point3D(WShape.DistToEndOfBeam.Value, +halfDepth), false);
                    polygon.AddCorner(new Point3D(WShape.DistToEndOfBeam.Value, -halfDepth), false);
                }
                else
                    foreach (Point3D p in VerticalBreakSymbol(new Point3D(+WShapeContinuousLength, 0), WShape.Depth))
                        polygon.AddCorner(p, false);
                polygon.AddCorner(new Point3D(0, -0.5 * WShape.Depth), true);
                return polygon;
            }
        }

        /// <summary>
        /// Both flange strips share one rectangle that is t thick, spanning the same x range as the
        /// beam body. One copy is moved to the top inner edge and the other to the bottom, with the
        /// frame still centred on y = 0.
        /// </summary>
        private IEnumerable<IPolygon3D> WShapeSideFlangeGeometry
        {
            get
            {
                double left = WShape.IsColumnAtEnd && !WShape.ColumnAtRightEnd ? -WShape.DistToEndOfBeam.Value : -WShapeContinuousLength;
                double right = WShape.IsColumnAtEnd && WShape.ColumnAtRightEnd ? WShape.DistToEndOfBeam.Value : WShapeContinuousLength;
                Polygon3D flange = Polygon3D.TryConstructRectangle(left, right, 0, WShape.FlangeThickness);
                yield return new Polygon3D(flange).Tee(p => p.MoveBy(0, 0.5 * WShape.Depth - WShape.FlangeThickness, 0));
                yield return new Polygon3D(flange).Tee(p => p.MoveBy(0, -0.5 * WShape.Depth, 0));
            }
        }

        /// <summary>
        /// The end view uses a rolled I-shape outline with equal top and bottom flange thickness.
        /// Its centre fillet radius is set equal to the flange thickness.
        /// </summary>
        private IPolygon3D WShapeEndGeometry => new RolledIShape(WShape.Depth, WShape.FlangeWidth,
            WShape.WebThickness, WShape.FlangeThickness, WShape.FlangeThickness, WShapeCenterFillet, 0)
            .OutlinePolygon(0);

        /// <summary>
        /// The bottom edge is a horizontal break symbol at HSSBottomY, reversed so that it runs
        /// right to left. The outline then goes up to the top-left corner at y = 0 and closes
        /// across to the top-right. The same builder serves both views: depth for the side and
        /// width for the end.
        /// </summary>
        private Polygon3D HSSGeometry(double width)
        {
            var polygon = new Polygon3D();
            foreach (Point3D p in HorizontalBreakSymbol(new Point3D(0, HSSBottomY), width).Reverse().Execute())
                polygon.AddCorner(p, false);
            polygon.AddCorner(new Point3D(-0.5 * width, 0), false);
            polygon.AddCorner(new Point3D(+0.5 * width, 0), true);
            return polygon;
        }

        /// <summary>
        /// The inner wall faces sit at ±(width/2 − thickness) and run from the top down to the cut.
        /// For example, a width of 8 and a thickness of 0.5 put them at x = -3.5 and x = +3.5, the
        /// second line being the first moved right by 7.
        /// </summary>
        private IEnumerable<ILine3D> HSSFlangeGeometry(double width)
        {
            double shiftX = 0.5 * width - HSS.Thickness;
            var line1 = new Line3D(new Point3D(-shiftX, 0), new Point3D(-shiftX, HSSBottomY));
            yield return line1;
            yield return new Line3D(line1).Tee(p => p.MoveBy(2 * shiftX, 0, 0));
        }

        /// <summary>
        /// The weld is a trapezoid whose top edge is wider by the weld size on each side and whose
        /// bottom edge matches the column width. It is WeldSize deep and models the fillets at the
        /// column's top.
        /// </summary>
        private Polygon3D WeldGeometry(double width)
        {
            var polygon = new Polygon3D();
            polygon.AddCorner(new Point3D(-0.5 * width - CapPlate.WeldSize, 0), false);
            polygon.AddCorner(new Point3D(0.5 * width + CapPlate.WeldSize, 0), false);
            polygon.AddCorner(new Point3D(0.5 * width, -CapPlate.WeldSize), false);
            polygon.AddCorner(new Point3D(-0.5 * width, -CapPlate.WeldSize), true);
            return polygon;
        }

        /// <summary>
        /// The side stiffener is centred on x = 0 and is one flange thickness wide. It is 4 flange
        /// thicknesses shorter than the beam depth before it is raised by one flange thickness.
        /// </summary>
        private IPolygon3D StiffenerSideGeometry => Polygon3D.TryConstructRectangle(
            -0.5 * WShape.FlangeThickness,  +0.5 * WShape.FlangeThickness,
                0, WShape.Depth - 4 * WShape.FlangeThickness);

        /// <summary>
        /// Two mirrored plates fill the gaps between the flange tips and the web. Each has its
        /// inner corner chamfered by twice the fillet from the web face, and each runs from the top
        /// of the bottom flange to 2 fillets below the top flange. The two polygons differ only in
        /// the sign of x.
        /// </summary>
        private IEnumerable<IPolygon3D> StiffenerEndGeometry
        {
            get
            {
                double width = WShape.FlangeWidth;
                double thickness = WShape.FlangeThickness;
                double webThickness = WShape.WebThickness;
                double depth = WShape.Depth;
                double fillet = WShapeCenterFillet;

                var left = new Polygon3D();
                left.AddCorner(new Point3D(-0.5 * width, thickness), false);
                left.AddCorner(new Point3D(-0.5 * webThickness - 2 * fillet, thickness), false);
                left.AddCorner(new Point3D(-0.5 * webThickness, thickness + 2 * fillet), false);
                left.AddCorner(new Point3D(-0.5 * webThickness, depth - thickness - 2 * fillet), false);
                left.AddCorner(new Point3D(-0.5 * width, depth - thickness - 2 * fillet), true);
                yield return left;

                var right = new Polygon3D();
                right.AddCorner(new Point3D(0.5 * width, thickness), false);
                right.AddCorner(new Point3D(0.5 * webThickness + 2 * fillet, thickness), false);
                right.AddCorner(new Point3D(0.5 * webThickness, thickness + 2 * fillet), false);
                right.AddCorner(new Point3D(0.5 * webThickness, depth - thickness - 2 * fillet), false);
                right.AddCorner(new Point3D(0.5 * width, depth - thickness - 2 * fillet), true);
                yield return right;
            }
        }

        /// <summary>
        /// The six points go from the top end down to the bottom end. A short zigzag of ±0.707
        /// around the centre marks the cut, so the total length must exceed 2.828 for the points to
        /// stay in order.
        /// </summary>
        private static IReadOnlyList<Point3D> VerticalBreakSymbol(IPoint3D center, double totalLength)
        {
            return new List<Point3D>
            {
                new Point3D(center.X, center.Y + 0.5 * totalLength),
                new Point3D(center.X,   center.Y + 1.414),
                new Point3D(center.X - 0.707, center.Y + 0.707),
                new Point3D(center.X + 0.707, center.Y - 0.707),
                new Point3D(center.X,   center.Y - 1.414),
                new Point3D(center.X, center.Y - 0.5 * totalLength)
            };
        }

        /// <summary>
        /// The horizontal counterpart runs left to right, with the same zigzag placed in y around
        /// the centre.
        /// </summary>
        private static IReadOnlyList<Point3D> HorizontalBreakSymbol(IPoint3D center, double totalLength)
        {
            return new List<Point3D>
            {
                new Point3D(center.X - 0.5 * totalLength, center.Y),
                new Point3D(center.X - 1.414,   center.Y),
                new Point3D(center.X - 0.707, center.Y - 0.707),
                new Point3D(center.X + 0.707, center.Y + 0.707),
                new Point3D(center.X   + 1.414, center.Y),
                new Point3D(center.X + 0.5 * totalLength, center.Y)
            };
        }

        /// <summary>
        /// Each access calls the delegate again. All the part accessors below therefore read the
        /// model as it stands at that moment.
        /// </summary>
        private Model Model => mGetModel();
        private WShape WShape => Model.WShape;
        private double WShapeCenterFillet => WShape.FlangeThickness;
        private HSS HSS => Model.HSS;
        private CapPlate CapPlate => Model.CapPlate;
        private BoltGroup BoltGroup => Model.BoltGroup;

        protected virtual void WShapeHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.WShape, e);
        }

        protected virtual void HSSHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.HSS, e);
        }

        protected virtual void CapPlateHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.CapPlate, e);
        }

        protected virtual void BoltHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.BoltGroup, e);
        }

        /// <summary>
        /// The current model is turned into a builder, every part is cleared, and only the part
        /// chosen by get is marked selected. The rebuilt immutable model is then handed to the
        /// controller. The event is marked handled even when selection is not allowed, so the click
        /// stops here either way.
        /// </summary>
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            if (mAllowSelection)
            {
                var model = Model.ToBuilder();
                model.UnselectAll();
                get(model).Selected = true;
                VAC.Controller.ModifySelection(model.ToImmutable());
            }
            e.Handled = true;
        }
    }
}

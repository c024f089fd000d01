/*
 * Draws a bolted beam-to-column end-plate connection as a 2D side view and, when the filter asks,
 * an end view placed to its right, on a WPF canvas through the GraphicView2D base. Draw runs
 * labels, the side view, the end view and loads in that order. Each part is drawn only when its
 * filter flag is set, and each part's dimensions only when dimensions are also enabled. All
 * geometry is rebuilt on demand from the model returned by the stored getter, so nothing is cached
 * between passes. Mouse clicks on any drawn shape go to a hit handler that selects that part
 * through the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Core.Utility;
using extensions = IXRARIX.Core.Interfaces.IBox3DExtensions;
using static IXRARIX.Core.Interfaces.IBox3DExtensions;
using static IXRARIX.Core.Interfaces.IPoint3DExtensions;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    public class Graphics : GraphicView2D
    {
        // ========================================
        // Constants
        // ========================================

        private readonly IViewFilter mFilter;                       // user options that filter what is displayed in the drawing
        /// <summary>
        /// Every access to the Model property below calls this function, so one drawing pass can
        /// fetch the model many times; it must keep returning the same model for the views and
        /// dimensions to agree.
        /// </summary>
        private readonly Func<Model> mGetModel;                     // function that gets the latest model on demand

        /// <summary>
        /// Fill colours per part. Each is passed to DrawingOptions together with the part's
        /// Selected flag, so the selection state is applied on top of these colours.
        /// </summary>
        private static readonly Color FlangeColor = Colors.RosyBrown;
        private static readonly Color WebColor = Colors.LightGray;
        private static readonly Color EndPlateColor = Colors.DarkRed;
        private static readonly Color StiffenerPlateColor = Colors.SaddleBrown;
        private static readonly Color BoltColor = Colors.SteelBlue;
        private static readonly Color WeldColor = Colors.LightSeaGreen;


        // ========================================
        // Construction
        // ========================================

        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        /// <summary>
        /// Takes the model source as a function so a caller can supply a model other than the open
        /// project's; the public constructor passes a lambda that reads the current project each
        /// time it is called.
        /// </summary>
        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter) : base(canvas, filter)
        {
            // Both arguments are checked before being stored, because every draw method
            // dereferences them with no further null test.
            Debugging.AssertObject(filter, "filter sent to BEPGraphics");
            Debugging.AssertObject(getModel, "getModel sent to BEPGraphics");

            mFilter = filter;
            mGetModel = getModel;
        }


        // ========================================
        // Overrides
        // ========================================

        protected override IBox3D ModelExtents()
        {
            // shape boundary - end view
            Box3D extents = SideViewExtents();

            // The end view lies to the right of the side view (see EndViewCenterX), so its end
            // plate corners are added only when that view is drawn; otherwise the extents cover
            // the side view alone.
            if (mFilter.DrawEndView)
            {
                // Execute enumerates the sequence so that ExpandToInclude runs for each corner;
                // the extents start from the side view box returned above.
                EndPlateEndBoundary.CornerPoints.TeeSequence(c => extents.ExpandToInclude(c)).Execute();
            }

            return extents;
        }

        /// <summary>
        /// Extents of the side view built from the column and beam side outlines only. The column's
        /// right face sits at x = 0 and the beam runs from x = EndPlate.Thickness to Thickness +
        /// BeamLength. For example, with thickness 1 and BeamLength 15 the maximum X is 16.
        /// </summary>
        private Box3D SideViewExtents()
        {
            Box3D extents = new Box3D();

            // Execute enumerates the sequence so that each corner of both outlines is added to the
            // box.
            ColumnSideBoundary.CornerPoints.Concat(BeamSideBoundary.CornerPoints).TeeSequence(c => extents.ExpandToInclude(c)).Execute();
            return extents;
        }

        /// <summary>
        /// Labels come first because their position depends only on the side view extents; the end
        /// view is placed relative to those same extents, so both views must be built from one
        /// consistent model.
        /// </summary>
        protected override void Draw()
        {
            DrawLabels();
            DrawSideView();
            DrawEndView();
            DrawLoads(0, Point3D.Origin);
        }


        // ========================================
        // Private methods - draw
        // ========================================


        private void DrawLabels()
        {
            // When no part is shown at all, the view titles are skipped so an empty canvas shows
            // no labels.
            if (!(mFilter.DrawBeam || mFilter.DrawColumn || mFilter.DrawEndPlate || mFilter.DrawBolts || mFilter.DrawWelds))
            {
                return;
            }

            // Each label sits 5 units below the lowest point of the side view (LabelCenterY); the
            // side label is centred on the side view, and the end label is centred on the end
            // view's X.
            DrawLabel(new Point3D(SideViewExtents().CenterX(), LabelCenterY), 0, "Side View");
            if (mFilter.DrawEndView)
            {
                DrawLabel(new Point3D(EndViewCenterX, LabelCenterY), 0, "End View");
            }
        }

        /// <summary>
        /// Column, end plate, welds and bolts are drawn after the beam outline, in the order
        /// listed; each method checks its own filter flag.
        /// </summary>
        private void DrawSideView()
        {
            DrawBeamSide();
            DrawColumnSide();
            DrawEndPlateSide();
            DrawWeldsSide();
            DrawBoltsSide();
        }

        /// <summary>
        /// The whole end view depends on DrawEndView; the individual parts inside it still check
        /// their own flags.
        /// </summary>
        private void DrawEndView()
        {
            if (!mFilter.DrawEndView)
            {
                return;
            }

            DrawColumnEnd();
            DrawEndPlateEnd();
            DrawBeamEnd();
            DrawWeldsEnd();
            DrawBoltsEnd();
        }

        // ==================

        // DrawBeamSide

        private void DrawBeamSide()
        {
            if (!mFilter.DrawBeam)
            {
                return;
            }

            // boundary
            DrawPolygon(BeamSideBoundary, DrawingOptions(Beam.Selected, WebColor), BeamHit);

            // flange plates
            foreach (var polygon in BeamSideFlangeBoundary)
            {
                DrawPolygon(polygon, DrawingOptions(Beam.Selected, FlangeColor), BeamHit);
            }

            // dimensions
            DrawBeamSideDimensions();
        }

        private void DrawBeamSideDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            // The vertical dimensions sit at the right edge of the side view, which is the beam's
            // right end.
            double x = SideViewExtents().MaximumPoint.X;
            double topBeamY = BeamSideBoundary.ExtremeMaximum.Y;
            double bottomBeamY = BeamSideBoundary.ExtremeMinimum.Y;
            // When the beam sits at the column top, the column-top dimension in
            // DrawColumnSideDimensions also uses this right edge at offset 50, so the beam depth
            // is pushed out to the same 50 (factor 2 × 25) instead of 25.
            double factor = (ColDesignData.BeamAtTop) ? 2 : 1;

            // beam height dimension
            Draw(x, topBeamY, x, bottomBeamY, TextLocation.Right, factor);
            // The distance from the beam top to the end plate top, at the default offset of 25, is
            // meaningful only when the plate is shown.
            if (mFilter.DrawEndPlate)
            {
                double topEndPlate = EndPlateSideBoundary.ExtremeMaximum.Y;
                Draw(x, topBeamY, x, topEndPlate, TextLocation.Right);
            }
        }

        // ==================

        // DrawBeamEnd

        private void DrawBeamEnd()
        {
            if (!mFilter.DrawBeam)
            {
                return;
            }

            // boundary
            DrawPolygon(BeamEndBoundary, DrawingOptions(Beam.Selected, FlangeColor), BeamHit);

            // dims
            DrawBeamEndDimensions();
        }

        private void DrawBeamEndDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            // ModelExtents includes the end view, so this X is the right edge of the whole
            // drawing; the beam height is taken from the side outline because both views share the
            // same Y axis, centred on the beam's mid-depth.
            double x = ModelExtents().MaximumPoint.X;
            double topBeamY = BeamSideBoundary.ExtremeMaximum.Y;
            double bottomBeamY = BeamSideBoundary.ExtremeMinimum.Y;
            Draw(x, topBeamY, x, bottomBeamY, TextLocation.Right);

            double leftBeamX = BeamEndBoundary.ExtremeMinimum.X;
            double rightBeamX = BeamEndBoundary.ExtremeMaximum.X;
            // The flange width dimension is placed at the end plate's top, offset by 50, so it
            // clears the plate outline.
            double beamY = EndPlateEndBoundary.ExtremeMaximum.Y;
            Draw(leftBeamX, beamY, rightBeamX, beamY, TextLocation.Top, 2);
        }

        // ==================

        // DrawColumnSide

        private void DrawColumnSide()
        {
            if (!mFilter.DrawColumn)
            {
                return;
            }

            // boundary
            DrawPolygon(ColumnSideBoundary, DrawingOptions(Column.Selected, WebColor), ColumnHit);

            // stiffeners
            foreach (var polygon in ColumnSideStiffenerBoundary)
            {
                // Stiffeners are always passed false, so they never take the selected look, even
                // when the column is selected.
                DrawPolygon(polygon, DrawingOptions(false, FlangeColor), ColumnHit);
            }

            // flanges
            foreach (var polygon in ColumnSideFlangeBoundary)
            {
                DrawPolygon(polygon, DrawingOptions(Column.Selected, FlangeColor), ColumnHit);
            }

            // dims
            DrawColumnSideDimensions();
        }

        private void DrawColumnSideDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            double leftColumnX = ColumnSideBoundary.ExtremeMinimum.X;
            double rightColumnX = ColumnSideBoundary.ExtremeMaximum.X;
            double topColumnY = ColumnSideBoundary.ExtremeMaximum.Y;
            // The column depth is dimensioned across the top of the column at offset 50 (factor
            // 2).
            Draw(leftColumnX, topColumnY, rightColumnX, topColumnY, TextLocation.Top, 2);

            // When the beam is at the column top, this gives the gap from the beam top to the
            // column top (ColDesignData.DistToTopOfBeam) at the right edge of the side view.
            if (mFilter.DrawBeam && ColDesignData.BeamAtTop)
            {
                double x = SideViewExtents().MaximumPoint.X;
                double topBeamY = BeamSideBoundary.ExtremeMaximum.Y;

                Draw(x, topBeamY, x, topColumnY, TextLocation.Right, 2);
            }
        }

        // ==================

        // DrawColumnEnd

        private void DrawColumnEnd()
        {
            if (!mFilter.DrawColumn)
            {
                return;
            }
        }

        // ==================

        // DrawEndPlateSide

        private void DrawEndPlateSide()
        {
            if (!mFilter.DrawEndPlate)
            {
                return;
            }
            DrawPolygon(EndPlateSideBoundary, DrawingOptions(EndPlate.Selected, EndPlateColor), EndPlateHit);

            // The stiffener geometry is generated relative to a point at the plate's outer face
            // and mid-height. A zero shift through ShiftGeometry only turns each IPolygon3D into a
            // Polygon3D for drawing.
            if (Model.IsStiffenedConfiguration)
            {
                Point3D shift = new Point3D(EndPlate.Thickness, 0.5 * EndPlate.LengthY);
                ShiftGeometry(new Point3D(), EndPlate.Stiffener.SideGeometry(shift, Model.EndPlateExtension))
                    .ForEach(polygon => DrawPolygon(polygon, DrawingOptions(EndPlate.Selected, StiffenerPlateColor), EndPlateHit));
            }

            DrawEndPlateSideDimensions();
        }

        private void DrawEndPlateSideDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            // The plate thickness is dimensioned horizontally along the column's top edge, so it
            // lines up with the column depth dimension there.
            double leftPlateX = EndPlateSideBoundary.ExtremeMinimum.X;
            double rightPlateX = EndPlateSideBoundary.ExtremeMaximum.X;
            double plateTopColumnY = ColumnSideBoundary.ExtremeMaximum.Y;
            Draw(leftPlateX, plateTopColumnY, rightPlateX, plateTopColumnY, TextLocation.Top);

            // stiffener plate
            DrawStiffenerSideDimensions();
        }

        private void DrawStiffenerSideDimensions()
        {
            if (!Model.IsStiffenedConfiguration)
            {
                return;
            }

            // The stiffener starts at the plate's right face and extends by the stiffener's X
            // length for the current end plate extension; its dimension shares the column-top
            // baseline.
            double leftStiffenerPlateX = EndPlateSideBoundary.ExtremeMaximum.X;
            double rightStiffenerPlateX = leftStiffenerPlateX + EndPlate.Stiffener.LengthX(Model.EndPlateExtension);

            double stiffenerPlateTopColumnY = ColumnSideBoundary.ExtremeMaximum.Y;
            Draw(leftStiffenerPlateX, stiffenerPlateTopColumnY, rightStiffenerPlateX, stiffenerPlateTopColumnY, TextLocation.Top);

            DrawStiffenerSideWeldDimensions();
        }

        private void DrawStiffenerSideWeldDimensions()
        {
            if (!mFilter.DrawWelds)
            {
                return;
            }

            // plate line weld
            if (EndPlate.Stiffener.PlateWeld.IsCJP)
            {
                // The weld callouts start half a unit above the plate's bottom edge and use a
                // leader of size 4, smaller than the default of 3 × 25-scale dimensions. The plate
                // weld leader is at the plate face, at X = EndPlate.Thickness.
                DrawCJPWeld(EndPlate.Thickness, EndPlateSideBoundary.ExtremeMinimum.Y + 0.5, false, null, 4);
            }
            else
            {
                DrawFilletWeld(EndPlate.Stiffener.PlateWeld.Size, EndPlate.Thickness, EndPlateSideBoundary.ExtremeMinimum.Y + 0.5, false, true, true, 4);
            }

            // beam line weld
            double length = EndPlate.Stiffener.LengthX(Model.EndPlateExtension);
            if (EndPlate.Stiffener.BeamWeld.IsCJP)
            {
                // The beam-side stiffener weld is called out at the middle of the stiffener's
                // length, on the beam's bottom edge.
                DrawCJPWeld(EndPlate.Thickness + 0.5 * length, BeamSideBoundary.ExtremeMinimum.Y, false, null, 4);
            }
            else 
            {
                DrawFilletWeld(EndPlate.Stiffener.BeamWeld.Size, EndPlate.Thickness + 0.5 * length, BeamSideBoundary.ExtremeMinimum.Y, false, true, true, 4);
            }
        }

        // ==================

        // DrawEndPlateEnd

        private void DrawEndPlateEnd()
        {
            if (!mFilter.DrawEndPlate)
            {
                return;
            }
            DrawPolygon(EndPlateEndBoundary, DrawingOptions(EndPlate.Selected, EndPlateColor), EndPlateHit);

            if (Model.IsStiffenedConfiguration)
            {
                // Unlike the side view, this geometry is shifted by EndViewCenterX, so the
                // stiffener appears over the end plate in the end view.
                Point3D shift = new Point3D(EndViewCenterX, 0);
                ShiftGeometry(shift, EndPlate.Stiffener.EndGeometry(new Point3D(EndPlate.Thickness, 0.5 * EndPlate.LengthY), Model.EndPlateExtension))
                    .ForEach(polygon => DrawPolygon(polygon, DrawingOptions(EndPlate.Selected, StiffenerPlateColor), EndPlateHit));
            }

            DrawEndPlateEndDimensions();
        }

        private void DrawEndPlateEndDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            double rightEndPlateX = EndPlateEndBoundary.ExtremeMaximum.X;
            double topEndPlateY = EndPlateEndBoundary.ExtremeMaximum.Y;
            double bottomEndPlateY = EndPlateEndBoundary.ExtremeMinimum.Y;
            // The plate height dimension sits on the plate's right edge at offset 50; the plate
            // width sits along its top at offset 75 (factor 3), so it clears the beam flange width
            // dimension, which sits on the same top line at 50.
            Draw(rightEndPlateX, topEndPlateY, rightEndPlateX, bottomEndPlateY, TextLocation.Right, 2);

            double leftEndPlateX = EndPlateEndBoundary.ExtremeMinimum.X;
            double topPlateY = EndPlateEndBoundary.ExtremeMaximum.Y;
            Draw(leftEndPlateX, topPlateY, rightEndPlateX, topPlateY, TextLocation.Top, 3);
        }

        // ==================

        // DrawBoltsSide

        private void DrawBoltsSide()
        {
            if (!mFilter.DrawBolts)
            {
                return;
            }

            // Bolts in one row share a Y and project onto the same side-view line, so only one
            // bolt per distinct Y is drawn. Each row is also drawn mirrored below the axis.
            BoltGroup
                .Bolts
                .DistinctBy(b => b.Y)
                .ForEach(b =>
                {
                    // boundary
                    DrawBoltSideCircles(b).ForEach(circle => DrawPolygon(circle, DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit));

                    // bolt line
                    DrawBoltSideCenterLines(b).ForEach(l => DrawLine(l, CenterlineOptions(), BoltHit));
                });

            // dims
            DrawBoltSideDimensions();
        }

        /// <summary>
        /// Yields two rectangles for the bolt shank, spanning from the column flange's inner face
        /// (x = -Column.FlangeThickness) to the plate's outer face (x = EndPlate.Thickness), with a
        /// height equal to the bolt diameter. The first is at +Y and the second is a copy moved by
        /// -2Y, which places it at -Y.
        /// </summary>
        private IEnumerable<Polygon3D> DrawBoltSideCircles(DesignBolt b)
        {
            double cr = 0.5 * b.Diameter;
            var cl = Polygon3D.TryConstructRectangle(-Column.FlangeThickness, EndPlate.Thickness, b.Y - cr, b.Y + cr);
            var mirrored = new Polygon3D(cl).Tee(p => p.MoveBy(0, -2 * b.Y, 0));
            yield return cl;
            yield return mirrored;
        }

        IEnumerable<Line3D> DrawBoltSideCenterLines(DesignBolt b)
        {
            // The centre lines overshoot the shank by 1 unit on each side: from one unit left of
            // the column flange to one unit right of the plate.
            double offset = -Column.FlangeThickness - 1;
            double longerX = EndPlate.Thickness + 1;
            yield return new Line3D(new Point3D(offset, b.Y), new Point3D(longerX, b.Y));
            yield return new Line3D(new Point3D(offset, -b.Y), new Point3D(longerX, -b.Y));
        }

        private void DrawBoltSideDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            // cumsum
            double offset = -Column.FlangeThickness - 1;
            // Distinct row Ys sorted from top to bottom. Each consecutive pair gets a spacing
            // dimension; for Ys {6, 3, 3} the breaks are [6, 3] and one dimension runs from 6 to
            // 3, while a single row draws none.
            var breaks = BoltGroup.Bolts.GroupBy(b => b.Y).Select(b => b.Key).OrderByDescending(b => b).Execute();
            for (int i = 0; i < breaks.Count - 1; i++)
            {
                Draw(offset, breaks[i], offset, breaks[i + 1], TextLocation.Left);
            }

            // total
            double topY = BoltGroup.MaxPoint.Y;
            double bottomY = BoltGroup.MinPoint.Y;
            // The total spread is drawn on the mirrored lower half, between -MaxPoint.Y and
            // -MinPoint.Y.
            Draw(offset, -topY, offset, -bottomY, TextLocation.Left);

            if (mFilter.DrawEndPlate)
            {
                // The edge distance from the top bolt row to the plate top is drawn one unit right
                // of the plate face, on the same line as the bolt centre lines' right ends.
                double longerX = EndPlate.Thickness + 1;
                double topBoltGroupY = BoltGroup.MaxPoint.Y;
                double topEndPlateY = EndPlateSideBoundary.ExtremeMaximum.Y;
                Draw(longerX, topBoltGroupY, longerX, topEndPlateY, TextLocation.Right);
            }
        }

        // ==================

        // DrawBoltsEnd

        private void DrawBoltsEnd()
        {
            if (!mFilter.DrawBolts)
            {
                return;
            }

            // Every bolt is drawn in the end view, not one per row, because bolts in one row
            // differ in X.
            foreach (var bl in BoltGroup.Bolts)
            {
                // Each bolt boundary is moved into the end view, then a second copy is moved by
                // -2Y to give its mirror below the axis.
                var c = new Polygon3D(bl.Boundary).Tee(p => p.MoveBy(EndViewCenterX, 0, 0));
                var cm = new Polygon3D(c).Tee(p => p.MoveBy(0, -2 * bl.Y, 0));
                DrawBoltEndCircle(c, bl.Diameter);
                DrawBoltEndCircle(cm, bl.Diameter);
            }

            // dims
            DrawBoltGroupEndDimensions();
        }

        private void DrawBoltEndCircle(Polygon3D single, double diameter)
        {
            DrawPolygon(single, DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit);
            DrawBoltEndCenterLines(single.Centroid, diameter, BoltHit);
        }

        private void DrawBoltEndCenterLines(IPoint3D center, double boltDiameter, MouseButtonEventHandler hit)
        {
            // The crosshair half-length is half the diameter plus 0.5, so each arm overshoots the
            // bolt outline by 0.5; a diameter of 0.75 gives a half-length of 0.875.
            double halfLength = 0.5 * boltDiameter + 0.5;
            Line3D horizontal = new Line3D(new Point3D(center.X - halfLength, center.Y), new Point3D(center.X + halfLength, center.Y));
            Line3D vertical = new Line3D(new Point3D(center.X, center.Y - halfLength), new Point3D(center.X, center.Y + halfLength));
            DrawLine(horizontal, CenterlineOptions(), hit);
            DrawLine(vertical, CenterlineOptions(), hit);
        }

        private void DrawBoltGroupEndDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            // The bolt group coordinates are local to the end view, so EndViewCenterX is added to
            // place the gauge dimension over the drawn bolts, at offset 50.
            double leftBoltGroupX = BoltGroup.MinPoint.X + EndViewCenterX;
            double rightBoltGroupX = BoltGroup.MaxPoint.X + EndViewCenterX;
            double topBoltGroupY = BoltGroup.MaxPoint.Y;
            Draw(leftBoltGroupX, topBoltGroupY, rightBoltGroupX, topBoltGroupY, TextLocation.Top, 2);

            // These vertical dimensions sit on the end plate's left edge: beam top to the top bolt
            // row, and the underside of the top flange (topBeamY - FlangeThickness) to the lowest
            // bolt row.
            if (mFilter.DrawBeam)
            {
                double leftBeamX = EndPlateEndBoundary.ExtremeMinimum.X;
                double topBeamY = BeamEndBoundary.ExtremeMaximum.Y;
                double beamBoltTopY = BoltGroup.MaxPoint.Y;
                Draw(leftBeamX, topBeamY, leftBeamX, beamBoltTopY, TextLocation.Left);

                double beamBoltBottomY = BoltGroup.MinPoint.Y;
                double bottomFlangeY = topBeamY - Beam.FlangeThickness;
                Draw(leftBeamX, bottomFlangeY, leftBeamX, beamBoltBottomY, TextLocation.Left);
            }
        }

        private DrawingOptions CenterlineOptions()
        {
            // A new brush is made on each call. Centre lines take the selection stroke whenever
            // the bolt group is selected, so they match the bolt outlines.
            return new DrawingOptions
            {
                StrokeBrush = (BoltGroup.Selected) ? new SolidColorBrush(GraphicView2D.SelectedStroke) : new SolidColorBrush(Colors.Black),
                LineThickness = 2
            };
        }

        // ==================

        // DrawWeldsSide

        private void DrawWeldsSide()
        {
            if (!mFilter.DrawWelds)
            {
                return;
            }

            DrawFlangeSideWelds();
            DrawWebSideWelds();
        }

        private void DrawFlangeSideWelds()
        {
            // triangles are drawn at the flange / end plate junction
            // CJP triangles are sized to the flange thickness, fillet triangles to the weld size

            if (FlangeWeld.IsCJP)
            {
                // For CJP, one triangle per flange, with a leg equal to the flange thickness:
                // (false, 1) hangs down from the top of the beam at +0.5·Depth, and (true, -1)
                // rises from the bottom at -0.5·Depth, so both fill the flange depth against the
                // plate face.
                var topbottom = new[] { (false, 1), (true, -1) };
                topbottom.Select(i => DrawPolygon(CreateTriangle(i.Item1, Beam.FlangeThickness, EndPlate.Thickness, i.Item2 * 0.5 * Beam.Depth), DrawingOptions(FlangeWeld.Selected, WeldColor), FlangeWeldHit)).Execute();
            }
            else
            {
                // For fillet welds there are four triangles, one on each face of both flanges.
                // Each tuple is (point up, sign of Y, inset); for example (false, 1, tf) hangs
                // down from +0.5·Depth - tf, the underside of the top flange, and (true, -1, tf)
                // rises from -0.5·Depth + tf, the top of the bottom flange.
                var bottomToptop = new[] { (true, 1, 0.0), (false, 1, Beam.FlangeThickness), (true, -1, Beam.FlangeThickness), (false, -1, 0.0) };
                bottomToptop.Select(i => DrawPolygon(CreateTriangle(i.Item1, FlangeWeld.Size, EndPlate.Thickness, i.Item2 * (0.5 * Beam.Depth - i.Item3)), DrawingOptions(FlangeWeld.Selected, WeldColor), FlangeWeldHit)).Execute();
            }

            DrawFlangeSideWeldDimensions();
        }

        /// <summary>
        /// Builds a right triangle with its right angle at (locationX, locationY): one leg runs up
        /// or down by size, the other runs right by size. With size 0.5 at (1, 10) pointing up, the
        /// corners are (1, 10), (1, 10.5) and (1.5, 10).
        /// </summary>
        internal static Polygon3D CreateTriangle(bool isTriangleUp, double size, double locationX, double locationY)
        {
            var p = new Polygon3D();
            var dir = (isTriangleUp) ? 1 : -1;
            p.AddCorner(new Point3D(), false);
            p.AddCorner(new Point3D(0, dir * size), false);
            p.AddCorner(new Point3D(size, 0), false);
            p.MoveBy(locationX, locationY, 0);

            return p;
        }

        private void DrawFlangeSideWeldDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            if (FlangeWeld.IsCJP)
            {
                DrawCJPWeld(EndPlate.Thickness + 0.5 * Beam.FlangeThickness, -0.5 * Beam.Depth, false, FlangeWeld.CJPBackingWeld, 7);
            }
            else
            {
                DrawFilletWeld(FlangeWeld.Size, EndPlate.Thickness + 0.5 * FlangeWeld.Size, -0.5 * Beam.Depth, false, true, true, 7);
            }
        }

        private void DrawWebSideWelds()
        {
            // The side web weld is a strip against the plate face, with a width of the web
            // thickness for CJP or the weld size for fillet, and a height of the beam's TDimension
            // centred on the axis.
            double size = (WebWeld.IsCJP) ? Beam.WebThickness : WebWeld.Size;
            Polygon3D p = Polygon3D.TryConstructRectangle(0, size, -0.5 * Beam.TDimension, 0.5 * Beam.TDimension).Tee(pWeld => pWeld.MoveBy(EndPlate.Thickness, 0, 0));

            DrawPolygon(p, DrawingOptions(WebWeld.Selected, WeldColor), WebWeldHit);

            DrawWebSideWeldDimensions();
        }

        private void DrawWebSideWeldDimensions()
        {
            if (!mFilter.DrawDimensions)
            {
                return;
            }

            if (WebWeld.IsCJP)
            {
                DrawCJPWeld(EndPlate.Thickness + 0.5 * Beam.WebThickness, 0, false);
            }
            else
            {
                DrawFilletWeld(WebWeld.Size, EndPlate.Thickness + 0.5 * WebWeld.Size, 0, false, true, true);
            }
        }

        // ==================

        // DrawWeldsEnd

        private void DrawWeldsEnd()
        {
            if (!mFilter.DrawWelds)
            {
                return;
            }

            DrawFlangeEndWelds();
            DrawWebEndWelds();
        }

        private void DrawFlangeEndWelds()
        {
            // nothing is drawn for CJP
            // rectangular boundaries are drawn for fillet weldable configurations

            if (FlangeWeld.IsCJP)
            {
                // Only fillet welds get end-view shapes; for CJP nothing is drawn.
                return;
            }

            double delta = 0.5 * FlangeWeld.Size;
            // q is a strip across the full flange width; p covers a half flange from its tip to
            // the edge of the root fillet. With a flange width of 10, a web of 0.5 and a fillet of
            // 1, p is 5 - 1 - 0.25 = 3.75 long.
            Polygon3D q = Polygon3D.TryConstructRectangle(-0.5 * Beam.FlangeWidth, 0.5 * Beam.FlangeWidth, -delta, delta);
            // The six placements are above the top flange, below it on the left and right of the
            // web, below the bottom flange, and above it on the left and right. Each is offset by
            // delta so the strip sits just outside the steel face; the right-hand p strips start
            // at the web face plus the fillet, giving a result symmetric to the left ones.
            Polygon3D p = Polygon3D.TryConstructRectangle(0, 0.5 * Beam.FlangeWidth - BeamCenterFillet - 0.5 * Beam.WebThickness, -delta, delta);

            (new [] { (q, EndViewCenterX, 0.5 * Beam.Depth + delta), (p, EndViewCenterX - 0.5 * Beam.FlangeWidth, 0.5 * Beam.Depth - Beam.FlangeThickness - delta), 
                        (p, EndViewCenterX + 0.5 * Beam.WebThickness + BeamCenterFillet, 0.5 * Beam.Depth - Beam.FlangeThickness - delta), (q, EndViewCenterX, -0.5 * Beam.Depth - delta), 
                        (p, EndViewCenterX - 0.5 * Beam.FlangeWidth, -0.5 * Beam.Depth + Beam.FlangeThickness + delta), (p, EndViewCenterX + 0.5 * Beam.WebThickness + BeamCenterFillet, -0.5 * Beam.Depth + Beam.FlangeThickness + delta) 
            })
            .Select(i => new Polygon3D(i.Item1).Tee(poly => poly.MoveBy(i.Item2, i.Item3, 0)))
            .Select(i => DrawPolygon(i, DrawingOptions(FlangeWeld.Selected, WeldColor), FlangeWeldHit))
            .Execute();
        }

        private void DrawWebEndWelds()
        {
            if (WebWeld.IsCJP)
            {
                return;
            }

            // Each web strip is centred half a weld size outside a web face, at ±0.5·(WebThickness
            // + Size) from the end-view centre, and spans the TDimension height.
            Polygon3D weld = Polygon3D.TryConstructRectangle(-0.5 * WebWeld.Size, 0.5 * WebWeld.Size, -0.5 * Beam.TDimension, 0.5 * Beam.TDimension);
            new[] { -1, 1 }
                .Select(i => new Polygon3D(weld).Tee(p => p.MoveBy(EndViewCenterX + i * 0.5 * (Beam.WebThickness + WebWeld.Size), 0, 0)))
                .Select(p => DrawPolygon(p, DrawingOptions(WebWeld.Selected, WeldColor), WebWeldHit))
                .Execute();
        }

        /// <summary>
        /// Draws the callout for a complete-joint-penetration weld: a leader, a base line (7 long
        /// when a backing weld is given, else 5), the CJP mark below the base line with the label
        /// on its first segment, and, for backing, a fillet mark above labelled with the backing
        /// size.
        /// </summary>
        private void DrawCJPWeld(double startX, double startY, bool drawUp, double? backingWeld = null, double offsetFactor = 3)
        {
            // The leader runs diagonally from the weld point by offsetFactor in X and in Y; the
            // base line starts where the leader ends.
            Line3D l = WeldLeader(startX, startY, drawUp, offsetFactor);
            Line3D bl = (backingWeld != null) ? WeldBaseLine(l, 7) : WeldBaseLine(l);
            IEnumerable<Line3D> cjpLines = CJPSymbol(bl, false);

            // leader line
            DrawDimensionLine(l);

            // base line
            DrawDimensionLine(bl);

            // symbol
            cjpLines.Select((line, i) =>
            {
                // The label is attached only to the first symbol segment so the text appears once.
                if (i == 0)
                {
                    LabelLine(GetLine(line.StartPoint, line.EndPoint), "CJP  ", TextLocation.BottomLeft);
                }
                return DrawDimensionLine(line);
            })
            .Execute();

            // symbol subscript
            if (backingWeld != null)
            {
                // For backing, only the top fillet mark is drawn (top true, bottom false), so it
                // sits opposite the CJP mark, which lies below the base line.
                FilletSymbol(bl, true, false)
                    .Select((line, i) =>
                    {
                        if (i == 0)
                        {
                            LabelLine(GetLine(line.StartPoint, line.EndPoint), Unit.show(ETUnit.LENGTH_SMALL_UNIT, backingWeld.Value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
                        }
                        return DrawDimensionLine(line);
                    })
                    .Execute();
            }
        }

        /// <summary>
        /// Draws a fillet weld callout in the same layout as DrawCJPWeld; the first symbol segment
        /// carries the weld size in small length units. When both marks are requested, the bottom
        /// mark comes first, so it receives the label.
        /// </summary>
        private void DrawFilletWeld(double weldSize, double startX, double startY, bool drawUp, bool addTopSymbol, bool addBottomSymbol, double offsetFactor = 3)
        {
            Line3D l = WeldLeader(startX, startY, drawUp, offsetFactor);
            Line3D bl = WeldBaseLine(l);
            IEnumerable<Line3D> filletLines = FilletSymbol(bl, addTopSymbol, addBottomSymbol);

            // leader line
            DrawDimensionLine(l);

            // base line
            DrawDimensionLine(bl);

            // symbol
            filletLines.Select((line, i) =>
            {
                if (i == 0)
                {
                    LabelLine(GetLine(line.StartPoint, line.EndPoint), Unit.show(ETUnit.LENGTH_SMALL_UNIT, weldSize, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
                }
                return DrawDimensionLine(line);
            })
            .Execute();
        }

        private Line3D WeldLeader(double startX, double startY, bool drawUp, double offsetFactor)
        {
            int dir = (drawUp) ? 1 : -1;
            // The leader goes right and down unless drawUp is set. For example, a start of (1,
            // -10) with drawUp false and factor 7 ends at (8, -17).
            return new Line3D(new Point3D(startX, startY), new Point3D(startX + offsetFactor, startY + dir * offsetFactor));
        }

        /// <summary>
        /// The base line starts at the leader's end point and is offset by the given length; the
        /// symbols are placed at its midpoint.
        /// </summary>
        private Line3D WeldBaseLine(Line3D leader, double length = 5)
        {
            return new Line3D(leader.EndPoint, leader.EndPoint.WithAdd(length));
        }

        /// <summary>
        /// The CJP mark is a 1-unit vertical tick from the base line midpoint plus a diagonal to
        /// (mid + 1, ±1), drawn above or below according to symbolOnTop.
        /// </summary>
        IEnumerable<Line3D> CJPSymbol(Line3D baseLine, bool symbolOnTop)
        {
            var midPoint = baseLine.MidPoint();
            var topPoint = midPoint.WithAdd(0, 1);
            var bottomPoint = midPoint.WithAdd(0, -1);
            var cornerTop = midPoint.WithAdd(1, 1);
            var cornerBottom = midPoint.WithAdd(1, -1);

            // vertical line and bevel
            if (symbolOnTop)
            {
                yield return new Line3D(midPoint, topPoint);
                yield return new Line3D(midPoint, cornerTop);
            }
            else
            {
                yield return new Line3D(midPoint, bottomPoint);
                yield return new Line3D(midPoint, cornerBottom);
            }
        }

        IEnumerable<Line3D> FilletSymbol(Line3D baseLine, bool addTopSymbol, bool addBottomSymbol)
        {
            // At least one mark must be requested, or the sequence would be empty and the callers'
            // label on index 0 would never be drawn.
            Debugging.CheckCondition(addTopSymbol || addBottomSymbol);

            var midPoint = baseLine.MidPoint();
            var topPoint = midPoint.WithAdd(0, 1);
            var bottomPoint = midPoint.WithAdd(0, -1);
            var cornerBottom = midPoint.WithAdd(1, 0);

            // vertical line
            if (addBottomSymbol)
            {
                // Each mark is a vertical leg of 1 unit and a hypotenuse back to the base line one
                // unit to the right, forming a small triangle on the base line.
                yield return new Line3D(midPoint, bottomPoint);
                yield return new Line3D(bottomPoint, cornerBottom);
            }

            if (addTopSymbol)
            {
                yield return new Line3D(midPoint, topPoint);
                yield return new Line3D(topPoint, cornerBottom);
            }
        }

        /// <summary>
        /// The dimension offset is factor × 25, so the default factor of 1 gives 25, factor 2 gives
        /// 50 and factor 3 gives 75.
        /// </summary>
        private void Draw(double x1, double y1, double x2, double y2, TextLocation l, double factor = 1)
        {
            DrawDimension(new Point3D(x1, y1), new Point3D(x2, y2), factor * 25, l);
        }

        // ========================================
        // Private properties
        // ========================================

        private double BeamLength => Math.Max((EndPlate.Stiffener?.LengthX(Model.EndPlateExtension) ?? 0) + 1, 15);
        /// <summary>
        /// The end view is centred 20 units right of the side view's right edge; a maximum X of 16
        /// puts it at 36.
        /// </summary>
        private double EndViewCenterX => SideViewExtents().MaximumPoint.X + 20;
        /// <summary>
        /// Labels sit 5 units below the lowest point of the side view.
        /// </summary>
        private double LabelCenterY => SideViewExtents().MinimumPoint.Y - 5;
        /// <summary>
        /// The side beam geometry is centred on x = 0, so shifting it by half its length plus the
        /// plate thickness makes it start at the plate's outer face. BeamLength is the stiffener
        /// length plus 1, but at least 15; with no stiffener it is 15.
        /// </summary>
        private double BeamSideShift => 0.5 * BeamLength + EndPlate.Thickness;

        private double ColumnTopY
        {
            get
            {
                // With the beam at the top, the column extends 0.5·Depth + DistToTopOfBeam above
                // the axis, which requires DistToTopOfBeam to have a value. Otherwise it extends
                // 0.625 × the plate length, so a plate of 20 gives 12.5.
                return (ColDesignData.BeamAtTop) ? (0.5 * Beam.Depth + ColDesignData.DistToTopOfBeam.Value) : 0.625 * EndPlate.LengthY;
            }
        }

        /// <summary>
        /// The column always extends below the axis by the same proportion of the plate length,
        /// whatever the beam position.
        /// </summary>
        private double ColumnBottomY => -0.625 * EndPlate.LengthY;
        /// <summary>
        /// The column geometry is centred on x = 0; shifting it by half its depth puts its right
        /// face at x = 0, against the end plate.
        /// </summary>
        private double ColumnSideShift => -0.5 * Column.Depth;

        // ========================================
        // Private properties - Geometry
        // ========================================

        // these geometries are generated on demand
        private Polygon3D BeamSideBoundary => new Polygon3D(BeamSideGeometry).Tee(p => p.MoveBy(BeamSideShift, 0, 0));
        private IEnumerable<Polygon3D> BeamSideFlangeBoundary => BeamSideFlangeGeometry.Select(p => new Polygon3D(p)).TeeSequence(p => p.MoveBy(BeamSideShift, 0, 0));
        private Polygon3D BeamEndBoundary => new Polygon3D(BeamEndGeometry).Tee(p => p.MoveBy(EndViewCenterX, 0, 0));
        private Polygon3D ColumnSideBoundary => new Polygon3D(ColumnSideGeometry).Tee(p => p.MoveBy(ColumnSideShift, 0, 0));
        private IEnumerable<Polygon3D> ColumnSideFlangeBoundary => ColumnSideFlangeGeometry.Select(p => new Polygon3D(p)).TeeSequence(p => p.MoveBy(ColumnSideShift, 0, 0));
        private IEnumerable<Polygon3D> ColumnSideStiffenerBoundary => ColumnSideStiffenerGeometry.Select(p => new Polygon3D(p)).TeeSequence(p => p.MoveBy(ColumnSideShift, 0, 0));
        private static IEnumerable<Polygon3D> ShiftGeometry(Point3D shift, IEnumerable<IPolygon3D> geometry) => geometry.Select(i => new Polygon3D(i)).TeeSequence(i => i.MoveBy(shift.X, shift.Y, shift.Z));
        private static Polygon3D ShiftGeometry(Point3D shift, IPolygon3D geometry) => ShiftGeometry(shift, geometry.SequenceOne()).FirstOrDefault();
        /// <summary>
        /// The plate side geometry is shifted right by half its thickness, which lines it up
        /// between the column face at 0 and the beam start at Thickness, assuming the geometry is
        /// centred on x = 0.
        /// </summary>
        private Polygon3D EndPlateSideBoundary => ShiftGeometry(new Point3D(0.5 * EndPlate.Thickness, 0), EndPlate.SideGeometry);
        private Polygon3D EndPlateEndBoundary => ShiftGeometry(new Point3D(EndViewCenterX, 0), EndPlate.EndGeometry);

        // ==================

        // BeamSideGeometry

        private Polygon3D BeamSideGeometry
        {
            get
            {
                var beamSide = new Polygon3D();
                // The outline starts at the top-left, runs through the break symbol down the right
                // end, and closes at the bottom-left; the flag true on the last corner marks it as
                // closing the polygon.
                beamSide.AddCorner(new Point3D(0, Beam.Depth), false);

                // The break symbol at the right end spans the full beam depth, centred at
                // mid-depth.
                VerticalBreakSymbol(new Point3D(BeamLength, 0.5 * Beam.Depth), Beam.Depth).ForEach(c => beamSide.AddCorner(c, false));
                beamSide.AddCorner(new Point3D(0, 0), true);

                // The outline is built from (0, 0) to (BeamLength, Depth), then centred on the
                // origin, so BeamSideShift alone places it.
                beamSide.MoveBy(-0.5 * BeamLength, -0.5 * Beam.Depth, 0);
                return beamSide;
            }
        }

        private IEnumerable<IPolygon3D> BeamSideFlangeGeometry
        {
            get
            {
                // top flange
                var flange = Polygon3D.TryConstructRectangle(-0.5 * BeamLength, 0.5 * BeamLength, 0, Beam.FlangeThickness);

                // The top flange strip is moved so its top edge is at +0.5·Depth; the bottom
                // strip's bottom edge is at -0.5·Depth.
                IPolygon3D top = new Polygon3D(flange).Tee(p => p.MoveBy(0, 0.5 * Beam.Depth - Beam.FlangeThickness, 0));
                yield return top;

                // bottom flange
                IPolygon3D bottom = new Polygon3D(flange).Tee(p => p.MoveBy(0, -0.5 * Beam.Depth, 0));
                yield return bottom;
            }
        }

        // ==================

        // BeamEndGeometry

        private IPolygon3D BeamEndGeometry => new RolledIShape(Beam.Depth, Beam.FlangeWidth, Beam.WebThickness, Beam.FlangeThickness, Beam.FlangeThickness,
                                                            BeamCenterFillet).OutlinePolygon();

        // ==================

        // ColumnSideGeometry

        private Polygon3D ColumnSideGeometry
        {
            get
            {
                var colSide = new Polygon3D();

                // When the beam is at the column top, the column ends with a plain top edge;
                // otherwise a break symbol shows that it continues upward.
                if (ColDesignData.BeamAtTop)
                {
                    colSide.AddCorner(new Point3D(-0.5 * Column.Depth, ColumnTopY), false);
                    colSide.AddCorner(new Point3D(0.5 * Column.Depth, ColumnTopY), false);
                }
                else
                {
                    HorizontalBreakSymbol(new Point3D(0, ColumnTopY), Column.Depth).ForEach(pcs => colSide.AddCorner(pcs, false));
                }

                // The bottom break symbol is reversed so its points run right to left, keeping the
                // outline's order continuous after it goes down the right side; the closing corner
                // is on the left edge at y = 0.
                HorizontalBreakSymbol(new Point3D(0, ColumnBottomY), Column.Depth).Reverse().Execute().ForEach(pcs => colSide.AddCorner(pcs, false));
                colSide.AddCorner(new Point3D(-0.5 * Column.Depth, 0), true);

                return colSide;
            }
        }

        private IEnumerable<IPolygon3D> ColumnSideFlangeGeometry
        {
            get
            {
                // side left flange
                Polygon3D p = Polygon3D.TryConstructRectangle(-0.5 * Column.FlangeThickness, 0.5 * Column.FlangeThickness, ColumnBottomY, ColumnTopY);
                // Both flange strips run the full column height and are moved to sit inside the
                // column's left and right edges.
                IPolygon3D left = new Polygon3D(p).Tee(pLeft => pLeft.MoveBy(-0.5 * Column.Depth + 0.5 * Column.FlangeThickness, 0, 0));
                yield return left;

                // side right flange
                IPolygon3D right = new Polygon3D(p).Tee(pRight => pRight.MoveBy(0.5 * Column.Depth - 0.5 * Column.FlangeThickness, 0, 0));
                yield return right;

                // A column with the beam at its top also gets a cap plate of flange thickness
                // whose upper face is at ColumnTopY.
                if (ColDesignData.BeamAtTop)
                {
                    // beam-to-column plate
                    IPolygon3D plate = Polygon3D.TryConstructRectangle(-0.5 * Column.Depth, 0.5 * Column.Depth, -0.5 * Column.FlangeThickness, 0.5 * Column.FlangeThickness)
                                    .Tee(pPlate => pPlate.MoveBy(0, ColumnTopY - 0.5 * Column.FlangeThickness, 0));
                    yield return plate;
                }
                else
                {
                    yield break;
                }
            }
        }

        private IEnumerable<IPolygon3D> ColumnSideStiffenerGeometry
        {
            get
            {
                // Without continuity plates the sequence is empty and no stiffeners are drawn.
                if (!ColDesignData.HasContinuityPlates)
                {
                    yield break;
                }

                // Each plate spans the column depth and is as thick as the beam flange. They are
                // centred at ±0.5·(Depth - FlangeThickness), so each lines up with a beam flange;
                // a depth of 20 and a flange of 1 put them at 9 to 10 and -10 to -9.
                IPolygon3D stiffenerPlate = Polygon3D.TryConstructRectangle(-0.5 * Column.Depth, 0.5 * Column.Depth, -0.5 * Beam.FlangeThickness, 0.5 * Beam.FlangeThickness);

                // top
                IPolygon3D top = new Polygon3D(stiffenerPlate).Tee(p => p.MoveBy(0, 0.5 * (Beam.Depth - Beam.FlangeThickness), 0));
                yield return top;

                // bottom
                IPolygon3D bottom = new Polygon3D(stiffenerPlate).Tee(p => p.MoveBy(0, 0.5 * (-Beam.Depth + Beam.FlangeThickness), 0));
                yield return bottom;
            }
        }


        // ==================

        private IReadOnlyList<Point3D> VerticalBreakSymbol(IPoint3D center, double totalLength) => new List<Point3D>()
        {
            new Point3D(center.X, center.Y + 0.5 * totalLength), new Point3D(center.X, center.Y + 1.414), new Point3D(center.X - 0.707, center.Y + 0.707), new Point3D(center.X + 0.707, center.Y - 0.707), new Point3D(center.X, center.Y - 1.414), new Point3D(center.X, center.Y - 0.5 * totalLength)
        };

        /// <summary>
        /// The break symbols use six points: the outer ends are set by totalLength and the zigzag
        /// offsets are fixed, so the zigzag stays the same size for any part size. The horizontal
        /// form mirrors the vertical one above.
        /// </summary>
        private IReadOnlyList<Point3D> HorizontalBreakSymbol(IPoint3D center, double totalLength) => new List<Point3D>()
        {
            new Point3D(center.X - 0.5 * totalLength, center.Y), new Point3D(center.X - 1.414, center.Y), new Point3D(center.X - 0.707, center.Y - 0.707), new Point3D(center.X + 0.707, center.Y + 0.707), new Point3D(center.X + 1.414, center.Y), new Point3D(center.X + 0.5 * totalLength, center.Y)
        };

        /// <summary>
        /// Each access calls the getter again; all the shortcuts below go through it.
        /// </summary>
        private Model Model => mGetModel();
        private Beam Beam => Model.Beam;
        /// <summary>
        /// The root fillet of the beam section is taken equal to its flange thickness, both for the
        /// end-view outline and for sizing the flange end welds.
        /// </summary>
        private double BeamCenterFillet => Beam.FlangeThickness;
        private Beam Column => Model.Column;
        private ColumnDesignData ColDesignData => Model.ColumnDesignData;
        private EndPlate EndPlate => Model.EndPlate;
        private BoltGroup BoltGroup => Model.BoltGroup;
        private Weld FlangeWeld => Model.FlangeWeld;
        private Weld WebWeld => Model.WebWeld;


        // ========================================
        // Event handlers for object selection
        // ========================================


        protected virtual void BeamHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Beam, e);
        }

        protected virtual void ColumnHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Column, e);
        }

        protected virtual void EndPlateHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.EndPlate, e);
        }

        protected virtual void BoltHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.BoltGroup, e);
        }

        protected virtual void FlangeWeldHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.FlangeWeld, e);
        }

        protected virtual void WebWeldHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.WebWeld, e);
        }

        /// <summary>
        /// On a click, when the base class allows selection, the current model is turned into a
        /// builder, everything is unselected, only the clicked part is marked selected, and the
        /// result is handed to the controller as the new selection.
        /// </summary>
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            if (mAllowSelection)
            {
                ModelBuilder builder = Model.ToBuilder();
                // Unselecting first makes each click a single selection rather than adding to the
                // previous one.
                builder.UnselectAll();
                get(builder).Selected = true;

                VAC.Controller.ModifySelection(builder.ToImmutable());
            }

            // The event is marked handled even when selection is off, so WPF routing does not pass
            // the click on to parent handlers that don't ask for handled events.
            e.Handled = true;
        }
    }
}

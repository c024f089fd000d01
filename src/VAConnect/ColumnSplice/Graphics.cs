/*
 * Draws a column splice as three 2D views side by side on a canvas: a plan section at the origin,
 * a front view to its right and a side view further right. Draw runs each view in turn, and each
 * view draws the upper column, lower column, flange plates and bolts, each behind its own
 * view-filter flag, with optional dimension lines. Every shape is built around the origin and then
 * moved by a view center that is worked out from the current column sizes. All model reads go
 * through a delegate called on each access. Clicking a drawn part rebuilds the selection so only
 * that part is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Parametric;
using static IXRARIX.Core.Utility.MoreLinq;

namespace IXRARIX.VAConnect.ColumnSplice;

public class Graphics : GraphicView2D
{
    private readonly IViewFilter mFilter;
    /// <summary>
    /// Called on every access through the Model property, so each draw or hit test reads whatever
    /// model the delegate returns at that moment.
    /// </summary>
    private readonly Func<Model> mGetModel;

    // Colors
    private static readonly Color UpperFlangeColor = Colors.DarkGray;
    private static readonly Color LowerFlangeColor = Colors.SlateGray;
    private static readonly Color WebColor = Colors.LightGray;
    private static readonly Color FlangePlateColor = Colors.DarkRed;
    private static readonly Color BoltColor = Colors.SteelBlue;

    /// <summary>
    /// These centerline colors are used only when upper and lower gauges differ; with equal gauges
    /// every bolt centerline is drawn black.
    /// </summary>
    private static readonly Color BoltUpperCLColor = Colors.HotPink;
    private static readonly Color BoltLowerCLColor = Colors.Cyan;

    #region Public Functions

    /// <summary>
    /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
    /// </summary>
    public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

    /// <summary>
    /// Takes the model source as a delegate so a derived view can supply its own model; both
    /// arguments are asserted before being stored.
    /// </summary>
    protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter)
        : base(canvas, filter)
    {
        Debugging.AssertObject(filter, "filter sent to ColSpliceGraphics");
        Debugging.AssertObject(getModel, "getModel sent to ColSpliceGraphics");

        mFilter = filter;
        mGetModel = getModel;
    }

    /// <summary>
    /// Collects the corner points of the simplified section rectangle, side outline and front
    /// outline for both columns (true then false) and grows one box to hold them all. Execute
    /// forces the lazy TeeSequence so the expansion side effect actually runs.
    /// </summary>
    protected override IBox3D ModelExtents()
    {
        var extents = new Box3D();
        Enumerate(true, false)
            .SelectMany(i => new[]
            {
                this.GetSimpleColumnSectionGeometry(i),
                this.GetColumnSideGeometry(i),
                this.GetColumnFrontGeometry(i),
            })
            .SelectMany(p => p.CornerPoints)
            .TeeSequence(extents.ExpandToInclude)
            .Execute();

        return extents;
    }

    /// <summary>
    /// The load glyph size is a quarter of the lower column depth, capped at 3: a depth of 8 gives
    /// 2 and a depth of 14 gives 3.
    /// </summary>
    protected override void Draw()
    {
        DrawLabels();
        DrawSectionView();
        DrawFrontView();
        DrawSideView();
        DrawLoads(Math.Min(0.25 * LowerColumn.Depth, 3), SectionViewCenter);
    }

    protected override void DrawAxes()
    {
        if (!mFilter.DrawAxes)
            return;

        // Each view gets the axis pair that lies in its plane, anchored at the view center
        // converted to canvas coordinates.
        DrawAxes(ModelToCanvas(SectionViewCenter), ("X", Colors.Green), ("Y", Colors.Red));
        DrawAxes(ModelToCanvas(FrontViewCenter), ("X", Colors.Green), ("Z", Colors.Blue));
        DrawAxes(ModelToCanvas(SideViewCenter), ("Y", Colors.Red), ("Z", Colors.Blue));
    }

    #endregion

    #region Private Functions

    private void DrawLabels()
    {
        // Labels are skipped only when all four part flags are off; turning on any one part brings
        // back all three labels.
        if (!mFilter.DrawUpperColumn && !mFilter.DrawLowerColumn && !mFilter.DrawFlangePlates && !mFilter.DrawBolts)
            return;

        // LabelCenterY recomputes the model extents on every access, so this method builds the
        // extents three times.
        DrawLabel(SectionViewCenter.WithAdd(0, LabelCenterY, 0), 0, "Section View", 14);
        DrawLabel(FrontViewCenter.WithAdd(0, LabelCenterY, 0), 0, "Front View", 14);
        DrawLabel(SideViewCenter.WithAdd(0, LabelCenterY, 0), 0, "Side View", 14);
    }

    #region Section View

    private void DrawSectionView()
    {
        // In the section view the lower column is drawn before the upper one, while the front and
        // side views draw the upper one first.
        DrawLowerColumnTop();
        DrawUpperColumnTop();
        DrawFlangePlateTop();
        DrawBoltsTop();
    }

    #endregion

    #region Front View

    private void DrawFrontView()
    {
        DrawUpperColumnFront();
        DrawLowerColumnFront();
        DrawFlangePlateFront();
        DrawBoltsFront();
    }

    #endregion

    #region Side View

    private void DrawSideView()
    {
        DrawUpperColumnSide();
        DrawLowerColumnSide();
        DrawFlangePlateSide();
        DrawBoltsSide();
    }

    #endregion

    #region Drawing Functions

    #region Section View

    private void DrawUpperColumnTop()
    {
        if (!mFilter.DrawUpperColumn)
            return;

        var geometry = GetColumnSectionGeometry(true);
        DrawPolygon(geometry, this.DrawingOptions(UpperColumn.Selected, UpperFlangeColor), UpperColumnHit);
        DrawUpperColumnSectionDimensions(geometry.ExtremeMaximum, geometry.ExtremeMinimum);
    }

    private void DrawLowerColumnTop()
    {
        if (!mFilter.DrawLowerColumn)
            return;

        var geometry = GetColumnSectionGeometry(false);
        DrawPolygon(geometry, this.DrawingOptions(LowerColumn.Selected, LowerFlangeColor), LowerColumnHit);
        DrawLowerColumnSectionDimensions(geometry.ExtremeMaximum, geometry.ExtremeMinimum);
    }

    private void DrawFlangePlateTop()
    {
        if (!mFilter.DrawFlangePlates)
            return;

        foreach (var geometry in GetFlangePlateSectionGeometry())
        {
            DrawPolygon(geometry, this.DrawingOptions(FlangePlate.Selected, FlangePlateColor), FlangePlateHit);
        }
    }

    private void DrawBoltsTop()
    {
        if (!mFilter.DrawBolts)
            return;

        // Half-length of each gauge tick: lower web thickness plus plate thickness plus 1, never
        // under 1.5. For example a web of 0.5 and a plate of 0.75 give 2.25.
        var length = Math.Max(LowerColumn.WebThickness + FlangePlate.Thickness + 1, 1.5);
        bool equalGauge = FlangePlate.BoltGroup.EqualGauges;
        // Lower gauge lines are always drawn; upper ones are added only when the gauges differ,
        // since equal gauges would put them on the same spot.
        DrawCenterlines(isUpper: false);
        if (!equalGauge)
            DrawCenterlines(isUpper: true);

        // Draws four ticks: one at x = -g/2, its copy moved g along X to +g/2, and the same pair
        // moved the full lower depth along Y. With g = 5.5 and depth 12 that gives ticks at x =
        // ±2.75 centered on y = -6 and y = 6.
        void DrawCenterlines(bool isUpper)
        {
            var g = isUpper ? FlangePlate.BoltGroup.UpperGauge : FlangePlate.BoltGroup.LowerGauge;
            var l = GetCenterlineLine(g);
            var lineColor = equalGauge ? Colors.Black : isUpper ? BoltUpperCLColor : BoltLowerCLColor;
            Enumerate(l, l.WithOffset(g, Vector3D.GlobalX), l.WithOffset(LowerColumn.Depth, Vector3D.GlobalY), l.WithOffset(LowerColumn.Depth, Vector3D.GlobalY).WithOffset(g, Vector3D.GlobalX))
                .TeeSequence(line => DrawLine(line, CenterlineOptions(lineColor), FlangePlateHit))
                .Execute();
        }

        // The tick is vertical, centered on the bottom face of the lower column at y = -depth/2,
        // and runs length above and below it.
        ILine3D GetCenterlineLine(double gauge)
        {
            return new Line3D(new Point3D(SectionViewCenter.X - 0.5 * gauge, -0.5 * LowerColumn.Depth - length),
                new Point3D(SectionViewCenter.X - 0.5 * gauge, -0.5 * LowerColumn.Depth + length));
        }
    }

    /// <summary>
    /// Starts from the top-left corner (min X, max Y) and dimensions the depth down the left side,
    /// the flange thickness below that corner, and the width across the top. This keeps the upper
    /// column dimensions off the lower column's right and bottom sides.
    /// </summary>
    private void DrawUpperColumnSectionDimensions(IPoint3D maxPt, IPoint3D minPt)
    {
        if (!mFilter.DrawDimensions)
            return;

        var p2_1 = new Point3D(minPt.X, maxPt.Y);
        var p2_2 = p2_1.WithAdd(0, -Model.UpperColumn.FlangeThickness, 0);
        Draw(p2_1.X, p2_1.Y, minPt.X, minPt.Y, TextLocation.Left, 2);
        Draw(p2_1.X, p2_1.Y, p2_2.X, p2_2.Y, TextLocation.Left, 1);
        Draw(p2_1.X, p2_1.Y, maxPt.X, maxPt.Y, TextLocation.Top, 2);
    }

    private void DrawLowerColumnSectionDimensions(IPoint3D maxPt, IPoint3D minPt)
    {
        if (!mFilter.DrawDimensions)
            return;

        // Uses the top-right corner as the origin, so the depth and flange thickness go on the
        // right side and the width goes along the bottom edge.
        var p2_1 = new Point3D(maxPt.X, minPt.Y);
        var p2_2 = maxPt.WithAdd(0, -Model.LowerColumn.FlangeThickness, 0);
        Draw(maxPt.X, maxPt.Y, p2_1.X, p2_1.Y, TextLocation.Right, 2);
        Draw(maxPt.X, maxPt.Y, p2_2.X, p2_2.Y, TextLocation.Right, 1);
        Draw(minPt.X, minPt.Y, p2_1.X, p2_1.Y, TextLocation.Bottom, 2);
    }

    #endregion

    #region Front View

    private void DrawUpperColumnFront()
    {
        if (!mFilter.DrawUpperColumn)
            return;

        var geometry = GetColumnFrontGeometry(true);
        DrawPolygon(geometry, this.DrawingOptions(UpperColumn.Selected, UpperFlangeColor), UpperColumnHit);
    }

    private void DrawLowerColumnFront()
    {
        if (!mFilter.DrawLowerColumn)
            return;

        var geometry = GetColumnFrontGeometry(false);
        DrawPolygon(geometry, this.DrawingOptions(LowerColumn.Selected, LowerFlangeColor), LowerColumnHit);
    }

    private void DrawFlangePlateFront()
    {
        if (!mFilter.DrawFlangePlates)
            return;

        // The plate's front geometry is moved as a set to the front view center, and its extreme
        // maximum anchors the width dimension.
        var geometry = ShiftGeometry(FrontViewCenter, FlangePlate.FrontGeometry);
        DrawPolygon(geometry, this.DrawingOptions(FlangePlate.Selected, FlangePlateColor), FlangePlateHit);
        DrawFlangePlateFrontDimensions(geometry.ExtremeMaximum);
    }

    private void DrawBoltsFront()
    {
        if (!mFilter.DrawBolts)
            return;

        // Upper and lower bolts are drawn the same way; each bolt boundary is wrapped as a polygon
        // and moved in DrawSingleBolt.
        BoltGroup.UpperBolts.Concat(BoltGroup.LowerBolts)
            .TeeSequence(b => DrawSingleBolt(new Polygon3D(b.Boundary), b.Diameter))
            .Execute();

        DrawBoltsFrontDimensions();
    }

    private void DrawSingleBolt(Polygon3D single, double diameter)
    {
        DrawPolygon(ShiftGeometry(FrontViewCenter, single), this.DrawingOptions(BoltGroup.Selected, BoltColor), FlangePlateHit);
        DrawCenterlines(single.Centroid.WithAdd(FrontViewCenter), diameter);
    }

    /// <summary>
    /// Both arms reach half the diameter plus 0.5 from the center; a 0.75 bolt gives 0.875 each
    /// way.
    /// </summary>
    private void DrawCenterlines(IPoint3D center, double boltDiameter)
    {
        var major = 0.5 * boltDiameter + 0.5;
        var minor = 0.5 * boltDiameter + 0.5;

        var xLine = new Line3D(new Point3D(center.X - major, center.Y), new Point3D(center.X + major, center.Y));
        var yLine = new Line3D(new Point3D(center.X, center.Y - minor), new Point3D(center.X, center.Y + minor));

        // The front view center has Y = 0, so the sign of the shifted center still tells upper
        // bolts (above the splice line) from lower ones.
        var lineColor = FlangePlate.BoltGroup.EqualGauges ? Colors.Black : center.Y > 0 ? BoltUpperCLColor : BoltLowerCLColor;
        DrawLine(xLine, CenterlineOptions(lineColor, false), FlangePlateHit);
        DrawLine(yLine, CenterlineOptions(lineColor, false), FlangePlateHit);
    }

    private void DrawFlangePlateFrontDimensions(IPoint3D maxPt)
    {
        if (!mFilter.DrawDimensions)
            return;

        // Steps back the plate's X length from its top-right corner, so the dimension spans the
        // full plate width along the top edge.
        var p2 = maxPt.WithAdd(-Model.FlangePlate.LengthX, 0, 0);
        Draw(p2.X, p2.Y, maxPt.X, maxPt.Y, TextLocation.Top, 2);
    }

    private void DrawBoltsFrontDimensions()
    {
        if (!mFilter.DrawDimensions)
            return;

        // The upper bolt with the largest X + Y is the top-right one; the point one upper gauge to
        // its left lets the dimension show that gauge.
        var uMax = BoltGroup.UpperBolts.MaxBy(b => b.X + b.Y).WithAdd(FrontViewCenter);
        var p1 = uMax.WithAdd(-Model.FlangePlate.BoltGroup.UpperGauge, 0, 0);

        // Likewise the lower bolt with the smallest X + Y is the bottom-left one, and the point
        // one lower gauge to its right spans the lower gauge.
        var lMax = BoltGroup.LowerBolts.MinBy(b => b.X + b.Y).WithAdd(FrontViewCenter);
        var p2 = lMax.WithAdd(Model.FlangePlate.BoltGroup.LowerGauge, 0, 0);

        Draw(p1.X, p1.Y, uMax.X, uMax.Y, TextLocation.Top);
        Draw(lMax.X, lMax.Y, p2.X, p2.Y, TextLocation.Bottom, 1.5);
    }

    #endregion

    #region Side View

    private void DrawUpperColumnSide()
    {
        if (!mFilter.DrawUpperColumn)
            return;

        var geometry = GetColumnSideGeometry(true);
        DrawPolygon(geometry, this.DrawingOptions(UpperColumn.Selected, WebColor), UpperColumnHit);

        // Flanges are drawn after the web outline and in the flange color, so they show as bands
        // at both faces.
        foreach (var flange in GetColumnFlangeSideGeometry(true))
        {
            DrawPolygon(flange, this.DrawingOptions(UpperColumn.Selected, UpperFlangeColor), UpperColumnHit);
        }
    }

    private void DrawLowerColumnSide()
    {
        if (!mFilter.DrawLowerColumn)
            return;

        var geometry = GetColumnSideGeometry(false);
        DrawPolygon(geometry, this.DrawingOptions(LowerColumn.Selected, WebColor), LowerColumnHit);

        foreach (var flange in GetColumnFlangeSideGeometry(false))
        {
            DrawPolygon(flange, this.DrawingOptions(LowerColumn.Selected, LowerFlangeColor), LowerColumnHit);
        }
    }

    private void DrawFlangePlateSide()
    {
        if (!mFilter.DrawFlangePlates)
            return;

        var geometries = GetFlangePlateSideGeometry();
        foreach (var geometry in geometries)
        {
            DrawPolygon(geometry, this.DrawingOptions(FlangePlate.Selected, FlangePlateColor), FlangePlateHit);
        }

        // The side geometry holds the left plate (offset -0.5) first; its minimum corner anchors
        // the height dimension. A null from an empty list makes the dimension method do nothing.
        DrawFlangePlateSideDimensions(geometries.FirstOrDefault()?.ExtremeMinimum);
    }

    private void DrawBoltsSide()
    {
        if (!mFilter.DrawBolts)
            return;

        // Same tick length rule as the section view.
        var clLength = Math.Max(LowerColumn.WebThickness + FlangePlate.Thickness + 1, 1.5);
        BoltGroup.UpperBolts.Concat(BoltGroup.LowerBolts)
            .TeeSequence(b => DrawCenterlines(b.Y))
            .Execute();

        DrawBoltsSideDimensions(clLength);

        // For one bolt row height y, draws a horizontal tick across each lower-column flange face
        // at ±depth/2 from the side center. With depth 12, tick length 2.25 and a center at 30,
        // the ticks span 21.75 to 26.25 and 33.75 to 38.25.
        void DrawCenterlines(double y)
        {
            var dist = 0.5 * LowerColumn.Depth;
            var l1 = new Line3D(new Point3D(SideViewCenter.X - dist - clLength, y),
                new Point3D(SideViewCenter.X - dist + clLength, y));

            var l2 = new Line3D(new Point3D(SideViewCenter.X + dist - clLength, y),
                new Point3D(SideViewCenter.X + dist + clLength, y));

            var lineColor = FlangePlate.BoltGroup.EqualGauges ? Colors.Black : y > 0 ? BoltUpperCLColor : BoltLowerCLColor;

            DrawLine(l1, CenterlineOptions(lineColor, true), FlangePlateHit);
            DrawLine(l2, CenterlineOptions(lineColor, true), FlangePlateHit);
        }
    }

    private void DrawFlangePlateSideDimensions(IPoint3D? minPt)
    {
        if (!mFilter.DrawDimensions || minPt == null)
            return;

        var maxPt = minPt.WithAdd(0, Model.FlangePlate.LengthY, 0);
        Draw(maxPt.X, maxPt.Y, minPt.X, minPt.Y, TextLocation.Left, 2);
    }

    private void DrawBoltsSideDimensions(double boltHoleOffset)
    {
        if (!mFilter.DrawDimensions)
            return;

        // The dimension line sits at the right flange face plus the tick length, just past the end
        // of the right-hand centerlines.
        var flangeOffset = 0.5 * LowerColumn.Depth;
        var x = SideViewCenter.X + flangeOffset + boltHoleOffset;
        // Takes the distinct bolt row heights plus the plate's top and bottom edges, grouped on
        // exact Y so bolts in one row count once, and sorts them top down. With LengthY 20 and
        // rows at 7, 4, -4 and -7 the points are 10, 7, 4, -4, -7, -10.
        var yPoints = Model.FlangePlate.BoltGroup.UpperBolts.Concat(Model.FlangePlate.BoltGroup.LowerBolts).OfType<IPoint3D>()
            .Append(new Point3D(0, 0.5 * Model.FlangePlate.LengthY))
            .Append(new Point3D(0, -0.5 * Model.FlangePlate.LengthY))
            .GroupBy(pt => pt.Y)
            .OrderByDescending(pt => pt.Key)
            .Select(pt => new Point3D(x, pt.Key))
            .Execute();

        // Each adjacent pair gets one dimension, so the example above yields five: 3, 3, 8, 3, 3.
        for (int i = 0; i < yPoints.Count - 1; i++)
        {
            var pt1 = yPoints[i];
            var pt2 = yPoints[i + 1];
            Draw(pt1.X, pt1.Y, pt2.X, pt2.Y, TextLocation.Right, 1);
        }
    }

    #endregion

    #region Directed Drawing Functions

    /// <summary>
    /// When the bolt group is selected, the selection stroke replaces the given color, so every
    /// bolt centerline shows the selection together.
    /// </summary>
    private DrawingOptions CenterlineOptions(Color lineColor, bool dashed = true)
    {
        return new DrawingOptions()
        {
            StrokeBrush = BoltGroup.Selected ? new SolidColorBrush(GraphicView2D.SelectedStroke) : new SolidColorBrush(lineColor),
            LineThickness = 2,
            DashedLine = dashed,
        };
    }

    /// <summary>
    /// Scales the base value of 25 passed to DrawDimension by factor: factor 2 passes 50 and factor
    /// 1.5 passes 37.5.
    /// </summary>
    private void Draw(double x1, double y1, double x2, double y2, TextLocation l, double factor = 1)
    {
        DrawDimension(new Point3D(x1, y1), new Point3D(x2, y2), factor * 25, l);
    }

    /// <summary>
    /// Works in canvas coordinates, where Y grows downward, so the vertical axis end is 100 above
    /// the anchor on screen.
    /// </summary>
    private void DrawAxes(Point pt, (string label, Color color) horizontal, (string label, Color color) vertical)
    {
        var pX = new Point(pt.X + 100, pt.Y);
        var pY = new Point(pt.X, pt.Y - 100);

        var xLabel = new Point(pX.X + 15, pX.Y - 10);
        var yLabel = new Point(pY.X - 15, pY.Y - 25);

        DrawAxes(pt, pX, horizontal.color, horizontal.label, xLabel);
        DrawAxes(pt, pY, vertical.color, vertical.label, yLabel);
    }

    #endregion

    #region Placement

    /// <summary>
    /// Drawn column stub length: half the plate length plus 2, but at least 20. A LengthY of 30
    /// gives 20, and a LengthY of 50 gives 27.
    /// </summary>
    private double ColumnLength => Math.Max(0.5 * FlangePlate.LengthY + 2, 20);
    /// <summary>
    /// Half the wider flange plus a gap of 20: widths 10 and 12 put the front view at x = 26.
    /// </summary>
    private IPoint3D FrontViewCenter => new Point3D(0.5 * Math.Max(UpperColumn.FlangeWidth, LowerColumn.FlangeWidth) + 20, 0);
    /// <summary>
    /// Half the deeper column plus the front center plus 20: depths 14 and 12 with a front center
    /// of 26 put the side view at x = 53.
    /// </summary>
    private IPoint3D SideViewCenter => new Point3D(0.5 * Math.Max(UpperColumn.Depth, LowerColumn.Depth) + FrontViewCenter.X + 20, 0);
    private IPoint3D SectionViewCenter => Point3D.Origin;

    private double LabelCenterY => ModelExtents().MinimumPoint.Y - 5;

    #endregion

    #region Geometry

    /// <summary>
    /// Lazy: each enumeration wraps every input polygon anew and moves that wrapper by the shift,
    /// so callers that enumerate twice get two separate sets of moved polygons.
    /// </summary>
    private static IEnumerable<Polygon3D> ShiftGeometry(IPoint3D shift, IEnumerable<IPolygon3D> geometry)
    {
        return geometry.Select(i => new Polygon3D(i))
            .TeeSequence(i => i.MoveBy(shift.X, shift.Y, shift.Z));
    }

    /// <summary>
    /// Wraps a single polygon as a one-item sequence and returns the first result; callers here
    /// apply the null-forgiving operator to it.
    /// </summary>
    private static Polygon3D? ShiftGeometry(IPoint3D shift, IPolygon3D geometry)
    {
        return ShiftGeometry(shift, geometry.SequenceOne())
            .FirstOrDefault();
    }

    /// <summary>
    /// Outline runs from the left base corner on the splice line (y = 0), along a break symbol at
    /// ±ColumnLength, to the right base corner, which closes it. Upper goes up and lower goes down.
    /// Width 10 with length 20 gives (-5,0), (-5,20), (-1.414,20), (-0.707,19.293), (0.707,20.707),
    /// (1.414,20), (5,20), (5,0).
    /// </summary>
    private Polygon3D GetColumnFrontGeometry(bool isUpper)
    {
        var flangeWidth = isUpper ? UpperColumn.FlangeWidth : LowerColumn.FlangeWidth;
        var sign = isUpper ? 1 : -1;
        var simple = new Polygon3D();
        simple.AddCorner(new Point3D(-0.5 * flangeWidth, 0), false);
        foreach (var p in HorizontalBreakSymbol(new Point3D(0, sign * ColumnLength), flangeWidth))
        {
            simple.AddCorner(p, false);
        }

        simple.AddCorner(new Point3D(0.5 * flangeWidth, 0), true);

        return ShiftGeometry(FrontViewCenter, (IPolygon3D)simple)!;
    }

    private Polygon3D GetColumnSideGeometry(bool isUpper)
    {
        double depth = isUpper ? UpperColumn.Depth : LowerColumn.Depth;
        int sign = isUpper ? 1 : -1;
        var simple = new Polygon3D();
        simple.AddCorner(new Point3D(-0.5 * depth, 0), false);

        foreach (var p in HorizontalBreakSymbol(new Point3D(0, sign * ColumnLength), depth))
        {
            simple.AddCorner(p, false);
        }

        simple.AddCorner(new Point3D(0.5 * depth, 0), true);

        return ShiftGeometry(SideViewCenter, (IPolygon3D)simple)!;
    }

    /// <summary>
    /// A flange rectangle tf wide and ColumnLength tall is centered on the origin, moved ±(depth/2
    /// - tf/2) so its outer face meets the outline edge at ±depth/2, and moved half the length up
    /// or down so it spans from the splice line to ±ColumnLength.
    /// </summary>
    private IEnumerable<IPolygon3D> GetColumnFlangeSideGeometry(bool isUpper)
    {
        double tf, depth;
        if (isUpper)
        {
            tf = UpperColumn.FlangeThickness;
            depth = UpperColumn.Depth;
        }
        else
        {
            tf = LowerColumn.FlangeThickness;
            depth = LowerColumn.Depth;
        }

        var flange = Polygon3D.TryConstructRectangle(-0.5 * tf, 0.5 * tf, -0.5 * ColumnLength, 0.5 * ColumnLength);
        double verticalShift = (isUpper ? 0.5 : -0.5) * ColumnLength;
        return Enumerate(-1, 1)
            .Select(f => ShiftGeometry(new Point3D(f * (0.5 * depth - 0.5 * tf) + SideViewCenter.X, verticalShift), (IPolygon3D)flange)!);
    }

    private Polygon3D GetColumnSectionGeometry(bool isUpper)
    {
        var column = isUpper ? UpperColumn : LowerColumn;
        // The I-shape is built from the chosen column's depth, flange width, web thickness and
        // flange thickness, and its outline is placed at the section view center.
        var shape = new RolledIShape(column.Depth, column.FlangeWidth, column.WebThickness, column.FlangeThickness, column.FlangeThickness, column.FlangeThickness, 0);
        var simple = shape.OutlinePolygon() as Polygon3D;
        return ShiftGeometry(SectionViewCenter, (IPolygon3D)simple)!;
    }

    private IPolygon3D GetSimpleColumnSectionGeometry(bool isUpper)
    {
        var column = isUpper ? UpperColumn : LowerColumn;
        // A plain rectangle as deep as the column plus two plate thicknesses and as wide as the
        // flange; ModelExtents uses it so the bounds take in the plates on both faces.
        var shape = new RectangleShape(column.Depth + 2 * FlangePlate.Thickness, column.FlangeWidth);
        var simple = shape.OutlinePolygon() as Polygon3D;
        return ShiftGeometry(SectionViewCenter, (IPolygon3D)simple)!;
    }

    /// <summary>
    /// Places a plate at ±(lower depth + plate thickness)/2 from the side center, so each plate
    /// sits outside a lower flange. Depth 12 with thickness 1 gives offsets of ±6.5, and each plate
    /// spans 6 to 7 from center.
    /// </summary>
    private IReadOnlyList<Polygon3D> GetFlangePlateSideGeometry()
    {
        return Enumerate(-0.5, 0.5)
            .Select(f =>
                ShiftGeometry(new Point3D(f * (LowerColumn.Depth + FlangePlate.Thickness) + SideViewCenter.X, 0), FlangePlate.SideGeometry)!)
            .Execute();
    }

    /// <summary>
    /// Same offsets as the side view, applied along Y, so the plates lie on the top and bottom
    /// faces of the section.
    /// </summary>
    private IEnumerable<IPolygon3D> GetFlangePlateSectionGeometry()
    {
        return Enumerate(-0.5, 0.5)
            .Select(f =>
                ShiftGeometry(new Point3D(SectionViewCenter.X, f * (LowerColumn.Depth + FlangePlate.Thickness)),
                    (IPolygon3D)FlangePlate.SectionGeometry)!);
    }

    /// <summary>
    /// Six points: flat from the left end to 1.414 left of center, down 0.707, diagonally up to
    /// 0.707 above center, back to center height 1.414 right, then flat to the right end.
    /// </summary>
    private static IEnumerable<Point3D> HorizontalBreakSymbol(IPoint3D center, double totalLength)
    {
        return new List<Point3D>()
        {
            new Point3D(center.X - 0.5 * totalLength, center.Y),
            new Point3D(center.X - 1.414, center.Y),
            new Point3D(center.X - 0.707, center.Y - 0.707),
            new Point3D(center.X + 0.707, center.Y + 0.707),
            new Point3D(center.X + 1.414, center.Y),
            new Point3D(center.X + 0.5 * totalLength, center.Y),
        };
    }

    #endregion

    #endregion

    #endregion

    #region Properties

    /// <summary>
    /// Each of these properties calls the delegate again, so a single draw pass reads the model
    /// source many times.
    /// </summary>
    private Model Model => mGetModel();
    private Beam UpperColumn => Model.UpperColumn;
    private Beam LowerColumn => Model.LowerColumn;
    private FlangePlate FlangePlate => Model.FlangePlate;
    private BoltGroup BoltGroup => Model.FlangePlate.BoltGroup;

    #endregion


    #region Mouse Hit Testing

    protected virtual void UpperColumnHit(object sender, MouseButtonEventArgs e) => Select(m => m.UpperColumn, e);

    protected virtual void LowerColumnHit(object sender, MouseButtonEventArgs e) => Select(m => m.LowerColumn, e);

    protected virtual void FlangePlateHit(object sender, MouseButtonEventArgs e) => Select(m => m.FlangePlate, e);

    /// <summary>
    /// Turns the current model into a builder, clears all selection, marks only the chosen part and
    /// passes the immutable result to the controller. Bolt clicks go through FlangePlateHit, so
    /// they select the flange plate.
    /// </summary>
    private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
    {
        if (mAllowSelection)
        {
            var builder = Model.ToBuilder();
            builder.UnselectAll();
            get(builder).Selected = true;
            VAC.Controller.ModifySelection(builder.ToImmutable());
        }

        // Set even when selection is off, so the click stops here for handlers that skip handled
        // routed events.
        e.Handled = true;
    }

    #endregion
}

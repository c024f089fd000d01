/*
 * Draws a welded flange plate connection by extending the shear-tab drawing. The base class draws
 * the beam, support and shear tab from the model's shear-tab projection. Draw then adds the top
 * and bottom flange plates, their welds and their dimension callouts. Every model value is read
 * through static properties that fetch the open project's model from the controller on each
 * access. Overridden layout properties enlarge the beam length, support extents and dimension
 * offset to make room for the plates. Clicks on any part go through Select, which marks only that
 * builder part as selected and hands an immutable copy back to the controller.
 */
using System;
using System.Linq;
using System.Windows.Input;
using IXRARIX.Core.Geometry;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public class Graphics : IXRARIX.VAConnect.ShearTab.Graphics
    {
        /// <summary>
        /// Kept here so the plate, weld and dimension toggles below can be checked; the same filter
        /// instance is also passed to the base constructor.
        /// </summary>
        private readonly IViewFilter mFilter;

        /// <summary>
        /// Draws the open project's model; the shear-tab drawing gets its shear-tab part.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : base(() => Model.ToShearTab(), canvas, filter) => mFilter = filter;

        protected override void Draw()
        {
            // The base drawing runs first, so the plates and weld shapes are added after the beam,
            // tab and support.
            base.Draw();

            DrawTopFlangePlate();
            DrawBottomFlangePlate();
        }

        private void DrawTopFlangePlate()
        {
            // Only the plate outline depends on this flag; welds and dimensions are still drawn
            // when plates are hidden.
            if (mFilter.DrawFlangePlates)
            {
                DrawPolygon(TopFlangePlateBoundary, DrawingOptions(TopFlangePlate.Selected, PlateColor), TopFlangePlateHit);
            }

            // flangeY is the plate's mid-thickness. For Depth 12 and thickness 0.5 it is (12 +
            // 0.5) / 2 = 6.25, midway between the beam top at 6 and the plate top at 6.5.
            DrawFlangePlateWelds(true, TopFlangePlate, ConnectedBeam, (ConnectedBeam.Depth + TopFlangePlate.Thickness) / 2.0, TopFlangePlateHit);

            if (mFilter.DrawDimensions)
            {
                // p1 to p2 spans the plate thickness at x = 0, and p2 to p3 runs along the plate's
                // outer face for its full length.
                var p1 = new Point3D(0.0, ConnectedBeam.Depth / 2.0);
                var p2 = new Point3D(0.0, ConnectedBeam.Depth / 2.0 + TopFlangePlate.Thickness);
                var p3 = new Point3D(TopFlangePlate.Length, ConnectedBeam.Depth / 2.0 + TopFlangePlate.Thickness);

                DrawDimension(p1, p2, 30, GraphicView2D.TextLocation.Left);
                DrawDimension(p2, p3, 30, GraphicView2D.TextLocation.Top);
            }
        }

        private void DrawBottomFlangePlate()
        {
            if (mFilter.DrawFlangePlates)
            {
                DrawPolygon(BottomFlangePlateBoundary, DrawingOptions(BottomFlangePlate.Selected, PlateColor), BottomFlangePlateHit);
            }

            // For the bottom plate the mid-thickness is negative: Depth 12 and thickness 0.5 give
            // -6.25, between -6 and -6.5.
            DrawFlangePlateWelds(false, BottomFlangePlate, ConnectedBeam, (-ConnectedBeam.Depth - BottomFlangePlate.Thickness) / 2.0, BottomFlangePlateHit);

            if (mFilter.DrawDimensions)
            {
                var p1 = new Point3D(0.0, -ConnectedBeam.Depth / 2.0);
                var p2 = new Point3D(0.0, -ConnectedBeam.Depth / 2.0 - BottomFlangePlate.Thickness);
                var p3 = new Point3D(BottomFlangePlate.Length, -ConnectedBeam.Depth / 2.0 - BottomFlangePlate.Thickness);

                DrawDimension(p1, p2, 30, GraphicView2D.TextLocation.Left);
                DrawDimension(p2, p3, 30, GraphicView2D.TextLocation.Bottom);
            }
        }

        /// <summary>
        /// Every weld shape is hit-tested with the plate's handler, so clicking a weld selects its
        /// flange plate. All shapes and callouts here are skipped when the plate-weld filter is
        /// off.
        /// </summary>
        private void DrawFlangePlateWelds(bool isTop, FlangePlate fp, Beam bm, double flangeY, MouseButtonEventHandler hit)
        {
            var drawingOptions = DrawingOptions(fp.Selected, WeldColor);

            if (mFilter.DrawFlangePlateWelds)
            {
                // Here sign points from mid-thickness toward the beam: -1 for the top plate and +1
                // for the bottom. So flangeY + sign * t / 2 is the plate face touching the beam
                // flange. DrawFilletWeldDimensions uses the opposite sign so that its callouts go
                // away from the beam.
                var sign = isTop ? -1 : 1;

                #region Flange weld

                // The flange weld runs from the beam's Offset to the plate end, so its length is
                // Length - Offset. The callout starts at mid-plate and rises 3.25 units, slightly
                // more than the 3 used by the other callouts.
                DrawFilletWeldDimensions(fp.FlangeWeld.Size, fp.Length - bm.Offset, fp.Length / 2, flangeY + sign * 0.5 * fp.Thickness, 3.25, isTop, true);

                // Both rectangles are one weld size tall and start at x = Offset. For the top
                // plate, y is the lower face minus the weld size, e.g. 6.25 - 0.25 - 0.25 = 5.75
                // for thickness 0.5 and weld 0.25. For the bottom plate, y is the plate's upper
                // face, -6.
                var fwPoly = isTop
                    ? Rectangle(fp.Length - ConnectedBeam.Offset, fp.FlangeWeld.Size, ConnectedBeam.Offset, flangeY - fp.Thickness / 2.0 - fp.FlangeWeld.Size)
                    : Rectangle(fp.Length - ConnectedBeam.Offset, fp.FlangeWeld.Size, ConnectedBeam.Offset, flangeY + fp.Thickness / 2.0);
                DrawPolygon(fwPoly, drawingOptions, hit);

                #endregion

                #region Flange end weld

                if (fp.WeldEnd)
                {
                    // The end weld crosses the plate's width at x = Length and is called out as
                    // one-sided.
                    DrawFilletWeldDimensions(fp.FlangeWeld.Size, fp.Width, fp.Length, flangeY + sign * fp.Thickness / 2.0, 3, isTop, false);

                    // The right angle sits at the plate end on the beam-side face, and the
                    // triangle points away from the beam: up from 6 for the top plate, down from
                    // -6 for the bottom.
                    var fewPoly = isTop ?
                        TriangleAtRight(true, fp.FlangeWeld.Size, fp.Length, flangeY - fp.Thickness / 2.0) :
                        TriangleAtRight(false, fp.FlangeWeld.Size, fp.Length, flangeY + fp.Thickness / 2.0);
                    DrawPolygon(fewPoly, drawingOptions, hit);
                }

                #endregion

                #region CJP/Fillet on Column side

                if (fp.FullPenAtColumn)
                {
                    // The column-side callout starts at x = 0 on the plate's outer face, flangeY -
                    // sign * t / 2.
                    DrawCJPWeldDimensions(fp.ColumnWeldLength, 0.0, flangeY - sign * fp.Thickness / 2.0, isTop);

                    // A downward triangle with legs equal to the thickness has its right angle at
                    // the plate's upper face at x = 0. It covers the full plate depth, and the
                    // same call serves both plates.
                    var cjpPoly = TriangleAtRight(false, fp.Thickness, 0.0, flangeY + fp.Thickness / 2.0);
                    DrawPolygon(cjpPoly, drawingOptions, hit);
                }
                else
                {
                    // Unlike the flange weld callout, this one is given the column fillet size and
                    // ColumnWeldLength.
                    DrawFilletWeldDimensions(fp.ColumnFilletWeld.Size, fp.ColumnWeldLength, 0.0, flangeY - sign * fp.Thickness / 2, 3, isTop, true);

                    // NOTE: this assumes the fillet weld is two-sided
                    var ewPoly1 = TriangleAtRight(true, fp.ColumnFilletWeld.Size, 0.0, flangeY + fp.Thickness / 2.0);
                    var ewPoly2 = TriangleAtRight(false, fp.ColumnFilletWeld.Size, 0.0, flangeY - fp.Thickness / 2.0);
                    // The two triangles mirror each other about the plate: ewPoly1 rises from the
                    // upper face and ewPoly2 hangs from the lower face, both at x = 0 and reaching
                    // right by the fillet size.
                    DrawPolygon(ewPoly1, drawingOptions, hit);
                    DrawPolygon(ewPoly2, drawingOptions, hit);
                }

                #endregion
            }
        }

        private void DrawFilletWeldDimensions(double weldSize, double weldLength, double locX, double locY, double yOffset, bool isTop, bool filletDoubleSided)
        {
            if (mFilter.DrawDimensions && mFilter.DrawFlangePlateWelds)
            {
                var sign = isTop ? 1 : -1;

                var a = new Point3D(locX, locY);
                var b = new Point3D(locX + 3, locY + sign * yOffset);
                var c = new Point3D(locX + 8, locY + sign * yOffset);
                // tri lies 5.5 units right on the reference line, top is one unit below it, and
                // ftop is 0.707 right of it on the line. For example, locX 0, locY 6.5 and yOffset
                // 3 give a (0, 6.5), b (3, 9.5), c (8, 9.5), tri (5.5, 9.5), top (5.5, 8.5) and
                // ftop (6.207, 9.5).
                var tri = new Point3D(locX + 5.5, locY + sign * yOffset);
                var top = new Point3D(tri.X, tri.Y - 1);
                var ftop = new Point3D(top.X + 0.707, tri.Y);
                var bot = new Point3D(tri.X, tri.Y + 1);

                DrawDimensionLine(new Line3D(a, b));
                DrawDimensionLine(new Line3D(b, c));
                DrawDimensionLine(new Line3D(tri, top));
                DrawDimensionLine(new Line3D(top, ftop));
                // A double-sided fillet adds the mirror-image mark one unit above the line,
                // sharing ftop.
                if (filletDoubleSided)
                {
                    DrawDimensionLine(new Line3D(tri, bot));
                    DrawDimensionLine(new Line3D(bot, ftop));
                }

                // The size label sits on the vertical leg and the length label on the diagonal,
                // both shown as small lengths with units.
                LabelLine(GetLine(tri, top), Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, weldSize, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT), GraphicView2D.TextLocation.BottomLeft);
                LabelLine(GetLine(top, ftop), Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, weldLength, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT), GraphicView2D.TextLocation.BottomRight);
            }
        }

        /// <summary>
        /// Uses the same leader layout as the fillet callout but with a fixed rise of 3. The mark
        /// is a vertical leg plus a diagonal from tri: below the reference line for top plates,
        /// above it for bottom plates.
        /// </summary>
        private void DrawCJPWeldDimensions(double weldLength, double locationX, double locationY, bool isTopFlangePlate)
        {
            if (mFilter.DrawDimensions && mFilter.DrawFlangePlateWelds)
            {
                var sign = isTopFlangePlate ? 1 : -1;

                var a = new Point3D(locationX, locationY);
                var b = new Point3D(locationX + 3, locationY + sign * 3);
                var c = new Point3D(locationX + 8, locationY + sign * 3);
                var tri = new Point3D(locationX + 5.5, locationY + sign * 3);
                var top = new Point3D(tri.X, tri.Y - 1);
                var ftop = new Point3D(tri.X + 0.707, tri.Y - 1);
                var bot = new Point3D(tri.X, tri.Y + 1);
                var fbot = new Point3D(tri.X + 0.707, tri.Y + 1);

                DrawDimensionLine(new Line3D(a, b));
                DrawDimensionLine(new Line3D(b, c));

                if (isTopFlangePlate)
                {
                    DrawCJPWeldDimensionLine(tri, ftop, top, weldLength);
                }
                else
                {
                    DrawCJPWeldDimensionLine(tri, fbot, bot, weldLength);
                }
            }
        }

        /// <summary>
        /// Draws the label that indicates the full-penetration weld length.
        /// </summary>
        /// <param name="one">The base point</param>
        /// <param name="two">One of the other points of the diagonal line</param>
        /// <param name="three">The other point of the diagonal line</param>
        /// <param name="weldLength">the length of the weld</param>
        private void DrawCJPWeldDimensionLine(Point3D one, Point3D two, Point3D three, double weldLength)
        {
            DrawDimensionLine(new Line3D(one, two));
            DrawDimensionLine(new Line3D(one, three));

            // The diagonal carries the CJP text and the vertical leg carries the length, the
            // reverse of the fillet callout, where the vertical leg carries the size.
            LabelLine(GetLine(one, two), "CJP  ", GraphicView2D.TextLocation.BottomLeft);
            LabelLine(GetLine(one, three), Core.Units.Unit.show(Core.Units.ETUnit.LENGTH_SMALL_UNIT, weldLength, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.SHOW_UNIT), GraphicView2D.TextLocation.BottomRight);
        }

        /// <summary>
        /// Returns a right triangle whose right angle lies at the given location
        /// </summary>
        /// <param name="isTriangleUp">True if the triangle points up, false if it points down</param>
        /// <param name="size">The length of the triangle legs</param>
        /// <param name="locationX">The x coordinate of the right angle</param>
        /// <param name="locationY">The y coordinate of the right angle</param>
        internal static Polygon3D TriangleAtRight(bool isTriangleUp, double size, double locationX, double locationY)
        {
            var triangle = new Polygon3D();
            var sign = isTriangleUp ? 1 : -1;

            // Corners are built at the origin and then moved. Size 0.25 pointing up at (10, 6)
            // gives (10, 6), (10, 6.25), (10.25, 6), while pointing down gives (10, 5.75) as the
            // second corner. The horizontal leg always extends to the right.
            triangle.AddCorner(new Point3D(0.0, 0.0), false);
            triangle.AddCorner(new Point3D(0.0, sign * size), false);
            triangle.AddCorner(new Point3D(size, 0.0), false);
            triangle.MoveBy(locationX, locationY, 0.0);

            return triangle;
        }

        /// <summary>
        /// Overridden so that clicks on the beam, shear tab, support and tab weld select those
        /// parts in this model's builder through Select.
        /// </summary>
        protected override void BeamHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Beam, e);
        }

        protected override void ShearTabHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Tab, e);
        }

        protected override void SupportHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Support, e);
        }

        protected override void WeldHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.TabWeld, e);
        }

        private void TopFlangePlateHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.TopPlate, e);
        }

        private void BottomFlangePlateHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.BottomPlate, e);
        }

        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            // When selection is disabled the click is still marked handled below, so handlers
            // further along the route that skip handled events ignore it.
            if (mAllowSelection)
            {
                // Selection is changed on a builder copy. All parts are cleared first, so the part
                // returned by get ends up as the only one selected, and the immutable result goes
                // to the controller.
                var b = Model.ToBuilder();
                b.UnselectAll();
                get(b).Selected = true;
                VAC.Controller.ModifySelection(b.ToImmutable());
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns the welded flange plate model
        /// </summary>
        private static Model Model
        {
            // Fetched from the controller on every access with no caching, so each property below
            // reads the project that is open at that moment.
            get { return VAC.Controller.GetProject().Model; }
        }

        /// <summary>
        /// Returns the connected beam to the welded flange plate
        /// </summary>
        private static Beam ConnectedBeam
        {
            get
            {
                return Model.Beam;
            }
        }

        /// <summary>
        /// Returns the shear tab of the welded flange plate model. This shear tab is not the shear tab within the WFP but a generic one
        /// </summary>
        private static IXRARIX.VAConnect.ShearTab.ShearTab ShearTab
        {
            get { return Model.Tab; }
        }

        /// <summary>
        /// Returns the top flange plate of the WFP
        /// </summary>
        private static FlangePlate TopFlangePlate
        {
            get { return Model.TopPlate; }
        }

        /// <summary>
        /// Returns the bottom flange plate of the WFP
        /// </summary>
        private static FlangePlate BottomFlangePlate
        {
            get { return Model.BottomPlate; }
        }

        protected override double BeamLength
        {
            get
            {
                // Keeps the beam drawing at least 2 units longer than the longer plate: base 12
                // with plates 15 and 14 gives max(12, 17) = 17.
                return Math.Max(base.BeamLength, Math.Max(TopFlangePlate.Length, BottomFlangePlate.Length) + 2.0);
            }
        }

        protected override double SupportTop
        {
            get
            {
                // The support grows upward by the top plate's thickness; SupportBottom below grows
                // downward by the bottom plate's thickness.
                return base.SupportTop + TopFlangePlate.Thickness;
            }
        }

        protected override double SupportBottom
        {
            get
            {
                return base.SupportBottom - BottomFlangePlate.Thickness;
            }
        }

        protected override bool STWeldSymbolRight
        {
            get
            {
                return false;
            }
        }

        protected override double DimensionOffset
        {
            get
            {
                // Doubles the base offset and adds the bottom plate thickness scaled by
                // ZoomScaleFactor: base 20, thickness 0.5 and factor 10 give 45.
                return base.DimensionOffset * 2 + BottomFlangePlate.Thickness * ZoomScaleFactor;
            }
        }

        /// <summary>
        /// Shifts the centre by half the thickness difference, the same amount the midpoint of the
        /// overridden SupportTop and SupportBottom moves: thicknesses 0.75 and 0.5 move it up by
        /// 0.125.
        /// </summary>
        protected override double SupportCenterY => base.SupportCenterY + (TopFlangePlate.Thickness - BottomFlangePlate.Thickness) / 2;

        /// <summary>
        /// Returns a polygon representing the top flange plate. (0, 0) is the left corner of the beam with top flange
        /// </summary>
        private static Polygon3D TopFlangePlateBoundary
        {
            get
            {
                // The plate starts at x = 0 with its lower edge at the beam top, Depth / 2, so it
                // rests on the beam.
                return Rectangle(TopFlangePlate.Length, TopFlangePlate.Thickness, 0.0, ConnectedBeam.Depth / 2.0);
            }
        }

        /// <summary>
        /// Returns a polygon representing the bottom flange plate. (0, 0) is the left corner of the beam with top flange
        /// </summary>
        private static Polygon3D BottomFlangePlateBoundary
        {
            get
            {
                // The y given is the plate's lower face, -Depth / 2 - thickness, so its upper face
                // meets the beam bottom: -6.5 for Depth 12 and thickness 0.5.
                return Rectangle(BottomFlangePlate.Length, BottomFlangePlate.Thickness, 0.0, -ConnectedBeam.Depth / 2.0 - BottomFlangePlate.Thickness);
            }
        }
    }
}

namespace IXRARIX.VAConnect.ShearTab
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;

    /// <summary>
    /// A class to manage drawing the Connection graphically
    /// </summary>
    public partial class Graphics : GraphicView2D
    {
        protected static readonly System.Windows.Media.Color BoltColor = System.Windows.Media.Colors.SteelBlue;
        protected static readonly System.Windows.Media.Color WeldColor = System.Windows.Media.Colors.LightSeaGreen;
        protected static readonly System.Windows.Media.Color PlateColor = System.Windows.Media.Colors.DarkRed;
        protected static readonly System.Windows.Media.Color BeamColor = System.Windows.Media.Colors.LightGray;

        /// <summary>
        /// An object used to determine which objects to draw
        /// </summary>
        private readonly IViewFilter mFilter;

        /// <summary>
        /// Function to return the model.
        /// </summary>
        private readonly Func<Model> mGetModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="Graphics"/> class for a shear tab connection.
        /// </summary>
        /// <param name="getModel">
        /// The function to return the model
        /// </param>
        /// <param name="canvas">
        /// The <see cref="Canvas"/> on which to draw the graphics
        /// </param>
        /// <param name="filter">
        /// Object to determine which objects to draw.
        /// </param>
        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter)
            : base(canvas, filter)
        {
            Debugging.AssertObject(filter, "filter sent to ShearTabGraphics");
            Debugging.AssertObject(getModel, "getModel sent to ShearTabGraphics");
            mFilter = filter;
            mGetModel = getModel;
        }
        #region Class Overrides

        protected override void Draw()
        {
            DrawBeam();
            DrawShearTab();
            DrawSupport();
            DrawWelds();
            DrawBolts();
            DrawLoads(0.0, new Point3D(ShearTab.Location.X, 0.0));
        }

        #endregion Class Overrides

        #region Implementation

        /// <summary>
        /// Draw the beam web, cope and detail dimensions (if needed).
        /// </summary>
        private void DrawBeam()
        {
            if (mFilter.DrawBeam)
            {
                DrawPolygon(BeamBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);
                // Picks the highest corner, and among equal heights the one furthest right, so
                // this is the x of the top-right corner of the outline.
                double right = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
                double top = BeamBoundary.CornerPoints.Max(p => p.Y);
                // Line along the inner face of the top flange, starting where any top cope ends.
                Point3D p1 = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, top - ConnectedBeam.FlangeThickness);
                Point3D p2 = new Point3D(right, top - ConnectedBeam.FlangeThickness);
                Line ln = GetLine(p1, p2);
                mCanvas.Children.Add(ln);
                // A top cope shallower than the flange leaves the flange line short of the cope
                // edge, so a vertical segment closes the gap down to the cope depth.
                if (ConnectedBeam.IsTopCoped && (ConnectedBeam.Dct < ConnectedBeam.FlangeThickness))
                {
                    Point3D p3 = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, top - ConnectedBeam.Dct);
                    Line ln2 = GetLine(p1, p3);
                    mCanvas.Children.Add(ln2);
                }

                // Inner face of the bottom flange, measured up from the bottom of the beam and
                // starting where any bottom cope ends.
                p1 = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, top - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                p2 = new Point3D(right, top - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
                Line ln3 = GetLine(p1, p2);
                mCanvas.Children.Add(ln3);
                // A bottom cope shallower than the flange leaves a gap between the flange line and
                // the cope edge, so a vertical segment closes it.
                if (ConnectedBeam.IsBottomCoped && (ConnectedBeam.Dcb < ConnectedBeam.FlangeThickness))
                {
                    Point3D pp = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, top - ConnectedBeam.Depth + ConnectedBeam.Dcb);
                    Line dln = GetLine(p1, pp);
                    mCanvas.Children.Add(dln);
                }

            }

            // Called whether or not the beam is shown; the dimension method checks the filter
            // itself.
            DrawBeamDimensions();
        }

        /// <summary>
        /// Draw the ShearTab plate and its dimensions (if needed).
        /// </summary>
        private void DrawShearTab()
        {
            Polygon3D bd = new Polygon3D(ShearTab.Boundary);
            // The plate boundary is shifted down by half its height so the plate is centred on y =
            // 0, like the beam and the weld.
            bd.MoveBy(0.0, -(ShearTab.LengthY / 2.0), 0.0);
            if (mFilter.DrawShearTab)
            {
                DrawPolygon(bd, DrawingOptions(ShearTab.Selected, PlateColor), ShearTabHit);
            }

            // Called whether or not the plate is shown; the dimension method checks the filter
            // itself.
            DrawShearTabDimensions();
        }

        /// <summary>
        /// Draw the support member to which the ShearTab is attached along with its dimensions (if needed).
        /// </summary>
        private void DrawSupport()
        {
            if (mFilter.DrawSupport)
            {
                DrawPolygon(SupportElement.Boundary, DrawingOptions(SupportElement.Selected, BeamColor), SupportHit);
            }

            DrawSupportDimensions();
        }

        /// <summary>
        /// Draw the welds and its dimensions (if needed).
        /// </summary>
        private void DrawWelds()
        {
            if (mFilter.DrawWelds)
            {
                DrawingOptions opts = DrawingOptions(FilletWeld.Selected, WeldColor);
                // The weld is drawn as a strip as wide as the weld size and as tall as the plate,
                // starting at x = 0 and centred on y = 0 like the plate.
                Polygon3D ftWeld = Rectangle(FilletWeld.Size, ShearTab.LengthY, 0.0, -(ShearTab.LengthY / 2.0));
                DrawPolygon(ftWeld, opts, WeldHit);
            }

            DrawWeldDimensions();
        }

        /// <summary>
        /// Draw the bolts in the ShearTab and its dimensions (if needed).
        /// </summary>
        private void DrawBolts()
        {
            if (mFilter.DrawBolts)
            {
                foreach (DesignBolt bolt in BoltGroup.Bolts)
                {
                    // Bolt boundaries get the same half-height shift as the plate so each bolt
                    // stays at its place on the plate.
                    Polygon3D pp = new Polygon3D(bolt.Boundary);
                    pp.MoveBy(0.0, -(ShearTab.LengthY / 2), 0.0);
                    // Clicking a bolt calls ShearTabHit, so a click on a bolt selects the plate.
                    DrawPolygon(pp, DrawingOptions(BoltGroup.Selected, BoltColor), ShearTabHit);
                    DrawBoltCenterMarker(pp.Centroid, bolt.Diameter, BoltGroup.Selected, ShearTabHit);
                }
            }

            DrawBoltDimensions();
        }

        /// <summary>
        /// Draw the beam dimensions for the connection.
        /// </summary>
        private void DrawBeamDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawBeam)
            {
                // Right edge of the beam outline
                double right = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;

                // Depth
                double d = ConnectedBeam.Depth;
                double xcp = ConnectedBeam.Offset;
                // The beam is centred on y = 0, so the top is at d / 2 and the bottom at -d / 2.
                double yp = -d / 2.0;
                Point3D p2 = new Point3D(right, d + yp);
                Point3D p3 = new Point3D(right, yp);
                DrawDimension(p2, p3, 50.0, TextLocation.Right);

                // T dimension
                p2 = new Point3D(right, d + yp - ((d - ConnectedBeam.TDimension) / 2.0));
                p3 = new Point3D(right, yp + ((d - ConnectedBeam.TDimension) / 2.0));
                DrawDimension(p2, p3, 50.0, TextLocation.Left, " (T)");

                // bottom flange cope height
                Point3D p1 = new Point3D(0.0, yp + ConnectedBeam.Dcb);
                p2 = new Point3D(xcp, yp + ConnectedBeam.Dcb);
                // An uncoped beam has Dcb = 0, so this dimension starts at the bottom edge of the
                // beam. The text goes on top only for a bottom cope of zero depth.
                DrawDimension(p1, p2, DimensionOffset, DoubleUtility.IsZero(ConnectedBeam.Dcb) && ConnectedBeam.IsBottomCoped ? TextLocation.Top : TextLocation.Bottom);
                if (ConnectedBeam.IsTopCoped)
                {
                    // top flange cope height
                    p2 = new Point3D(xcp, d + yp);
                    Point3D p5 = new Point3D(xcp, d + yp - ConnectedBeam.Dct);
                    Point3D p4 = new Point3D(xcp + ConnectedBeam.Ct, d + yp);
                    DrawDimension(p5, p2, p4, p4, DimensionOffset, TextLocation.Top);
                }
                // Height of the vertical top cope edge, drawn whenever the cope depth is positive.
                if (ConnectedBeam.Dct > 0.0)
                {
                    p1 = new Point3D(xcp + ConnectedBeam.Ct, d + yp - ConnectedBeam.Dct);
                    p2 = new Point3D(xcp + ConnectedBeam.Ct, d + yp);
                    DrawDimension(p1, p2, DimensionOffset, TextLocation.Left);
                }

                if (ConnectedBeam.IsBottomCoped)
                {
                    // bottom flange cope height
                    p2 = new Point3D(xcp, yp + ConnectedBeam.Dcb);
                    Point3D p4 = new Point3D(xcp, yp);
                    p3 = new Point3D(xcp + ConnectedBeam.Cb, yp);
                    DrawDimension(p2, p4, p3, p3, DimensionOffset, TextLocation.Bottom);
                }

                // Height of the vertical bottom cope edge, drawn whenever the cope depth is
                // positive.
                if (ConnectedBeam.Dcb > 0.0)
                {
                    p1 = new Point3D(xcp + ConnectedBeam.Cb, yp + ConnectedBeam.Dcb);
                    p2 = new Point3D(xcp + ConnectedBeam.Cb, yp);
                    DrawDimension(p1, p2, DimensionOffset, TextLocation.Left);
                }
            }
        }

        /// <summary>
        /// Draw the ShearTab dimensions.
        /// </summary>
        private void DrawShearTabDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawShearTab)
            {
                Point3D p1;
                Point3D p2;

                // vertical dimension
                p1 = new Point3D(-Support.Thickness, ShearTab.LengthY / 2.0);
                p2 = new Point3D(-Support.Thickness, -(ShearTab.LengthY / 2.0));
                DrawDimension(p1, p2, 30.0, TextLocation.Left);

                // horizontal dimension
                p1 = new Point3D(0, ShearTab.LengthY / 2.0);
                p2 = new Point3D(ShearTab.LengthX, ShearTab.LengthY / 2.0);
                // The horizontal plate dimension is placed further out when there is more than one
                // bolt column.
                DrawDimension(p1, p2, BoltGroup.CountX == 1 ? 30.0 : 50, TextLocation.Top);
            }
        }

        /// <summary>
        /// Draw the dimensions for the supporting member.
        /// </summary>
        private void DrawSupportDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawSupport)
            {
                double bottom = SupportElement.Boundary.CornerPoints.Min(p => p.Y);
                Point3D p1 = new Point3D(-SupportElement.LengthX, bottom);
                Point3D p2 = new Point3D(0.0, bottom);
                DrawDimension(p1, p2, 25.0, TextLocation.BottomLeft, "  ");
            }
        }

        /// <summary>
        /// Draw the weld symbol and its size.
        /// </summary>
        private void DrawWeldDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawWelds)
            {
                // The symbol is placed past the right edge of the plate below the support, or at
                // the left edge level with the bottom of the plate. The dir value mirrors the x
                // offsets to match.
                double startX = STWeldSymbolRight ? ShearTab.LengthX : 0.0;
                double y = STWeldSymbolRight ? SupportElement.Boundary.CornerPoints.Min(p => p.Y) - 0.8 : -(ShearTab.LengthY / 2.0);
                int dir = STWeldSymbolRight ? 1 : -1;
                Point3D p1 = new Point3D(0.0, 0.0);
                // The offsets 3, 8 and 5.5 are in drawing units. They set the reference line from
                // 3 to 8 past the start, with the symbol at its middle.
                Point3D p2 = new Point3D(startX + (dir * 3), y);
                Point3D p3 = new Point3D(startX + (dir * 8), y);
                Point3D p4 = new Point3D(startX + (dir * 5.5), y);
                // The triangle has a leg 1.0 high and a 0.707 run; with DoubleSided a mirrored
                // triangle is added above the line.
                Point3D p5 = new Point3D(p4.X, p4.Y - 1.0);
                Point3D p6 = new Point3D(p5.X + 0.707, p4.Y);
                Point3D p7 = new Point3D(p4.X, p4.Y + 1.0);
                Point3D p8 = new Point3D(p7.X + 0.707, p4.Y);

                // leader line to the symbol
                DrawDimensionLine(new Line3D(p1, p2), null);

                // horizontal reference line
                DrawDimensionLine(new Line3D(p2, p3), null);

                // The symbol
                DrawDimensionLine(new Line3D(p4, p5), null);
                DrawDimensionLine(new Line3D(p5, p6), null);
                // Only a double-sided weld gets the triangle on the other side of the reference
                // line.
                if (FilletWeld.DoubleSided)
                {
                    DrawDimensionLine(new Line3D(p4, p7), null);
                    DrawDimensionLine(new Line3D(p7, p8), null);
                }

                LabelLine(GetLine(p4, p5), Unit.show(ETUnit.LENGTH_SMALL_UNIT, FilletWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), TextLocation.BottomLeft);
            }
        }

        /// <summary>
        /// Draw the ShearTab bolt dimensions.
        /// </summary>
        private void DrawBoltDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawBolts)
            {
                // One entry for each distinct bolt column, plus the two plate edges, so the sorted
                // list gives the edge distances and spacings in a chain.
                List<double> posx = (from b in BoltGroup.Bolts select b.Location.X).Distinct().ToList();
                // This uses Location.X minus half the width as the edge, while the plate itself is
                // drawn from x = 0.
                posx.Add(ShearTab.Location.X - (ShearTab.LengthX / 2));
                posx.Add(ShearTab.Location.X + (ShearTab.LengthX / 2));
                posx.Sort();
                for (int i = 0; i < posx.Count - 1; i++)
                {
                    Point3D p1 = new Point3D(posx[i], -(ShearTab.LengthY / 2.0));
                    Point3D p2 = new Point3D(posx[i + 1], -(ShearTab.LengthY / 2.0));
                    DrawDimension(p1, p2, 30.0, TextLocation.Bottom);
                }

                // Bolt y values are shifted by half the plate height to match the plate drawn
                // centred on y = 0. Distinct removes repeated rows.
                List<double> posy = (from b in BoltGroup.Bolts select b.Location.Y - (ShearTab.LengthY / 2)).Distinct().ToList();
                posy.Add(-(ShearTab.LengthY / 2.0));
                posy.Add(ShearTab.LengthY / 2.0);
                posy.Sort();

                for (int i = 0; i < posy.Count - 1; i++)
                {
                    Point3D p1 = new Point3D(ShearTab.LengthX, posy[i]);
                    Point3D p2 = new Point3D(ShearTab.LengthX, posy[i + 1]);
                    DrawDimension(p1, p2, 30.0, TextLocation.Right);
                }
            }
        }

        /// <summary>
        /// Create a rectangle.
        /// </summary>
        /// <param name="sizeX">
        /// The horizontal size of the rectangle.
        /// </param>
        /// <param name="sizeY">
        /// The vertical size of the rectangle.
        /// </param>
        /// <param name="locationX">
        /// The horizontal location of the rectangle.
        /// </param>
        /// <param name="locationY">
        /// The vertical location of the rectangle.
        /// </param>
        /// <returns>
        /// The <see cref="Polygon3D"/>.
        /// </returns>
        protected static Polygon3D Rectangle(double sizeX, double sizeY, double locationX, double locationY)
        {
            Polygon3D pp = new Polygon3D();
            pp.AddCorner(new Point3D(0.0, 0.0), false);
            pp.AddCorner(new Point3D(0.0, sizeY), false);
            pp.AddCorner(new Point3D(sizeX, sizeY), false);
            pp.AddCorner(new Point3D(sizeX, 0.0), true);
            pp.MoveBy(locationX, locationY, 0.0);
            return pp;
        }

        /// <summary>
        /// Draw the center of the bolt and its diameter size.
        /// </summary>
        /// <param name="center">
        /// The location of the center.
        /// </param>
        /// <param name="boltDiameter">
        /// The diameter of the bolt.
        /// </param>
        /// <param name="selected">
        /// Indicates if the bolt is selected.
        /// </param>
        /// <param name="hit">
        /// The mouse button event.
        /// </param>
        protected void DrawBoltCenterMarker(IPoint3D center, double boltDiameter, bool selected, MouseButtonEventHandler hit)
        {
            // Each arm reaches 0.5 past the bolt edge. For example, a diameter of 0.75 gives a
            // cross 1.75 wide.
            Line3D ln = new Line3D(new Point3D(center.X - (0.5 * boltDiameter) - 0.5, center.Y), new Point3D(center.X + (0.5 * boltDiameter) + 0.5, center.Y));
            Line3D ln2 = new Line3D(new Point3D(center.X, center.Y - (0.5 * boltDiameter) - 0.5), new Point3D(center.X, center.Y + (0.5 * boltDiameter) + 0.5));
            DrawLine(ln, CenterlineOptions(selected, BoltColor), hit);
            DrawLine(ln2, CenterlineOptions(selected, BoltColor), hit);
        }

        /// <summary>
        /// Generate the options for the drawing of the bolt.
        /// </summary>
        /// <param name="selected">
        /// A value indicating if the bolt is selected or not.
        /// </param>
        /// <param name="fillColor">
        /// The color to use to fill the bolt.
        /// </param>
        /// <returns>
        /// The options to draw the bolt.
        /// </returns>
        protected DrawingOptions CenterlineOptions(bool selected, Color fillColor)
        {
            return new DrawingOptions
            {
                StrokeBrush = selected ? new SolidColorBrush(Colors.GreenYellow) : new SolidColorBrush(Colors.Black),
                LineThickness = 2,
                Fill = fillColor != Colors.Transparent,
                FillBrush = new SolidColorBrush(fillColor)
            };
        }

        /// <summary>
        /// Action when the mouse is clicked in a beam element.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The eventargs value.
        /// </param>
        protected virtual void BeamHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Beam, e);
        }

        /// <summary>
        /// Action when the mouse is clicked in a ShearTab plate element.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The eventargs value.
        /// </param>
        protected virtual void ShearTabHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Tab, e);
        }

        /// <summary>
        /// Action when the mouse is clicked in a plate supporting element.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The eventargs value.
        /// </param>
        protected virtual void SupportHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Support, e);
        }

        /// <summary>
        /// Action when the mouse is clicked in a fillet weld element.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The eventargs value.
        /// </param>
        protected virtual void WeldHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Weld, e);
        }

        /// <summary>
        /// Select the object and send a message with the selection to the controller.
        /// </summary>
        /// <param name="get">
        /// The function to get the object to be selected.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseButtonEventArgs"/>.
        /// </param>
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            if (mAllowSelection)
            {
                ModelBuilder b = Model.ToBuilder();
                // Selection is exclusive: everything is cleared before the clicked part is marked.
                b.UnselectAll();
                get(b).Selected = true;
                VAC.Controller.ModifySelection(b.ToImmutable());
            }

            // Marked handled even when selection is not allowed, so the click does not reach the
            // canvas or the parts under it.
            e.Handled = true;
        }
        #endregion Implementation

        #region Overrides
        /// <summary>
        /// The extents cover the beam and the support only. The plate, welds and dimensions are not
        /// included.
        /// </summary>
        protected override IBox3D ModelExtents()
        {
            var smallBox = new Box3D();
            foreach (var pointOnBoundary in BeamBoundary.CornerPoints)
            {
                smallBox.ExpandToInclude(pointOnBoundary);
            }

            foreach (var pointOnBoundary in SupportElement.Boundary.CornerPoints)
            {
                smallBox.ExpandToInclude(pointOnBoundary);
            }

            return smallBox;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each access calls the function again, so every property reflects the current model
        /// rather than a cached copy.
        /// </summary>
        private Model Model { get { return mGetModel(); } }
        /// <summary>
        /// Gets the coped beam element.
        /// </summary>
        private CopedBeam ConnectedBeam { get { return Model.Beam; } }

        /// <summary>
        /// Gets the ShearTab plate element.
        /// </summary>
        private ShearTab ShearTab { get { return Model.Tab; } }

        /// <summary>
        /// Gets the supporting element.
        /// </summary>
        private Support Support { get { return Model.Support; } }

        /// <summary>
        /// Gets the position of the top of the supporting plate.
        /// </summary>
        protected virtual double SupportTop { get { return ((ShearTab.LengthY + ConnectedBeam.Depth) / 2.0) + 1.0; } }

        /// <summary>
        /// Gets the position of the bottom of the supporting plate
        /// </summary>
        protected virtual double SupportBottom { get { return ((ShearTab.LengthY - ConnectedBeam.Depth) / 2.0) - 1.0; } }

        /// <summary>
        /// Gets the center of the supporting plate along y.
        /// </summary>
        protected virtual double SupportCenterY { get { return 0.0; } }

        /// <summary>
        /// Gets the supporting plate as a <see cref="SteelPlate"/>.
        /// </summary>
        protected SteelPlate SupportElement
        {
            get
            {
                // A new plate is built on every access. It is centred half a thickness to the left
                // of x = 0, so its face lies on x = 0, where the plate and weld start.
                return new SteelPlate(
                    Support.Selected,
                    "support",
                    Support.Thickness,
                    SupportTop - SupportBottom,
                    1.0,
                    Support.Fy,
                    Support.Fu,
                    -(Support.Thickness / 2),
                    SupportCenterY);
            }
        }

        /// <summary>
        /// Gets the bolt group in the ShearTab.
        /// </summary>
        private BoltGroup BoltGroup { get { return ShearTab.Bolts; } }

        /// <summary>
        /// Gets the weld attaching the ShearTab to the supporting plate.
        /// </summary>
        private FilletWeld FilletWeld { get { return Model.Weld; } }

        /// <summary>
        /// Gets the beam boundary as a closed <see cref="Polygon3D"/>.
        /// </summary>
        protected Polygon3D BeamBoundary
        {
            get
            {
                double d = ConnectedBeam.Depth;
                double tx = ConnectedBeam.Ct;
                double ty = ConnectedBeam.Dct;
                double bx = ConnectedBeam.Cb;
                double by = ConnectedBeam.Dcb;
                double length = BeamLength;
                double[] offset = new[] { ConnectedBeam.Offset, -(ConnectedBeam.Depth / 2.0) };
                Polygon3D bd = new Polygon3D();
                // Corners are listed counterclockwise from the bottom left, in local coordinates,
                // before the move to Offset and -d/2. A cope adds a notch, with Cb or Ct as its
                // length and the cope depth as its height.
                bd.AddCorner(new Point3D(by > 0.0 ? bx : 0.0, 0.0), false);
                if (by > 0.0)
                {
                    bd.AddCorner(new Point3D(bx, by), false);
                    bd.AddCorner(new Point3D(0.0, by), false);
                }

                if (ty > 0.0)
                {
                    bd.AddCorner(new Point3D(0.0, d - ty), false);
                    bd.AddCorner(new Point3D(tx, d - ty), false);
                }

                bd.AddCorner(new Point3D(ty > 0.0 ? tx : 0.0, d), false);
                bd.AddCorner(new Point3D(length, d), false);
                // These four corners form a zig-zag break mark at mid-depth on the far end,
                // showing that the beam continues.
                bd.AddCorner(new Point3D(length, (d / 2.0) + 1.414), false);
                bd.AddCorner(new Point3D(length - 0.707, (d / 2.0) + 0.707), false);
                bd.AddCorner(new Point3D(length + 0.707, (d / 2.0) - 0.707), false);
                bd.AddCorner(new Point3D(length, (d / 2.0) - 1.414), false);
                bd.AddCorner(new Point3D(length, 0.0), true);
                bd.MoveBy(offset[0], offset[1], 0.0);
                return bd;
            }
        }

        /// <summary>
        /// Gets the length of the beam element drawn, measured away from the supporting plate.
        /// </summary>
        protected virtual double BeamLength
        {
            get
            {
                // If a cope reaches within 4 of the end of the plate or beyond it, the beam is
                // drawn 6 past the longer cope. Otherwise it is drawn 10 past the end of the
                // plate, measured from Offset.
                if (DoubleUtility.Max(new[] { ConnectedBeam.Ct, ConnectedBeam.Cb }) >= ShearTab.LengthX - ConnectedBeam.Offset + 4.0)
                {
                    return DoubleUtility.Max(new[] { ConnectedBeam.Ct, ConnectedBeam.Cb }) + 6.0;
                }

                return ShearTab.LengthX - ConnectedBeam.Offset + 10.0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the weld side (used for the weld symbol) is to the right or to the left of the ShearTab element.
        /// </summary>
        protected virtual bool STWeldSymbolRight
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating the distance from the dimension line to the beam edge.
        /// </summary>
        protected virtual double DimensionOffset
        {
            get { return 25.0; }
        }
        #endregion Properties
    }
}

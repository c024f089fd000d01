/*
 * Draws a plan view of a base-plate connection: the pedestal, the plate, the column, the anchor
 * bolts, the loads and the shear and tension breakout areas. Dimension lines are added, and where
 * they sit depends on how much room the current zoom leaves around each part. All geometry is read
 * through static properties that go to the controller's current project on every access, so
 * nothing is cached between redraws. Clicking a drawn part goes through a hit handler into Select.
 * Select builds a copy of the model with only that part selected and passes it back to the
 * controller.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BasePlate
{
    /// <summary>
    /// The 2D view of one base-plate model; the base class calls Draw and ModelExtents, and owns
    /// zoom, selection permission and the drawing primitives used here.
    /// </summary>
    public class Graphics : GraphicView2D
    {
        /// <summary>
        /// Filter flags that decide which parts and annotations are drawn; the breakout methods
        /// read the static ViewFilter.Filter instead.
        /// </summary>
        private readonly IViewFilter mFilter;
        /// <summary>
        /// Bolts and the column share one colour; they are told apart by shape alone.
        /// </summary>
        private static readonly Color BoltAndColumnColor = Colors.SteelBlue;
        private static readonly Color ShearBreakoutColor = Colors.Green;
        private static readonly Color TensionBreakoutColor = Colors.Orange;
        private static readonly Color PedestalColor = Colors.LightGray;
        private static readonly Color BasePlateColor = Colors.DarkRed;

        //create a new graphics object
        public Graphics(Canvas canvas, IViewFilter filter) : base(canvas, filter)
        {
            // Checked here, after the base constructor has already received the same filter.
            Debugging.AssertObject(filter, "Filter does not exist");

            mFilter = filter;
            // The interior-dimension checks multiply plan distances by this factor, so it must
            // never be zero or every check would fail.
            ZoomScaleFactor = 1;
        }

        //Draw the entire set of structural elements
        protected override void Draw()
        {
            // Order matters: the pedestal is painted first so the plate, column and bolts land on
            // top of it, and the translucent breakout areas are painted last over everything.
            DrawPedestal();
            DrawBasePlate();
            DrawColumn();
            DrawAnchorage();
            // Load symbols are sized from the column's Y extent and centred on the plate; a column
            // 350 deep gives a size of 100.
            DrawLoads(ColumnBoundary.MaximumLengthY / 3.5, BasePlateBoundary.Centroid);
            DrawShearBreakout();
            DrawTensionBreakout();
        }

        //if necessary show shear breakout
        private void DrawShearBreakout()
        {
            // Nothing is computed unless the flag is set, so ShearGroup is only called when the
            // area is shown.
            if(ViewFilter.Filter.DesignGeometry.ShowShearBreakout)
            {
                var polygon = ViewFilter.Filter.DesignGeometry.ShearGroup();

                // A null polygon means there is no group to show, so the step is skipped rather
                // than passing null to DrawPolygon.
                if(polygon != null)
                {
                    // The null handler leaves breakout areas unclickable, so a click on them
                    // selects nothing.
                    DrawPolygon(polygon, GetOptions(ShearBreakoutColor), null);
                }
            }
        }

        //if necessary show tension breakout
        private void DrawTensionBreakout()
        {
            if (ViewFilter.Filter.DesignGeometry.ShowTensionBreakout)
            {
                // Same flow as the shear case, with the tension group and its own colour.
                var polygon = ViewFilter.Filter.DesignGeometry.TensionGroup();

                if (polygon != null)
                {
                    DrawPolygon(polygon, GetOptions(TensionBreakoutColor), null);
                }
            }
        }

        //get the drawing options for shear and tension breackout
        private static DrawingOptions GetOptions( Color c)
        {
            // The 40% opacity fill keeps the plate and bolts visible under the breakout area; each
            // call makes a fresh brush.
            return new DrawingOptions()
            {
                Fill = true,
                FillBrush = new SolidColorBrush()
                {
                    Color = c,
                    Opacity = 0.4
                },
                LineThickness = 3,
            };
        }


        //conditionally draw the pedestal
        private void DrawPedestal()
        {
            if (mFilter.DrawPedestal)
            {
                // PedestalHit is attached as the click handler, so clicking the pedestal polygon
                // selects the pedestal.
                DrawPolygon(PedestalBoundary, DrawingOptions(Pedestal.Selected, PedestalColor),
                            PedestalHit);
            }

            // Called outside the check on purpose: the dimension method tests DrawPedestal itself,
            // along with DrawDimensions.
            DrawPedestalDimensions();
        }

        //cconditionally draw the base plate
        private void DrawBasePlate()
        {
            if (mFilter.DrawBasePlate)
            {
                DrawPolygon(BasePlate.Boundary, DrawingOptions(BasePlate.Selected, BasePlateColor),
                            BasePlateHit);
            }

            DrawBasePlateDimensions();
        }

        //conditionally draw the column
        private void DrawColumn()
        {
            if (mFilter.DrawColumn)
            {
                DrawPolygon(ColumnBoundary, DrawingOptions(Column.Selected, BoltAndColumnColor),
                            ColumnHit);
            }

            DrawColumnDimensions();
        }

        //conditionally draw all the bolts
        private void DrawAnchorage()
        {
            if (mFilter.DrawAnchorage)
            {
                // Every bolt is drawn with the one Anchorage.Selected flag, so selecting any bolt
                // highlights all of them.
                foreach (AnchorBolt bolt in Model.Bolts)
                {
                    DrawPolygon(bolt.Boundary, DrawingOptions(Anchorage.Selected, BoltAndColumnColor),
                                AnchorageHit);
                }
            }

            // Dimensions and labels each test their own flags, so they can be turned off while the
            // bolts stay drawn.
            DrawAnchorageDimensions();
            DrawAnchorageLables();
        }

        //draw dimensions for the pedestal
        private void DrawPedestalDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawPedestal)
            {
                //the X dimension
                Point3D left = new Point3D(0, 0);
                // The pedestal is treated as spanning from the origin to (LengthX, LengthY); the
                // other dimension code relies on this too.
                Point3D right = new Point3D(Pedestal.LengthX, 0);
                // Measured and extension points are the same here, so the dimension sits right on
                // the pedestal edge.
                DrawDimension(left, left, right, right, 90, TextLocation.Bottom);

                //the Y dimension
                var bottom = new Point3D(0, 0);
                var top = new Point3D(0, Pedestal.LengthY);
                DrawDimension(bottom, bottom, top, top, 90, TextLocation.Left);
            }
        }

        //draw dimensions for the base plate
        private void DrawBasePlateDimensions()
        {
            // Each DrawDimension call passes pairs of points: one on the measured edge and one
            // where its extension line ends. If the gap below the plate is wide enough
            // (InteriorDimensionY1), the extension ends at the plate's own bottom edge. Otherwise
            // it runs down to the pedestal edge at y = 0. For example, with the plate corner at Y
            // = 100 and zoom 1, 100 > 90, so y = 100.
            if (mFilter.DrawDimensions && mFilter.DrawBasePlate)
            {
                //the X dimension
                double y = InteriorDimensionY1 ? BasePlateLowerLeft.Y : 0;

                var upLeft = new Point3D(BasePlateLowerLeft.X, BasePlateLowerLeft.Y);
                var downLeft = new Point3D(BasePlateLowerLeft.X, y);
                var upRight = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX, BasePlateLowerLeft.Y);
                var downRight = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX, y);
                DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Bottom);

                //the Y dimension
                double x = InteriorDimensionX1 ? BasePlateLowerLeft.X : 0;

                // The height uses the same pattern, with the extension ending at the plate's left
                // edge or at the pedestal's left edge x = 0.
                upLeft = new Point3D(BasePlateLowerLeft.X, BasePlateLowerLeft.Y);
                downLeft = new Point3D(x, BasePlateLowerLeft.Y);
                upRight = new Point3D(BasePlateLowerLeft.X, BasePlateLowerLeft.Y + BasePlate.LengthY);
                downRight = new Point3D(x, BasePlateLowerLeft.Y + BasePlate.LengthY);
                DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Left);

                //if we are showing the pedestal also show the pedestal to base plate offsets
                if (mFilter.DrawPedestal)
                {
                    //the X distance
                    var origin = new Point3D(0, 0);
                    // These offsets measure from the pedestal origin to the plate corner; they
                    // only mean something when the pedestal is drawn, which is why they sit under
                    // that flag.
                    upRight = new Point3D(BasePlateLowerLeft.X, BasePlateLowerLeft.Y);
                    downRight = new Point3D(BasePlateLowerLeft.X, 0);
                    DrawDimension(origin, origin, upRight, downRight, 50, TextLocation.Bottom);

                    //the Y distance
                    origin = new Point3D(0, 0);
                    upRight = new Point3D(BasePlateLowerLeft.X, BasePlateLowerLeft.Y);
                    downRight = new Point3D(0, BasePlateLowerLeft.Y);
                    DrawDimension(origin, origin, upRight, downRight, 50, TextLocation.Left);
                }
            }
        }

        //draw dimensions for the anchorage
        private void DrawAnchorageDimensions()
        {
            // This needs the model to hold at least one bolt, because First throws
            // InvalidOperationException on an empty sequence. The bolt chosen has the smallest X,
            // with ties broken by the smallest Y.
            if (mFilter.DrawDimensions && mFilter.DrawBasePlate && mFilter.DrawAnchorage)
            {
                //the first bolt
                ImmutablePoint3D loc = Model
                             .Bolts
                             .OrderBy(b => b.Location.X)
                             .ThenBy(b => b.Location.Y)
                             .First()
                             .Location;

                //distance from start of the base plate to the bolt
                double deltaX = loc.X - BasePlateLowerLeft.X;
                // This is the first bolt's edge distance from the plate's lower-left corner. It is
                // then measured from the plate's opposite, upper-right corner. With the plate at
                // (100,100), a size of 400×300 and the bolt at (150,140), the deltas are 50 and
                // 40, and the dimensions run from (500,400) to (450,360).
                double deltaY = loc.Y - BasePlateLowerLeft.Y;
 
                double limitY = BasePlateLowerLeft.Y + BasePlate.LengthY;

                //first do the X
                var upRight = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX,
                                          BasePlateLowerLeft.Y + BasePlate.LengthY);
                // limitY is the plate's top edge, so the X dimension's extension lines end on that
                // edge, above the measured point.
                var downRight = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX, limitY);
                var upLeft = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX - deltaX,
                                         BasePlateLowerLeft.Y + BasePlate.LengthY - deltaY);

                var downLeft = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX - deltaX, limitY);
                DrawDimension(upRight, downRight, upLeft, downLeft,
                              10, TextLocation.Top);

                //then the Y
                double limitX = BasePlateLowerLeft.X + BasePlate.LengthX;

                upRight = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX,
                                      BasePlateLowerLeft.Y + BasePlate.LengthY);
                downRight = new Point3D(limitX, BasePlateLowerLeft.Y + BasePlate.LengthY);
                upLeft = new Point3D(BasePlateLowerLeft.X + BasePlate.LengthX - deltaX,
                                     BasePlateLowerLeft.Y + BasePlate.LengthY - deltaY);

                // The Y dimension ends its extension lines on the plate's right edge, limitX.
                downLeft = new Point3D(limitX, BasePlateLowerLeft.Y + BasePlate.LengthY - deltaY);
                DrawDimension(upRight, downRight, upLeft, downLeft,
                              10, TextLocation.Right);
            }
        }

        //draw anchorage labels: m_1, m_2, etc
        private void DrawAnchorageLables()
        {
            if (mFilter.LabelAnchorage && mFilter.DrawAnchorage)
            {
                foreach (AnchorBolt bolt in Model.Bolts)
                {
                    // Each label sits at the bolt centre with the bolt radius and shows the bolt's
                    // Name.
                    DrawLabel(bolt.Location, bolt.Diameter / 2, bolt.Name);
                }
            }

        }

        //draw dimensions for the column
        private void DrawColumnDimensions()
        {
            if (mFilter.DrawDimensions && mFilter.DrawColumn)
            {
                //there are three column types: RECTANGLE, ROUND, and IBEAM
                switch (Column.ShapeType)
                {
                    case ColumnType.RECTANGLE:
                        DrawRectangularDimensions();
                        break;
                    case ColumnType.ROUND:
                        DrawRoundDimensions();
                        break;
                    case ColumnType.IBEAM:
                        DrawWShapeDimensions();
                        break;
                    default:
                        break;
                }
            }
        }

        //draw rectangular dimensions
        private void DrawRectangularDimensions()
        {
            //get the lower right corner of the column
            double x = ColumnBoundary.Centroid.X + ColumnBoundary.MaximumLengthX / 2;
            // Centroid plus half the extents gives the corner with the largest X and Y of the
            // column's bounding extents.
            double y = ColumnBoundary.Centroid.Y + ColumnBoundary.MaximumLengthY / 2;

            //dimension the Y -> the height
            double minY = Pedestal.LengthY;
            // By default the extension lines run to the pedestal's far edge, Pedestal.LengthY.
            // When the gap between the plate and that edge is wide enough, they stop at the
            // plate's top edge.
            if (InteriorDimensionY2)
            {
                //if the interior dimension fit the column into the pedestal's dimension
                minY = BasePlateLowerLeft.Y + BasePlate.LengthY;
            }

            // The X span measured here runs from x − MaximumLengthX to x, with the text placed on
            // the top side.
            var upLeft = new Point3D(x - ColumnBoundary.MaximumLengthX, y);
            var downLeft = new Point3D(x - ColumnBoundary.MaximumLengthX, minY);
            var upRight = new Point3D(x, y);
            var downRight = new Point3D(x, minY);
            DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Top);

            //dimension the X -> the width
            double minX = Pedestal.LengthX;
            if (InteriorDimensionX2)
            {
                minX = BasePlateLowerLeft.X + BasePlate.LengthX;
            }

            // The Y span runs from y − MaximumLengthY to y, with extensions reaching minX on the
            // right side.
            upLeft = new Point3D(x, y - ColumnBoundary.MaximumLengthY);
            downLeft = new Point3D(minX, y - ColumnBoundary.MaximumLengthY);
            upRight = new Point3D(x, y);
            downRight = new Point3D(minX, y);
            DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Right);
        }

        //draw round dimensions
        private void DrawRoundDimensions()
        {
            // Depth stands in for the diameter, so Depth/2 past the centroid is the edge of the
            // circle's bounding square.
            double x = ColumnBoundary.Centroid.X + Column.Depth / 2;
            double y = ColumnBoundary.Centroid.Y + Column.Depth / 2;

            //dimension the Y -> the height
            double minY = Pedestal.LengthY;
            if (InteriorDimensionY2)
            {
                //if the interior dimension fit the column into the pedestal's dimension
                minY = BasePlateLowerLeft.Y + BasePlate.LengthY;
            }

            // The measured points sit a third of the depth below that corner. Round columns get
            // only this one horizontal dimension.
            var upLeft = new Point3D(x - ColumnBoundary.MaximumLengthX, y - Column.Depth / 3);
            var downLeft = new Point3D(x - ColumnBoundary.MaximumLengthX, minY);
            var upRight = new Point3D(x, y - Column.Depth / 3);
            var downRight = new Point3D(x, minY);
            DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Top);
        }

        //draw W shaped dimensions
        private void DrawWShapeDimensions()
        {
            //get the lower right corner of the column
            double x = ColumnBoundary.CornerPoints.OrderBy(p => p.X)
                                                  .ThenBy(p => p.Y)
                                                  .Last()
                                                  .X;

            // The same corner is found again for Y: the last point in X-then-Y order, meaning the
            // largest X and, among those, the largest Y.
            double y = ColumnBoundary.CornerPoints.OrderBy(p => p.X)
                                                  .ThenBy(p => p.Y)
                                                  .Last()
                                                  .Y;


            //dimension the Y -> the overall depth
            double minY = Pedestal.LengthY;
            // minY follows the same interior-or-pedestal-edge rule as in the rectangular case.
            if (InteriorDimensionY2)
            {
                //if the interior dimension fit the column into the pedestal's dimension
                minY = BasePlateLowerLeft.Y + BasePlate.LengthY;
            }

            // This dimension uses Column.Width instead of the boundary extent, measuring from x −
            // Width to x.
            var upLeft = new Point3D(x - Column.Width, y);
            var downLeft = new Point3D(x - Column.Width, minY);
            var upRight = new Point3D(x, y);
            var downRight = new Point3D(x, minY);
            DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Top);

            //then the web thickness dimension
            double lowerEnd = InteriorDimensionY1 ? BasePlateLowerLeft.Y : 0;
            // The web thickness is centred on the column's mid-width. With Width 200, WebThickness
            // 10 and x = 500, it spans 395 to 405 at the column's bottom edge, y − Depth.
            upLeft = new Point3D(x - (Column.Width + Column.WebThickness) / 2, y - Column.Depth);
            downLeft = new Point3D(x - (Column.Width + Column.WebThickness) / 2, lowerEnd);
            upRight = new Point3D(x - (Column.Width - Column.WebThickness) / 2, y - Column.Depth);
            downRight = new Point3D(x - (Column.Width - Column.WebThickness) / 2, lowerEnd);
            DrawDimension(upLeft, downLeft, upRight, downRight, 10, TextLocation.Bottom);

            //dimension the X -> the x distance
            double minX = Pedestal.LengthX;
            // minX follows the same interior-or-pedestal-edge rule for the right side.
            if (InteriorDimensionX2)
            {
                minX = BasePlateLowerLeft.X + BasePlate.LengthX;
            }

            upLeft = new Point3D(x, y - ColumnBoundary.MaximumLengthY);
            downLeft = new Point3D(minX, y - Column.Depth);
            upRight = new Point3D(x, y);
            downRight = new Point3D(minX, y);
            DrawDimension(upLeft, downLeft, upRight, downRight, 50, TextLocation.Right);
            
            //then the flange thickness
            double minFlangeX = InteriorDimensionX1 ? BasePlateLowerLeft.X : 0;
            // The flange thickness is measured at the left flange edge, x − Width, from y down to
            // y − FlangeThickness. Its extensions end at the plate edge or at the pedestal edge, x
            // = 0.
            upLeft = new Point3D(x - Column.Width, y);
            downLeft = new Point3D(minFlangeX, y);
            upRight = new Point3D(x - Column.Width, y - Column.FlangeThickness);
            downRight = new Point3D(minFlangeX, y - Column.FlangeThickness);
            DrawDimension(upLeft, downLeft, upRight, downRight, 10, TextLocation.Left);
        }

        //conditionally, select the base plate
        private void BasePlateHit(object sender, MouseButtonEventArgs e)
        {
            // Each hit handler passes a lambda that picks which sub-builder of the copied model
            // gets flagged.
            Select(b => b.Plate, e);
        }

        //conditionally, select the column
        private void ColumnHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Column, e);
        }

        //conditionally, select the pedestal
        private void PedestalHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Pedestal, e);
        }

        //conditionally, select anchorage
        private void AnchorageHit(object sender, MouseButtonEventArgs e)
        {
            Select(b => b.Anchorage, e);
        }

        //notify the underlying object that a user selected
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            // The model is never changed in place. A builder copy has all selections cleared, so
            // only the clicked part stays selected, and the frozen copy goes to the controller.
            if (mAllowSelection)
            {
                var b = Model.ToBuilder();

                b.UnselectAll();
                get(b).Selected = true;
                VAC.Controller.ModifySelection(b.ToImmutable());
            }
            // The event is marked handled even when selection is not allowed, so the click does
            // not reach other handlers further up.
            e.Handled = true;
        }

        //used to initiall stretch the graphic to fit the frame
        protected override IBox3D ModelExtents()
        {
            // The initial fit-to-frame uses the pedestal's bounds.
            return PedestalBoundary.GetBounds();
        }

        //does the base plate X dimension have space for internal dimesioning
        private bool InteriorDimensionX1
        {
            // This checks whether the gap between the pedestal's left edge and the plate, scaled
            // by zoom, is over 90. A 60-unit gap fails at zoom 1 but passes at zoom 2, since 120 >
            // 90.
            get { return BasePlateLowerLeft.X * ZoomScaleFactor > 90; }
        }

        //does the base plate X dimension have space for internal dimesioning
        private bool InteriorDimensionX2
        {
            get
            {
                // This is the gap between the plate's right edge and the pedestal's right edge.
                // With a pedestal 600 wide and a plate at X 100 that is 400 wide, the gap is 100,
                // and 100 > 75 at zoom 1.
                double dim = Pedestal.LengthX - BasePlateLowerLeft.X - BasePlate.LengthX;
                return dim * ZoomScaleFactor > 75;
            }
        }
        //does the base plate Y dimension have space for internal dimesioning
        private bool InteriorDimensionY1
        {
            // Same test as InteriorDimensionX1, applied to the gap below the plate.
            get { return BasePlateLowerLeft.Y * ZoomScaleFactor > 90; }
        }

        //does the base plate Y dimension have space for internal dimesioning
        private bool InteriorDimensionY2
        {
            get
            {
                // This is the gap between the plate's top edge and the pedestal's top edge, tested
                // against 75 after scaling by zoom.
                double dim = Pedestal.LengthY - BasePlateLowerLeft.Y - BasePlate.LengthY;
                return dim * ZoomScaleFactor > 75;
            }
        }

        //get the location of the lower left corner of the base plate
        private static IPoint3D BasePlateLowerLeft
        {
            get
            {
                // The corner with the smallest X, with ties broken by the smallest Y. For an
                // axis-aligned plate this is its lower-left corner. The sort runs again on every
                // access.
                return BasePlateBoundary.CornerPoints.OrderBy(p => p.X)
                                                     .ThenBy(p => p.Y)
                                                     .First();
            }
        }

        //get the model
        private static Model Model
        {
            get
            {
                // GetProject uses an `as` cast, so it yields null if the current project is not a
                // base-plate project.
                return VAC.Controller.GetProject().Model;
            }
        }

        //get the column
        private static Column Column
        {
            get
            {
                return Model.Column;
            }
        }

        //get the pedestal
        private static Pedestal Pedestal
        {
            get
            {
                return Model.Pedestal;
            }
        }

        //get the base plate
        private static BasePlate BasePlate
        {
            get
            {
                return Model.BasePlate;
            }
        }

        //get the anchorage
        private static Anchorage Anchorage
        {
            get
            {
                return Model.Anchorage;
            }
        }

        //get the column boundary
        private static IPolygon3D ColumnBoundary
        {
            get { return Model.ColumnBoundary; }
        }

        //get the base plate boundary
        private static IPolygon3D BasePlateBoundary
        {
            get { return Model.PlateBoundary; }
        }

        //get the pedestal's boundary
        private static IPolygon3D PedestalBoundary
        {
            get { return Model.PedestalBoundary; }
        }

        /// <summary>
        /// zooms in on the base plate only
        /// </summary>
        public void ZoomExtentsBasePlate()
        {
            // Unlike the initial fit, this zooms to the plate's bounds only.
            ZoomAll(BasePlateBoundary.GetBounds());
        }
    }
}

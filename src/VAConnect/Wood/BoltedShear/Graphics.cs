/*
 * Draws a bolted shear connection on a WPF canvas. It shows a front view of the main member, side
 * member and bolts, an optional side view placed to its right, dimension lines, and load arrows at
 * the bolt group. Every geometry property fetches the model afresh through the stored delegate, so
 * each draw and extent query reflects the current project state. Draw runs labels, front view,
 * side view and then loads, and each step checks the view filter before adding anything. The side
 * view's horizontal position comes from the front-view extents, so extents start from the front
 * view and are then widened by the side-view polygons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;


namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class Graphics : GraphicView2D
    {
        /// <summary>
        /// Fill colors for the main member and bolts in both views; the component and resultant
        /// arrow fills differ, so the two load display modes can be told apart.
        /// </summary>
        protected static readonly Color BoltColor = Colors.SteelBlue;
        protected static readonly Color MainMemberColor = Colors.Tan;
        protected static readonly Color ComponentLoadColor = Colors.GreenYellow;
        protected static readonly Color ResultantLoadColor = Colors.LightSeaGreen;

        private readonly IViewFilter mFilter;
        /// <summary>
        /// Called on every property access and never cached, so each read of Main, Side or
        /// BoltGroup sees the latest model.
        /// </summary>
        private readonly Func<Model> mGetModel;

        /// <summary>
        /// Draws the model of the open project, as the connection type's GraphicsFactory asks.
        /// </summary>
        public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

        /// <summary>
        /// Lets a caller or derived class supply the model source instead of the open project; both
        /// the filter and the delegate are asserted non-null before being stored.
        /// </summary>
        protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter) : base(canvas, filter)
        {
            Debugging.AssertObject(filter, "filter sent to WBSGraphics");
            Debugging.AssertObject(getModel, "getModel sent to WBSGraphics");
            mFilter = filter;
            mGetModel = getModel;
        }

        /// <summary>
        /// Starts from the front-view box and, when the side view is on, grows it to the corners of
        /// each side-view polygon of both members, so the viewport fits both views.
        /// </summary>
        protected override IBox3D ModelExtents()
        {
            Box3D extents = FrontExtents();
            if (!mFilter.DrawSideView)
                return extents;

            // Execute drives the enumeration so that ExpandToInclude runs for each corner point.
            MainBoundarySide
                .SelectMany(b => b.CornerPoints)
                .Concat(SideBoundarySide.SelectMany(b => b.CornerPoints))
                .TeeSequence(c => extents.ExpandToInclude(c))
                .Execute();
            return extents;
        }

        /// <summary>
        /// Covers only the front outlines of the two members. It must not use side-view geometry,
        /// because SideViewCenterX and LabelCenterY are derived from it, and the side-view polygons
        /// are in turn placed by SideViewCenterX.
        /// </summary>
        private Box3D FrontExtents()
        {
            var extents = new Box3D();
            MainBoundaryFront.CornerPoints.Concat(SideBoundaryFront.CornerPoints)
                .TeeSequence(c => extents.ExpandToInclude(c))
                .Execute();
            return extents;
        }

        /// <summary>
        /// Loads are drawn last, so their arrows are added to the canvas after the member and bolt
        /// shapes and render above them; the offset of 0 keeps both component arrows on the
        /// centroid.
        /// </summary>
        protected override void Draw()
        {
            DrawLabels();
            DrawFrontView();
            DrawSideView();
            DrawLoads(0, Centroid());
        }

        /// <summary>
        /// Labels are skipped only when all three parts are hidden. Both labels sit 5 units below
        /// the lowest front-view point, and the side label is placed half the main member thickness
        /// to the right of SideViewCenterX.
        /// </summary>
        private void DrawLabels()
        {
            if (!mFilter.DrawMainMember && !mFilter.DrawSideMember && !mFilter.DrawBolts)
            {
                return;
            }
            DrawLabel(new Point3D(0, LabelCenterY), 0, "Front View", 14);
            if (mFilter.DrawSideView)
            {
                DrawLabel(new Point3D(SideViewCenterX + 0.5 * Main.Thickness, LabelCenterY), 0, "Side View", 14);
            }
        }

        private void DrawFrontView()
        {
            DrawMainMemberFront();
            DrawSideMemberFront();
            DrawBoltsFront();
        }

        private void DrawSideView()
        {
            if (!mFilter.DrawSideView)
            {
                return;
            }
            DrawMainMemberSide();
            DrawSideMemberSide();
            DrawBoltsSide();
        }

        private void DrawMainMemberFront()
        {
            if (!mFilter.DrawMainMember)
            {
                return;
            }
            // Each shape is drawn with its own part's click handler, and its drawing options
            // follow whether that part is selected.
            DrawPolygon(MainBoundaryFront, this.DrawingOptions(Main.Selected, MainMemberColor), MainHit);
            DrawMainDimensions();
        }

        private void DrawMainMemberSide()
        {
            if (!mFilter.DrawMainMember)
            {
                return;
            }
            foreach (var polygon3D in MainBoundarySide)
            {
                DrawPolygon(polygon3D, this.DrawingOptions(Main.Selected, MainMemberColor), MainHit);
            }
        }

        private void DrawSideMemberFront()
        {
            if (!mFilter.DrawSideMember)
            {
                return;
            }
            DrawPolygon(SideBoundaryFront, this.DrawingOptions(Side.Selected, GetSideMemberColor()), SideHit);
            DrawSideDimensions();
        }

        private void DrawSideMemberSide()
        {
            if (!mFilter.DrawSideMember)
            {
                return;
            }
            foreach (var polygon3D in SideBoundarySide)
            {
                DrawPolygon(polygon3D, this.DrawingOptions(Side.Selected, GetSideMemberColor()), SideHit);
            }
        }

        /// <summary>
        /// Steel side members are drawn dark red, and any other material light gray.
        /// </summary>
        private Color GetSideMemberColor()
        {
            return Side.Material.IsSteel()
                ? Colors.DarkRed
                : Colors.LightGray;
        }

        private void DrawBoltsFront()
        {
            if (!mFilter.DrawBolts)
            {
                return;
            }
            foreach (var bolt in BoltGroup.Bolts)
            {
                DrawPolygon(bolt.Boundary, this.DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit);
            }
            DrawBoltDimensions();
        }

        private void DrawBoltsSide()
        {
            if (!mFilter.DrawBolts)
            {
                return;
            }

            foreach (var bolt in BoltGroup.Bolts)
            {
                // Each bolt's side-view outline and centerline are built from the side-view origin
                // and both member thicknesses, and both shapes use the bolt click handler.
                DrawPolygon(bolt.SideBoundary(SideViewCenterX, Main.Thickness, Side.Thickness), this.DrawingOptions(BoltGroup.Selected, BoltColor), BoltHit);
                DrawLine(bolt.SideCenterline(SideViewCenterX, Main.Thickness, Side.Thickness), BoltLine(), BoltHit);
            }
        }

        /// <summary>
        /// Looks up the load for the filter's visible service case and load set, using an empty
        /// string for a null set name, and draws nothing if either is missing. In resultant mode
        /// one arrow is drawn and the component arrows are skipped. Otherwise the DX arrow is
        /// shifted vertically and the DY arrow horizontally by loadOffset times the zoom factor.
        /// </summary>
        private void DrawLoads(double loadOffset, IPoint3D centroid)
        {
            if (!mShowLoads)
                return;

            ConnectionLoad reaction = VAC.Controller.Project
                .LoadManager.FindServiceCase(mFilter.VisibleServiceCase)?.FindLoad(mFilter.VisibleLoadSet ?? "");

            if (reaction == null)
                return;

            double offset = loadOffset * ZoomScaleFactor;

            if (mFilter.DisplayResultantLoad)
            {
                DrawResultantLoad(new TranslateTransform(0, 0));
                return;
            }

            DrawLoad(GlobalDOF.DX, new TranslateTransform(0, -offset));
            DrawLoad(GlobalDOF.DY, new TranslateTransform(offset, 0));

            // Combines the X and Y forces with the side member centerline into one vector. The
            // arrow is rotated by that vector's angle from global -Y, and the angle is negated
            // when X is positive. Example: a vector (0, -1) gives 0°; a vector (1, 0) is 90° from
            // -Y with X > 0, so it gives -90°. When both forces are zero, no arrow is drawn.
            void DrawResultantLoad(TranslateTransform translate)
            {
                double fx = reaction[GlobalDOF.DX];
                double fy = reaction[GlobalDOF.DY];
                if (fx.IsZero() && fy.IsZero())
                    return;

                IVector3D load = WBSProject.GetResultantLoad(Side.Centerline(), fx, fy);
                var sign = load.X < 0 ? 1.0 : -1.0;
                var angle = load.Angle(new Vector3D(0, -1, 0)) * sign;
                UIElement arrow = UIArrow(angle.ToDegrees(), translate, centroid, new SolidColorBrush(ResultantLoadColor));
                mCanvas.Children.Add(arrow);
            }

            // Draws one component arrow whose direction follows the sign of the force. A zero
            // force draws nothing, and the null that UILoad returns for other DOFs is skipped.
            void DrawLoad(GlobalDOF loadType, TranslateTransform translate)
            {
                double force = reaction[loadType];
                if (force.IsZero())
                    return;

                UIElement arrow = UILoad(loadType, force > 0, translate);
                if (arrow != null)
                    mCanvas.Children.Add(arrow);
            }
        }

        /// <summary>
        /// Builds a 45-unit arrow polygon around its own origin: a shaft 5.625 wide from y = -22.5
        /// to 7.5, then a 15-wide head ending at the tip (0, 22.5), so at angle 0 it points toward
        /// +Y on the canvas. The transforms apply in order: move to the centroid's canvas point,
        /// apply the offset, then rotate by angle degrees about that moved point. The arrow
        /// therefore turns in place instead of swinging around the canvas origin.
        /// </summary>
        private UIElement UIArrow(double angle, TranslateTransform offsetTransform, IPoint3D centroid, SolidColorBrush fill)
        {
            const double halfThickness = 2.8125;
            const double halfWidth = 7.5;
            const double halfLength = 22.5;
            var outline = new SolidColorBrush(Colors.Black);
            Point currPoint = ModelToCanvas(centroid);

            var translate = new TranslateTransform { X = currPoint.X, Y = currPoint.Y };
            var rotate = new RotateTransform
            {
                CenterX = currPoint.X + offsetTransform.X,
                CenterY = currPoint.Y + offsetTransform.Y,
                Angle = angle
            };
            var translateGroup = new TransformGroup();
            translateGroup.Children.Add(translate);
            translateGroup.Children.Add(offsetTransform);
            translateGroup.Children.Add(rotate);

            return new Polygon
            {
                Stroke = outline,
                StrokeThickness = 1,
                Fill = fill,
                RenderTransform = translateGroup,
                Points =
                {
                    new Point(-halfThickness, -halfLength), new Point(halfThickness, -halfLength), new Point(halfThickness, halfWidth),
                    new Point(halfWidth, halfWidth), new Point(0, halfLength), new Point(-halfWidth, halfWidth),
                    new Point(-halfThickness, halfWidth)
                }
            };
        }

        /// <summary>
        /// Dimensions the main member's width along the top of the front view. It then dimensions
        /// the distances from the bolt group centroid up to the member's top edge and down to its
        /// bottom edge, along the front view's left edge. With the side view on, each main
        /// side-view polygon's width is dimensioned at the same height.
        /// </summary>
        private void DrawMainDimensions()
        {
            if (!mFilter.DrawMainMember || !mFilter.DrawDimensions)
            {
                return;
            }

            double frontY = FrontExtents().MaximumPoint.Y;				// Main member dimensions.
            double x0 = MainBoundaryFront.ExtremeMaximum.X, x1 = MainBoundaryFront.ExtremeMinimum.X;
            Draw(x0, frontY, x1, frontY, TextLocation.Top);

            double sideX = FrontExtents().MinimumPoint.X;				// Edge distances.
            double boltY = BoltGroup.Centroid.Y;
            double topY = MainBoundaryFront.ExtremeMaximum.Y;
            double botY = MainBoundaryFront.ExtremeMinimum.Y;
            Draw(sideX, boltY, sideX, topY, TextLocation.Left);
            Draw(sideX, boltY, sideX, botY, TextLocation.Left);

            if (mFilter.DrawSideView)
            {
                foreach (var polygon3D in MainBoundarySide)
                {
                    frontY = FrontExtents().MaximumPoint.Y;
                    x0 = polygon3D.ExtremeMaximum.X;
                    x1 = polygon3D.ExtremeMinimum.X;
                    Draw(x0, frontY, x1, frontY, TextLocation.Top);
                }
            }
        }

        /// <summary>
        /// Two aligned dimensions run from the bolt group centroid to each end of the side member
        /// centerline. They are offset by twice the side width plus 50; for example, a side width
        /// of 3.5 gives an offset of 57.
        /// </summary>
        private void DrawSideDimensions()
        {
            if (!mFilter.DrawSideMember || !mFilter.DrawDimensions)
            {
                return;
            }

            const double dimToBolt = 50;
            IPoint3D boltCenter = BoltGroup.Centroid;				// From bolt to side member ends.
            IPoint3D sideStart = Side.Centerline().StartPoint;
            IPoint3D sideEnd = Side.Centerline().EndPoint;
            AlignedDimension(new Line3D(boltCenter, sideStart), 2 * Side.Width + dimToBolt);
            AlignedDimension(new Line3D(boltCenter, sideEnd), 2 * Side.Width + dimToBolt);

            // Takes the front-outline corner with the largest X and dimensions the shortest
            // outline edge ending at that corner, with an offset of 25.
            ILine3D edge = SideBoundaryFront.CornerPoints.MaxBy(p => p.X).Map(NearestBoltVectorDistance);
            AlignedDimension(edge, 25);

            if (!mFilter.DrawSideView)
            {
                return;
            }

            // A factor of 1.75 gives these side-view widths an offset of 43.75 instead of the
            // default 25.
            foreach (var polygon3D in SideBoundarySide)
            {
                double frontY = FrontExtents().MaximumPoint.Y;
                double x0 = polygon3D.ExtremeMaximum.X;
                double x1 = polygon3D.ExtremeMinimum.X;
                Draw(x0, frontY, x1, frontY, TextLocation.Top, 1.75);
            }
        }

        /// <summary>
        /// A single bolt has no spacing to show. For the top row, bolts whose Y matches the group's
        /// top Y are sorted by X, and each neighbouring pair gets one dimension, so three bolts
        /// give two dimensions. The right-most column is handled the same way, sorted by Y.
        /// </summary>
        private void DrawBoltDimensions()
        {
            if (BoltGroup.BoltCount == 1)
            {
                return;
            }
            if (!mFilter.DrawBolts || !mFilter.DrawDimensions)
            {
                return;
            }

            if (BoltGroup.ColumnCount > 1)									// Spacing along the top row.
            {
                double topY = BoltGroup.MaxPoint.Y;
                var boltsTop = BoltGroup.Bolts.Where(b => DoubleUtility.Equals(b.Y, topY))
                    .OrderBy(b => b.X).ToList();
                for (int i = 1; i < boltsTop.Count; i++)
                {
                    WoodBolt bolt1 = boltsTop[i - 1];
                    WoodBolt bolt2 = boltsTop[i];
                    Draw(bolt1.X, bolt1.Y, bolt2.X, bolt2.Y, TextLocation.Top);
                }
            }

            if (BoltGroup.RowSpacing > 1)									// Spacing along the right column.
            {
                double maxX = BoltGroup.MaxPoint.X;
                var boltsRight = BoltGroup.Bolts.Where(b => DoubleUtility.Equals(b.X, maxX))
                    .OrderBy(b => b.Y).ToList();
                for (int i = 1; i < boltsRight.Count; i++)
                {
                    WoodBolt bolt1 = boltsRight[i - 1];
                    WoodBolt bolt2 = boltsRight[i];
                    Draw(bolt1.X, bolt1.Y, bolt2.X, bolt2.Y, TextLocation.Right);
                }
            }
        }

        /// <summary>
        /// Shared dimension helper whose factor scales a base offset of 25, so 1 gives 25 and 1.75
        /// gives 43.75.
        /// </summary>
        private void Draw(double x1, double y1, double x2, double y2, TextLocation l, double factor = 1)
        {
            DrawDimension(new Point3D(x1, y1), new Point3D(x2, y2), factor * 25, l);
        }

        /// <summary>
        /// Calls the delegate on each access, so Main, Side, BoltGroup and the boundaries below
        /// re-read the model every time they are used.
        /// </summary>
        private Model Model
        {
            get
            {
                return mGetModel();
            }
        }

        private Member Main
        {
            get
            {
                return Model.MainMember;
            }
        }

        private Member Side
        {
            get
            {
                return Model.SideMember;
            }
        }

        private WoodBoltGroup BoltGroup
        {
            get
            {
                return Model.BoltGroup;
            }
        }

        private Polygon3D MainBoundaryFront
        {
            get
            {
                return Main.FrontBoundary();
            }
        }

        private IEnumerable<Polygon3D> MainBoundarySide
        {
            get
            {
                // The side-view outlines depend on the other member's thickness and on whether the
                // typical bolt is double shear, so the member layout in the side view follows the
                // bolt group.
                return Main.SideBoundary(SideViewCenterX, Side.Thickness, BoltGroup.Typical.IsDoubleShear);
            }
        }

        private Polygon3D SideBoundaryFront
        {
            get
            {
                return Side.FrontBoundary();
            }
        }

        private IEnumerable<Polygon3D> SideBoundarySide
        {
            get
            {
                return Side.SideBoundary(SideViewCenterX, Main.Thickness, BoltGroup.Typical.IsDoubleShear);
            }
        }

        /// <summary>
        /// Places the side view 20 units to the right of the front view's rightmost point.
        /// </summary>
        private double SideViewCenterX
        {
            get
            {
                return FrontExtents().MaximumPoint.X + 20.0;
            }
        }

        private double LabelCenterY
        {
            get
            {
                return FrontExtents().MinimumPoint.Y - 5.0;
            }
        }

        protected virtual void MainHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Main, e);
        }

        protected virtual void SideHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.Side, e);
        }

        protected virtual void BoltHit(object sender, MouseButtonEventArgs e)
        {
            Select(m => m.BoltGroup, e);
        }

        /// <summary>
        /// When selection is allowed, copies the model to a builder, clears every selection and
        /// marks only the clicked part, then hands the rebuilt model to the controller. The event
        /// is marked handled either way, so the click goes no further.
        /// </summary>
        private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e)
        {
            if (mAllowSelection)
            {
                ModelBuilder selected = Model.ToBuilder();
                selected.UnselectAll();
                get(selected).Selected = true;
                VAC.Controller.ModifySelection(selected.ToImmutable());
            }
            e.Handled = true;
        }

        /// <summary>
        /// Takes the bolt group's X as a point on the unrotated axis and rotates it about the
        /// origin around Z by the side member angle, so the arrows sit along the member.
        /// </summary>
        private IPoint3D Centroid()
        {
            return new Point3D(BoltGroup.Centroid.X, 0.0, 0.0).WithRotateAbout(Point3D.Origin, Side.Theta, Vector3D.GlobalZ);
        }

        /// <summary>
        /// Bolt centerlines use the selection stroke color when the group is selected and black
        /// otherwise, at a thickness of 2.
        /// </summary>
        private DrawingOptions BoltLine()
        {
            return new DrawingOptions
            {
                StrokeBrush = BoltGroup.Selected ? new SolidColorBrush(SelectedStroke) : new SolidColorBrush(Colors.Black),
                LineThickness = 2,
            };
        }

        /// <summary>
        /// Angles are in degrees and subtract the side member angle, so the arrows turn with the
        /// member. Example: with a 30° member, positive DX gives 240, negative DX 60, positive DY
        /// -30 and negative DY 150. Any other DOF returns null.
        /// </summary>
        private UIElement UILoad(GlobalDOF type, bool positive, TranslateTransform offsetTransform)
        {
            switch (type)
            {
                case GlobalDOF.DX:
                case GlobalDOF.DY:
                    double theta = Side.Theta.ToDegrees();
                    double angle = type == GlobalDOF.DX
                        ? positive ? 270 - theta : 90 - theta
                        : positive ? -theta : 180 - theta;
                    return UIArrow(angle, offsetTransform, Centroid(), new SolidColorBrush(ComponentLoadColor));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Among the front-outline edges that have p as an endpoint, returns the shortest.
        /// </summary>
        private ILine3D NearestBoltVectorDistance(IPoint3D p)
        {
            return SideBoundaryFront.Sides.Where(l => l.IsPointOnEndPoints(p)).MinBy(l => l.Length);
        }
    }
}

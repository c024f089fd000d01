/*
 * Draws a bolted flange-plate connection in elevation and in plan by reusing the shear-tab drawing
 * and adding top and bottom flange plates, their column welds, their bolts and their dimensions.
 * The base class draws the shear-tab part from the model projected by the constructor. This class
 * then adds elevation plates and a plan view placed to the right of the beam, starting at
 * PlanViewX. Every drawing step reads the current project model through the static properties and
 * checks the view filter before it draws. Clicking a part selects it by building a new model and
 * handing it to the controller.
 */
using System;
using System.Windows.Input;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.Core.Units;
using static IXRARIX.Core.Units.Unit;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BoltedFlangePlate {

	/// <summary>
	/// Elevation coordinates put the column face at x = 0 and the beam's mid-depth at y = 0. Beam
	/// depth, plate thickness and plate offsets are measured from that origin.
	/// </summary>
	public class Graphics : ShearTab.Graphics {


		/*
		 * Property representing this domain's model type
		 */

		private static Model Model => VAC.Controller.GetProject().Model;

		/*
		 * Convenience properties to access domain model properties so code is easier to read
		 */

		private static Beam ConnectedBeam => Model.Beam;

		/// <summary>
		/// The static accessors re-read the controller's project on every call, so a drawing pass
		/// always uses the latest model.
		/// </summary>
		private static ShearTab.Support Support => Model.Support;

		private static ShearTab.ShearTab ShearTab => Model.Tab;

		private static FlangePlate FlangePlate => Model.FlangePlate;

		private static BoltGroup Bolts => FlangePlate.Bolts;

		/*
		 * Overridden and new properties used for positioning components
		 */

		protected override double BeamLength => Math.Max(base.BeamLength, FlangePlate.LengthX + 2);

		/// <summary>
		/// The support is extended up and down by one plate thickness so that it spans the plates
		/// above and below the beam as well as the beam itself.
		/// </summary>
		protected override double SupportTop => base.SupportTop + FlangePlate.Thickness;

		protected override double SupportBottom => base.SupportBottom - FlangePlate.Thickness;

		/// <summary>
		/// False keeps the shear-tab weld symbol off the right side, where the flange plates and
		/// the plan view are drawn.
		/// </summary>
		protected override Boolean STWeldSymbolRight => false;

		/// <summary>
		/// Doubles the base offset and adds the plate thickness at the current zoom, so that
		/// dimension lines clear the plates.
		/// </summary>
		protected override Double DimensionOffset => base.DimensionOffset * 2 + FlangePlate.Thickness * ZoomScaleFactor;

		protected override double SupportCenterY => base.SupportCenterY + (FlangePlate.Thickness - FlangePlate.Thickness) / 2;

		/// <summary>
		/// The plan view starts 5 units past the end of the elevation beam.
		/// </summary>
		private double PlanViewX => BeamLength + 5;

		/// <summary>
		/// The beam flange outline in plan, with a break mark at the far end; the outline is built
		/// at the origin and then moved next to the support.
		/// </summary>
		private Polygon3D BeamPlanBoundary {
			get {
				double FLANGE_WIDTH = ConnectedBeam.FlangeWidth;
				double[] location = {
					PlanViewX + Model.Support.Thickness + ConnectedBeam.Offset,
					SupportCenterY - 0.5 * FLANGE_WIDTH
				};
				Polygon3D b = new Polygon3D();
					// For a flange width of 8 the break points are at y = 5.414, 4.707, 3.293 and
					// 2.586, with x alternating around BeamLength by 0.707.
					b.AddCorner(new Point3D(0, 0));
					b.AddCorner(new Point3D(0, FLANGE_WIDTH));
					b.AddCorner(new Point3D(BeamLength, FLANGE_WIDTH));
					b.AddCorner(new Point3D(BeamLength, FLANGE_WIDTH / 2 + 1.414));
					b.AddCorner(new Point3D(BeamLength - 0.707, FLANGE_WIDTH / 2 + 0.707));
					b.AddCorner(new Point3D(BeamLength + 0.707, FLANGE_WIDTH / 2 - 0.707));
					b.AddCorner(new Point3D(BeamLength, FLANGE_WIDTH / 2 - 1.414));
					b.AddCorner(new Point3D(BeamLength, 0), true);
					// The outline is centred on SupportCenterY and starts at the support's far
					// face plus the beam offset.
					b.MoveBy(location[0], location[1], 0);
				return b;
			}
		}

		/// <summary>
		/// Support plate outline in plan: support thickness wide and ColumnWeldLength tall, centred
		/// on SupportCenterY.
		/// </summary>
		private Polygon3D SupportPlatePlanBoundary => Rectangle(
				Model.Support.Thickness, FlangePlate.ColumnWeldLength,
				PlanViewX, SupportCenterY - 0.5 * FlangePlate.ColumnWeldLength
			);

		/// <summary>
		/// The flange plate in plan starts at the support's far face and is centred on
		/// SupportCenterY; the weld and bolt plan drawings are placed from this outline.
		/// </summary>
		private Polygon3D FlangePlatePlanBoundary => Rectangle(
			FlangePlate.LengthX, FlangePlate.LengthY,
			PlanViewX + Model.Support.Thickness, SupportCenterY - 0.5 * FlangePlate.LengthY
		);

		/*
		 * Overridden drawing methods, adds drawing for non-standard flange plate
		 */

		protected override void Draw() {
			// The shear-tab drawing comes first; then the top and bottom plates are drawn in
			// elevation, followed by the plan-view parts.
			base.Draw();
			DrawFlangePlate(true);
			DrawFlangePlate(false);
			DrawSupportPlanView();
			DrawBeamPlanView();
			DrawFlangePlatePlanView();
		}

		private void DrawFlangePlate(Boolean isTop) {
			// The sign is +1 for the top plate. For a beam depth of 12 and a plate 0.5 thick,
			// faceY = 6 and plateY = 6.5 at the top, and -6 and -6.5 at the bottom.
			int sign = isTop ? 1 : -1;
			double faceY = sign * ConnectedBeam.Depth / 2;
			double plateY = faceY + sign * FlangePlate.Thickness;
			if (mFilter.DrawFlangePlates) {
				// The rectangle is anchored at its lower edge, so the top plate starts at the beam
				// face and the bottom plate starts at its outer face. Both plates therefore sit
				// outside the beam.
				Polygon3D fp = Rectangle(FlangePlate.LengthX, FlangePlate.Thickness, 0, isTop ? faceY : plateY);
				DrawPolygon(fp, DrawingOptions(FlangePlate.Selected, PlateColor), FlangePlateHit);
			}
			// Welds are positioned from the plate's mid-thickness, while the bolts are positioned
			// from the beam face.
			DrawFlangePlateWelds(isTop, FlangePlate, (faceY + plateY) / 2, FlangePlateHit);
			DrawFlangePlateBolts(isTop, faceY, FlangePlateHit);
			if (mFilter.DrawDimensions) {
				Point3D p0 = new Point3D(0, faceY);
				Point3D p1 = new Point3D(0, plateY);
				Point3D p2 = new Point3D(FlangePlate.LengthX, plateY);
				// Plate thickness is dimensioned on the left; plate length is dimensioned above
				// the top plate and below the bottom plate.
				DrawDimension(p0, p1, 30, GraphicView2D.TextLocation.Left);
				DrawDimension(p1, p2, 30, isTop ? GraphicView2D.TextLocation.Top : GraphicView2D.TextLocation.Bottom);
			}
		}

		private void DrawFlangePlateWelds(Boolean isTop, FlangePlate fp, double flangeY, MouseButtonEventHandler hit) {
			DrawingOptions drawingOptions = DrawingOptions(fp.Selected, WeldColor);
			if (mFilter.DrawFlangePlateWelds) {
				// The sign here is -1 for the top plate, so flangeY - sign * t / 2 lands on the
				// plate's outer face in both cases (6.5 or -6.5 in the example above).
				int sign = isTop ? -1 : 1;
				if (fp.FullPenAtColumn) {
					DrawCJPWeldDimensions(fp.ColumnWeldLength, 0, flangeY - sign * fp.Thickness / 2, isTop);
					// A CJP weld is drawn as one downward triangle, as tall and as wide as the
					// plate thickness, hanging from the plate's upper edge at the column face.
					Polygon3D weld = WeldTriangle(false, fp.Thickness, 0, flangeY + fp.Thickness / 2);
					DrawPolygon(weld, drawingOptions, hit);
				} else {
					DrawFilletWeldDimensions(fp.ColumnFilletWeld.Size, fp.ColumnWeldLength, 0, flangeY - sign * fp.Thickness / 2, 3, isTop, true);
					// A fillet weld has one triangle above the plate and one below it, each with
					// legs equal to the fillet size, at x = 0.
					Polygon3D topWeld = WeldTriangle(true, fp.ColumnFilletWeld.Size, 0, flangeY + fp.Thickness / 2);
					DrawPolygon(topWeld, drawingOptions, hit);
					Polygon3D bottomWeld = WeldTriangle(false, fp.ColumnFilletWeld.Size, 0, flangeY - fp.Thickness / 2);
					DrawPolygon(bottomWeld, drawingOptions, hit);
				}

			}
		}


		/// <summary>
		/// Builds a right triangle whose right angle sits at (locationX, locationY). One leg runs
		/// along +x and the other runs up or down by size.
		/// </summary>
		internal static Polygon3D WeldTriangle(bool isTriangleUp, double size, double locationX, double locationY) {
			Polygon3D polygon = new Polygon3D();
			int sign = isTriangleUp ? 1 : -1;
			polygon.AddCorner(new Point3D(0, 0));
			polygon.AddCorner(new Point3D(0, sign * size));
			polygon.AddCorner(new Point3D(size, 0));
			polygon.MoveBy(locationX, locationY, 0);
			return polygon;
		}


		/// <summary>
		/// Draws a weld leader from the weld to a reference line that runs from x + 3 to x + 8,
		/// raised or lowered by yOffset. The fillet flag sits at x + 5.5, mirrored when the fillet
		/// is double-sided. The size and length are written beside the flag.
		/// </summary>
		private void DrawFilletWeldDimensions(double weldSize, double weldLength, double locX, double locY, double yOffset, Boolean isTop, bool filletDoubleSided) {
			if (mFilter.DrawDimensions && mFilter.DrawFlangePlateWelds) {
				int sign = isTop ? 1 : -1;
				Point3D originPoint = new Point3D(locX, locY);
				Point3D firstDimLineEndPoint = new Point3D(locX + 3, locY + sign * yOffset);
				Point3D secondDimLineEndPoint = new Point3D(locX + 8, locY + sign * yOffset);
				Point3D weldSizeLineLocationPoint = new Point3D(locX + 5.5, locY + sign * yOffset);
				Point3D weldSizeFirstPoint = new Point3D(weldSizeLineLocationPoint.X, weldSizeLineLocationPoint.Y - 1);
				Point3D weldSizeSecondPoint = new Point3D(weldSizeFirstPoint.X + 0.707, weldSizeLineLocationPoint.Y);
				Point3D weldSizeThirdPoint = new Point3D(weldSizeLineLocationPoint.X, weldSizeLineLocationPoint.Y + 1);
				DrawDimensionLine(new Line3D(originPoint, firstDimLineEndPoint));
				DrawDimensionLine(new Line3D(firstDimLineEndPoint, secondDimLineEndPoint));
				DrawDimensionLine(new Line3D(weldSizeLineLocationPoint, weldSizeFirstPoint));
				DrawDimensionLine(new Line3D(weldSizeFirstPoint, weldSizeSecondPoint));
				if (filletDoubleSided) {
					DrawDimensionLine(new Line3D(weldSizeLineLocationPoint, weldSizeThirdPoint));
					DrawDimensionLine(new Line3D(weldSizeThirdPoint, weldSizeSecondPoint));
				}
				LabelLine(GetLine(weldSizeLineLocationPoint, weldSizeFirstPoint), show(ETUnit.LENGTH_SMALL_UNIT, weldSize), GraphicView2D.TextLocation.BottomLeft);
				LabelLine(GetLine(weldSizeFirstPoint, weldSizeSecondPoint), show(ETUnit.LENGTH_SMALL_UNIT, weldLength), GraphicView2D.TextLocation.BottomRight);
			}
		}

		/// <summary>
		/// Uses the same leader shape with a fixed rise of 3. The CJP mark hangs below the
		/// reference line for the top plate and sits above it for the bottom plate.
		/// </summary>
		private void DrawCJPWeldDimensions(double weldLength, double locationX, double locationY, Boolean isTopFlangePlate) {
			if (mFilter.DrawDimensions && mFilter.DrawFlangePlateWelds) {
				int sign = isTopFlangePlate ? 1 : -1;
				Point3D originPoint = new Point3D(locationX, locationY);
				Point3D firstDimLineEndPoint = new Point3D(locationX + 3, locationY + sign * 3);
				Point3D secondDimLineEndPoint = new Point3D(locationX + 8, locationY + sign * 3);
				Point3D weldSizeLineLocationPoint = new Point3D(locationX + 5.5, locationY + sign * 3);
				Point3D weldSizeFirstPoint = new Point3D(weldSizeLineLocationPoint.X, weldSizeLineLocationPoint.Y - 1);
				Point3D weldSizeSecondPoint = new Point3D(weldSizeLineLocationPoint.X + 0.707, weldSizeLineLocationPoint.Y - 1);
				Point3D weldSizeThirdPoint = new Point3D(weldSizeLineLocationPoint.X, weldSizeLineLocationPoint.Y + 1);
				Point3D weldSizeFourthPoint = new Point3D(weldSizeLineLocationPoint.X + 0.707, weldSizeLineLocationPoint.Y + 1);
				DrawDimensionLine(new Line3D(originPoint, firstDimLineEndPoint));
				DrawDimensionLine(new Line3D(firstDimLineEndPoint, secondDimLineEndPoint));
				if (isTopFlangePlate) {
					DrawCJPWeldDimensionLines(weldLength, weldSizeLineLocationPoint, weldSizeFirstPoint, weldSizeSecondPoint);
				} else {
					DrawCJPWeldDimensionLines(weldLength, weldSizeLineLocationPoint, weldSizeThirdPoint, weldSizeFourthPoint);
				}
			}
		}


		private void DrawCJPWeldDimensionLines(double weldLength, Point3D weldSizeLineLocationPoint, Point3D LineStart,
			Point3D LineEnd) {
			DrawDimensionLine(new Line3D(weldSizeLineLocationPoint, LineStart));
			DrawDimensionLine(new Line3D(weldSizeLineLocationPoint, LineEnd));
			LabelLine(GetLine(weldSizeLineLocationPoint, LineStart), "CJP  ",
				GraphicView2D.TextLocation.BottomLeft);
			LabelLine(GetLine(weldSizeLineLocationPoint, LineEnd), show(ETUnit.LENGTH_SMALL_UNIT, weldLength),
				GraphicView2D.TextLocation.BottomRight);
		}

		private void DrawFlangePlateBolts(bool isTop, double flangeY, MouseButtonEventHandler hit) {
			DrawingOptions drawingOptions = DrawingOptions(FlangePlate.Selected, BoltColor);
			if (mFilter.DrawBolts) {
				// Only one bolt per X column is drawn, because the rows along Y fall on top of
				// each other in elevation.
				for (int i = 0; i < Bolts.CountX; i++) {
					double diameter = Bolts.Typical.Diameter;
					double combinedYHeights = FlangePlate.Thickness + ConnectedBeam.FlangeThickness;
					double boltLocationX = FlangePlate.BoltOffset + Bolts.SpacingX * i;
					// For the top plate, with a flange 0.6 thick, a plate 0.5 thick and faceY = 6,
					// combined is 1.1 and boltLocationY is 5.95. The bolt then spans 5.4 to 6.5,
					// from the inner flange face to the plate's outer face. The bottom plate is
					// the mirror image.
					double boltLocationY = flangeY + (isTop ? -1 : 1) * (ConnectedBeam.FlangeThickness - 0.5 * combinedYHeights);
					// The centre line runs 0.5 past each end of the bolt.
					Line3D centerLine = new Line3D(new Point3D(boltLocationX, boltLocationY + 0.5 * combinedYHeights + 0.5),
						new Point3D(boltLocationX, boltLocationY - 0.5 * combinedYHeights - 0.5));
					DrawPolygon(Rectangle(diameter, combinedYHeights, boltLocationX - 0.5 * Bolts.Typical.Diameter, boltLocationY - 0.5 * combinedYHeights), drawingOptions, hit);
					DrawLine(centerLine, CenterlineOptions(FlangePlate.Selected, BoltColor), hit);
				}
			}
		}

		/*
		 * Overridden and new drawing methods for plan view drawings
		 */


		private void DrawBeamPlanView() {
			if (mFilter.DrawBeam && mFilter.DrawPlanView)
				DrawPolygon(BeamPlanBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);
		}

		private void DrawFlangePlatePlanView() {
			if (mFilter.DrawFlangePlates && mFilter.DrawPlanView) {
				DrawPolygon(FlangePlatePlanBoundary, DrawingOptions(FlangePlate.Selected, PlateColor), FlangePlateHit);
			}

			DrawFlangePlateBoltsPlanView();
			DrawFlangePlateWeldsPlanView();
		}

		private void DrawSupportPlanView() {
			if (mFilter.DrawSupport && mFilter.DrawPlanView)
				DrawPolygon(SupportPlatePlanBoundary, DrawingOptions(Support.Selected, BeamColor), SupportHit);
		}

		private void DrawFlangePlateBoltsPlanView() {
			if (mFilter.DrawBolts && mFilter.DrawPlanView) {
				foreach (DesignBolt b in Bolts.Bolts) {
					// Each bolt outline is shifted by the plate's plan centroid in X and by
					// SupportCenterY in Y, so its own coordinates are taken relative to that
					// point.
					Polygon3D p = new Polygon3D(b.Boundary);
					p.MoveBy(FlangePlatePlanBoundary.Centroid.X, SupportCenterY, 0);
					DrawPolygon(p, DrawingOptions(FlangePlate.Selected, BoltColor), FlangePlateHit);
					DrawBoltCenterMarker(p.Centroid, b.Diameter, FlangePlate.Selected, FlangePlateHit);
				}
			}
			// Bolt dimensions are drawn even when the bolts are hidden; that method checks its own
			// filter flags.
			DrawFlangePlateBoltDimensions();
		}

		private void DrawFlangePlateBoltDimensions() {
			if (mFilter.DrawDimensions && mFilter.DrawBolts && mFilter.DrawPlanView) {
				// Dimensions chain from the plate's top-left plan corner. With BoltOffset 2,
				// SpacingX 3, three columns and LengthX 10, the chain reads 2, 3, 3 and then 2 to
				// the right edge.
				Point3D refCorner = new Point3D(FlangePlatePlanBoundary.ExtremeMinimum.X, FlangePlatePlanBoundary.ExtremeMaximum.Y);
				Point3D firstBolt = refCorner + new Point3D(FlangePlate.BoltOffset, 0);
				DrawDimension(refCorner, firstBolt, 30, GraphicView2D.TextLocation.Top);
				// With a single column this loop does nothing, and lastBolt equals firstBolt.
				for (int i = 0; i < Bolts.CountX - 1; i++) {
					Point3D currentBolt = firstBolt + new Point3D(i * FlangePlate.Bolts.SpacingX, 0);
					Point3D nextBolt = currentBolt + new Point3D(FlangePlate.Bolts.SpacingX, 0);
					DrawDimension(currentBolt, nextBolt, 30, GraphicView2D.TextLocation.Top);
				}
				Point3D lastBolt = firstBolt + new Point3D(FlangePlate.Bolts.SpacingX * (Bolts.CountX - 1), 0);
				Point3D maxReference = new Point3D(FlangePlatePlanBoundary.ExtremeMaximum);
				DrawDimension(lastBolt, maxReference, 30, GraphicView2D.TextLocation.Top);

				// The right-hand chain splits LengthY into an edge distance, SpacingY and an edge
				// distance, which assumes two rows. With LengthY 8 and SpacingY 4 it reads 2, 4,
				// 2.
				Point3D bolt1 = maxReference + new Point3D(0, -0.5 * (FlangePlate.LengthY - Bolts.SpacingY));
				Point3D bolt2 = bolt1 + new Point3D(0, -Bolts.SpacingY);
				Point3D bolt3 = bolt2 + new Point3D(0, -0.5 * (FlangePlate.LengthY - Bolts.SpacingY));
				DrawDimension(maxReference, bolt1, 30, GraphicView2D.TextLocation.Right);
				DrawDimension(bolt1, bolt2, 30, GraphicView2D.TextLocation.Right);
				DrawDimension(bolt2, bolt3, 30, GraphicView2D.TextLocation.Right);
			}
		}

		private void DrawFlangePlateWeldsPlanView() {
			if (mFilter.DrawFlangePlateWelds && mFilter.DrawPlanView) {
				// In plan the weld is a strip that starts at the support face. It is as wide as
				// the plate thickness for a CJP weld or the fillet size otherwise, and
				// ColumnWeldLength tall.
				Polygon3D weld = Rectangle(
					FlangePlate.FullPenAtColumn ? FlangePlate.Thickness : FlangePlate.ColumnFilletWeld.Size,
					FlangePlate.ColumnWeldLength,
					PlanViewX + Support.Thickness,
					SupportCenterY - 0.5 * FlangePlate.ColumnWeldLength);
				DrawPolygon(weld, DrawingOptions(FlangePlate.Selected, WeldColor), FlangePlateHit);
			}
		}

		protected override void BeamHit(object sender, MouseButtonEventArgs e) {
			Select(b => b.Beam, e);
		}
		protected override void ShearTabHit(object sender, MouseButtonEventArgs e) {
			Select(b => b.Tab, e);
		}

		protected override void SupportHit(object sender, MouseButtonEventArgs e) {
			Select(b => b.Support, e);
		}

		protected override void WeldHit(object sender, MouseButtonEventArgs e) {
			Select(b => b.TabWeld, e);
		}

		private void FlangePlateHit(object sender, MouseButtonEventArgs e) {
			Select(b => b.FlangePlate, e);
		}

		/// <summary>
		/// Selection clears every selected part of a builder copy of the model, marks the chosen
		/// part, and hands the immutable result to the controller. The event is marked handled even
		/// when selection is off, so the click stops here.
		/// </summary>
		private void Select(Func<ModelBuilder, Builder> get, MouseButtonEventArgs e) {
			if (mAllowSelection) {
				ModelBuilder model = Model.ToBuilder();
				model.UnselectAll();
				get(model).Selected = true;
				VAC.Controller.ModifySelection(model.ToImmutable());
			}
			e.Handled = true;
		}

		/// <summary>
		/// The extents cover the elevation beam and support, and also the plan beam and plan
		/// support when the plan view is shown. With weld dimensions on, they also reach x = -8.
		/// </summary>
		protected override IBox3D ModelExtents() {
			Box3D p = new Box3D();
			foreach (Point3D point in BeamBoundary.CornerPoints)
				p.ExpandToInclude(point);
			foreach (Point3D point in SupportElement.Boundary.CornerPoints)
				p.ExpandToInclude(point);
			if (mFilter.DrawPlanView) {
				foreach (Point3D point in BeamPlanBoundary.CornerPoints)
					p.ExpandToInclude(point);
				foreach (Point3D point in SupportPlatePlanBoundary.CornerPoints)
					p.ExpandToInclude(point);
			}
			if (mFilter.DrawWelds && mFilter.DrawDimensions) {
				p.ExpandToInclude(new Point3D(-8, 0));
			}
			return p;
		}

		/// <summary>
		/// Draws the open project's model; the shear-tab drawing gets its shear-tab part.
		/// </summary>
		public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : base(() => Model.ToShearTab(), canvas, filter) => mFilter = filter;


		/// <summary>
		/// The view filter passed to the constructor; it decides which parts, welds, bolts,
		/// dimensions and plan-view elements this class draws.
		/// </summary>
		private readonly IViewFilter mFilter;
	}

}

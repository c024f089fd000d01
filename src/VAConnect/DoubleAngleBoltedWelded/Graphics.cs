/*
 * Draws a two-view picture of a double-angle connection on a WPF canvas. The side view has the
 * support left of x = 0, the coped beam shifted right by its offset, and the angles centred on y =
 * 0. The front section sits to the right, centred at frontViewCenterX. Draw runs each element pass
 * in a fixed order, and each pass checks the view filter and then calls its own dimension pass,
 * which checks the filter again. Every value is read through Model, which calls the supplied
 * delegate on each access. Clicks go through Select, which rebuilds the model with one element
 * selected.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
	/// <summary>
	/// Side and front view of the double-angle connection, built on the base 2D view that owns the
	/// canvas, dimension drawing and selection flag.
	/// </summary>
	public class Graphics : GraphicView2D
	{
		/// <summary>
		/// Draws the model of the open project, as the connection type's GraphicsFactory asks.
		/// </summary>
		public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

		/// <summary>
		/// Lets a subclass supply the model source instead of the open project. The delegate is
		/// stored, not called here, so the model is fetched on every property read during drawing.
		/// </summary>
		protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter) : base(canvas, filter)
		{
			Debugging.AssertObject(filter, "filter sent to DoubleAngleBoltedGraphics");
			Debugging.AssertObject(getModel, "getModel sent to DoubleAngleBoltedGraphics");

			mFilter = filter;
			mGetModel = getModel;
		}

		/// <summary>
		/// Each element pass draws its own dimensions after itself. Later calls add canvas children
		/// after earlier ones, so welds and bolts end up above the angle and beam that are drawn
		/// first.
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

			// The load symbol is anchored at mid-length of the together leg on the y = 0
			// centreline of the angles.
			DrawLoads(0.0, new Point3D(0.5 * LL.TogetherLegLength, 0.0));
		}

		/// <summary>
		/// Draws the beam outline and then the inner flange lines, which the outline polygon does
		/// not contain.
		/// </summary>
		private void DrawBeam()
		{
			if (!mFilter.DrawBeam)
				return;

			DrawPolygon(BeamBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);

			// Takes the X of the topmost corner, breaking ties by largest X. For BeamBoundary that
			// is the right, break-line end of the top edge.
			var left = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;

			// Because BeamBoundary is shifted down by Depth/2, this is +Depth/2.
			var top = BeamBoundary.CornerPoints.Max(p => p.Y);

			// The top flange's inner line starts where the top cope ends (Offset + Ct) and runs to
			// the beam's right end.
			var lPoint = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, top - ConnectedBeam.FlangeThickness);
			var rPoint = new Point3D(left, top - ConnectedBeam.FlangeThickness);
			var line = GetLine(lPoint, rPoint);
			mCanvas.Children.Add(line);

			// A top cope shallower than the flange leaves a step inside the flange. This short
			// vertical closes it from the flange line up to the cope depth, e.g. FlangeThickness
			// 0.6 and Dct 0.4 give a 0.2 tick.
			if (ConnectedBeam.IsTopCoped && ConnectedBeam.Dct < ConnectedBeam.FlangeThickness)
			{
				var p = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Ct, top - ConnectedBeam.Dct);
				var l1 = GetLine(lPoint, p);
				mCanvas.Children.Add(l1);
			}

			// The bottom flange line mirrors the top one, measured up from the bottom edge at top
			// - Depth and starting past the bottom cope length Cb.
			lPoint = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, top - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
			rPoint = new Point3D(left, top - ConnectedBeam.Depth + ConnectedBeam.FlangeThickness);
			var line2 = GetLine(lPoint, rPoint);
			mCanvas.Children.Add(line2);

			if (ConnectedBeam.IsBottomCoped && ConnectedBeam.Dcb < ConnectedBeam.FlangeThickness)
			{
				var p = new Point3D(ConnectedBeam.Offset + ConnectedBeam.Cb, top - ConnectedBeam.Depth + ConnectedBeam.Dcb);
				var l1 = GetLine(lPoint, p);
				mCanvas.Children.Add(l1);
			}

			DrawBeamDimensions();
		}

		/// <summary>
		/// The selection style is computed before the filter test because the polygon, the
		/// thickness line and the dimensions all come from this one pass.
		/// </summary>
		private void DrawDoubleAngle()
		{
            DrawingOptions options = DrawingOptions(LL.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle)
			{
				var angle = new Polygon3D(LL.LLTogether.Boundary);
				// The together-leg boundary runs from 0 to Length in Y, so shifting it by
				// -Length/2 centres the angles on y = 0, matching the bolt and weld placement.
				angle.MoveBy(0, -LL.Length / 2.0, 0);

				DrawPolygon(angle, options, DoubleAngleBoltedWeldedHit);

				// A full-length vertical line at x = Thickness marks the angle thickness inside
				// the together-leg outline.
				var p1 = new Point3D(LL.Thickness, 0.5 * LL.Length);
				var p2 = new Point3D(LL.Thickness, -0.5 * LL.Length);
				var line = new Line3D(p1, p2);

				DrawLine(line, options, DoubleAngleBoltedWeldedHit);
			}

			DrawDoubleAngleDimensions();
		}

		private void DrawSupport()
		{
			if (mFilter.DrawSupport)
				DrawPolygon(SupportElement.Boundary, DrawingOptions(SupportElement.Selected, BeamColor), SupportHit);

			DrawSupportDimensions();
		}

		/// <summary>
		/// Draws each outstanding-leg bolt in the side view as a shank rectangle through support
		/// and angle, with a horizontal centreline.
		/// </summary>
		private void DrawBolts()
		{
			var options = DrawingOptions(BoltGroupOutstanding.Selected, BoltColor);

			if (mFilter.DrawBolts)
			{
				foreach (var bolt in BoltGroupOutstanding.Bolts)
				{
					// The shank spans from the support's outer face (-Support.Thickness) to the
					// angle's outer face (LL.Thickness).
					var sizeX = LL.Thickness + Support.Thickness;
					var sizeY = BoltGroupOutstanding.Typical.Diameter;
					var boltCenterX = -Support.Thickness;

					// Rectangle anchors at its lower-left corner, so this is the lower edge, not
					// the centre. For example, Length 12, bolt.Y 3 and diameter 0.75 give -3.375,
					// so the shank covers -3.375 to -2.625 around y = -3.
					var boltCenterY = bolt.Y - 0.5 * sizeY - LL.Length / 2;

					// The centreline overhangs the shank by 0.5 at each end.
					var lineStart = new Point3D(boltCenterX - 0.5, boltCenterY + 0.5 * sizeY);
					var lineEnd = new Point3D(LL.Thickness + 0.5, boltCenterY + 0.5 * sizeY);
                    var centerline = new Line3D(lineStart, lineEnd);

                    DrawPolygon(Rectangle(sizeX, sizeY, boltCenterX, boltCenterY), options, DoubleAngleBoltedWeldedHit);
					DrawLine(centerline, CenterlineOptions(BoltGroupOutstanding.Selected, BoltColor),
						DoubleAngleBoltedWeldedHit);
				}
            }

            DrawBoltDimensions();
        }

		/// <summary>
		/// Draws the side-view weld as a single C-shaped band of width BeamWeld.Size wrapping the
		/// top edge, the free end and the bottom edge of the together leg.
		/// </summary>
		private void DrawWelds()
		{
			if (!mFilter.DrawWelds)
				return;

			var options = DrawingOptions(LL.Selected, WeldColor);

			// single sided welds
			var angleLength = LL.Length;
			var dubAngTogetherLegLength = LL.TogetherLegLength;
			//template welding snip style
			var weldTemplate = new Polygon3D();
			// The corners trace the outer edge clockwise and then return along the inner edge.
			// With Offset 0.5, Length 12, leg 3 and size 0.25, the outer corners are (0.5, 6.25),
			// (3.25, 6.25), (3.25, -6.25), (0.5, -6.25), and the inner corners are (0.5, -6), (3,
			// -6), (3, 6).
			weldTemplate.AddCorner(new Point3D(ConnectedBeam.Offset, .5 * angleLength), false);
			weldTemplate.AddCorner(new Point3D(ConnectedBeam.Offset, (.5 * angleLength) +BeamWeld.Size), false);
			weldTemplate.AddCorner(new Point3D(dubAngTogetherLegLength + BeamWeld.Size, .5 * angleLength + BeamWeld.Size), false);
			weldTemplate.AddCorner(new Point3D(dubAngTogetherLegLength + BeamWeld.Size, -(.5 * angleLength + BeamWeld.Size)), false);
			weldTemplate.AddCorner(new Point3D(ConnectedBeam.Offset, -(.5 * angleLength + BeamWeld.Size)), false);
			weldTemplate.AddCorner(new Point3D(ConnectedBeam.Offset, -.5 * angleLength), false);
			weldTemplate.AddCorner(new Point3D(dubAngTogetherLegLength, -.5 * angleLength), false);
			// Only the final corner passes true, which marks the last point of the polygon.
			weldTemplate.AddCorner(new Point3D(dubAngTogetherLegLength, .5 * angleLength), true);
			DrawPolygon(weldTemplate, options, DoubleAngleBoltedWeldedHit);

			DrawWeldDimensions();
		}

		/// <summary>
		/// Dimensions the beam depth, the T dimension, the setback from the support and each cope.
		/// All heights use the same -Depth/2 shift as BeamBoundary.
		/// </summary>
		private void DrawBeamDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawBeam)
				return;

			var left = BeamBoundary.CornerPoints.OrderBy(p => p.Y).ThenBy(p => p.X).Last().X;
			var top = ConnectedBeam.Depth;
			var offset = ConnectedBeam.Offset;
			var vOffset = -top / 2.0;

			var start = new Point3D(left, top + vOffset);
			var end = new Point3D(left, vOffset);
			// Gives the full depth at the beam's right end. For example, Depth 18 runs from 9 to
			// -9.
			DrawDimension(start, end, 50, TextLocation.Right);

			// The T dimension is centred on the depth by trimming (Depth - T)/2 from each end. For
			// example, Depth 18 and T 15 give 7.5 to -7.5.
			start = new Point3D(left, top + vOffset - (top - ConnectedBeam.TDimension) / 2.0);
			end = new Point3D(left, vOffset + (top - ConnectedBeam.TDimension) / 2.0);
			DrawDimension(start, end, 50, TextLocation.Left, " (T)");

			// Gives the gap from the support face (x = 0) to the beam end, drawn at the bottom
			// cope height. The text goes above only when the bottom is coped with zero cope depth,
			// where the dimension would sit on the beam's lower edge.
			start = new Point3D(0, vOffset + ConnectedBeam.Dcb);
			end = new Point3D(offset, vOffset + ConnectedBeam.Dcb);
			DrawDimension(start, end, DimensionOffset, !DoubleUtility.IsZero(ConnectedBeam.Dcb) || !ConnectedBeam.IsBottomCoped ? TextLocation.Bottom : TextLocation.Top);

			if (ConnectedBeam.IsTopCoped)
			{
				start = new Point3D(offset, top + vOffset - ConnectedBeam.Dct);
				var p1 = new Point3D(offset, top + vOffset);
				var p2 = new Point3D(offset + ConnectedBeam.Ct, top + vOffset);
				// This four-point overload dimensions the top cope length Ct along the top edge,
				// starting from the cope floor at the beam end.
				DrawDimension(start, p1, p2, p2, DimensionOffset, TextLocation.Top);
			}

			// The cope depth is tested separately from IsTopCoped, so any positive Dct gets a
			// vertical dimension at the end of the cope.
			if (ConnectedBeam.Dct > 0)
			{
				start = new Point3D(offset + ConnectedBeam.Ct, top + vOffset - ConnectedBeam.Dct);
				end = new Point3D(offset + ConnectedBeam.Ct, top + vOffset);
				DrawDimension(start, end, DimensionOffset, TextLocation.Left);
			}

			if (ConnectedBeam.IsBottomCoped)
			{
				start = new Point3D(offset, vOffset + ConnectedBeam.Dcb);
				var p1 = new Point3D(offset, vOffset);
				var p2 = new Point3D(offset + ConnectedBeam.Cb, vOffset);
				DrawDimension(start, p1, p2, p2, DimensionOffset, TextLocation.Bottom);
			}

			if (ConnectedBeam.Dcb > 0)
			{
				start = new Point3D(offset + ConnectedBeam.Cb, vOffset + ConnectedBeam.Dcb);
				end = new Point3D(offset + ConnectedBeam.Cb, vOffset);
				DrawDimension(start, end, DimensionOffset, TextLocation.Left);
			}
		}

		/// <summary>
		/// Gives the angle length at the support's outer face, and the together-leg length along
		/// the top edge of the angles.
		/// </summary>
		private void DrawDoubleAngleDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawDoubleAngle)
				return;

			var start = new Point3D(-Support.Thickness, LL.Length / 2.0);
			var end = new Point3D(-Support.Thickness, -LL.Length / 2.0);
			DrawDimension(start, end, 60, TextLocation.Left);

			start = new Point3D(0, LL.Length / 2.0);
			end = new Point3D(LL.TogetherLegLength, LL.Length / 2.0);
			DrawDimension(start, end, 30, TextLocation.Top);
		}

		/// <summary>
		/// Dimensions each outstanding leg outward from the web faces at ±WebThickness/2 around
		/// frontViewCenterX, along the top of the angles.
		/// </summary>
		private void DrawDoubleAngleFrontDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawDoubleAngle || !mFilter.DrawFrontView)
				return;

			var length = LL.Length;
			var webThick = ConnectedBeam.WebThickness;
			var outLegLength = LL.OutstandingLegLength;
			var start = new Point3D(frontViewCenterX - 0.5 * webThick - outLegLength, 0.5 * length);
			var end = new Point3D(frontViewCenterX - 0.5 * webThick, 0.5 * length);
			DrawDimension(start, end, 30, TextLocation.Top);

			start = new Point3D(frontViewCenterX + 0.5 * webThick, 0.5 * length);
			end = new Point3D(frontViewCenterX + 0.5 * webThick + outLegLength, 0.5 * length);
			DrawDimension(start, end, 30, TextLocation.Top);
		}

		/// <summary>
		/// Dimensions the support thickness, from -LengthX to the face at x = 0, along the
		/// support's lowest edge.
		/// </summary>
		private void DrawSupportDimensions()
		{

			if (!mFilter.DrawDimensions || !mFilter.DrawSupport)
				return;

			var yPoint = SupportElement.Boundary.CornerPoints.Min(p => p.Y);

			var start = new Point3D(-SupportElement.LengthX, yPoint);
			var end = new Point3D(0, yPoint);
			DrawDimension(start, end, 25, TextLocation.BottomLeft, "  ");
		}

		/// <summary>
		/// Chains vertical dimensions between the angle ends and every distinct bolt row, at the
		/// support's outer face.
		/// </summary>
		private void DrawBoltDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawBolts)
				return;

			var boltX		= -Support.Thickness;

            var lengthY = LL.LLTogether.LengthY;
            // Bolt Y values are shifted by half the angle length into the centred frame. Distinct
            // merges bolts that share a row. For example, LengthY 12 with rows at 3 and 9 gives -3
            // and 3. Adding the ends ±6 and sorting yields segments of 3, 6 and 3.
            var dimensions = BoltGroupOutstanding.Bolts.Select(b => b.Location.Y - lengthY / 2).Distinct().ToList();
			dimensions.Add(-lengthY / 2);
			dimensions.Add(lengthY / 2);
			dimensions.Sort();

			// Runs Count - 1 times, so each consecutive pair of sorted values gets one dimension.
			for (var i = 0; i < dimensions.Count - 1; i++)
			{
				var start = new Point3D(boltX, dimensions[i]);
				var end = new Point3D(boltX, dimensions[i + 1]);
				DrawDimension(start, end, 30, TextLocation.Left);
            }
        }

        /// <summary>
        /// Chains three dimensions along the bottom of the front view: left leg tip to left gauge
        /// line, the gauge between the bolt lines at ±Gauge/2, and right gauge line to right leg
        /// tip.
        /// </summary>
        private void DrawBoltFrontDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawBolts || !mFilter.DrawFrontView)
				return;

			var length				= LL.Length;
			var legLength			= LL.OutstandingLegLength;
			var webThick			= ConnectedBeam.WebThickness;
			var gauge				= LL.Gauge;

			var start				= new Point3D(frontViewCenterX - 0.5 * webThick - legLength, -0.5 * length);
			var p1					= new Point3D(frontViewCenterX - 0.5 * gauge, -0.5 * length);
			var p2					= new Point3D(frontViewCenterX + 0.5 * gauge, -0.5 * length);
			var end					= new Point3D(frontViewCenterX + 0.5 * webThick + legLength, -0.5 * length);

			DrawDimension(start, p1, 30, TextLocation.Bottom);
			DrawDimension(p1, p2, 30, TextLocation.Bottom);
			DrawDimension(p2, end, 30, TextLocation.Bottom);
		}

		/// <summary>
		/// Draws the side-view weld callout as a leader with a reference line, fillet triangles and
		/// the weld size label. The reference line is set from the support's lowest Y less 0.8,
		/// negated.
		/// </summary>
		private void DrawWeldDimensions()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawWelds)
				return;

			var length				= LL.Length;
			var dubAngTogetherLegLength = LL.TogetherLegLength;

			var y					= SupportElement.Boundary.CornerPoints.Min(p => p.Y);
            y = y - 0.8; //aded to clear support
            // The counter stays at 1, so the leader knee, the weld-symbol stem and the tail sit 3,
            // 5.5 and 8 right of the together leg's end.
            int counter = 1;

            var topOfWeldPoint		= new Point3D(dubAngTogetherLegLength, 0);
            // The second leader leaves the top edge at 62.5% of the together-leg length.
            var dubAngLimitLineTop	= new Point3D(0.625 * dubAngTogetherLegLength, 0.5 * length);
            var dubAngLimitLineBottom = new Point3D(0.625 * dubAngTogetherLegLength, -0.5 * length);

            // The bottom leader turns 0.5 right and 1 below the angle's lower end before rising to
            // the knee.
            var topOfLeaderLine		= new Point3D(dubAngTogetherLegLength + 0.5, -0.5 * length - 1);
            var uppperLeaderLine	= new Point3D(dubAngTogetherLegLength + counter*3, -y);
            var endLeader			= new Point3D(dubAngTogetherLegLength + counter*8, -y);
            var vertialHashLine		= new Point3D(dubAngTogetherLegLength + counter*5.5, -y);
            // These points form two right triangles on the stem, one per side of the reference
            // line. Each has a vertical leg of 1 and a 0.707 slanted return to the line.
            var lengthLabelLeft		= new Point3D(vertialHashLine.X, vertialHashLine.Y - 1);
            var lengthLabelRigh		= new Point3D(lengthLabelLeft.X + 0.707, vertialHashLine.Y);
            var bottomHashLine		= new Point3D(vertialHashLine.X, vertialHashLine.Y + 1);
            var bottomHashEndOfline = new Point3D(bottomHashLine.X + 0.707, vertialHashLine.Y);

            DrawDimensionLine(new Line3D(topOfWeldPoint, uppperLeaderLine));
			DrawDimensionLine(new Line3D(dubAngLimitLineTop, uppperLeaderLine));
			DrawDimensionLine(new Line3D(dubAngLimitLineBottom, topOfLeaderLine));
			DrawDimensionLine(new Line3D(topOfLeaderLine, uppperLeaderLine));
			DrawDimensionLine(new Line3D(uppperLeaderLine, endLeader));
			DrawDimensionLine(new Line3D(vertialHashLine, lengthLabelLeft));
			DrawDimensionLine(new Line3D(lengthLabelLeft, lengthLabelRigh));
			DrawDimensionLine(new Line3D(vertialHashLine, bottomHashLine), null);
			DrawDimensionLine(new Line3D(bottomHashLine, bottomHashEndOfline));

			// The label is the weld size in small length units with its unit shown, placed at the
			// stem's lower triangle.
			LabelLine(GetLine(vertialHashLine, lengthLabelLeft),
                Unit.show(ETUnit.LENGTH_SMALL_UNIT, BeamWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT),
                TextLocation.BottomLeft);
        }

		/// <summary>
		/// Builds an axis-aligned rectangle whose lower-left corner is at (locationX, locationY),
		/// not its centre. For example, sizes 2×3 at (1, -1) span x from 1 to 3 and y from -1 to 2.
		/// </summary>
		protected static Polygon3D Rectangle(double sizeX, double sizeY, double locationX, double locationY)
		{
			var rectangle = new Polygon3D();
			rectangle.AddCorner(new Point3D(0, 0));
			rectangle.AddCorner(new Point3D(0, sizeY));
			rectangle.AddCorner(new Point3D(sizeX, sizeY));
			rectangle.AddCorner(new Point3D(sizeX, 0), true);
			rectangle.MoveBy(locationX, locationY);
			return rectangle;
		}

        /// <summary>
        /// Draws a centreline cross whose arms reach 0.5 beyond the bolt radius. For example,
        /// diameter 0.75 gives arms of ±0.875 from the centre.
        /// </summary>
        protected void DrawBoltCenterMarker(IPoint3D center, double boltDiameter, bool selected, MouseButtonEventHandler hit)
        {
            var p1 = new Line3D(new Point3D(center.X - 0.5 * boltDiameter - 0.5, center.Y), new Point3D(center.X + 0.5 * boltDiameter + 0.5, center.Y));
			var p2 = new Line3D(new Point3D(center.X, center.Y - 0.5 * boltDiameter - 0.5), new Point3D(center.X, center.Y + 0.5 * boltDiameter + 0.5));
			DrawLine(p1, CenterlineOptions(selected, BoltColor), hit);
			DrawLine(p2, CenterlineOptions(selected, BoltColor), hit);
		}

		private void DrawBeamFrontView()
		{
			if (!mFilter.DrawBeam || !mFilter.DrawFrontView)
				return;

			DrawPolygon(BeamFrontBoundary, DrawingOptions(ConnectedBeam.Selected, BeamColor), BeamHit);
		}

		/// <summary>
		/// Draws the outstanding legs as rectangles beside the web, plus two full-length lines at
		/// ±(WebThickness/2 + Thickness) from the section centre.
		/// </summary>
		private void DrawAngleFrontView()
		{
            DrawingOptions options = DrawingOptions(LL.Selected, PlateColor);
            if (mFilter.DrawDoubleAngle && mFilter.DrawFrontView)
			{
				var length = LL.Length;
				var thick = LL.Thickness;
				var webThick = ConnectedBeam.WebThickness;
				var pStart = new Point3D(frontViewCenterX - 0.5 * webThick - thick, -0.5 * length);
				var pEnd = new Point3D(frontViewCenterX - 0.5 * webThick - thick, 0.5 * length);
				var l1 = new Line3D(pStart, pEnd);
				pStart = new Point3D(frontViewCenterX + 0.5 * webThick + thick, -0.5 * length);
				pEnd = new Point3D(frontViewCenterX + 0.5 * webThick + thick, 0.5 * length);
				var l2 = new Line3D(pStart, pEnd);

				DrawPolygon(LeftAngleFrontBoundary, options, DoubleAngleBoltedWeldedHit);
				DrawPolygon(RightAngleFrontBoundary, options, DoubleAngleBoltedWeldedHit);
				DrawLine(l1, options, DoubleAngleBoltedWeldedHit);
				DrawLine(l2, options, DoubleAngleBoltedWeldedHit);
			}
            DrawDoubleAngleFrontDimensions();
        }

        /// <summary>
        /// Places each bolt's own boundary into the front view and overlays a centre cross on it.
        /// </summary>
        private void DrawBoltsFrontView()
		{

			DrawingOptions options = DrawingOptions(BoltGroupOutstanding.Selected, BoltColor);

			if (mFilter.DrawBolts && mFilter.DrawFrontView)
			{
				var length = LL.Length;

				foreach (var bolt in BoltGroupOutstanding.Bolts)
				{
					var polygon = new Polygon3D(bolt.Boundary);
					// Shifting by frontViewCenterX and -Length/2 maps bolt coordinates into the
					// front view, where X is relative to the section centre and Y runs from the
					// angle's lower end.
					polygon.MoveBy(frontViewCenterX, -0.5 * length, 0);

					DrawPolygon(polygon, options, DoubleAngleBoltedWeldedHit);
					DrawBoltCenterMarker(polygon.Centroid, bolt.Diameter, BoltGroupOutstanding.Selected, DoubleAngleBoltedWeldedHit);
				}
			}

            DrawBoltFrontDimensions();
		}

		/// <summary>
		/// Selected items get a green-yellow stroke and others a black one. Fill is turned on only
		/// when the colour is not Transparent.
		/// </summary>
		protected DrawingOptions CenterlineOptions(bool selected, Color fillColor)
		{
			return new DrawingOptions
			{
				StrokeBrush = selected ? new SolidColorBrush(Colors.GreenYellow) :
					new SolidColorBrush(Colors.Black),
				LineThickness = 2,
				Fill = fillColor != Colors.Transparent,
				FillBrush = new SolidColorBrush(fillColor)
			};
		}

		/// <summary>
		/// Draws the front-view welds as two strips of weld-size width, touching the web faces on
		/// the outside. Each strip extends one weld size past both ends of the angle.
		/// </summary>
		private void DrawWeldsFrontView()
		{
			if (!mFilter.DrawWelds || !mFilter.DrawFrontView)
				return;

			var options = DrawingOptions(LL.Selected, WeldColor);

			var angleLength = LL.Length;
			var webThick = ConnectedBeam.WebThickness;

			// The left strip ends at the left web face, so its corner is one weld size further
			// left. For example, Length 12 and size 0.25 give a 12.5-tall strip starting at y =
			// -6.25.
			var p1 = Rectangle(BeamWeld.Size, angleLength + 2 * BeamWeld.Size,
				frontViewCenterX - 0.5 * webThick - BeamWeld.Size, -0.5 * angleLength - BeamWeld.Size);

			var p2 = Rectangle(BeamWeld.Size, angleLength + 2 * BeamWeld.Size,
				frontViewCenterX + 0.5 * webThick, -0.5 * angleLength - BeamWeld.Size);

			DrawPolygon(p1, options, DoubleAngleBoltedWeldedHit);
			DrawPolygon(p2, options, DoubleAngleBoltedWeldedHit);

			DrawWeldDimensionsFrontView();
		}

        /// <summary>
        /// Draws a front-view callout with leaders from both web faces at y = 0. They meet at a
        /// point a quarter flange width left of centre, 0.8 above the support's top.
        /// </summary>
        private void DrawWeldDimensionsFrontView()
		{
			if (!mFilter.DrawDimensions || !mFilter.DrawWelds || !mFilter.DrawFrontView)
				return;

            var start = frontViewCenterX - 0.5 * ConnectedBeam.WebThickness;
            var end = frontViewCenterX + 0.5 * ConnectedBeam.WebThickness;
            var y = SupportElement.Boundary.CornerPoints.Max(p => p.Y);
            y = y + 0.8; //aded to clear support

            var topOfWeldPoint		= new Point3D(start, 0);
            var dubAngLimitLineTop	= new Point3D(end, 0);
            var leadLineStart		= new Point3D(frontViewCenterX - 0.25 * ConnectedBeam.FlangeWidth, y); //use the flanges length to get the center for leader line, placed just above beam on both sides
            // The reference line is 5 long. The weld triangle stands at its midpoint, 1 down with
            // a 0.707 return.
            var leadLineEnd			= new Point3D(leadLineStart.X + 5, y);
            var topOfLeaderLine		= new Point3D(leadLineStart.X + 2.5, y);
            var uppperLeaderLine	= new Point3D(topOfLeaderLine.X, topOfLeaderLine.Y - 1);
            var bottomHashLine		= new Point3D(uppperLeaderLine.X + 0.707, topOfLeaderLine.Y);

            DrawDimensionLine(new Line3D(topOfWeldPoint, leadLineStart));
			DrawDimensionLine(new Line3D(dubAngLimitLineTop, leadLineStart));
			DrawDimensionLine(new Line3D(leadLineStart, leadLineEnd));
			DrawDimensionLine(new Line3D(topOfLeaderLine, uppperLeaderLine));
			DrawDimensionLine(new Line3D(uppperLeaderLine, bottomHashLine));
			DrawDimensionLine(new Line3D(bottomHashLine, leadLineStart));

			LabelLine(GetLine(topOfLeaderLine, uppperLeaderLine), 
                Unit.show(ETUnit.LENGTH_SMALL_UNIT, BeamWeld.Size, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT), 
                TextLocation.BottomLeft);
        }

		#region Hit Control

		/// <summary>
		/// The handlers are virtual so a subclass can route clicks differently. The bolt and weld
		/// shapes in this class also use the double-angle handler.
		/// </summary>
		protected virtual void BeamHit(object sender, MouseButtonEventArgs e)
		{
            Select(b => b.Beam, e);
		}

		protected virtual void DoubleAngleBoltedWeldedHit(object sender, MouseButtonEventArgs e)
		{
            Select(b => b.DoubleAngle, e);
		}

		protected virtual void SupportHit(object sender, MouseButtonEventArgs e)
		{
            Select(b => b.Support, e);
        }

        /// <summary>
        /// Copies the model into a builder, clears every selection, marks only the chosen element
        /// and passes the rebuilt model to the controller. The event is marked handled even when
        /// selection is off, so the click stops here either way.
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

		#endregion

		/// <summary>
		/// The extents cover the side-view beam and support, and the front-view beam and
		/// outstanding-leg boundary only when the front view is shown. The side-view angles are not
		/// added.
		/// </summary>
		protected override IBox3D ModelExtents()
		{
			var box = new Box3D();
			foreach (var point in BeamBoundary.CornerPoints)
				box.ExpandToInclude(point);

			foreach (var point in SupportElement.Boundary.CornerPoints)
				box.ExpandToInclude(point);

			if (mFilter.DrawFrontView)
			{
				foreach (var point in BeamFrontBoundary.CornerPoints)
					box.ExpandToInclude(point);

				foreach (var point in LL.LLOutstanding.Boundary.CornerPoints)
					box.ExpandToInclude(point);
			}

			return box;
		}

		/// <summary>
		/// Calls the delegate on each access, so each chained property below reads the model fresh.
		/// </summary>
		private Model Model => mGetModel();

		private CopedBeam ConnectedBeam => Model.Beam;
		private DoubleAngleBoltedWelded LL => Model.DoubleAngleBoltedWelded;
		private Support Support => Model.Support;
		/// <summary>
		/// The support height is SupportTop - SupportBottom = Depth + 2 whatever the angle length,
		/// because Length cancels out. For example, Length 12 and Depth 18 give 16 and -4.
		/// </summary>
		protected virtual double SupportTop => (LL.Length + ConnectedBeam.Depth) / 2.0 + 1;
		protected virtual double SupportBottom => (LL.Length - ConnectedBeam.Depth) / 2.0 - 1;
		protected virtual double SupportCenterY => 0;
		/// <summary>
		/// This plate is built anew on each read from the support's thickness, height and
		/// strengths, with -Thickness/2 and SupportCenterY as its placement arguments.
		/// </summary>
		protected SteelPlate SupportElement => new SteelPlate(Support.Selected, "support", Support.Thickness, SupportTop - SupportBottom, 1, Support.Fy, Support.Fu, -Support.Thickness / 2.0, SupportCenterY);
		/// <summary>
		/// If the longer cope is short, the beam is sized from the together leg, otherwise from the
		/// cope. For example, leg 3, Offset 0.5 and Ct 4: 4 &lt; 6.5, so the length is 12.5.
		/// </summary>
		protected virtual double BeamLength => DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) < LL.TogetherLegLength - ConnectedBeam.Offset + 4 ? LL.TogetherLegLength - ConnectedBeam.Offset + 10 : DoubleUtility.Max(ConnectedBeam.Ct, ConnectedBeam.Cb) + 6;
		// 6 is the space to the right of beam web
		// 4 is amount of space left when the selected ends of top/bottom double angles are aligned and present
		private BoltGroup BoltGroupOutstanding => LL.BoltsOutstanding;
		private FilletWeld BeamWeld => LL.BeamFilletWeld;
		/// <summary>
		/// The front section is centred 5 past the beam's right end plus its own half-width. That
		/// half-width is the whole flange for a channel, half the flange otherwise, or the leg plus
		/// half the web if larger. For example, Offset 0.5, BeamLength 12.5 and flange 7.5 give 0.5
		/// + 12.5 + 5 + 3.75 = 21.75.
		/// </summary>
		private double frontViewCenterX => ConnectedBeam.Offset + BeamLength + 5 + Math.Max((ConnectedBeam.IsChannel ? 1 : 0.5) * ConnectedBeam.FlangeWidth, LL.OutstandingLegLength + 0.5 * ConnectedBeam.WebThickness);
		protected virtual double DimensionOffset => 25;

		/// <summary>
		/// Builds the side-view beam in local coordinates, from the lower left at (0, 0), and then
		/// shifts it to (Offset, -Depth/2).
		/// </summary>
		protected Polygon3D BeamBoundary
		{
			get
			{
				double beamDepth = ConnectedBeam.Depth;
				double beamCt = ConnectedBeam.Ct;
				double beamDct = ConnectedBeam.Dct;
				double beamCb = ConnectedBeam.Cb;
				double beamDcb = ConnectedBeam.Dcb;
				double length = BeamLength;
				double[] location = { ConnectedBeam.Offset, -ConnectedBeam.Depth / 2.0 };
				// ConnectedBeam.IsRight is irrelevant, we are already mirroring the offset

				Polygon3D boundary = new Polygon3D();
				// With a bottom cope, the outline starts at the cope length on the bottom edge and
				// steps up Dcb and back to x = 0. Otherwise it starts at the lower-left corner.
				boundary.AddCorner(new Point3D(beamDcb > 0 ? beamCb : 0, 0), false);
				if (beamDcb > 0)
				{
					boundary.AddCorner(new Point3D(beamCb, beamDcb), false);
					boundary.AddCorner(new Point3D(0, beamDcb), false);
				}
				if (beamDct > 0)
				{
					boundary.AddCorner(new Point3D(0, beamDepth - beamDct), false);
					boundary.AddCorner(new Point3D(beamCt, beamDepth - beamDct), false);
				}
				boundary.AddCorner(new Point3D(beamDct > 0 ? beamCt : 0, beamDepth), false);
				boundary.AddCorner(new Point3D(length, beamDepth), false);
				// The four corners around mid-depth make a zigzag break mark on the right end,
				// reaching 0.707 either side of x = length.
				boundary.AddCorner(new Point3D(length, beamDepth / 2.0 + 1.414), false);
				boundary.AddCorner(new Point3D(length - 0.707, beamDepth / 2.0 + 0.707), false);
				boundary.AddCorner(new Point3D(length + 0.707, beamDepth / 2.0 - 0.707), false);
				boundary.AddCorner(new Point3D(length, beamDepth / 2.0 - 1.414), false);
				boundary.AddCorner(new Point3D(length, 0), true);
				boundary.MoveBy(location[0], location[1]);

				return boundary;
			}
		}

		/// <summary>
		/// Builds the front cross-section centred at frontViewCenterX, with the bottom at -Depth/2.
		/// </summary>
		private Polygon3D BeamFrontBoundary
		{
			get
			{
				double beamDepth = ConnectedBeam.Depth;
				double flangeWidth = ConnectedBeam.FlangeWidth;
				double flangeThickness = ConnectedBeam.FlangeThickness;
				double webThickness = ConnectedBeam.WebThickness;
				double[] location = { frontViewCenterX, -0.5 * beamDepth };

				Polygon3D boundary = new Polygon3D();
				if (ConnectedBeam.IsChannel)
				{
					boundary.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, 0), false);
					boundary.AddCorner(new Point3D(0.5 * webThickness, 0), false);
					boundary.AddCorner(new Point3D(0.5 * webThickness, beamDepth), false);
					boundary.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, beamDepth), false);
					boundary.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(-0.5 * webThickness, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(-0.5 * webThickness, flangeThickness), false);
					boundary.AddCorner(new Point3D(-flangeWidth + 0.5 * webThickness, flangeThickness), false);
				}
				else
				{
					boundary.AddCorner(new Point3D(-0.5 * flangeWidth, 0), false);
					boundary.AddCorner(new Point3D(+0.5 * flangeWidth, 0), false);
					boundary.AddCorner(new Point3D(+0.5 * flangeWidth, flangeThickness), false);
					boundary.AddCorner(new Point3D(+0.5 * webThickness, flangeThickness), false);
					boundary.AddCorner(new Point3D(+0.5 * webThickness, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(+0.5 * flangeWidth, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(+0.5 * flangeWidth, beamDepth), false);
					boundary.AddCorner(new Point3D(-0.5 * flangeWidth, beamDepth), false);
					boundary.AddCorner(new Point3D(-0.5 * flangeWidth, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(-0.5 * webThickness, beamDepth - flangeThickness), false);
					boundary.AddCorner(new Point3D(-0.5 * webThickness, flangeThickness), false);
					boundary.AddCorner(new Point3D(-0.5 * flangeWidth, flangeThickness), false);
				}
				boundary.MoveBy(location[0], location[1]);

				return boundary;
			}
		}

		/// <summary>
		/// The legs stand Separation apart, symmetric about the section centre. Each is
		/// OutstandingLegLength wide and spans the angle length from -Length/2.
		/// </summary>
		private Polygon3D LeftAngleFrontBoundary
		{
			get
			{
				double angleLength = LL.Length;
				double outLegLength = LL.OutstandingLegLength;
				double separation = LL.Separation;

				return Rectangle(outLegLength, angleLength, frontViewCenterX - 0.5 * separation - outLegLength,
				-0.5 * angleLength);
			}
		}

		private Polygon3D RightAngleFrontBoundary
		{
			get
			{
				double angleLength = LL.Length;
				double outLegLength = LL.OutstandingLegLength;
				double separation = LL.Separation;

				return Rectangle(outLegLength, angleLength, frontViewCenterX + 0.5 * separation,
				-0.5 * angleLength);
			}
		}

		/// <summary>
		/// Supplies every on/off switch checked by the drawing and dimension passes.
		/// </summary>
		private readonly IViewFilter mFilter;

		protected static readonly Color BoltColor = Colors.SteelBlue;
		protected static readonly Color WeldColor = Colors.LightSeaGreen;
		protected static readonly Color PlateColor = Colors.DarkRed;
		protected static readonly Color BeamColor = Colors.LightGray;

        /// <summary>
        /// Returns the model to draw; it is called on every Model read.
        /// </summary>
        readonly Func<Model> mGetModel;
    }
}

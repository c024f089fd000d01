/*
 * Draws a 2D side view of a fastener withdrawal connection on a WPF canvas: the side member, the
 * main member behind it, the fastener through both, their dimension lines and a load marker. The
 * fastener axis lies along X, with the head at X ≥ 0 and the side member and then the main member
 * stacked toward negative X, all centred on Y = 0. Every geometric property rereads the model
 * through the stored delegate, so polygons are rebuilt on each use. The view filter gates each
 * part and its dimensions, and clicking a part replaces the project's selection with that part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
	/// <summary>Side view of a withdrawal connection: members, fastener and their dimensions.</summary>
	public class
		Graphics : GraphicView2D
	{
		/// <summary>
		/// Both arguments are asserted non-null; the model is fetched through the delegate on every
		/// use, so the drawing always reflects the current project.
		/// </summary>
		/// <summary>
		/// Draws the model of the open project, as the connection type's GraphicsFactory asks.
		/// </summary>
		public Graphics(System.Windows.Controls.Canvas canvas, IViewFilter filter) : this(() => VAC.Controller.GetProject().Model, canvas, filter) { }

		/// <summary>
		/// Lets a caller supply where the model comes from; the public constructor passes the open
		/// project's model.
		/// </summary>
		protected Graphics(Func<Model> getModel, Canvas canvas, IViewFilter filter) : base(canvas, filter)
		{
			filter.AssertObject("filter sent to FWGraphics");
			getModel.AssertObject("getModel sent to FWGraphics");
			mFilter = filter;
			mGetModel = getModel;
		}

		protected override IBox3D ModelExtents()
		{
			var extents = new Box3D();
			// The extents take in all three outlines whatever the filter hides, so toggling parts
			// off does not change them.
			MainBoundary.CornerPoints
				.Concat(SideBoundary.CornerPoints)
				.Concat(FastenerBoundaryFront.SelectMany(b => b.boundary.CornerPoints))
				.TeeSequence(c => extents.ExpandToInclude(c))
				.Execute();
			return extents;
		}

		protected override void Draw()
		{
			DrawMainMember();
			DrawSideMember();
			DrawFastener();
			// The load marker sits on the axis just right of the fastener head, at LoadOffset.
			DrawLoads(0, new Point3D(LoadOffset, 0, 0));
		}

		private void DrawMainMember()
		{
			if (!mFilter.DrawMainMember)
				return;
			DrawPolygon(MainBoundary, this.DrawingOptions(Main.Selected, MainMemberColor), MainHit);
			DrawMainDimensions();
		}

		private void DrawSideMember()
		{
			if (!mFilter.DrawSideMember)
				return;
			// Steel side members are drawn dark red and all others light gray; the main member
			// always uses MainMemberColor.
			var color = Model.SideMember.Material.IsSteel() ? Colors.DarkRed : Colors.LightGray;
			DrawPolygon(SideBoundary, this.DrawingOptions(Side.Selected, color), SideHit);
			DrawSideDimensions();
		}

		private void DrawFastener()
		{
			if (!mFilter.DrawFastener)
				return;
			foreach (var (boundary, color) in FastenerBoundaryFront)
				DrawPolygon(boundary, this.DrawingOptions(Fastener.Selected, color), FastenerHit);
			DrawFastenerDimensions();
		}

		private void DrawMainDimensions()
		{
			if (!mFilter.DrawMainMember || !mFilter.DrawDimensions) return;
			// Member dimensions lie above the parts at +0.6 of TotalHeight, clear of rectangles
			// that reach only half of it; fastener dimensions use the negative offset below.
			var y = DimYOffset;
			var max = MainBoundary.ExtremeMaximum.X;
			var min = MainBoundary.ExtremeMinimum.X;
			Draw(max, y, min, y, GraphicView2D.TextLocation.Top, 1);
		}

		private void DrawSideDimensions()
		{
			if (!mFilter.DrawSideMember || !mFilter.DrawDimensions) return;
			var y = DimYOffset;
			var max = SideBoundary.ExtremeMaximum.X;
			var min = SideBoundary.ExtremeMinimum.X;
			// Main and side dimensions share one offset and factor because their X spans do not
			// overlap, so they sit end to end in one row.
			Draw(max, y, min, y, GraphicView2D.TextLocation.Top, 1);
		}

		private void DrawFastenerDimensions()
		{
			if (!mFilter.DrawFastener || !mFilter.DrawDimensions) return;
			// Each further fastener dimension gets the next factor, which Draw turns into a
			// 25-unit step in the DrawDimension argument.
			var factor = 1d;
			var y = -DimYOffset;
			// With a thread length, a lag screw gets three stacked dimensions: thread without tip
			// from -(Length - TipLength) to -(Length - ThreadLength), then the full thread to the
			// point at -Length, then the overall length. Other fasteners skip the first. Without a
			// thread length, only the overall length is drawn, at factor 1.
			if (Fastener.ThreadLength.HasValue) {
				if (Fastener.Type == WithdrawalType.LagScrew) {
					var min = -(Fastener.Length - Fastener.TipLength.Value);
					var max = -(Fastener.Length - Fastener.ThreadLength.Value);
					Draw(min, y, max, y, GraphicView2D.TextLocation.Bottom, factor);
					factor++;
				}
				var min2 = -(Fastener.Length - Fastener.ThreadLength.Value);
				var max2 = -Fastener.Length;
				Draw(min2, y, max2, y, GraphicView2D.TextLocation.Bottom, factor);
				factor++;
			}
			Draw(0, y, -Fastener.Length, y, GraphicView2D.TextLocation.Bottom, factor);
		}

		private void Draw(double x1, double y1, double x2, double y2, GraphicView2D.TextLocation l, double factor = 1)
		{
			DrawDimension(new Point3D(x1, y1), new Point3D(x2, y2), factor * 25, l);
		}

		// Helpers
		
		private Model Model => mGetModel();
		private WithdrawalMember Main => Model.MainMember;
		private WithdrawalMember Side => Model.SideMember;
		private WithdrawalFastener Fastener => Model.Fastener;

		/// <summary>
		/// Half the summed member thicknesses, raised to 1.25 head diameters when that is larger:
		/// main 3.5 and side 1.5 give 2.5, which a 0.75 head (0.9375) does not exceed.
		/// </summary>
		private double TotalHeight => Math.Max(0.5 * (Main.Thickness + Side.Thickness), 1.25 * Fastener.HeadDiameter);

		/// <summary>
		/// The head rectangle is always yielded, so MaxBy always has corners; the result is the
		/// rightmost fastener X plus 27 / ZoomScaleFactor.
		/// </summary>
		private double LoadOffset => FastenerBoundaryFront
			.SelectMany(b => b.boundary.CornerPoints)
			.MaxBy(e => e.X)
			.X
			+ 27 / ZoomScaleFactor;

		private double DimYOffset => 0.6 * TotalHeight;

		/// <summary>
		/// Spans X from -(Side + Main thickness) to -Side thickness, directly behind the side
		/// member, which spans -Side thickness to 0.
		/// </summary>
		private Polygon3D MainBoundary => Rectangle(-Side.Thickness, Main.Thickness, TotalHeight);

		private Polygon3D SideBoundary => Rectangle(0, Side.Thickness, TotalHeight);

		private IEnumerable<(Polygon3D boundary, Color color)> FastenerBoundaryFront
		{
			get
			{
				// The head is ShaftRadius(2) = 2D/3 wide for lag screws and D/3 otherwise. It runs
				// from X = 0 to that width and is as tall as the head diameter.
				var headWidth = (Fastener.Type == WithdrawalType.LagScrew ? 2d : 1d).Map(ShaftRadius);
				// Lag screws must have a tip length here; other fasteners get a tip 1.866 times
				// the diameter.
				var tip = Fastener.Type == WithdrawalType.LagScrew
					? Fastener.TipLength.Value : 1.866 * Fastener.Diameter;
				yield return (Rectangle(headWidth, headWidth, Fastener.HeadDiameter), FastenerBodyColor);

				// Without a thread length, everything but the tip is shank and thread is 0. In
				// every case shank + thread + tip equals Length: for example, Length 4,
				// ThreadLength 2.5 and tip 0.5 give shank 1.5 and thread 2.
				var shank = Fastener.Length - (Fastener.ThreadLength ?? tip);
				var thread = (Fastener.ThreadLength - tip).GetValueOrDefault();
				// For a fully threaded fastener, one pentagon in thread colour runs from the point
				// at -Length up to X = 0.
				if (DoubleUtility.IsZero(shank)) {
					var threaded = ShaftAndTip(-(thread + tip), -thread, 0);
					// A null polygon is skipped rather than drawn.
					if (threaded != null)
						yield return (threaded, FastenerThreadColor);
				}
				else if (DoubleUtility.IsZero(thread)) {
					// With no thread, one body-coloured pentagon covers shank and tip.
					var plain = ShaftAndTip(-(shank + tip), -shank, 0);
					if (plain != null)
						yield return (plain, FastenerBodyColor);
				}
				else {
					// In the example, the shank rectangle spans -1.5 to 0, and the threaded piece
					// runs from -1.5 to the point at -4, its taper starting at -3.5.
					yield return (Rectangle(0, shank, Fastener.Diameter), FastenerBodyColor);
					var threaded = ShaftAndTip(-(shank + thread + tip), -(shank + thread), -shank);
					if (threaded != null)
						yield return (threaded, FastenerThreadColor);
				}
			}
		}

		/// <summary>
		/// The right edge is at xOffset and the rectangle extends width to the left, centred on Y =
		/// 0.
		/// </summary>
		private Polygon3D Rectangle(double xOffset, double width, double height)
		{
			var heightOver2 = 0.5 * height;
			var result = new Polygon3D();
			result.AddCorner(new Point3D(xOffset - width, heightOver2));
			result.AddCorner(new Point3D(xOffset - width, -heightOver2));
			result.AddCorner(new Point3D(xOffset, -heightOver2));
			result.AddCorner(new Point3D(xOffset, heightOver2), true);
			return result;
		}

		/// <summary>
		/// A pentagon of the fastener diameter: a point on the axis at x1, widening to full width
		/// at x2 and staying full width to x3.
		/// </summary>
		private Polygon3D ShaftAndTip(double x1, double x2, double x3)
		{
			var dsr = 0.5 * Fastener.Diameter;
			return Polygon3D.TryConstructPolygon3D(new IPoint3D[]{new Point3D(x1, 0), new Point3D(x2, -dsr),
				new Point3D(x3, -dsr), new Point3D(x3, dsr), new Point3D(x2, dsr)});
		}

		// Hit-testing

		protected virtual void MainHit(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Select(m => m.Main, e);
		}

		protected virtual void SideHit(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Select(m => m.Side, e);
		}

		protected virtual void FastenerHit(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Select(m => m.Fastener, e);
		}

		/// <summary>
		/// Starts from the current model, clears every selection, marks only the chosen part and
		/// hands the result to the controller. The click is marked handled even when selection is
		/// off, so it bubbles no further.
		/// </summary>
		private void Select(Func<ModelBuilder, Builder> get, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (mAllowSelection) {
				var builder = Model.ToBuilder(); // From this project
				builder.UnselectAll();
				get(builder).Selected = true;
				VAC.Controller.ModifySelection(builder.ToImmutable());
			}
			e.Handled = true;
		}

		private readonly IViewFilter mFilter;
		private readonly Func<Model> mGetModel;

		/// <summary>
		/// Factor times a third of the diameter; factor 2 gives 2D/3.
		/// </summary>
		private double ShaftRadius(double f) => f * Fastener.Diameter / 3;

		protected static readonly Color FastenerBodyColor = Colors.SteelBlue;
		protected static readonly Color FastenerThreadColor = Colors.LightSteelBlue;
		protected static readonly Color MainMemberColor = Colors.Tan;
	}
}

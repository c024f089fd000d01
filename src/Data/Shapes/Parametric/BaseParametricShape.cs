using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// A section given by its dimensions. Its outline is centred on the origin, depth along Y and
	/// width along X; the constructors throw on dimensions that make no shape, with a message fit
	/// for the user.
	/// </summary>
	public abstract class BaseParametricShape
	{
		/// <summary>
		/// The outline of a part as a counter-clockwise polygon; these shapes have one part.
		/// </summary>
		public IPolygon3D OutlinePolygon(int part = 0) =>
			new Polygon3D(Outline().Select(p => (IPoint3D)new Point3D(p.x, p.y)));

		protected abstract IEnumerable<(double x, double y)> Outline();

		/// <summary>
		/// A doubly symmetric outline, counter-clockwise, from its top right quarter given from
		/// the X axis up to the Y axis.
		/// </summary>
		protected static IEnumerable<(double x, double y)> Mirrored(IReadOnlyList<(double x, double y)> quarter)
		{
			var back = Enumerable.Reverse(quarter).ToList();
			return quarter
				.Concat(back.Select(p => (-p.x, p.y)))
				.Concat(quarter.Select(p => (-p.x, -p.y)))
				.Concat(back.Select(p => (p.x, -p.y)));
		}

		protected static void Require(bool condition, string message)
		{
			if (!condition)
				throw new ArgumentException(message);
		}
	}

	/// <summary>
	/// A solid rectangle: depth along Y, width along X.
	/// </summary>
	public class RectangleShape : BaseParametricShape
	{
		public RectangleShape(double depth, double width)
		{
			Require(depth > 0, "The rectangle's depth must be positive.");
			Require(width > 0, "The rectangle's width must be positive.");
			Depth = depth;
			Width = width;
		}

		public double Depth { get; }
		public double Width { get; }

		protected override IEnumerable<(double x, double y)> Outline()
		{
			double x = Width / 2, y = Depth / 2;
			return new[] { (-x, -y), (x, -y), (x, y), (-x, y) };
		}
	}

	/// <summary>
	/// A solid circle, drawn as a regular polygon of 36 sides.
	/// </summary>
	public class CircleShape : BaseParametricShape
	{
		private const int cSides = 36;

		public CircleShape(double diameter)
		{
			Require(diameter > 0, "The circle's diameter must be positive.");
			Diameter = diameter;
		}

		public double Diameter { get; }

		protected override IEnumerable<(double x, double y)> Outline() =>
			Enumerable.Range(0, cSides).Select(i => 2 * Math.PI * i / cSides)
				.Select(a => (Diameter / 2 * Math.Cos(a), Diameter / 2 * Math.Sin(a)));
	}

	/// <summary>
	/// A rolled I-shape with tapered flanges: the flange is tfCenter thick at the web and tfEdge
	/// at its tips; rCenterFillet joins flange and web, rEdgeFillet rounds the inside of the tips.
	/// </summary>
	public class RolledIShape : BaseParametricShape
	{
		private const int cArcSegments = 4;

		public RolledIShape(double d, double bf, double tw, double tfCenter, double tfEdge, double rCenterFillet, double rEdgeFillet = 0)
		{
			Require(d > 0 && bf > 0 && tw > 0 && tfCenter > 0 && tfEdge > 0, "The I-shape's dimensions must be positive.");
			Require(rCenterFillet >= 0 && rEdgeFillet >= 0, "The I-shape's fillet radii can't be negative.");
			Require(tw + 2 * rCenterFillet + 2 * rEdgeFillet <= bf, "The I-shape's web and fillets must fit within its flange width.");
			Require(2 * (tfCenter + rCenterFillet) < d && 2 * tfEdge < d, "The I-shape's flanges and fillets must fit within its depth.");
			Require(rEdgeFillet <= tfEdge, "The I-shape's edge fillet can't be larger than the flange thickness at the edge.");
			Depth = d;
			Width = bf;
			WebThickness = tw;
			FlangeCenterThickness = tfCenter;
			FlangeEdgeThickness = tfEdge;
			CenterFillet = rCenterFillet;
			EdgeFillet = rEdgeFillet;
		}

		public double Depth { get; }
		public double Width { get; }
		public double WebThickness { get; }
		public double FlangeCenterThickness { get; }
		public double FlangeEdgeThickness { get; }
		public double CenterFillet { get; }
		public double EdgeFillet { get; }

		/// <summary>
		/// The top right quarter, from the web up to the corner, mirrored into the other three.
		/// </summary>
		protected override IEnumerable<(double x, double y)> Outline()
		{
			double xw = WebThickness / 2, xe = Width / 2, yt = Depth / 2;
			double yc = yt - FlangeCenterThickness, ye = yt - FlangeEdgeThickness;
			return Mirrored(Arc(xw + CenterFillet, yc - CenterFillet, CenterFillet, Math.PI, Math.PI / 2)
				.Concat(Arc(xe - EdgeFillet, ye + EdgeFillet, EdgeFillet, 1.5 * Math.PI, 2 * Math.PI))
				.Append((xe, yt)).ToList());
		}

		/// <summary>
		/// Points along an arc from angle a0 to a1; a zero radius gives the corner alone.
		/// </summary>
		private static IEnumerable<(double x, double y)> Arc(double cx, double cy, double r, double a0, double a1)
		{
			int n = r > 0 ? cArcSegments : 0;
			for (int i = 0; i <= n; i++)
			{
				double a = a0 + (a1 - a0) * (n == 0 ? 0 : (double)i / n);
				yield return (cx + r * Math.Cos(a), cy + r * Math.Sin(a));
			}
		}
	}

	/// <summary>
	/// A welded or rolled I-shape without fillets, of uniform flange thickness.
	/// </summary>
	public class IShape : BaseParametricShape
	{
		public IShape(double d, double bf, double tf, double tw)
		{
			Require(d > 0 && bf > 0 && tf > 0 && tw > 0, "The I-shape's dimensions must be positive.");
			Require(2 * tf < d, "The I-shape's flanges must be thinner than half its depth.");
			Require(tw <= bf, "The I-shape's web can't be wider than its flanges.");
			Depth = d;
			Width = bf;
			FlangeThickness = tf;
			WebThickness = tw;
		}

		public double Depth { get; }
		public double Width { get; }
		public double FlangeThickness { get; }
		public double WebThickness { get; }

		protected override IEnumerable<(double x, double y)> Outline()
		{
			double xw = WebThickness / 2, xe = Width / 2, yt = Depth / 2, yi = yt - FlangeThickness;
			return Mirrored(new[] { (xw, yi), (xe, yi), (xe, yt) });
		}
	}
}

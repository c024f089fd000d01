using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// Rolled I-shape: M, S and HP (W shapes are DB_WShape).
	/// </summary>
	public class DB_IShape : DB_Shape, I_IShape
	{
		public DB_IShape(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double WebThickness => Value("tw");
		public double FlangeThickness => Value("tf");
		public double Kdes => Value("kdes");
	}

	/// <summary>
	/// Wide-flange shape.
	/// </summary>
	public class DB_WShape : DB_IShape
	{
		public DB_WShape(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }
	}

	/// <summary>
	/// Channel (C and MC), web at the left; x is its centroid from the back of the web.
	/// </summary>
	public class DB_Channel : DB_Shape, IChannel
	{
		public DB_Channel(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double WebThickness => Value("tw");
		public double FlangeThickness => Value("tf");
		public double Kdes => Value("kdes");
		public double? Wno => null;
		public double? SwMax => null;
		public override double CentroidX => Value("x");
		protected override bool IsDoublySymmetric => false;
	}

	/// <summary>
	/// Single angle, heel at the origin, the d leg along y and the bf leg along x. The principal
	/// axes follow from rz and tan(α) of the table.
	/// </summary>
	public class DB_Angle : DB_Shape
	{
		public DB_Angle(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double Thickness => Value("t");
		public double Kdes => Value("kdes");
		public override double CentroidX => Value("x");
		public override double CentroidY => Value("y");
		protected override bool IsDoublySymmetric => false;

		public override double PrincipalAngle => Math.Atan(Value("tan"));
		public override double I2 => Area * Value("rz") * Value("rz");
		public override double I1 => Ix + Iy - I2;
		public override double Ixy => -(I1 - I2) * Math.Sin(PrincipalAngle) * Math.Cos(PrincipalAngle);

		private IEnumerable<(double u, double v)> Corners
		{
			get
			{
				double t = Thickness, c = Math.Cos(PrincipalAngle), s = Math.Sin(PrincipalAngle);
				var points = new[] { (0.0, 0.0), (Width, 0.0), (Width, t), (t, t), (t, Depth), (0.0, Depth) };
				return points.Select(p => (x: p.Item1 - CentroidX, y: p.Item2 - CentroidY))
					.Select(p => (p.x * c + p.y * s, -p.x * s + p.y * c));
			}
		}

		public override double S1Plus => I1 / Corners.Max(p => p.v);
		public override double S1Minus => I1 / -Corners.Min(p => p.v);
		public override double S2Plus => I2 / Corners.Max(p => p.u);
		public override double S2Minus => I2 / -Corners.Min(p => p.u);
	}

	/// <summary>
	/// Tee cut from a W shape, flange at the top; y is the centroid from the flange face.
	/// </summary>
	public class DB_Tee : DB_Shape, ITee
	{
		public DB_Tee(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double WebThickness => Value("tw");
		public double FlangeThickness => Value("tf");
		public double Kdes => Value("kdes");
		public override double CentroidY => Depth - Value("y");
		protected override bool IsDoublySymmetric => false;
	}

	/// <summary>
	/// Rectangular or square HSS; Thickness is the design wall thickness.
	/// </summary>
	public class DB_RectangularTube : DB_Shape, IRectangularTube
	{
		public DB_RectangularTube(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double Thickness => Value("t");
		public double C => Value("C");
		public double B_t => Width / Thickness - 3;
		public double Ht_t => Depth / Thickness - 3;
	}

	/// <summary>
	/// Round HSS or pipe; Depth and Width are the outside diameter.
	/// </summary>
	public class DB_Pipe : DB_Shape, IPipe
	{
		public DB_Pipe(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, values) { }

		public double Thickness => Value("t");
		public double OuterDiameter => Depth;
		public double InnerDiameter => Depth - 2 * Thickness;
		public double C => 2 * (J ?? 0) / OuterDiameter;
		public double D_t => OuterDiameter / Thickness;
	}

	/// <summary>
	/// Solid rectangle (sawn lumber dressed sizes); its properties follow from d and b.
	/// </summary>
	public class DB_Rectangle : DB_Shape, IRectangle
	{
		public DB_Rectangle(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial, Solid(values)) { }

		public bool IsSquare => Depth == Width;

		private static IReadOnlyDictionary<string, double> Solid(IReadOnlyDictionary<string, double> values)
		{
			double d = values["d"], b = values["bf"];
			return new Dictionary<string, double>(values)
			{
				["A"] = b * d, ["Ix"] = b * d * d * d / 12, ["Iy"] = d * b * b * b / 12,
				["Zx"] = b * d * d / 4, ["Zy"] = d * b * b / 4
			};
		}
	}
}

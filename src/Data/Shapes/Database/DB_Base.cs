using System;
using System.Collections.Generic;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// One entry of the shape database, found by name; DefaultMaterial is the short name of the
	/// material the shape is usually made of.
	/// </summary>
	public abstract class DB_Base
	{
		protected DB_Base(string name, string defaultMaterial)
		{
			Name = name;
			DefaultMaterial = defaultMaterial;
		}

		public string Name { get; }

		public string DefaultMaterial { get; }

		public override string ToString() => Name;
	}

	/// <summary>
	/// A database cross section with tabulated properties. Values the table leaves blank read as
	/// 0; the centroid is measured from the left and bottom extremes, x along the width.
	/// </summary>
	public abstract class DB_Shape : DB_Base, ICrossSectionProperties
	{
		private readonly IReadOnlyDictionary<string, double> mValues;

		protected DB_Shape(string name, string defaultMaterial, IReadOnlyDictionary<string, double> values)
			: base(name, defaultMaterial)
		{
			mValues = values;
		}

		protected double Value(string column) => mValues.TryGetValue(column, out double v) ? v : 0.0;

		/// <summary>
		/// The table gives the smaller section modulus, at the farther fibre c; the nearer side
		/// is I over its own distance.
		/// </summary>
		private static double Modulus(double i, double table, double c, double other) =>
			c >= other && table > 0 ? table : i / c;

		#region Dimensions
		public double Depth => Value("d");
		public double Width => Value("bf");
		#endregion

		#region Cross-Section Properties
		public double Area => Value("A");
		public double Ix => Value("Ix");
		public double Iy => Value("Iy");
		public virtual double Ixy => 0.0;
		public double Ip => Ix + Iy;
		public double SxPlus => Modulus(Ix, Value("Sx"), Depth - CentroidY, CentroidY);
		public double SxMinus => Modulus(Ix, Value("Sx"), CentroidY, Depth - CentroidY);
		public double SyPlus => Modulus(Iy, Value("Sy"), Width - CentroidX, CentroidX);
		public double SyMinus => Modulus(Iy, Value("Sy"), CentroidX, Width - CentroidX);
		public double Zx => Value("Zx");
		public double Zy => Value("Zy");
		public double Rx => Math.Sqrt(Ix / Area);
		public double Ry => Math.Sqrt(Iy / Area);
		public virtual double CentroidX => Width / 2;
		public virtual double CentroidY => Depth / 2;

		/// <summary>
		/// Shear centre offsets from the centroid: zero on a doubly symmetric section, else
		/// unknown (null) unless a family gives them.
		/// </summary>
		public virtual double? ShearCenterX => IsDoublySymmetric ? 0.0 : (double?)null;
		public virtual double? ShearCenterY => IsDoublySymmetric ? 0.0 : (double?)null;
		protected virtual bool IsDoublySymmetric => true;

		public IPoint3D PrincipalShearCenter
		{
			get
			{
				if (ShearCenterX is not double x || ShearCenterY is not double y)
					return null;
				double c = Math.Cos(PrincipalAngle), s = Math.Sin(PrincipalAngle);
				return new Point3D(x * c + y * s, -x * s + y * c, 0);
			}
		}

		public double? Ro => ShearCenterX is double x && ShearCenterY is double y
			? Math.Sqrt(x * x + y * y + Ip / Area) : (double?)null;

		public double? H => Ro is double ro && ShearCenterX is double x && ShearCenterY is double y
			? 1 - (x * x + y * y) / (ro * ro) : (double?)null;

		public double? J => mValues.TryGetValue("J", out double v) ? v : (double?)null;
		public double? Cw => mValues.TryGetValue("Cw", out double v) ? v : (double?)null;
		#endregion

		#region Principal Axes
		public virtual double PrincipalAngle => 0.0;
		public virtual double I1 => Ix;
		public virtual double I2 => Iy;
		public double R1 => Math.Sqrt(I1 / Area);
		public double R2 => Math.Sqrt(I2 / Area);
		public virtual double S1Plus => SxPlus;
		public virtual double S1Minus => SxMinus;
		public virtual double S2Plus => SyPlus;
		public virtual double S2Minus => SyMinus;

		/// <summary>
		/// Shear deformation is ignored (0) for database shapes.
		/// </summary>
		public double ShearArea1 => 0.0;
		public double ShearArea2 => 0.0;
		#endregion
	}
}

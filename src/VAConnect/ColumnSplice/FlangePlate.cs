/*
 * Models an immutable splice plate as a rectangle centred on the origin that holds a BoltGroup.
 * Its front, side and section outlines are built lazily on first use. Validation checks positive
 * sizes and strengths, then the bolt group, then whether every bolt hole lies inside the front
 * outline.
 */
using System;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.ColumnSplice
{
	public class FlangePlate : ModelObject
	{
		/// <summary>
		/// Each outline is built on first access and then cached; the plate's fields never change,
		/// so the cached outlines stay valid.
		/// </summary>
		private readonly Lazy<IPolygon3D> mFrontGeometry;
		private readonly Lazy<IPolygon3D> mSideGeometry;
		private readonly Lazy<Polygon3D> mSectionGeometry;
		private readonly string mName;
		private readonly double mLengthX;
		private readonly double mLengthY;
		private readonly double mThickness;
		private readonly double mFy;
		private readonly double mFu;
		private readonly BoltGroup mBoltGroup;

		public FlangePlate(bool selected, string name, double lengthX, double lengthY, double thickness, double fy, double fu, BoltGroup bg)  : base(selected)
		{
			Debugging.AssertString(name, "name sent to FlangePlate");
			Debugging.AssertObject(bg, "boltgroup sent to FlangePlate");
			mName = name;
			mLengthX = lengthX;
			mLengthY = lengthY;
			mThickness = thickness;
			mFy = fy;
			mFu = fu;
			mBoltGroup = bg;
			mFrontGeometry = new Lazy<IPolygon3D>(FrontGeometryConstructor);
			mSideGeometry = new Lazy<IPolygon3D>(SideGeometryConstructor);
			mSectionGeometry = new Lazy<Polygon3D>(SectionGeometryConstructor);
		}

		public FlangePlateBuilder ToBuilder()
		{
			return new FlangePlateBuilder(this);
		}

		public IPolygon3D FrontGeometry => mFrontGeometry.Value;

		public IPolygon3D SideGeometry => mSideGeometry.Value;

		public Polygon3D SectionGeometry => mSectionGeometry.Value;
		
		public string Name => mName;

		public double LengthX => mLengthX;

		public double LengthY => mLengthY;

		public double Thickness => mThickness;

		public double Fy => mFy;

		public double Fu => mFu;

		public BoltGroup BoltGroup => mBoltGroup;

		private IPolygon3D FrontGeometryConstructor()
		{
			// The front outline is LengthX along x by LengthY along y, in the same frame as the
			// bolt coordinates it is tested against.
			return Polygon3D.TryConstructRectangle(-0.5 * LengthX, 0.5 * LengthX, -0.5 * LengthY, 0.5 * LengthY);
		}

		private IPolygon3D SideGeometryConstructor()
		{
			return Polygon3D.TryConstructRectangle(-0.5 * Thickness, 0.5 * Thickness, -0.5 * LengthY, 0.5 * LengthY);
		}

		private Polygon3D SectionGeometryConstructor()
		{
			// The outline is built as thickness by LengthX, then given a quarter turn about global
			// Z through the origin, which leaves LengthX along x and the thickness along y. The
			// null-conditional skips the turn when no rectangle is built.
			var sg = Polygon3D.TryConstructRectangle(-0.5 * Thickness, 0.5 * Thickness, -0.5 * LengthX, 0.5 * LengthX);
			sg?.RotateAbout(Point3D.Origin, 0.5 * Math.PI, Vector3D.GlobalZ);
			return sg;
		}

		public override string IsValid()
		{
			return CheckPositive((mLengthX, nameof(LengthX)), (LengthY, nameof(LengthY)), (Thickness, nameof(Thickness)), (Fy, nameof(Fy)), (Fu, nameof(Fu))) ??
				   BoltGroup.IsValid() ??
				   CheckBoltsFitOnPlate();
		}

		/// <summary>
		/// Each upper and lower bolt becomes a polygon of half its diameter around its location,
		/// and that polygon must lie inside the front outline. With default bolt groups, the outer
		/// row at y = ±4.75 needs LengthY above 2 × (4.75 + half the diameter).
		/// </summary>
		private string CheckBoltsFitOnPlate() 
		{
			return BoltGroup.UpperBolts.Concat(BoltGroup.LowerBolts)
			                .Select(b => new Polygon3D(0.5 * b.Diameter, 25, b))
							.Any(h => !FrontGeometry.IsPolygonContained(h, false))
				? "One or more bolts lie off of the splice plate. Please adjust the geometry."
				: null;
		}
	}
}

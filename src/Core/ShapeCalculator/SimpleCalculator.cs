using System;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.ShapeCalculator
{
	/// <summary>
	/// Section properties of a plain outline, by integrating around its boundary.
	/// </summary>
	public static class SimpleCalculator
	{
		/// <summary>
		/// The area, centroid and centroidal second moments (global axes) of the area's outline.
		/// </summary>
		public static SimpleProperties Calculate(MeshArea area, EventTaskProgress progress, Action checkCancel)
		{
			IPoint3D[] p = area.Boundary.CornerPoints.ToArray();
			double a = 0, sx = 0, sy = 0, ixx = 0, iyy = 0, ixy = 0;

			for (int i = 0; i < p.Length; i++)
			{
				checkCancel();

				IPoint3D u = p[i];
				IPoint3D v = p[(i + 1) % p.Length];
				double cross = u.X * v.Y - v.X * u.Y;

				a += cross / 2;
				sx += (u.X + v.X) * cross / 6;
				sy += (u.Y + v.Y) * cross / 6;
				ixx += (u.Y * u.Y + u.Y * v.Y + v.Y * v.Y) * cross / 12;
				iyy += (u.X * u.X + u.X * v.X + v.X * v.X) * cross / 12;
				ixy += (u.X * v.Y + 2 * u.X * u.Y + 2 * v.X * v.Y + v.X * u.Y) * cross / 24;
			}

			// A clockwise outline integrates to negative values throughout.
			double sign = Math.Sign(a);
			a *= sign;
			sx *= sign;
			sy *= sign;
			ixx *= sign;
			iyy *= sign;
			ixy *= sign;

			double cx = sx / a;
			double cy = sy / a;

			SimpleProperties.Builder result = new SimpleProperties.Builder();
			result[Prop.Area] = a;
			result[Prop.CentroidX] = cx;
			result[Prop.CentroidY] = cy;
			result[Prop.Ix] = ixx - a * cy * cy;
			result[Prop.Iy] = iyy - a * cx * cx;
			result[Prop.Ixy] = ixy - a * cx * cy;

			return result.ToImmutable();
		}
	}
}

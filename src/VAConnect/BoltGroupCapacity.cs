/*
 * Chooses which bolt-group limit-state object to build for a plate and its bolts under an in-plane
 * demand. The sign of each demand component sets a load direction. That direction decides whether
 * a support lies on the side the load points toward, and which edge distance applies: the gap
 * between the outermost bolt and the plate's bounding box on that side. With no vertical demand,
 * or no eccentricity, it builds a perpendicular check for a single-axis load or a theta check for
 * combined X and Y. Any other case goes to the eccentric check with the raw inputs.
 */
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;


namespace IXRARIX.VAConnect
{
	public class BoltGroupCapacity
	{
		private enum LoadDirection
		{
			Up,
			Down,
			Left,
			Right
		}

		/// <summary>
		/// Forwards to the full overload with isConventionalShearTab set to false.
		/// </summary>
		public static BoltGroupBaseLS Check(string element, SteelPlate plate, int plateCount, BoltGroup bolts, int shearPlanes, bool isDeformationConsidered, double eccentricity, double demandX, double demandY,  bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, string loadset, string loadcombo, int loadkey)
		{
			return Check(element, plate, plateCount, bolts, shearPlanes, isDeformationConsidered, false, eccentricity, demandX, demandY, supportAtTop, supportAtBottom, supportAtLeft, supportAtRight, loadset, loadcombo, loadkey);
		}

		public static BoltGroupBaseLS Check(string element, SteelPlate plate, int plateCount, BoltGroup bolts, int shearPlanes, bool isDeformationConsidered, bool isConventionalShearTab,  double eccentricity, double demandX, double demandY,  bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, string loadset, string loadcombo, int loadkey)
		{
			// A zero demandX counts as Right and a zero demandY counts as Down, so zero components
			// still pick a side.
			LoadDirection absDemandX = demandX < 0 ? LoadDirection.Left : LoadDirection.Right;
			LoadDirection absDemandY = demandY > 0 ? LoadDirection.Up : LoadDirection.Down;


			// True when the side the load points toward has a support, e.g. demandX = -5 gives
			// Left, so this follows supportAtLeft.
			bool supportOppositeX = absDemandX == LoadDirection.Left && supportAtLeft || absDemandX == LoadDirection.Right && supportAtRight;
			bool supportOppositeY = absDemandY == LoadDirection.Up && supportAtTop || absDemandY == LoadDirection.Down && supportAtBottom;


			// Bounding boxes use only X and Y, so the plate is treated as an axis-aligned
			// rectangle around its corners.
			var plateMinPoint = new Point3D(plate.Boundary.CornerPoints.Select(s => s.X).Min(), plate.Boundary.CornerPoints.Select(s => s.Y).Min());
			var plateMaxPoint = new Point3D(plate.Boundary.CornerPoints.Select(s => s.X).Max(), plate.Boundary.CornerPoints.Select(s => s.Y).Max());
			var boltMinPoint = new Point3D(bolts.Bolts.Min(b => b.Location.X), bolts.Bolts.Min(b => b.Location.Y));
			var boltMaxPoint = new Point3D(bolts.Bolts.Max(b => b.Location.X), bolts.Bolts.Max(b => b.Location.Y));

			// Example: leftmost bolt X = 1.5 and plate min X = 0 give 1.5 on an unsupported left
			// side, or double.MaxValue if supportAtLeft is set.
			double distanceToMinX = SupportDistance(supportAtLeft, boltMinPoint.X, plateMinPoint.X);
			double distanceToMaxX = SupportDistance(supportAtRight, boltMaxPoint.X, plateMaxPoint.X);
			double distanceToMinY = SupportDistance(supportAtBottom, boltMinPoint.Y, plateMinPoint.Y);
			double distanceToMaxY = SupportDistance(supportAtTop, boltMaxPoint.Y, plateMaxPoint.Y);

			// A zero demandY is tested first, so it wins even when eccentricity is nonzero. If
			// both demands are zero, the perpendicular X branch runs with a zero load.
			if (DoubleUtility.IsZero(eccentricity) || DoubleUtility.IsZero(demandY))
			{
				if (DoubleUtility.IsZero(demandY))
				{
					// Only the edge the load pushes toward matters: demandX = 10 is Right, so the
					// distance to the max-X edge is used.
					double distance = absDemandX == LoadDirection.Right ? distanceToMaxX : distanceToMinX;
					return new BoltGroupPerpendicularLS(element, bolts.Typical, plate.Thickness, plateCount, plate.Fu, demandX, shearPlanes, isDeformationConsidered, supportOppositeX, bolts.CountTotal, bolts.CountY, distance, bolts.SpacingX, loadset, loadcombo, loadkey);
				}
				else if (DoubleUtility.IsZero(demandX))
				{
					double distance = absDemandY == LoadDirection.Up ? distanceToMaxY : distanceToMinY;
					return new BoltGroupPerpendicularLS(element, bolts.Typical, plate.Thickness, plateCount, plate.Fu, demandY, shearPlanes, isDeformationConsidered, supportOppositeY, bolts.CountTotal, bolts.CountX, distance, bolts.SpacingY, loadset, loadcombo, loadkey);
				}
				else
				{
					double distanceX = absDemandX == LoadDirection.Right ? distanceToMaxX : distanceToMinX;
					double distanceY = absDemandY == LoadDirection.Up ? distanceToMaxY : distanceToMinY;
					return new BoltGroupThetaLS(element, bolts.Typical, plate.Thickness, plateCount, plate.Fu, demandX, demandY, shearPlanes, isDeformationConsidered, supportOppositeX, supportOppositeY, bolts.CountX, bolts.CountY, bolts.SpacingX, bolts.SpacingY, distanceX, distanceY, loadset, loadcombo, loadkey);
				}
			}
			else
			{
				// The eccentric check gets the support flags rather than the distances computed
				// above.
				return new BoltGroupEccentricNewLS(element, plate, plateCount, bolts, shearPlanes, isDeformationConsidered, isConventionalShearTab, eccentricity, demandX, demandY, supportAtTop, supportAtBottom, supportAtLeft, supportAtRight, loadset, loadcombo, loadkey);
			}
		}

		/// <summary>
		/// A supported side yields double.MaxValue, so no finite edge distance applies on that
		/// side.
		/// </summary>
		internal static double SupportDistance(bool supported, double boltLocation, double edgeLocation)
		{
			return supported ? double.MaxValue : System.Math.Abs(boltLocation - edgeLocation);
		}

		public static string BuildTitle()
		{
			return "Bolt Group Capacity";
		}

		public static string BuildTitle(string element)
		{
			return BuildTitle() + " - " + element;
		}
	}
}

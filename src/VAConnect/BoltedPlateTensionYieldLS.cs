using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// AISC Design Guide 22 Section 3.3.1 (LRFD)
	/// </summary>
	[Summary("LoadKey", "Length", "Thickness", "PlateCount", "Fy", "Ru", "PhiTimesCapacity", "UnityValue")]
	[DisplayName("Plate Tension Yield")]
	public class BoltedPlateTensionYieldLS : PlateTensionYieldLS
	{
		/// <summary>
		/// Gross section of the plate across the load direction.
		/// </summary>
		public BoltedPlateTensionYieldLS(string element, SteelPlate plate, int plateCount, BoltGroup bolts, double demand,
			IXRARIX.Core.Interfaces.Cartesian loadDirection, string loadset, string loadcombo, int loadkey)
			: base(element, plate.Fy, plate.Thickness, plateCount, plate.CrossSectionArea(loadDirection) / plate.Thickness,
				demand, loadset, loadcombo, loadkey)
		{
		}
	} // BoltedPlateTensionYieldLS
} // IXRARIX.VAConnect

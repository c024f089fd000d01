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
	} // BoltedPlateTensionYieldLS
} // IXRARIX.VAConnect

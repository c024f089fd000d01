/*
 * Wraps connection loads so they can be shown and edited in property grids. UIReaction reads and
 * writes only the shear component of a service-case load through the base UILoad.
 * UIUltimateReaction is a read-only view of a strength-level load that passes through its key,
 * combination, set and shear.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	public class UIReaction : UILoad
	{
		public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac)
		{
		}

		[System.ComponentModel.Description("Shear force applied to the connection")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fv { get => Get(GlobalDOF.DY); set => Set(GlobalDOF.DY, value); }
	}

	public class UIUltimateReaction
	{
		private readonly UltimateLoad mOriginal;

		public UIUltimateReaction(UltimateLoad reaction)
		{
			mOriginal = reaction;
		}

		[System.ComponentModel.DisplayName("Load Key")]
		public string LoadKey => mOriginal.Key.ToString();

		[System.ComponentModel.DisplayName("Load Combination")]
		public string LoadCombination => mOriginal.LoadCombination;

		[System.ComponentModel.Description("The set this load belongs to"),
		System.ComponentModel.DisplayName("Load Set")]
		public string LoadSet => mOriginal.LoadSet;

		/// <summary>
		/// ETUnitRange.ANY_VALUE lets the shown shear be negative. The value comes from the wrapped
		/// load's Fyu.
		/// </summary>
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE),
		System.ComponentModel.Description("Strength level shear force."),
		System.ComponentModel.DisplayName("Fvu")]
		public double Fv => mOriginal.Fyu;
	}
}

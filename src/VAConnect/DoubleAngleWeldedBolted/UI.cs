/*
 * Adapts loads for display in a property grid. UIReaction exposes the service-case shear as Fv,
 * reading and writing the DY degree of freedom of the wrapped load. UIUltimateReaction shows
 * read-only fields of one strength-level load.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
	public class UIReaction : UILoad
	{
		public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac)
		{
		}

		[Units(ETUnit.FORCE_UNIT)]
		[Description("Shear force applied to the connection")]
		public double Fv
		{
			get { return this.Get(GlobalDOF.DY); }
			set { this.Set(GlobalDOF.DY, value); }
		}
	}

	public class UIUltimateReaction
	{
		private readonly UltimateLoad mOriginal;

		public UIUltimateReaction(UltimateLoad reaction)
		{
			this.mOriginal = reaction;
		}

		[DisplayName("Load Key")]
		public string LoadKey => this.mOriginal.Key.ToString();

		[DisplayName("Load Combination")]
		public string LoadCombination => this.mOriginal.LoadCombination;

		[Description("The set this load belongs to")]
		[DisplayName("Load Set")]
		public string LoadSet => this.mOriginal.LoadSet;

		[DisplayName("Fvu")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("Strength level shear force.")]
		public double Fv => this.mOriginal.Fyu;
	}
}

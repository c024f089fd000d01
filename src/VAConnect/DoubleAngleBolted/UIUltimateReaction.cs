using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	/// <summary>
	/// Acts as a basic Ultimate Unit Aware Element Force set
	/// </summary>
	public class UIUltimateReaction
	{
		/// <summary>
		/// Original object
		/// </summary>
		readonly UltimateLoad mOriginal;

        /// <summary>
        /// Read-only view of an ultimate load; every property reads through to it, so values track
        /// the wrapped object.
        /// </summary>
        public UIUltimateReaction(UltimateLoad reaction)
        {
			mOriginal = reaction;
		}
		
		#region Properties

		[DisplayName("Load Key")]
		public string LoadKey => mOriginal.Key.ToString();

		[DisplayName("Load Combination")]
		public string LoadCombination => mOriginal.LoadCombination;

        /// <summary>
        /// Set this loads belongs to
        /// </summary>
        [DisplayName("Load Set"), Description("The set this load belongs to")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// Strength level shear force.
        /// </summary>
		[DisplayName("Fvu")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("Strength level shear force.")]
		public double Fv => mOriginal.Fyu;

        /// <summary>
        /// Strength level axial force.
        /// </summary>
		[DisplayName("Fau")]
		[Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
		[Description("Strength level axial force.")]
		public double Fa => mOriginal.Fxu;

		#endregion
	}
}

/*
 * Read-only grid view of an ultimate load. Every property reads straight from the wrapped
 * UltimateLoad, so the view shows the load's current values and offers no setters.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public class UIUltimateReaction
    {
        /// <summary>
        /// Kept as given, with no copy; every getter reads from it.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        public UIUltimateReaction(UltimateLoad reaction)
        {
            mOriginal = reaction;
        }

        /// <summary>
        /// Load Key for this load
        /// </summary>
        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        /// <summary>
        /// Combo containing this load
        /// </summary>
        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        /// <summary>
        /// Set this load belongs to
        /// </summary>
        [DisplayName("Load Set")]
        [Description("The set this load belongs to")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// ANY_VALUE allows negative forces to be shown. Fv is taken from Fyu, meaning the Y
        /// component.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Strength level shear force.")]
        [DisplayName("Fvu")]
        public double Fv => mOriginal.Fyu;

        /// <summary>
        /// Fa is taken from Fxu, the X component, which matches UIReaction mapping axial force to
        /// DX.
        /// </summary>
        [Description("Strength level axial force.")]
        [DisplayName("Fau")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fa => mOriginal.Fxu;
    }
}

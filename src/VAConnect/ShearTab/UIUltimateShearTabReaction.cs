/*
 * Wraps an UltimateLoad as read-only properties showing its key, combination, set and
 * strength-level shear and axial forces.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.VAConnect.ShearTab
{
    public class UIUltimateShearTabReaction
    {
        /// <summary>
        /// Every property reads through this wrapped load, so the values reflect the load at the
        /// time of each read.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        [Description("The set this load belongs to")]
        [DisplayName("Load Set")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// Shear shows the load's Fyu and axial shows Fxu, the same Y-for-shear and X-for-axial
        /// split as UIShearTabReaction. ANY_VALUE lets negative forces through.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Strength level shear force.")]
        [DisplayName("Fvu")]
        public double Fv => mOriginal.Fyu;

        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Strength level axial force.")]
        [DisplayName("Fau")]
        public double Fa => mOriginal.Fxu;

        public UIUltimateShearTabReaction(UltimateLoad reaction)
        {
            mOriginal = reaction;
        }
    }
}

/*
 * Provides a read-only UI view of one strength-level load, with its key, combination, set, axial
 * force and moment. Each value is read from the wrapped UltimateLoad on every access, so the view
 * always reflects the load's current values. Fa is taken from the load's Fyu value.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BeamOverHSS {

    public class UIBOHUltimateReaction {
        /// <summary>
        /// Every property reads through this reference.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        public UIBOHUltimateReaction(UltimateLoad reaction) {
            mOriginal = reaction;
        }

        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        [DisplayName("Load Set")]
        [Description("The set this load belongs to")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// ANY_VALUE lets negative forces show, since the limit states treat the sign as
        /// meaningful.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [Description("Strength level axial force.")]
        [DisplayName("Fau")]
        public double Fa => mOriginal.Fyu;

        [Description("Strength level moment.")]
        [Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName("Mzu")]
        public double Mz => mOriginal.Mzu;
    }
}

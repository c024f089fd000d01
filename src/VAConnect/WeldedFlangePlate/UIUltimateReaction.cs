/*
 * Read-only view over an UltimateLoad for display. Attributes give each value a display name, a
 * description and a unit, so the values appear with these labels rather than the load's own member
 * names.
 */
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>Ultimate load for Welded Flange Plate. Just to get the right names on things.</summary>
    public class UIUltimateReaction
    {
        private readonly UltimateLoad mOriginal;

        /// <summary>
        /// The load is kept by reference, and every property reads from it.
        /// </summary>
        public UIUltimateReaction(UltimateLoad reaction)
        {
            mOriginal = reaction;
        }

        [DisplayName("Load Key")]
        public string LoadKey
        {
            get => mOriginal.Key.ToString();
        }

        [DisplayName("Load Combination")]
        public string LoadCombination
        {
            get => mOriginal.LoadCombination;
        }

        [DisplayName(@"Load Set")]
        [Description(@"The set this load belongs to")]
        public string LoadSet
        {
            get => mOriginal.LoadSet;
        }

        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName(@"Fvu")]
        [Description(@"Strength level shear force.")]
        public double Fv
        {
            // Shown as Fvu, this is the load's Fyu shear component. Fa below likewise shows Fxu as
            // the axial force.
            get => mOriginal.Fyu;
        }

        [Description(@"Strength level axial force.")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName( @"Fau")]
        public double Fa
        {
            get => mOriginal.Fxu;
        }

        [Description(@"Strength level moment.")]
        [Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        [DisplayName( @"Mzu")]
        public double Mz
        {
            get => mOriginal.Mzu;
        }
    }
}

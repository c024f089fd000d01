/*
 * Read-only display wrapper over one UltimateLoad. Each property forwards to the wrapped load at
 * every read, so it shows the load's current values. The attributes supply display names,
 * descriptions and units. The forces and moments allow any sign, and with no setters the values
 * cannot be edited through the wrapper.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.VAConnect.BasePlate
{
    public class UIUltimateColumnReaction
    {
        private readonly UltimateLoad mOriginal;
        public UIUltimateColumnReaction(UltimateLoad reaction) => mOriginal = reaction;

        [DisplayName("Load Key")]
        public string LoadKey
        {
            // The key is shown through its ToString form.
            get => mOriginal.Key.ToString();
        }

        [DisplayName("Load Combination")]
        public string LoadCombination
        {
            get => mOriginal.LoadCombination;
        }

        [Description("The set this load belongs to")]
        [DisplayName("Load Set")]
        public string LoadSet
        {
            get => mOriginal.LoadSet;
        }

        [Description("Strength level force in the X direction.")]
        [DisplayName("Fxu")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fx
        {
            get => mOriginal.Fxu;
        }

        [Description("Strength level force in the Y direction.")]
        [DisplayName("Fyu")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fy
        {
            get => mOriginal.Fyu;
        }

        [Description("Strength level force in the Z direction.")]
        [DisplayName("Fzu")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fz
        {
            get => mOriginal.Fzu;
        }

        [Description("Strength level moment about the X axis.")]
        [DisplayName("Mxu")]
        [Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public double Mx
        {
            get => mOriginal.Mxu;
        }

        [Description("Strength level moment about the Y axis.")]
        [DisplayName("Myu")]
        [Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public double My
        {
            get => mOriginal.Myu;
        }
    }
}

/*
 * Read-only wrapper that shows one UltimateLoad in the property view. It passes the load's key,
 * combination, set and four strength-level components through unchanged.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class UIColSpliceUltimateReaction
    {
        /// <summary>
        /// The wrapped load is kept as given, and each property reads it on every access, so the
        /// view always shows the current state of that object.
        /// </summary>
        private readonly UltimateLoad mOriginal;

        public UIColSpliceUltimateReaction(UltimateLoad reaction)
        {
            mOriginal = reaction;
        }

        /// <summary>
        /// The key is shown as its ToString text.
        /// </summary>
        [DisplayName("Load Key")]
        public string LoadKey => mOriginal.Key.ToString();

        [DisplayName("Load Combination")]
        public string LoadCombination => mOriginal.LoadCombination;

        [Description("The set this load belongs to"),
         DisplayName("Load Set")]
        public string LoadSet => mOriginal.LoadSet;

        /// <summary>
        /// The properties are renamed from Fxu, Fyu, Fzu and Mxu to Fux, Fuy, Fuz and Mux, and
        /// ANY_VALUE marks them as taking values of either sign.
        /// </summary>
        [DisplayName("Fux"),
        Description("Strength level shear force in the global X-direction."),
        Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fux => mOriginal.Fxu;

        [DisplayName("Fuy"),
        Description("Strength level shear force in the global Y-direction."),
        Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fuy => mOriginal.Fyu;

        [DisplayName("Fuz"),
        Description("Strength level axial force in the global Z-direction."),
        Units(ETUnit.FORCE_UNIT, ETUnitRange.ANY_VALUE)]
        public double Fuz => mOriginal.Fzu;

        [DisplayName("Mux"),
        Description("Strength level moment about the global X-axis."),
        Units(ETUnit.MOMENT_UNIT, ETUnitRange.ANY_VALUE)]
        public double Mux => mOriginal.Mxu;
    }
}

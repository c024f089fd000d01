using System.Collections.Generic;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Preferences;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// Preference values shared by <see cref="WoodBoltedShearProjectBuilder"/> and
    /// <see cref="WoodBoltedShearProject"/>.
    /// </summary>
    public static class WBSPreferences
    {
        /// <summary>
        /// The yield strength of the bolt.
        /// </summary>
        public static readonly PhysicalPreference BoltFy = new PhysicalPreference("Bolt Yield Strength", 45, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// The bolt sizes, options support.
        /// </summary>
        public static readonly OptionPreference<BoltDiameter> BoltDia = new OptionPreference<BoltDiameter>("Bolt Diameter", 4, BoltUtilities.BoltSizes, t => BoltUtilities.Name(t));

        /// <summary>
        /// When true, bolts built from these preferences report the root diameter as their design
        /// diameter.
        /// </summary>
        public static readonly BoolPreference UseRootDia = new BoolPreference("Use Root Diameter?", false);

        /// <summary>
        /// Whether this is a single or double shear connetion.
        /// </summary>
        public static readonly BoolPreference DoubleShear = new BoolPreference("Double Shear Connection?", false);

        /// <summary>
        /// All of the individual preference items as a convenience for passing them to a
        /// preference menu.
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            // Yield order sets the order the items appear in the preference menu.
            yield return BoltFy;
            yield return BoltDia;
            yield return UseRootDia;
            yield return DoubleShear;        
        }
    }
}

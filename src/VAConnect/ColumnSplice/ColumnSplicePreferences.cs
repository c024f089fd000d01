/*
 * Defines the column splice defaults as static preference items: bolt material, thread type and
 * bolt diameter as option lists, plus end plate Fy and Fu as stress values that must be positive.
 * Preferences yields all five in a fixed order.
 */
using IXRARIX.Data.Preferences;
using System.Collections.Generic;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public static class ColumnSplicePreferences
    {
        public static readonly OptionPreference<BoltMaterial> BoltType
               = new OptionPreference<BoltMaterial>("Bolt Type", 1, BoltUtilities.BoltMaterials, (t) => BoltUtilities.Name(t));
        public static readonly OptionPreference<Threads> ThreadType
            = new OptionPreference<Threads>("Thread Type", 0, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));
        public static readonly OptionPreference<BoltDiameter> BoltSize
            = new OptionPreference<BoltDiameter>("Bolt Diameter", 4, BoltUtilities.BoltSizes, t => BoltUtilities.Name(t));
        /// <summary>
        /// The default 36.0 is a stress value, and the POSITIVE_VALUE range keeps it above zero.
        /// </summary>
        public static readonly PhysicalPreference FlangePlateFy
            = new PhysicalPreference("End Plate Fy", 36.0, Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE);
        public static readonly PhysicalPreference FlangePlateFu
            = new PhysicalPreference("End Plate Fu", 58.0, Core.Units.ETUnit.STRESS_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// It yields the static instances themselves rather than copies, so changes made through
        /// the returned items are also seen through the fields above.
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            yield return BoltType;
            yield return ThreadType;
            yield return BoltSize;
            yield return FlangePlateFy;
            yield return FlangePlateFu;
        }
    }
}

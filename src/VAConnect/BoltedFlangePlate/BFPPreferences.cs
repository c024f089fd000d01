using System.Collections.Generic;
using IXRARIX.Data.Preferences;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// These are the defaults for new bolted flange plate connections; the option defaults are
    /// given as the enum's int value (its index in the list), the bolt material, listed by name,
    /// as the value itself.
    /// </summary>
    public static class BFPPreferences
    {
        /// <summary>
        /// Preference for bolt type (material group 1, 2, etc...)
        /// </summary>
        public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>(
                          "Flange Bolt Type", BoltMaterial.Group120, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));

        /// <summary>
        /// Preference for thread included/excluded from shear plane
        /// </summary>
        public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>(
                          "Flange Thread Type", (int)Threads.N, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));

        /// <summary>
        /// Preference for bolt size (Diameter)
        /// </summary>
        public static readonly OptionPreference<BoltDiameter> BoltSize = new OptionPreference<BoltDiameter>(
                          "Flange Bolt Diameter", (int)BoltDiameter.D0750, BoltUtilities.BoltSizes, t => BoltUtilities.Name(t));

        /// <summary>
        /// Preference for default gauge of vertical bolt rows
        /// </summary>
        public static readonly PhysicalPreference BoltGauge = new PhysicalPreference(
                                      "Flange Bolt Gauge", 4.0, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Preference for flange plate thickness
        /// </summary>
        public static readonly PhysicalPreference FlangePlateThickness = new PhysicalPreference(
                                      "Flange Plate Thickness", 0.75, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Preference for flange plate yield stress
        /// </summary>
        public static readonly PhysicalPreference FlangePlateFy = new PhysicalPreference(
                                      "Flange Plate Fy", 36.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Preference for flange plate ultimate stress
        /// </summary>
        public static readonly PhysicalPreference FlangePlateFu = new PhysicalPreference(
                                      "Flange Plate Fu", 58.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Preference for weld capacity
        /// </summary>
        public static readonly PhysicalPreference WeldFexx = new PhysicalPreference(
                                      "Weld Fexx", 70.0, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Preference for weld thickness
        /// </summary>
        public static readonly PhysicalPreference WeldSize = new PhysicalPreference(
                                      "Weld Size", 0.375, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Get a list of flange plate related preferences
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            yield return BoltType;
            yield return ThreadType;
            yield return BoltSize;
            yield return BoltGauge;

            yield return FlangePlateThickness;
            yield return FlangePlateFy;
            yield return FlangePlateFu;

            yield return WeldFexx;
            yield return WeldSize;
        }

    }
}

/*
 * Declares the user-editable defaults for a new bolted end plate connection: bolt material, thread
 * condition and diameter, end plate thickness and strengths, and flange and web weld type,
 * electrode strength and size. Each default is a static preference object, built once when the
 * class is first used. Preferences() hands all twelve of them to callers in a fixed order. The
 * option preferences show their choices through BoltUtilities names.
 */
namespace IXRARIX.VAConnect.BoltedEndPlate
{
    using System.Collections.Generic;
    using IXRARIX.Data.Preferences;
    public static class BEPPreferences
    {
        /// <summary>
        /// Defaults are given as the enum's int value (its index in the list) or, for the bolt
        /// materials, which are listed by name, as the value itself; shown through BoltUtilities names.
        /// </summary>
        public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>(
            "Bolt Type", BoltMaterial.Group120, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));

        /// <summary>
        /// Threads.N is cast to int here, as is BoltDiameter below, while BoltType above passes the
        /// enum value itself.
        /// </summary>
        public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>(
            "Thread Type", (int)Threads.N, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));

        public static readonly OptionPreference<BoltDiameter> BoltSize = new OptionPreference<BoltDiameter>(
            "Bolt Diameter", (int)BoltDiameter.D0750, BoltUtilities.BoltSizes, t => BoltUtilities.Name(t));

        /// <summary>
        /// Lengths use the small length unit and must be positive. The stresses below use the
        /// stress unit under the same rule.
        /// </summary>
        public static readonly PhysicalPreference EndPlateThickness = new PhysicalPreference(
            "End Plate Thickness", 0.75, IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference EndPlateFy = new PhysicalPreference(
            "End Plate Fy", 36.0, IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference EndPlateFu = new PhysicalPreference(
            "End Plate Fu", 58.0, IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// The flange weld defaults to CJP and the web weld does not. Each flag has its own
        /// separate Fexx and size preferences.
        /// </summary>
        public static readonly BoolPreference FlangeWeldCJP = new BoolPreference(
            "Flange Weld CJP?", true);

        public static readonly PhysicalPreference FlangeWeldFexx = new PhysicalPreference(
            "Flange Weld Fexx", 70.0, IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference FlangeWeldSize = new PhysicalPreference(
            "Flange Weld Size", 0.3125, IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        public static readonly BoolPreference WebWeldCJP = new BoolPreference(
            "Web Weld CJP?", false);

        public static readonly PhysicalPreference WebWeldFexx = new PhysicalPreference(
            "Web Weld Fexx", 70.0, IXRARIX.Core.Units.ETUnit.STRESS_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference WebWeldSize = new PhysicalPreference(
            "Web Weld Size", 0.3125, IXRARIX.Core.Units.ETUnit.LENGTH_SMALL_UNIT, IXRARIX.Core.Units.ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// Every enumeration yields the same static instances, so a change made through one
        /// caller's items is seen by all others.
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            yield return BoltType;
            yield return ThreadType;
            yield return BoltSize;
            yield return EndPlateThickness;
            yield return EndPlateFy;
            yield return EndPlateFu;
            yield return FlangeWeldCJP;
            yield return FlangeWeldFexx;
            yield return FlangeWeldSize;
            yield return WebWeldCJP;
            yield return WebWeldFexx;
            yield return WebWeldSize;
        }
    }
}

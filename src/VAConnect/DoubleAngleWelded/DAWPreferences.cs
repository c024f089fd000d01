/*
 * Declares the user-adjustable defaults for a double angle welded connection: angle thickness and
 * steel strengths, plus the filler-metal strength and fillet size for the support-side and
 * beam-side welds. Each value is a static PhysicalPreference made from a display name, a default,
 * a unit category and a positive-only range. Preferences() hands all seven out in a fixed order.
 */
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    using System.Collections.Generic;

    using IXRARIX.Core.Pipeline;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Preferences;
    using IXRARIX.Core.Interfaces;

    public static class DAWPreferences
    {
        /// <summary>
        /// Each preference is static readonly, so the object is built once and every reader shares
        /// it, including the enumeration returned by Preferences(); the string argument is its
        /// display name.
        /// </summary>
        public static readonly PhysicalPreference DoubleAngleThickness =
            new PhysicalPreference(
                "Double Angle Thickness",
                0.25,
                ETUnit.LENGTH_SMALL_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference DoubleAngleFy =
            new PhysicalPreference(
                "Double Angle Fy",
                36.0,
                ETUnit.STRESS_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference DoubleAngleFu =
            new PhysicalPreference(
                "Double Angle Fu",
                58.0,
                ETUnit.STRESS_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference SupportWeldFexx =
            new PhysicalPreference(
                "Support Weld Fexx",
                70.0,
                ETUnit.STRESS_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference SupportWeldSize =
            new PhysicalPreference(
                "Support Weld Size",
                0.1875,
                ETUnit.LENGTH_SMALL_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference BeamWeldFexx =
            new PhysicalPreference(
                "Beam Weld Fexx",
                70.0,
                ETUnit.STRESS_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        public static readonly PhysicalPreference BeamWeldSize =
            new PhysicalPreference(
                "Beam Weld Size",
                0.1875,
                ETUnit.LENGTH_SMALL_UNIT,
                ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and each enumeration yields
        /// the same seven shared instances in declaration order. A new preference must be declared
        /// above and also added here to be listed.
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            yield return DoubleAngleThickness;
            yield return DoubleAngleFy;
            yield return DoubleAngleFu;
            yield return SupportWeldFexx;
            yield return SupportWeldSize;
            yield return BeamWeldFexx;
            yield return BeamWeldSize;
        }
    }
}

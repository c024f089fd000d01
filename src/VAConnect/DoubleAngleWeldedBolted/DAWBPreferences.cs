/*
 * Declares the default preferences for the double angle welded/bolted connection. There are two
 * option lists, bolt material and thread type, each shown through the BoltUtilities name function.
 * There are five physical values with units, limited to positive values: angle thickness, angle Fy
 * and Fu, weld Fexx and weld size. Preferences() hands them out in one fixed order.
 */
using System.Collections.Generic;

using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    /// <summary>
    /// Wrapper class of controlling the VAConnect double angle welded/bolted connection preferences
    /// </summary>
    public static class DAWBPreferences
    {
        /// <summary>
        /// The option list comes from BoltUtilities.BoltMaterials, and each entry is labelled with
        /// BoltUtilities.Name.
        /// </summary>
        public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>("Bolt Type", 1, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));
        public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>("Thread Type", 0, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));

        /// <summary>
        /// Numeric defaults are given in the stated units. For example, 0.25 is a small length and
        /// 36 is a stress. POSITIVE_VALUE keeps user entries above zero.
        /// </summary>
        public static readonly PhysicalPreference DoubleAngleThickness = new PhysicalPreference("Double Angle Thickness", 0.25, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE, -1);
        public static readonly PhysicalPreference DoubleAngleFy = new PhysicalPreference("Double Angle Fy", 36, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE, -1);
        public static readonly PhysicalPreference DoubleAngleFu = new PhysicalPreference("Double Angle Fu", 58, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE, -1);

        public static readonly PhysicalPreference WeldFexx = new PhysicalPreference("Weld Fexx", 70, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE, -1);
        public static readonly PhysicalPreference WeldSize = new PhysicalPreference("Weld Size", 0.1875, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE, -1);

        /// <summary>
        /// Gets the standard preferences for this connection
        /// </summary>
        public static IEnumerable<IPreferenceItem> Preferences()
        {
            // Items are yielded in declaration order, so callers that list or store preferences
            // see bolt settings first, then angle material, then weld values.
            yield return BoltType;
            yield return ThreadType;
            yield return DoubleAngleThickness;
            yield return DoubleAngleFy;
            yield return DoubleAngleFu;
            yield return WeldFexx;
            yield return WeldSize;
        }
    }
}

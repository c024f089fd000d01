/*
 * Declares the user preferences for double-angle bolted connections. Bolt material and thread type
 * are option lists named through BoltUtilities; angle thickness, Fy and Fu are positive physical
 * values with units. Preferences yields all five in a fixed order.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	public static class DABPreferences
	{
        #region Fields
        /// <summary>
        /// Defaults are Group120 and N; BoltBuilder's default constructor reads the Current value
        /// of both.
        /// </summary>
        public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>("Bolt Type", BoltMaterial.Group120, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));
        public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>("Thread Type", Threads.N, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));

        public static readonly PhysicalPreference DoubleAngleThickness = new PhysicalPreference("Double Angle Thickness", 0.25, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly PhysicalPreference DoubleAngleFy = new PhysicalPreference("Double Angle Fy", 36, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        public static readonly PhysicalPreference DoubleAngleFu = new PhysicalPreference("Double Angle Fu", 58, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
        #endregion
        public static IEnumerable<IPreferenceItem> Preferences()
        {
	        yield return BoltType;
	        yield return ThreadType;
	        yield return DoubleAngleThickness;
	        yield return DoubleAngleFy;
	        yield return DoubleAngleFu;
        }
	}
}

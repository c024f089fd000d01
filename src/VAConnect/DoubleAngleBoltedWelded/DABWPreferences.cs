/*
 * Holds the user-adjustable defaults for this connection: bolt material and thread type chosen
 * from BoltUtilities lists, plus angle thickness, angle Fy and Fu, weld Fexx and weld size as
 * positive physical quantities tagged with a unit category. Preferences() yields all seven items
 * in a fixed order for a caller to enumerate.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;
using System.Collections.Generic;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  public static class DABWPreferences
  {
    public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>("Bolt Type", 1, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));
    public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>("Thread Type", 0, BoltUtilities.ThreadTypes, t => BoltUtilities.Name(t));
    public static readonly PhysicalPreference DoubleAngleThickness = new PhysicalPreference("Double Angle Thickness", 0.25, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
    public static readonly PhysicalPreference DoubleAngleFy = new PhysicalPreference("Double Angle Fy", 36, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
    public static readonly PhysicalPreference DoubleAngleFu = new PhysicalPreference("Double Angle Fu", 58, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
    public static readonly PhysicalPreference WeldFexx = new PhysicalPreference("Weld Fexx", 70, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);
    public static readonly PhysicalPreference WeldSize = new PhysicalPreference("Weld Size", 0.1875, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);
    /// <summary>
    /// Being an iterator, it runs only when enumerated and each time yields the same seven static
    /// instances, not copies of them.
    /// </summary>
    public static IEnumerable<IPreferenceItem> Preferences()
    {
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

/*
 * Declares the shear-tab default settings as static preference objects, each with a display name,
 * a default value and either a unit category or a list of allowed options. Builders read their
 * current values when creating new bolts, welds and models. Preferences lists all eight settings
 * for a preferences display.
 */
using System;
using System.Collections.Generic;

using IXRARIX.Data.Preferences;
using IXRARIX.Core.Units;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.ShearTab
{
  public static class ShearTabPreferences
  {
    /// <summary>
    /// The bolt type and thread options are limited to the BoltUtilities lists, with each choice
    /// shown by its BoltUtilities.Name.
    /// </summary>
    public static readonly OptionPreference<BoltMaterial> BoltType = new OptionPreference<BoltMaterial>("Bolt Type", BoltMaterial.Group120,
      BoltUtilities.BoltMaterials,
      t =>BoltUtilities.Name( t));

    public static readonly OptionPreference<Threads> ThreadType = new OptionPreference<Threads>("Thread Type", Threads.N,
      BoltUtilities.ThreadTypes,
      t => BoltUtilities.Name(t));

    /// <summary>
    /// Each numeric default carries an ETUnit category, so its value is interpreted and shown in
    /// that kind of unit.
    /// </summary>
    public static readonly PhysicalPreference TabThickness = new PhysicalPreference("Shear Tab Thickness", 0.25, ETUnit.LENGTH_SMALL_UNIT);

    public static readonly PhysicalPreference TabFy = new PhysicalPreference("Shear Tab Fy", 36.0, ETUnit.STRESS_UNIT);

    public static readonly PhysicalPreference TabFu = new PhysicalPreference("Shear Tab Fu", 58.0, ETUnit.STRESS_UNIT);

    public static readonly PhysicalPreference WeldFexx = new PhysicalPreference("Weld Fexx", 70.0, ETUnit.STRESS_UNIT);

    public static readonly PhysicalPreference WeldSize = new PhysicalPreference("Weld Size", 0.1875, ETUnit.LENGTH_SMALL_UNIT);

    public static readonly BoolPreference DoubleSidedWeld = new BoolPreference("Double Sided Weld", true);

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1024:Use properties where appropriate", Justification = "API points to a method")]
    public static System.Collections.Generic.IEnumerable<IPreferenceItem> Preferences()
    {
      // The yield order sets the order in the listing, and a new preference only appears there if
      // it is also yielded here.
      yield return BoltType;
      yield return ThreadType;
      yield return TabThickness;
      yield return TabFy;
      yield return TabFu;
      yield return WeldFexx;
      yield return WeldSize;
      yield return DoubleSidedWeld;
    }
  }
}

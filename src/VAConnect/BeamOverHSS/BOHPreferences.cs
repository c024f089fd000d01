using System.Collections.Generic;
using IXRARIX.Data.Preferences;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.BeamOverHSS;

/// <summary>
/// Preferences for BOH calcuations.
/// </summary>
public static class BOHPreferences
{
    #region Preferences

    /// <summary>
    /// The type of bolt to be used when designing
    /// </summary>
    public static readonly OptionPreference<BoltMaterial> BoltType = new("Bolt Type", 1, BoltUtilities.BoltMaterials, t => BoltUtilities.Name(t));

    /// <summary>
    /// The size of bolt to use.
    /// </summary>
    public static readonly OptionPreference<BoltDiameter> BoltSize = new("Bolt Diameter", 4, BoltUtilities.BoltSizes, t => BoltUtilities.Name(t));

    /// <summary>
    /// Cap plate thickness
    /// </summary>
    public static readonly PhysicalPreference CapPlateThickness = new("Cap Plate Thickness", 0.5, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

    /// <summary>
    /// The cap plate yield strength.
    /// </summary>
    public static readonly PhysicalPreference CapPlateFy = new("Cap Plate Fy", 36, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

    /// <summary>
    /// The cap plate ultimate strength.
    /// </summary>
    public static readonly PhysicalPreference CapPlateFu = new("Cap Plate Fu", 58, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

    /// <summary>
    /// Shear strength of the filler metal (Fexx).
    /// </summary>
    public static readonly PhysicalPreference Fexx = new("Weld Fexx", 70, ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE);

    /// <summary>
    /// Weld size.
    /// </summary>
    public static readonly PhysicalPreference WeldSize = new("Weld Size", 0.125, ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);


    /// <summary>
    /// A Enumerable of all BOH preferences.
    /// </summary>
    public static IEnumerable<IPreferenceItem> Preferences()
    {
        yield return BoltType;
        yield return BoltSize;
            
        yield return CapPlateThickness;
        yield return CapPlateFy;
        yield return CapPlateFu;

        yield return Fexx;
        yield return WeldSize;
    }

    #endregion
}

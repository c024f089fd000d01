using System.ComponentModel;

using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect.BoltedFlangePlate {
  /// <summary>Proxy class exposing browsable <see cref="UltimateLoad"/> information to the properties panel in the UI.</summary>
  public class UIUltimateReaction {
    /// <summary>
    /// Read-only wrapper: every property reads straight from this load and none can be set from the
    /// grid.
    /// </summary>
    private readonly UltimateLoad mOriginal;

    /// <summary>Create a UI view.</summary>
    /// <param name="reaction">Original load on which to base this view.</param>
    public UIUltimateReaction(UltimateLoad reaction) => mOriginal = reaction;

    /// <summary>The load's key which also specificies its load case and number corresponding to the one in the model file.</summary>
    [DisplayName("Load Key")]
    public string LoadKey => mOriginal.Key.ToString();

    /// <summary>The load combination identifier.</summary>
    [DisplayName("Load Combination")]
    public string LoadCombination => mOriginal.LoadCombination;

    /// <summary>Describes what the load set refers to.</summary>
    [DisplayName("Load Set")]
    [Description("The set this load belongs to")]
    public string LoadSet => mOriginal.LoadSet;

    /// <summary>The strength level shear.</summary>
    [Description("Strength level shear force.")]
    [DisplayName("Fvu")]
    [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
    public double Fv => mOriginal.Fyu;

    /// <summary>The strength level axial load.</summary>
    [Description("Strength level axial force.")]
    [Units(Core.Units.ETUnit.FORCE_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
    [DisplayName("Fau")]
    public double Fa => mOriginal.Fxu;

    /// <summary>The strength level moment.</summary>
    [Description("Strength level moment.")]
    [Units(Core.Units.ETUnit.MOMENT_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
    [DisplayName("Mzu")]
    public double Mz => mOriginal.Mzu;
  }
}

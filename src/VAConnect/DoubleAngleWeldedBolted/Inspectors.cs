/*
 * Supplies the property inspector for the current selection by handing an ordered set of inspector
 * factories to InspectorUtilities.Current. The beam, double angle and support factories each wrap
 * a builder taken from the project model and commit edits through Model.With. The dialog callbacks
 * pass the same remembered shape and material by ref, so values stored there carry over from one
 * dialog to the next.
 */
using System;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
  public static class Inspectors
  {
    /// <summary>
    /// Each entry is a factory, so nothing is built until InspectorUtilities.Current calls it; the
    /// settings inspector is the last entry.
    /// </summary>
    private static readonly Func<Inspector>[] mInspectors = new[]
    {
      () => CxnInspector<CopedBeamBuilder>.TryConstruct(DAWBSpecific.Instance.DisplayBeam(), c => Model.With(c.ToImmutable()), BeamDialog),
      () => CxnInspector<DoubleAngleWeldedBoltedBuilder>.TryConstruct(Model.DoubleAngleWeldedBolted.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial),
      () => CxnInspector<SupportBuilder>.TryConstruct(Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial),
      () => SettingsInspector.TryConstruct()
    };

    /// <summary>
    /// Shared across every beam dialog call; written through the ref parameter of
    /// InspectorUtilities.BeamDialog.
    /// </summary>
    private static DB_Base mLastShape;

    /// <summary>
    /// Shared by both BeamDialog and SetMaterial, so a material picked for one part is what the
    /// next dialog receives.
    /// </summary>
    private static Steel mLastMaterial;

    public static Inspector Current()
    {
      return InspectorUtilities.Current(mInspectors);
    }

    /// <summary>
    /// Read from the controller on each use, so the factories and commit lambdas act on whichever
    /// project is current when they run.
    /// </summary>
    private static Model Model => VAC.Controller.GetProject().Model;

    private static void BeamDialog(CopedBeamBuilder beam, string property)
    {
      InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, includeC: false);
      // Runs after the dialog so IsChannel follows the shape it left behind; a null or non-channel
      // shape sets it false.
      beam.IsChannel = mLastShape is DB_Channel;
    }

    private static void SetMaterial(IBuildSteel builder, string property)
    {
      InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
    }
  }
}

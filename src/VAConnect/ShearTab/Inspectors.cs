/*
 * Supplies the property inspector for the shear-tab connection by passing an ordered list of
 * inspector factories to InspectorUtilities.Current, which chooses among them. Each builder-based
 * factory starts from a builder of part of the current model and writes every edit back by
 * replacing the model through Model.With. The beam and material dialogs remember the last chosen
 * shape and steel in static fields, so a later dialog starts from the previous choice.
 */
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;
using System;

namespace IXRARIX.VAConnect.ShearTab
{
    public static class Inspectors
    {
        /// <summary>
        /// Each factory is a lambda, so Model is read when the factory runs rather than when the
        /// array is built, and it always works on the current project's model; the weld entry gets
        /// no dialog callback.
        /// </summary>
        private static readonly Func<IXRARIX.UI.Inspector.Inspector>[] mInspectors =
        {
            () => CxnInspector<CopedBeamBuilder>.TryConstruct(
                    STSpecific.Instance.DisplayBeam(), (c) => Model.With(c.ToImmutable()), BeamDialog),

            () => CxnInspector<ShearTabBuilder>.TryConstruct(
                    Model.Tab.ToBuilder(),
                    (c) => Model.With(c.ToImmutable()),
                    SetMaterial),

            () => CxnInspector<SupportBuilder>.TryConstruct(
                    Model.Support.ToBuilder(), 
                    (p) => Model.With(p.ToImmutable()), 
                    SetMaterial),

            () => CxnInspector<WeldBuilder>.TryConstruct(
                    Model.Weld.ToBuilder(), 
                    (a) => Model.With(a.ToImmutable())),

            SettingsInspector.TryConstruct
        };

        public static IXRARIX.UI.Inspector.Inspector Current()
        {
            return InspectorUtilities.Current(mInspectors);
        }

        /// <summary>
        /// Passed by ref to InspectorUtilities so the dialogs can both read and replace these
        /// values between calls.
        /// </summary>
        private static DB_Base mLastShape;
        private static Steel mLastMaterial;
        /// <summary>
        /// Re-fetched on every access, so a project switch is seen immediately.
        /// </summary>
        private static IXRARIX.VAConnect.ShearTab.Model Model => VAC.Controller.GetProject().Model;

        private static void BeamDialog(CopedBeamBuilder beam, string property)
        {
            InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, true);
            // Runs after the dialog so the channel flag follows the shape just chosen; a null or
            // non-channel shape gives false.
            beam.IsChannel = mLastShape is DB_Channel;
        }
        private static void SetMaterial(IBuildSteel builder, string property)
        {
            InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
        }
    }
}

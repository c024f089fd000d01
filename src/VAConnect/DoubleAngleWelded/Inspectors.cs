/*
 * Lists inspector factories in a fixed order (beam, double angle welded part, support, settings)
 * and lets InspectorUtilities.Current choose from them. Each part inspector writes edits back by
 * replacing that part in the project's model through Model.With. The beam and material dialogs
 * pass the static last shape and last material by reference, so these values are kept across calls
 * and shared between inspectors.
 */
using System;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    public static class Inspectors
    {
        private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
        {
            () => CxnInspector<CopedBeamBuilder>.TryConstruct(DAWSpecific.Instance.DisplayBeam(),  c => Model.With(c.ToImmutable()), BeamDialog),
            () => CxnInspector<DoubleAngleWeldedBuilder>.TryConstruct(Model.DoubleAngleWelded.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial),
            () => CxnInspector<SupportBuilder>.TryConstruct(Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial),
            SettingsInspector.TryConstruct
        };

        private static DB_Base mLastShape;
        private static Steel mLastMaterial;

        public static Inspector Current()
        {
            return InspectorUtilities.Current(mInspectors);
        }

        private static Model Model => VAC.Controller.GetProject().Model;

        private static void BeamDialog(CopedBeamBuilder beam, string property)
        {
            InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, true);
            // The beam is flagged as a channel exactly when the last chosen shape is a DB_Channel.
            beam.IsChannel = mLastShape is DB_Channel;
        }

        private static void SetMaterial(IBuildSteel builder, string property)
        {
            InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
        }
    }
}

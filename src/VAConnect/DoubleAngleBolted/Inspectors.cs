/*
 * Supplies the property inspector for the double angle bolted connection from a fixed list of
 * factories for the beam, the connection, the support and the settings. Edits are committed by
 * replacing the project model with the edited value. The beam and material callbacks share the
 * last chosen shape and material through static fields, so a choice carries over between calls.
 */
using System;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    public static class Inspectors
    {
        private static readonly Func<Inspector>[] mInspectors = {
            () => CxnInspector<CopedBeamBuilder>.TryConstruct(DABSpecific.Instance.DisplayBeam(), c => Model.With(c.ToImmutable()), BeamDialog),
            () => CxnInspector<DoubleAngleBoltedBuilder>.TryConstruct(Model.DoubleAngleBolted.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial),
            () => CxnInspector<SupportBuilder>.TryConstruct(Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial),
            SettingsInspector.TryConstruct,
        };

        public static Inspector Current()
        {
            return InspectorUtilities.Current(mInspectors);
        }

        private static Model Model => VAC.Controller.GetProject().Model;

        private static IXRARIX.Data.Shapes.Database.DB_Base mLastShape;
        private static IXRARIX.Data.Materials.Steel mLastMaterial;

        private static void BeamDialog(CopedBeamBuilder beam, string property) {
            InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, includeC: true);

            // IsChannel is set from the shared last shape after the dialog may have replaced it; a
            // channel shape gives true, and any other shape or null gives false.
            beam.IsChannel = mLastShape is IXRARIX.Data.Shapes.Database.DB_Channel;
        }

        private static void SetMaterial(IBuildSteel builder, string property) {
            InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
        }
    }
}

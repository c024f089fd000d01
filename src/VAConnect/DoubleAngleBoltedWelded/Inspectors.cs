/*
 * Picks the inspector for the selected part of the double angle bolted/welded connection by
 * passing an ordered factory list to InspectorUtilities.Current. Each edit is written back to the
 * project model as an immutable copy.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Inspector;
using System;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public static class Inspectors
    {
        /// <summary>
        /// The factories are passed in this order to InspectorUtilities.Current. TryConstruct may
        /// yield no inspector. Each edit calls Model.With on the builder's immutable form.
        /// </summary>
        private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
        {
            () => CxnInspector<CopedBeamBuilder>.TryConstruct(DABWSpecific.Instance.DisplayBeam(), c => Model.With(c.ToImmutable()), BeamDialog),
            () => CxnInspector<DoubleAngleBoltedWeldedBuilder>.TryConstruct(Model.DoubleAngleBoltedWelded.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial),
            () => CxnInspector<SupportBuilder>.TryConstruct(Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial),
            SettingsInspector.TryConstruct
        };

        /// <summary>
        /// This is read on every access, so factories see the model of whichever project is current
        /// at that moment.
        /// </summary>
        private static Model Model => VAC.Controller.GetProject().Model;

        /// <summary>
        /// Both fields are static, so the last shape and material stay remembered between dialogs
        /// and are shared by BeamDialog and SetMaterial.
        /// </summary>
        private static DB_Base mLastShape;
        private static Steel mLastMaterial;

        public static Inspector Current() => InspectorUtilities.Current(mInspectors);

        private static void BeamDialog(CopedBeamBuilder beam, string property)
        {
            InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, includeC: true);
            // mLastShape is only known after the dialog has updated it through ref. A channel pick
            // sets the flag and any other shape clears it.
            beam.IsChannel = mLastShape is DB_Channel; //hack for coped channel beam in gui.
        }

        private static void SetMaterial(IBuildSteel builder, string property) => InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);

    }
}

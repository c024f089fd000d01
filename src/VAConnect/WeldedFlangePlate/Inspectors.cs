/*
 * Supplies the property inspector for the welded flange plate connection from a fixed list of
 * factories, one per model part plus a settings entry, and hands that list to
 * InspectorUtilities.Current. Each factory reads the project model when it runs and wraps one part
 * as a builder. It also gives a write-back that passes the edited builder's immutable form to the
 * model's With methods. The beam and material dialogs share the remembered shape and material
 * fields.
 */
using System;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI;
using IXRARIX.UI.Inspector;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.Data.Materials;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public static class Inspectors
    {
        //will return in priority order
        private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
        {
            () => CxnInspector<FlangePlateBuilder>.TryConstruct(Model.TopPlate.ToBuilder(),  c => Model.WithTop(c.ToImmutable()), SetMaterial),
            () => CxnInspector<FlangePlateBuilder>.TryConstruct(Model.BottomPlate.ToBuilder(), c => Model.WithBottom(c.ToImmutable()), SetMaterial),
            () => CxnInspector<BeamBuilder>.TryConstruct(Model.Beam.ToBuilder(), c=> Model.With(c.ToImmutable()), BeamDialog),
            () => CxnInspector<ShearTabBuilder>.TryConstruct(Model.Tab.ToBuilder(), c => Model.With(c.ToImmutable()), SetMaterial),
            () => CxnInspector<SupportBuilder>.TryConstruct(Model.Support.ToBuilder(), p => Model.With(p.ToImmutable()), SetMaterial),
            () => CxnInspector<WeldBuilder>.TryConstruct(Model.TabWeld.ToBuilder(), a => Model.With(a.ToImmutable()), null),
            SettingsInspector.TryConstruct,
        };

        public static Inspector Current() => InspectorUtilities.Current(mInspectors);

        /// <summary>
        /// Read on every access, so no part of the model is held here between calls.
        /// </summary>
        private static Model Model => VAC.Controller.GetProject().Model;

        /// <summary>
        /// Static and passed by ref to the dialog helpers, so a shape or material stored by one
        /// dialog is visible to the next one, including SetMaterial for other parts.
        /// </summary>
        private static DB_Base mLastShape = null;
        private static Steel mLastMaterial = null;
        private static void BeamDialog(BeamBuilder beam, string property) =>
            InspectorUtilities.BeamDialog(beam, property, ref mLastShape, ref mLastMaterial, false);
        
        private static void SetMaterial(IBuildSteel builder, string property) =>
            InspectorUtilities.SetMaterial(builder, property, ref mLastMaterial);
    }
}

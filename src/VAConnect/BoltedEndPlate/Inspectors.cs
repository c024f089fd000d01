/*
 * Builds the property inspectors for the parts of the current bolted end plate model: beam,
 * column, end plate, bolt group, flange weld, web weld and settings. Each factory reads the model
 * afresh through the Model property, wraps one part in an editable builder, and on commit turns
 * the builder back into an immutable value and passes it to Model.With. Current hands the factory
 * array to InspectorUtilities.Current. The beam, column and end plate callbacks keep the last
 * shape and material picked in static fields, passed by ref, so they persist between dialogs.
 */
using System;

using IXRARIX.Core.Units;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.BoltedEndPlate {
    public static class Inspectors {
        /// <summary>
        /// The entries are lambdas, so nothing is read from the project until a factory is invoked.
        /// The flange and web weld entries build the same kind of builder and differ only by the
        /// true or false passed to Model.With.
        /// </summary>
        private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[] {
            // Connection Objects
            () => CxnInspector<BeamBuilder>.TryConstruct(new BeamBuilder(Model.Beam) { ShowOffset = false },
                    c => Model.With(c.ToImmutable()), BeamDialog),
            () => CxnInspector<ColumnBuilder>.TryConstruct(new ColumnBuilder(Model.Column, Model.ColumnDesignData, Model.EndPlateExtension),
                    c => Model.With(c.ToImmutable(), c.ColumnDesignData.ToImmutable()), ColumnDialog),
            () => CxnInspector<EndPlateBuilder>.TryConstruct(Model.EndPlate.ToBuilder(Model.EndPlateConfiguration), c => Model.With(c.ToImmutable(), c.Configuration), SetMaterial),
            () => CxnInspector<BoltGroupBuilder>.TryConstruct(Model.BoltGroup.ToBuilder(), c => Model.With(c.ToImmutable())),
            () => CxnInspector<WeldBuilder>.TryConstruct(Model.FlangeWeld.ToBuilder(), c => Model.With(c.ToImmutable(), true)),
            () => CxnInspector<WeldBuilder>.TryConstruct(Model.WebWeld.ToBuilder(), c => Model.With(c.ToImmutable(), false)),
            () => SettingsInspector.TryConstruct(),
        };

        /// <summary>
        /// The default shape is looked up only if the shape database is already loaded when the
        /// class initialises; otherwise the field starts as null.
        /// </summary>
        private static DB_Base mLastBeamShape = IXRARIX.Data.Shapes.Database.ShapeDatabase.HasBeenLoaded ? ShapeDatabase.DB.FindShape("W4x13", true, true) : null;
        private static DB_Base mLastColumnShape = IXRARIX.Data.Shapes.Database.ShapeDatabase.HasBeenLoaded ? ShapeDatabase.DB.FindShape("W4x13", true, true) : null;
        private static Steel mLastBeamMaterial;
        private static Steel mLastColumnMaterial;

        public static Inspector Current() => InspectorUtilities.Current(mInspectors);
        /// <summary>
        /// Resolved through the controller on every access, so each inspector works on whichever
        /// project is current.
        /// </summary>
        private static Model Model => VAC.Controller.GetProject().Model;
        private static void BeamDialog(BeamBuilder beam, string property) => InspectorUtilities.BeamDialog(beam, property, ref mLastBeamShape, ref mLastBeamMaterial, false);
        private static void ColumnDialog(ColumnBuilder column, string property) => InspectorUtilities.BeamDialog(column, property, ref mLastColumnShape, ref mLastColumnMaterial, false);
        /// <summary>
        /// The end plate material callback uses the same last-material field as the beam dialog, so
        /// a material picked in either place is remembered by both.
        /// </summary>
        private static void SetMaterial(IBuildSteel builder, string property) => InspectorUtilities.SetMaterial(builder, property, ref mLastBeamMaterial);
    }
}

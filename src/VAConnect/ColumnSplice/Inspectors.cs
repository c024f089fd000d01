/*
 * Builds, in a fixed order, the inspectors for the column splice model: upper column, lower
 * column, flange plate, then settings. Current passes them to InspectorUtilities.Current, which
 * picks one. Each builder edit is written back by replacing the project model through Model.With.
 * The column dialog and the material setter share the last chosen shape and material through ref
 * fields, so one choice carries over to the next dialog.
 */
using System;

using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;

using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public static class Inspectors
    {
        /// <summary>
        /// Factories, not instances, so each builder is made from the project model as it is when
        /// an inspector is requested.
        /// </summary>
        private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
        {
            () => CxnInspector<UpperColumnBuilder>.TryConstruct(new UpperColumnBuilder(Model.UpperColumn),
                (c => Model.With(c.ToImmutable(), true)), ColumnDialog),
            () => CxnInspector<LowerColumnBuilder>.TryConstruct(new LowerColumnBuilder(Model.LowerColumn),
                (c => Model.With(c.ToImmutable(), false)), ColumnDialog),
            () => CxnInspector<FlangePlateBuilder>.TryConstruct(new FlangePlateBuilder(Model.FlangePlate),
                (fp => Model.With(fp.ToImmutable())), SetMaterial),
            SettingsInspector.TryConstruct
        };

        /// <summary>
        /// Starts as the named shape only if the shape database is already loaded; otherwise null.
        /// </summary>
        private static Data.Shapes.Database.DB_Base mLastColumnShape =
            ShapeDatabase.HasBeenLoaded ? ShapeDatabase.DB.FindShape("W4x13") : null;
        private static Data.Materials.Steel mLastColumnMaterial;

        public static Inspector Current()
        {
            return InspectorUtilities.Current(mInspectors);
        }

        private static Model Model => VAC.Controller.GetProject().Model;

        private static void ColumnDialog(BeamBuilder column, string property)
        {
            InspectorUtilities.BeamDialog(column, property, ref mLastColumnShape, ref mLastColumnMaterial, false);
        }
        private static void SetMaterial(IBuildSteel builder, string property)
        {
            InspectorUtilities.SetMaterial(builder, property, ref mLastColumnMaterial);
        }
    }
}

/*
 * Builds the inspector panels for a bolted wood shear connection: main member, side member, bolt
 * group and settings. Each member and bolt-group factory edits a builder copied from the current
 * project model and stores the result back through a callback that replaces that part of the
 * model. Member inspectors send two property names to material and shape database dialogs, which
 * offer only the listed material families. The last picked shape is kept and offered again next
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Dialogs.Shapes;
using IXRARIX.UI.Inspector;
using System.Windows;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Materials;
using IXRARIX.Data.WoodMaterials;
using static IXRARIX.VAConnect.Extensions;
using PhysicalWoodMaterial = IXRARIX.Data.Materials.Wood;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
  public static class Inspectors
  {
    /// <summary>
    /// Lambdas defer reading Model until a factory runs, so each inspector starts from the model as
    /// it is then; the bolt group gets no dialog handler.
    /// </summary>
    private static readonly Func<Inspector>[] mInspectors =
    {
      () => CxnInspector<MemberBuilder>.TryConstruct(Model.MainMember.ToBuilder(), 
                                                     c => Model.WithMain(c.ToImmutable()), 
                                                     MemberDialog),
      () => CxnInspector<MemberBuilder>.TryConstruct(Model.SideMember.ToBuilder(), 
                                                     c => Model.WithSide(c.ToImmutable()), 
                                                     MemberDialog),
      () => CxnInspector<WoodBoltGroupBuilder>.TryConstruct(Model.BoltGroup.ToBuilder(), 
                                                            c => Model.With(c.ToImmutable()),
                                                            null),
      () => SettingsInspector.TryConstruct()
    };

    public static Inspector Current() => InspectorUtilities.Current(mInspectors);

    private static Model Model => Extensions.GetProject(VAC.Controller).Model;

    private static void MemberDialog(MemberBuilder builder, String property)
    {
      if (property == "MaterialDatabaseDialog") ShowMaterialDialog(builder);
      else if (property == "ShapeDatabaseDialog") ShowShapeDialog(builder);
    }

    private static void ShowMaterialDialog(MemberBuilder builder)
    {
      // A null result leaves the builder's material unchanged.
      var result = MaterialDialog.Show(builder.Material, m => mMaterialTypes.Any(t => IsSameOrSubclass(t, m.GetType())));
      if (result != null) builder.Material = result;
    }

    private static void ShowShapeDialog(MemberBuilder builder)
    {
      var result = ShapeDialog.Show(mLastShape, subDatabase => mMaterialTypes.Any(t => IsSameOrSubclass(t, subDatabase?.PrimaryMaterial)), category => IsSameOrSubclass(typeof(DB_Shape), category?.ContainedShapeType));
      if (result == null) return;

      mLastShape = result;

      // A rectangle's Depth becomes the member Width and its Width becomes Thickness; other shapes
      // leave the dimensions untouched.
      if (result is DB_Rectangle r)
      {
        builder.Width = r.Depth;
        builder.Thickness = r.Width;
      }

      // If the shape's default material is not found, the builder keeps its current material.
      var database = MaterialDatabase.DB.FindMaterial(result.DefaultMaterial);
      if (database != null) builder.Material = database;
    }

    private static DB_Base mLastShape;

    private static IEnumerable<Type> mMaterialTypes = new[]{ typeof(IsotropicMaterial), typeof(AnisotropicMaterial), typeof(PhysicalWoodMaterial), typeof(SimpleWoodMaterial), typeof(EngineeredWoodMaterial) };

    /// <summary>
    /// A null descendant gives false, so sub-databases or categories with no type are excluded.
    /// </summary>
    private static bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant) => potentialDescendant != null && (potentialDescendant.Equals(potentialBase) || potentialDescendant.IsSubclassOf(potentialBase));
  }
}

using System;
using System.Linq;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.UI.Dialogs.Shapes
{
	/// <summary>
	/// Picks a shape of the shape database.
	/// </summary>
	public static class ShapeDialog
	{
		/// <summary>
		/// A shape of one of the allowed kinds (classes or interfaces) whose usual material is a
		/// <typeparamref name="TMaterial"/>, starting at the last one picked.
		/// </summary>
		/// <returns>The shape picked, or null.</returns>
		public static DB_Base Show<TMaterial>(DB_Base last, params Type[] allowed) where TMaterial : Material
		{
			var shapes = ShapeDatabase.DB.Shapes
				.Where(s => allowed.Any(t => t.IsInstanceOfType(s)) && MaterialDatabase.DB.FindMaterial(s.DefaultMaterial) is TMaterial)
				.ToList();
			return ListDialog.Pick("Shapes", shapes, shapes.FirstOrDefault(s => s.Name == last?.Name));
		}

		/// <summary>
		/// A shape of a part of the library (by its usual material) and of a category (by its kind)
		/// that pass the filters, starting at the last one picked.
		/// </summary>
		/// <returns>The shape picked, or null.</returns>
		public static DB_Base Show(DB_Base last, Func<SubDatabase, bool> subDatabase, Func<Category, bool> category)
		{
			var shapes = ShapeDatabase.DB.Shapes
				.Where(s => subDatabase(new SubDatabase(MaterialDatabase.DB.FindMaterial(s.DefaultMaterial)?.GetType())) && category(new Category(s.GetType())))
				.ToList();
			return ListDialog.Pick("Shapes", shapes, shapes.FirstOrDefault(s => s.Name == last?.Name));
		}
	}
}

using System;
using System.Linq;
using IXRARIX.Data.Materials;

namespace IXRARIX.UI.Dialogs.Materials
{
	/// <summary>
	/// Picks a material of the material database.
	/// </summary>
	public static class MaterialDialog
	{
		/// <summary>
		/// A steel, starting at the previous one.
		/// </summary>
		/// <returns>The steel picked, or null.</returns>
		public static Material ShowSteel(Steel previous)
		{
			return Show(previous, m => m.IsSteel());
		}

		/// <summary>
		/// A material that passes the filter, starting at the current one.
		/// </summary>
		/// <returns>The material picked, or null.</returns>
		public static Material Show(Material current, Func<Material, bool> filter)
		{
			var materials = MaterialDatabase.DB.Materials.Where(filter).ToList();
			return ListDialog.Pick("Materials", materials, materials.FirstOrDefault(m => m.ShortName == current?.ShortName));
		}
	}
}

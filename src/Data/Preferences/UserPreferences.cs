using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A user's preferences, in categories, kept in a file named after the class in the user's
	/// application-data folder (IXRARIX/&lt;product&gt;/Preferences.xml) and read back at start.
	/// </summary>
	public class UserPreferences
	{
		private readonly List<IPreferenceCategory> mCategories = new List<IPreferenceCategory>();

		/// <summary>
		/// The categories, in the order added.
		/// </summary>
		public IReadOnlyList<IPreferenceCategory> Categories => mCategories;

		protected IPreferenceCategory AddCategory(string name)
		{
			var category = new PreferenceCategory(name);
			mCategories.Add(category);
			return category;
		}

		/// <summary>
		/// Without a file every preference keeps its value.
		/// </summary>
		public void Load()
		{
			var storage = new PreferenceFile(FilePath);
			if (!storage.Open(true))
				return;
			foreach (var category in mCategories)
			{
				category.Load(storage);
			}
			storage.Close();
		}

		public void Save()
		{
			var storage = new PreferenceFile(FilePath);
			storage.Open(false);
			foreach (var category in mCategories)
			{
				category.Save(storage);
			}
			storage.Close();
		}

		private string FilePath => Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			"IXRARIX",
			GetType().Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? "IXRARIX",
			GetType().Name + ".xml");
	}
}

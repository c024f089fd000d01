using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// A named group of preferences, saved and loaded as one category of the storage.
	/// </summary>
	public class PreferenceCategory : IPreferenceCategory
	{
		private readonly List<IPreferenceItem> mPreferences = new List<IPreferenceItem>();

		public PreferenceCategory(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public bool HasPreferences => mPreferences.Count > 0;

		public IEnumerable<IPreferenceItem> Preferences => mPreferences;

		public void AddPreference(IPreferenceItem item, string toolTip = null)
		{
			if (toolTip != null)
				item.ToolTip = toolTip;
			mPreferences.Add(item);
		}

		public void AddPreference(IPreferenceItem item, bool atBeginning)
		{
			mPreferences.Insert(atBeginning ? 0 : mPreferences.Count, item);
		}

		/// <summary>
		/// By name.
		/// </summary>
		public void Sort()
		{
			mPreferences.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCulture));
		}

		public void Save(IPreferenceStorage Storage)
		{
			Storage.PushCategory(Name);
			foreach (var item in mPreferences)
			{
				Storage.SavePreference(item.Name, item is PreferenceItem p ? p.StoredText : item.ValueText);
			}
			Storage.PopCategory();
		}

		/// <summary>
		/// An item missing from the storage, or whose text no longer reads, keeps its value.
		/// </summary>
		public void Load(IPreferenceStorage Storage)
		{
			Storage.PushCategory(Name);
			foreach (var item in mPreferences)
			{
				string text = Storage.LoadPreference(item.Name);
				if (text == null)
					continue;
				if (item is PreferenceItem p)
					p.SetStoredText(text);
				else
					item.SetValue(text);
			}
			Storage.PopCategory();
		}

		public void ResetDefaults()
		{
			foreach (var item in mPreferences)
			{
				item.ResetDefault();
			}
		}
	}
}

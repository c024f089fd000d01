/*
 * Declares a named group of preference items. Items can be added, optionally at the front, and the
 * group can be sorted, reset to defaults, and saved to or loaded from an IPreferenceStorage.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
	public interface IPreferenceCategory
	{
		string Name
		{
			get;
		}

		bool HasPreferences
		{
			get;
		}
		
		IEnumerable<IPreferenceItem> Preferences
		{
			get;
		}

		void AddPreference(IPreferenceItem item,
											string toolTip = null);

		void AddPreference(IPreferenceItem item, bool atBeginning);

		void Sort();

		void Save(IPreferenceStorage Storage);

		void Load(IPreferenceStorage Storage);

		void ResetDefaults();
	}
}

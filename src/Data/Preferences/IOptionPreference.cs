/*
 * Declares a choice preference: the option list, the selected index and its text.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Preferences
{
	public interface IOptionPreference : IPreferenceItem
	{
		int CurrentOption { get; }
		string CurrentText { get; }
		List<string> Options { get; }
	}
}

namespace IXRARIX.VAConnect
{
    using System.Collections.Generic;
    using IXRARIX.Data.Preferences;

    public class Preferences : UserPreferences
    {
        /// <summary>
        /// Each item's own tooltip is used when adding it to the new category.
        /// </summary>
        private void AddSection(string name, IEnumerable<IPreferenceItem> items)
        {
            IPreferenceCategory c = AddCategory(name);
            foreach (var i in items)
            {
                c.AddPreference(i, i.ToolTip);
            }
        }
    }
}

namespace IXRARIX.VAConnect
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Preferences;

    public class Preferences : UserPreferences
    {
        /// <summary>
        /// A section per connection type, in the order of Connection, holding the list that the
        /// static Preferences() of the connection's *Preferences class yields (the class in the
        /// connection's namespace: IXRARIX.VAConnect.BasePlate, ..., IXRARIX.VAConnect.Wood.BoltedShear).
        /// </summary>
        public Preferences()
        {
            string prefix = typeof(Preferences).Namespace + ".";
            var types = typeof(Preferences).Assembly.GetTypes();
            foreach (Connection cxn in Enum.GetValues<Connection>())
            {
                var list = types
                    .Where(t => t.Name.EndsWith(nameof(Preferences)) && t.Namespace != null && t.Namespace.StartsWith(prefix)
                        && t.Namespace.Substring(prefix.Length).Replace(".", "") == cxn.ToString())
                    .Select(t => t.GetMethod(nameof(Preferences), BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes))
                    .FirstOrDefault(m => m != null);
                if (list != null)
                {
                    AddSection(cxn.GetNiceName(), (IEnumerable<IPreferenceItem>)list.Invoke(null, null));
                }
            }
        }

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

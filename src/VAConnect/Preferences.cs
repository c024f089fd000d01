namespace IXRARIX.VAConnect
{
    using System.Collections.Generic;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data.Preferences;

    public class Preferences : UserPreferences
    {
        /// <summary>
        /// The connections' preference classes under IXRARIX.VAConnect, in the order of Connection.
        /// </summary>
        private static readonly string[] mSections =
        {
            "BasePlate.BasePlatePreferences", "ShearTab.ShearTabPreferences", "WeldedFlangePlate.WFPPreferences",
            "BoltedFlangePlate.BFPPreferences", "Wood.BoltedShear.WBSPreferences", "BoltedEndPlate.BEPPreferences",
            "DoubleAngleBolted.DABPreferences", "ColumnSplice.ColumnSplicePreferences", "BeamOverHSS.BOHPreferences",
            "DoubleAngleWeldedBolted.DAWBPreferences", "DoubleAngleWelded.DAWPreferences", "DoubleAngleBoltedWelded.DABWPreferences"
        };

        /// <summary>
        /// A section per connection ("Wood Bolted Shear"), holding what its class's Preferences()
        /// yields; a class that is not in the build yet gives none.
        /// </summary>
        public Preferences()
        {
            foreach (string name in mSections)
            {
                var list = typeof(Preferences).Assembly.GetType(typeof(Preferences).Namespace + "." + name)?.GetMethod(nameof(Preferences));
                if (list != null)
                {
                    AddSection(name.Substring(0, name.LastIndexOf('.')).Replace(".", "").SplitCamelCase(), (IEnumerable<IPreferenceItem>)list.Invoke(null, null));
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

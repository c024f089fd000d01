/*
 * Registers one shared string preference for the last opened project path under a Settings
 * category each time a Settings instance is built.
 */
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect
{
    public class Settings : UserPreferences
    {
        public static readonly StringPreference LastOpenProjectPath;

        static Settings()
        {
            LastOpenProjectPath = new StringPreference("Last Open Path", "");
        }

        public Settings()
        {
            AddCategory("Settings").AddPreference(LastOpenProjectPath);
        }
    }
}

using System.IO;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The user interface as the controller sees it: it hears of every change and keeps its own
    /// layout in the project file.
    /// </summary>
    public interface IMessageBroadcaster<T>
    {
        void BroadcastChangeMessage(T change);

        void BroadcastBusy(bool expectLong);

        void BroadcastReady();

        void ReadUI(BinaryReader stream);

        void WriteUI(BinaryWriter stream);

        /// <summary>
        /// Shows the preferences and the settings for editing, and saves them when the user accepts.
        /// </summary>
        void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings);
    }
}

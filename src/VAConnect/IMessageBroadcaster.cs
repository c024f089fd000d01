using IXRARIX.Data.Management;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Message broadcaster for connection design, also used as a messenger.
    /// </summary>
    public interface IMessageBroadcaster : IXRARIX.Data.Management.IMessageBroadcaster<Change>, IMessenger
    {
        /// <summary>
        /// Used as part of the generation of a report from connect.
        /// </summary>
        /// <param name="filePath">the path to create the file in</param>
        void SaveParentsReport(string filePath);
        /// <summary>
        /// Clears a cache of data between project reads via VA Main
        /// </summary>
        void AfterReadLegacy();
    }
}

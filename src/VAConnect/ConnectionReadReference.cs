/*
 * Keeps a registry of objects read from a file, keyed by their integer ID, plus a set of warning
 * messages. Objects are registered with SetObject as they are created. Later reads resolve
 * references by ID, either directly or by reading a 32-bit ID from a binary stream, so an object
 * must be registered before anything that refers to it is read.
 */
namespace IXRARIX.VAConnect
{
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Utility;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Reference to data within a design when it is being read from a file.
    /// 
    /// Holds a refernece of the data created by ID.
    /// </summary>
    public class ConnectionReadReference : IReadReference
    {
        /// <summary>
        /// A HashSet, so a repeated warning text is stored only once.
        /// </summary>
        private readonly HashSet<string> mWarningMessages;
        private readonly Dictionary<int, IID> mObjects;

        public ConnectionReadReference()
        {
            this.mWarningMessages = new HashSet<string>();
            this.mObjects = new Dictionary<int, IID>();
        }

        public void SetObject(IID obj)
        {
            // Registering the same instance twice is a no-op, but a different object under an ID
            // already taken throws, reporting both types.
            if (this.mObjects.ContainsKey(obj.ID))
            {
                IID existing = this.mObjects[obj.ID];
                if (existing == obj)
                    return;
                throw new IXRARIXException(string.Format("Set object failed: id = {0} new type = {1} existing type = {2}",
                    obj.ID, obj.GetType(), existing.GetType()));
            }
            this.mObjects.Add(obj.ID, obj);
        }
        public void SetWarning(string msg)
        {
            this.mWarningMessages.Add(msg);
        }
        public T FindObjectByID<T>(int objectID) where T : class, IID
        {
            // Throws if the ID was never registered or if the stored object is not a T.
            return (T)this.mObjects[objectID];
        }
        public IEnumerable<T> ObjectsByType<T>() where T : class, IID
        {
            // Matches the exact runtime type, so instances of subclasses of T are left out; the
            // result is materialized into a list.
            return (from obj in this.mObjects.Values
                    where obj.GetType() == typeof(T)
                    select (T)obj).ToList();
        }
        public T ReadProjectID<T>(BinaryReader stream) where T : class, IID
        {
            // Consumes four bytes from the stream as the ID, so the stream must be positioned
            // exactly at a stored ID.
            return this.FindObjectByID<T>(stream.ReadInt32());
        }
    }
}

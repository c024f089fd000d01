using System.IO;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The objects read so far from a file, by ID, so later records can refer to earlier ones.
    /// </summary>
    public interface IReadReference
    {
        void SetObject(IID obj);

        /// <summary>
        /// Reads an ID from the stream and gives the object registered under it.
        /// </summary>
        T ReadProjectID<T>(BinaryReader stream) where T : class, IID;
    }
}

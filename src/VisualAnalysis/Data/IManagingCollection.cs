/*
 * Describes a collection that names its objects from a settable prefix, validates its contents,
 * reports its element type, and writes itself to and reads itself from binary streams.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// A collection that names and stores its objects
    /// </summary>
    public interface IManagingCollection
    {
        string NamePrefix { get; set; }

        string NextName();

        string NextNameFromSuggestion(string suggestedName);

        int MaxNameIndex(string prefix);

        void ResetNamePrefix();

        string IsValid();

        Type DataType { get; }

        void Write(BinaryWriter stream);

        /// <summary>
        /// Reading takes a reference resolver besides the stream, while writing needs only the
        /// stream.
        /// </summary>
        void Read(BinaryReader stream, IReadReference project);
    }
}

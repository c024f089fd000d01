using System.IO;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// An object that writes itself to a binary stream and reads itself back in the same order.
    /// </summary>
    public interface IReadWrite
    {
        void Write(BinaryWriter stream);
        void Read(BinaryReader stream);
    }

    /// <summary>
    /// Helpers of the binary project format. Every record carries its version number at both ends:
    /// the reader checks the leading one with <see cref="CheckVersion"/> and the trailing one with
    /// <see cref="DoubleCheckVersion"/>. A value that may be missing is written as a flag, then the
    /// value when there is one.
    /// </summary>
    public static class ReadFile
    {
        #region Version stamps

        /// <summary>
        /// Reads the leading version of a record. A version newer than the one this program writes,
        /// or one that is not positive, means the stream is not what the reader expects.
        /// </summary>
        public static int CheckVersion(BinaryReader stream, string name, int currentVersion)
        {
            int version = stream.ReadInt32();
            if (version <= 0 || version > currentVersion)
                throw new InvalidDataException($"{name}: version {version} cannot be read (this program writes {currentVersion}).");
            return version;
        }

        /// <summary>
        /// Reads the trailing version of a record, which must equal the leading one.
        /// </summary>
        public static void DoubleCheckVersion(BinaryReader stream, int version)
        {
            int trailing = stream.ReadInt32();
            if (trailing != version)
                throw new InvalidDataException($"Record out of step: version {version} at the start, {trailing} at the end.");
        }

        #endregion

        #region Values that may be missing

        public static void WriteNull<T>(T item, BinaryWriter stream) where T : class, IReadWrite
        {
            stream.Write(item != null);
            item?.Write(stream);
        }

        public static T ReadNull<T>(BinaryReader stream) where T : class, IReadWrite, new()
        {
            if (!stream.ReadBoolean())
                return null;
            var item = new T();
            item.Read(stream);
            return item;
        }

        public static void WriteNull(double? value, BinaryWriter stream)
        {
            stream.Write(value.HasValue);
            if (value.HasValue)
                stream.Write(value.Value);
        }

        public static double? ReadNullDouble(BinaryReader stream) =>
            stream.ReadBoolean() ? stream.ReadDouble() : (double?)null;

        public static void WriteNull(bool? value, BinaryWriter stream)
        {
            stream.Write(value.HasValue);
            if (value.HasValue)
                stream.Write(value.Value);
        }

        public static bool? ReadNullBool(BinaryReader stream) =>
            stream.ReadBoolean() ? stream.ReadBoolean() : (bool?)null;

        public static void WriteNull(string value, BinaryWriter stream)
        {
            stream.Write(value != null);
            if (value != null)
                stream.Write(value);
        }

        public static string ReadNullString(BinaryReader stream) =>
            stream.ReadBoolean() ? stream.ReadString() : null;

        #endregion
    }
    /// <summary>
    /// The helpers of <see cref="ReadFile"/> as extension methods on the streams and values.
    /// </summary>
    public static class ReadFileExtensions
    {
        public static int CheckVersion(this BinaryReader stream, string name, int currentVersion) => ReadFile.CheckVersion(stream, name, currentVersion);

        public static void DoubleCheckVersion(this BinaryReader stream, int version) => ReadFile.DoubleCheckVersion(stream, version);

        public static void WriteNull<T>(this T item, BinaryWriter stream) where T : class, IReadWrite => ReadFile.WriteNull(item, stream);

        public static T ReadNull<T>(this BinaryReader stream) where T : class, IReadWrite, new() => ReadFile.ReadNull<T>(stream);

        public static void WriteNull(this double? value, BinaryWriter stream) => ReadFile.WriteNull(value, stream);

        public static double? ReadNullDouble(this BinaryReader stream) => ReadFile.ReadNullDouble(stream);

        public static void WriteNull(this bool? value, BinaryWriter stream) => ReadFile.WriteNull(value, stream);

        public static bool? ReadNullBool(this BinaryReader stream) => ReadFile.ReadNullBool(stream);

        public static void WriteNull(this string value, BinaryWriter stream) => ReadFile.WriteNull(value, stream);

        public static string ReadNullString(this BinaryReader stream) => ReadFile.ReadNullString(stream);
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// A binary project file: a header naming the product and its major version, then what the
    /// writer puts down. Files without the header (older formats) go to the reader as they are.
    /// Failures come back as messages, never as exceptions.
    /// </summary>
    public class ProjectFile
    {
        /// <summary>
        /// How a project with unsaved changes is closed.
        /// </summary>
        public enum CloseOption
        {
            AskToSave,
            SilentForceClose,
        }

        private static readonly byte[] Signature = Encoding.ASCII.GetBytes("IXRARIX\u001a");

        private readonly Action<BinaryWriter, bool> mWriter;
        private readonly Func<BinaryReader, string> mReader;
        private readonly string mDescription;
        private readonly string mProductName;
        private readonly int mMajorVersion;

        /// <param name="writer">Writes the project; the flag says whether the layout goes too.</param>
        /// <param name="reader">Reads the project; gives null, or the reason it failed.</param>
        public ProjectFile(Action<BinaryWriter, bool> writer, Func<BinaryReader, string> reader,
            string extension, string description, string productName, int majorVersion)
        {
            mWriter = writer;
            mReader = reader;
            Extension = extension;
            mDescription = description;
            mProductName = productName;
            mMajorVersion = majorVersion;
        }

        /// <summary>
        /// With its dot, e.g. ".vxp".
        /// </summary>
        public string Extension { get; }

        public string Filter => $"{mDescription} (*{Extension})|*{Extension}";

        public bool IsProjectPath(string path) =>
            string.Equals(Path.GetExtension(path), Extension, StringComparison.OrdinalIgnoreCase);

        /// <returns>null, or why the file could not be read.</returns>
        public string Read(string path)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    return ReadHeader(reader) ?? mReader(reader);
                }
            }
            catch (Exception e)
            {
                return $"Unable to read {Path.GetFileName(path)}: {e.Message}";
            }
        }

        private string ReadHeader(BinaryReader reader)
        {
            if (!reader.ReadBytes(Signature.Length).SequenceEqual(Signature))
            {
                reader.BaseStream.Position = 0;
                return null;
            }

            string product = reader.ReadString();
            int major = reader.ReadInt32();
            if (product != mProductName)
            {
                return $"This is a {product} file, not a {mProductName} file.";
            }
            if (major > mMajorVersion)
            {
                return $"This file was saved by {product} {major}; it needs version {major} or later.";
            }
            return null;
        }

        /// <summary>
        /// The file is written whole at the end, so a failure leaves any earlier file as it was.
        /// </summary>
        /// <returns>null, or why the file could not be written.</returns>
        public string Write(string path, bool writeLayout)
        {
            try
            {
                using (var memory = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(memory, Encoding.UTF8, true))
                    {
                        writer.Write(Signature);
                        writer.Write(mProductName);
                        writer.Write(mMajorVersion);
                        mWriter(writer, writeLayout);
                    }
                    File.WriteAllBytes(path, memory.ToArray());
                }
                return null;
            }
            catch (Exception e)
            {
                return $"Unable to save {Path.GetFileName(path)}: {e.Message}";
            }
        }

        /// <summary>
        /// Asks the user where to save (a Windows dialog).
        /// </summary>
        /// <returns>The path chosen, or null when the user cancelled.</returns>
        public string AskSavePath(string initialDirectory)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = Filter,
                DefaultExt = Extension,
                InitialDirectory = initialDirectory ?? string.Empty,
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}

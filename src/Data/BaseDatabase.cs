using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace IXRARIX.Data
{
    /// <summary>
    /// A database read from XML files: the program's own, which ship beside it, and the user's,
    /// kept in the user's application-data folder. Each file's root element goes to SetData.
    /// </summary>
    public abstract class BaseDatabase
    {
        private readonly string mName;

        protected BaseDatabase(string name)
        {
            mName = name;
        }

        public abstract int ItemCount { get; }

        protected abstract void SetData(bool user, XElement xdata, FileInfo fileInfo);

        /// <summary>
        /// Told of the errors of a whole read, to decide whether the program can go on.
        /// </summary>
        protected abstract void SetNeedToClose(IEnumerable<BaseDataError> errors);

        /// <summary>
        /// Reads the program's files, then the user's.
        /// </summary>
        protected List<BaseDataError> ReadDatabase()
        {
            var errors = ReadDatabase(false);
            errors.AddRange(ReadDatabase(true));
            SetNeedToClose(errors);
            return errors;
        }

        /// <summary>
        /// Reads every XML file of the folder; a file that cannot be read is an error, and the
        /// others are still read.
        /// </summary>
        protected virtual List<BaseDataError> ReadDatabase(bool user)
        {
            var errors = new List<BaseDataError>();
            var folder = GetDirectory(user);
            if (!folder.Exists)
            {
                return errors;
            }
            foreach (var file in folder.GetFiles("*.xml"))
            {
                try
                {
                    SetData(user, XElement.Load(file.FullName), file);
                }
                catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
                {
                    errors.Add(new BaseDataError(e.Message, file.FullName));
                }
            }
            return errors;
        }

        /// <summary>
        /// Data/&lt;name&gt; beside the program, or IXRARIX/&lt;name&gt; in the user's application-data folder.
        /// </summary>
        protected DirectoryInfo GetDirectory(bool user) => new DirectoryInfo(user
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX", mName)
            : Path.Combine(AppContext.BaseDirectory, "Data", mName));
    }
}

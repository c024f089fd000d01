using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace IXRARIX.Data.Preferences
{
	/// <summary>
	/// Preferences kept in an XML file: a Category element per category, nested as pushed, and a
	/// Preference element per item with its name and its text.
	/// </summary>
	public class PreferenceFile : IPreferenceStorage
	{
		#region Fields
		private readonly string mPath;
		private XDocument mDocument;
		private bool mWriting;
		private readonly Stack<XElement> mCategories = new Stack<XElement>();
		#endregion

		public PreferenceFile(string path)
		{
			mPath = path;
		}

		/// <summary>
		/// For reading, false when the file is missing or unreadable; for writing, starts an
		/// empty document.
		/// </summary>
		public bool Open(bool readData)
		{
			mWriting = !readData;
			mCategories.Clear();
			if (mWriting)
			{
				mDocument = new XDocument(new XElement("Preferences"));
			}
			else
			{
				if (!File.Exists(mPath))
					return false;
				try
				{
					mDocument = XDocument.Load(mPath);
				}
				catch (XmlException)
				{
					return false;
				}
			}
			mCategories.Push(mDocument.Root);
			return true;
		}

		/// <summary>
		/// When reading a category that the file lacks, its preferences read as missing.
		/// </summary>
		public void PushCategory(string categoryName)
		{
			var category = Find(mCategories.Peek(), "Category", categoryName);
			if (category == null)
			{
				category = new XElement("Category", new XAttribute("Name", categoryName));
				if (mWriting)
					mCategories.Peek().Add(category);
			}
			mCategories.Push(category);
		}

		public void PopCategory()
		{
			mCategories.Pop();
		}

		public void SavePreference(string name, string value)
		{
			mCategories.Peek().Add(new XElement("Preference", new XAttribute("Name", name), value ?? ""));
		}

		/// <summary>
		/// Null when the preference is not in the file.
		/// </summary>
		public string LoadPreference(string name)
		{
			return Find(mCategories.Peek(), "Preference", name)?.Value;
		}

		/// <summary>
		/// Writes the file when it was opened for writing.
		/// </summary>
		public void Close()
		{
			if (mWriting)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(mPath));
				mDocument.Save(mPath);
			}
			mDocument = null;
		}

		private static XElement Find(XElement parent, string element, string name) =>
			parent.Elements(element).FirstOrDefault(e => (string)e.Attribute("Name") == name);
	}
}

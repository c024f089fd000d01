using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.UI.Controls;

namespace IXRARIX.Data.Management
{
	/// <summary>
	/// The project files opened or saved last, newest first, kept in a file of the user's.
	/// </summary>
	public class RecentFileList
	{
		private const int MaxCount = 10;
		private readonly string mPath;

		public RecentFileList(string path)
		{
			mPath = path;
		}

		/// <summary>
		/// The files of the list that still exist.
		/// </summary>
		public IEnumerable<RecentFileItem> Items() =>
			Read().Where(File.Exists).Select(p => new RecentFileItem(p)).ToList();

		public void Add(string path)
		{
			path = Path.GetFullPath(path);
			var paths = new[] { path }.Concat(Read().Where(p => !string.Equals(p, path, StringComparison.OrdinalIgnoreCase))).Take(MaxCount);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(mPath));
				File.WriteAllLines(mPath, paths);
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
		}

		private IEnumerable<string> Read() =>
			File.Exists(mPath) ? File.ReadAllLines(mPath).Where(l => l.Length > 0).ToList() : new List<string>();
	}
}

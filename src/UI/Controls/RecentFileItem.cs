using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Controls
{
	/// <summary>
	/// A project file as the start screen and the ribbon list it: its name, folder and picture.
	/// </summary>
	public class RecentFileItem
	{
		public RecentFileItem(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath { get; }

		public string FileName => Path.GetFileName(FilePath);

		public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(FilePath);

		public string FileDirectory => Path.GetDirectoryName(FilePath);

		/// <summary>
		/// The picture of the project: the .png of the same name beside it, or null.
		/// </summary>
		public ImageSource FileImageSource
		{
			get
			{
				string image = Path.Combine(FileDirectory, FileNameWithoutExtension + ".png");
				return File.Exists(image) ? new BitmapImage(new Uri(image)) : null;
			}
		}
	}

	public static class RecentFileExtensions
	{
		/// <summary>
		/// The Examples folder beside the program, where the example projects are.
		/// </summary>
		public static string ExampleFolder => Path.Combine(AppContext.BaseDirectory, "Examples");

		/// <summary>
		/// The example projects with this extension: the files under the Examples folder beside
		/// the program, in a folder per kind.
		/// </summary>
		public static IEnumerable<RecentFileItem> SetupExampleFiles(string extension)
		{
			string folder = ExampleFolder;
			if (!Directory.Exists(folder))
			{
				return Enumerable.Empty<RecentFileItem>();
			}
			return Directory.EnumerateFiles(folder, "*" + extension, SearchOption.AllDirectories)
				.OrderBy(f => f)
				.Select(f => new RecentFileItem(f))
				.ToList();
		}
	}
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace IXRARIX.UI.Dialogs
{
	/// <summary>
	/// A kind of file as the file dialogs offer it: its description and extension, the name it
	/// has now and the folder to start in.
	/// </summary>
	public interface IReadonlyProjectFile
	{
		string CurrentName { get; }
		string DefaultPath { get; }
		string FileDescription { get; }
		string FileExtension { get; }
	}

	public static class FileDialogs
	{
		/// <summary>
		/// Asks where to save a file of that kind, or of one of the other extensions.
		/// </summary>
		/// <param name="extension">The extension of the path chosen.</param>
		/// <returns>The path chosen, or null when the dialog was cancelled.</returns>
		public static string ShowSaveAsFileDialog(IReadonlyProjectFile file, IEnumerable<string> otherExtensions, out string extension)
		{
			var filters = new[] { $"{file.FileDescription} (*{file.FileExtension})|*{file.FileExtension}" }
				.Concat(otherExtensions.Select(e => $"*{e}|*{e}"));
			var dialog = new SaveFileDialog
			{
				FileName = file.CurrentName ?? "",
				InitialDirectory = file.DefaultPath ?? "",
				DefaultExt = file.FileExtension,
				AddExtension = true,
				OverwritePrompt = true,
				Filter = string.Join("|", filters)
			};
			if (dialog.ShowDialog() != true)
			{
				extension = null;
				return null;
			}
			extension = Path.GetExtension(dialog.FileName);
			return dialog.FileName;
		}
	}
}

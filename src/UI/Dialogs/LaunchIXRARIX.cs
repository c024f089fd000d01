using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXRARIX.UI.Dialogs
{
	/// <summary>
	/// Starts another program of the family on a file.
	/// </summary>
	public static class LaunchIXRARIX
	{
		public enum Program
		{
			VisualAnalysis
		}

		/// <summary>
		/// How a launch went: null, or why the program didn't start.
		/// </summary>
		public class Result
		{
			public Result(string error)
			{
				Error = error;
			}

			public string Error { get; }
		}

		/// <summary>
		/// Opens the file in the program that its extension is registered to (the program's own
		/// files: VisualAnalysis opens .vap).
		/// </summary>
		public static Task<Result> Launch(Program program, string path)
		{
			return Task.Run(() =>
			{
				try
				{
					Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
					return new Result(null);
				}
				catch (Exception e)
				{
					return new Result($"{program} could not be started on {path}: {e.Message}");
				}
			});
		}
	}
}

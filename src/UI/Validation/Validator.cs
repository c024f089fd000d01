using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace IXRARIX.UI.Validation
{
	/// <summary>
	/// Runs the scripted checks of validation mode. Each input in the folder is opened, then the
	/// steps of its script (the text file of the same name with the extension ".txt"; one step a
	/// line, tokens split on white space, tokens[0] the command word) run in order. A report of the
	/// passes and failures is written beside the inputs.
	/// </summary>
	public class Validator
	{
		/// <summary>
		/// The command-line switch of validation mode; the argument after it names the folder.
		/// </summary>
		private const string Switch = "-validate";

		private readonly Dictionary<string, SynchronousActionCommand> mActions = new Dictionary<string, SynchronousActionCommand>();
		private string mFolder;

		public static Validator Process { get; } = new Validator();

		private Validator() { }

		/// <summary>
		/// True when the arguments hold the validation switch; the folder is the argument after
		/// it, else the current folder.
		/// </summary>
		public bool WantValidationMode(string[] args)
		{
			int i = Array.FindIndex(args ?? new string[0], a => string.Equals(a, Switch, StringComparison.OrdinalIgnoreCase));
			if (i < 0) return false;
			mFolder = i + 1 < args.Length ? args[i + 1] : Environment.CurrentDirectory;
			return true;
		}

		public void AddAction(SynchronousActionCommand action)
		{
			mActions[action.Name] = action;
		}

		/// <summary>
		/// Validates the folder named on the command line and ends the process: exit code 0 when
		/// every input passes, else 1.
		/// </summary>
		public void RunValidation(string productName, Func<string, string> open, params string[] extensions)
		{
			Environment.Exit(Run(productName, mFolder, open, extensions) ? 0 : 1);
		}

		/// <summary>
		/// Validates every input in folder with one of the extensions and writes the report
		/// (productName + " Validation.log") there.
		/// </summary>
		/// <param name="open">Opens an input; gives null on success, else the failure.</param>
		/// <returns>true when every input passes.</returns>
		public bool Run(string productName, string folder, Func<string, string> open, params string[] extensions)
		{
			// Without a synchronization context the design runs inline, so each step sees the
			// results of the one before it.
			var context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			var report = new List<string>();
			int passed = 0, failed = 0;
			try
			{
				foreach (var input in Directory.GetFiles(folder).Where(f => extensions.Contains(Path.GetExtension(f))).OrderBy(f => f))
				{
					var failures = RunInput(input, open);
					report.Add($"{(failures.Count == 0 ? "PASS" : "FAIL")} {Path.GetFileName(input)}");
					report.AddRange(failures.Select(f => "\t" + f));
					if (failures.Count > 0) failed++; else passed++;
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(context);
			}
			report.Add($"{passed} passed, {failed} failed");
			File.WriteAllLines(Path.Combine(folder, productName + " Validation.log"), report);
			return failed == 0;
		}

		/// <returns>The failures of one input: the open, then each step's, by line.</returns>
		private List<string> RunInput(string input, Func<string, string> open)
		{
			var failures = new List<string>();
			try
			{
				var opened = open(input);
				if (opened != null) return new List<string> { opened };
				var script = Path.ChangeExtension(input, ".txt");
				if (!File.Exists(script)) return new List<string> { $"No script {Path.GetFileName(script)}." };
				var lines = File.ReadAllLines(script);
				for (int i = 0; i < lines.Length; i++)
				{
					var tokens = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					if (tokens.Length == 0) continue;
					var failure = mActions.TryGetValue(tokens[0], out var action)
						? action.Run(tokens)
						: $"Unknown command \"{tokens[0]}\".";
					if (failure != null) failures.Add($"line {i + 1}: {failure}");
				}
			}
			catch (Exception e)
			{
				// A step that throws fails its input; the other inputs still run.
				failures.Add(e.Message);
			}
			return failures;
		}
	}
}

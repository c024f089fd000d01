using System;
using System.Collections.Generic;

namespace IXRARIX.UI.Validation
{
	/// <summary>
	/// One command word of a validation script. The step runs to its end before it returns, and
	/// gives null when it passes, else the failure.
	/// </summary>
	public abstract class SynchronousActionCommand
	{
		/// <summary>
		/// The relative difference allowed between an expected and a computed value.
		/// </summary>
		private const double Tolerance = 1e-3;

		protected SynchronousActionCommand(string name)
		{
			Name = name;
		}

		/// <summary>
		/// The command word, tokens[0] of the steps this action runs.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Runs one step; tokens[0] is the command word.
		/// </summary>
		/// <returns>null when the step passes, else the failure.</returns>
		protected abstract string Validate(IReadOnlyList<string> tokens);

		internal string Run(IReadOnlyList<string> tokens) => Validate(tokens);

		/// <returns>null when the step has count tokens, else what is wrong.</returns>
		protected string CheckNumberOfTokens(IReadOnlyList<string> tokens, int count)
		{
			return tokens.Count == count ? null : $"Expected {count} tokens but got {tokens.Count}.";
		}

		protected string Fail(string message) => $"{Name}: {message}";

		/// <summary>
		/// Passes when actual is within the relative tolerance of expected.
		/// </summary>
		protected string ValidateValue(double expected, double actual)
		{
			return actual == expected || Math.Abs(actual - expected) <= Tolerance * Math.Abs(expected)
				? null
				: Fail($"Expected {expected} but got {actual}.");
		}
	}
}

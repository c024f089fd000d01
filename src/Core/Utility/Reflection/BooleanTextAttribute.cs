using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// The text shown for a bool property when it is true and when it is false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class BooleanTextAttribute : Attribute
	{
		public BooleanTextAttribute(string trueText, string falseText = "")
		{
			TrueText = trueText;
			FalseText = falseText;
		}

		public string TrueText { get; }
		public string FalseText { get; }
	}
}

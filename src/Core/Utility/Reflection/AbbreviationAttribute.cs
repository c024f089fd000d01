using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// The symbol that stands for a property, e.g. "d" or "t".
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class AbbreviationAttribute : Attribute
	{
		public AbbreviationAttribute(string abbreviation)
		{
			Abbreviation = abbreviation;
		}

		public string Abbreviation { get; }
	}
}

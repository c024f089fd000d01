using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// Marks a string property that is edited with a combo box of the owner's string options.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class StringComboBoxAttribute : Attribute
	{
	}
}

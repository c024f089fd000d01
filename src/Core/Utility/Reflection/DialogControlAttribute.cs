using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// Marks a property that is edited in a dialog instead of in place.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class DialogControlAttribute : Attribute
	{
	}
}

/*
 * Declares what the inspector needs to label, show, check, parse and write one property, whatever
 * object holds it.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// One property as the inspector shows and edits it.
	/// </summary>
	public interface IXRARIXPropertyInfo
	{
		string ID { get; }
		string DisplayName { get; }
		string Description { get; }
		string Category { get; }
		bool IsVisible { get; }
		bool IsDialogControl { get; }
		bool IsStringComboBox { get; }
		bool HasUnits { get; }
		string UnitLabel { get; }
		/// <summary>
		/// Bounds for an int property: IntValueRange takes its maximum before its minimum, or a
		/// minimum alone with no upper bound.
		/// </summary>
		IntValueRange IntRange { get; }
		Type PropertyType { get; }
		bool IsPropertyReadOnly { get; }
		IReadOnlyDictionary<string, Enum> DropDownOptions { get; }
		IReadOnlyList<string> StringDropDownOptions { get; }
		void SetValue(object value);
		string DisplayBoolean();
		object GetRawValue();
		object GetValue();
		bool IsSameProperty(IXRARIXPropertyInfo otherProp);
		double Parse(string text, out string error);
		void ShowDialog();
	}
}

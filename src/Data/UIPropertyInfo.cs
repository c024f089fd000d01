using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Data
{
    /// <summary>
    /// A property of a UIObject as the inspector shows and edits it: labels, visibility and
    /// choices come from the object's hooks, units and formats from the property's attributes.
    /// </summary>
    internal class UIPropertyInfo : IXRARIXPropertyInfo
    {
        private readonly UIObject mObject;
        private readonly PropertyInfo mProperty;
        private readonly UnitsAttribute mUnits;

        public UIPropertyInfo(UIObject obj, PropertyInfo property)
        {
            mObject = obj;
            mProperty = property;
            mUnits = property.GetCustomAttribute<UnitsAttribute>();
        }

        public string ID => mProperty.Name;
        public string DisplayName => mObject.DisplayName(ID);
        public string Description => mObject.Description(ID);
        public string Category => mObject.Category(ID);
        public bool IsVisible => mObject.Visible(ID, Category);
        public bool IsDialogControl => mProperty.GetCustomAttribute<DialogControlAttribute>() != null;
        public bool IsStringComboBox => mProperty.GetCustomAttribute<StringComboBoxAttribute>() != null;
        public bool HasUnits => mUnits != null;
        public string UnitLabel => ReflectionUtility.UnitLabel(mProperty);
        public IntValueRange IntRange => mProperty.GetCustomAttribute<IntValueRange>();
        public Type PropertyType => mProperty.PropertyType;
        public bool IsPropertyReadOnly => mObject.IsPropertyReadOnly(ID);
        public IReadOnlyDictionary<string, Enum> DropDownOptions => mObject.EnumConverter(ID);
        public IReadOnlyList<string> StringDropDownOptions => mObject.StringDropDownOptions(ID);

        public void SetValue(object value) => mProperty.SetValue(mObject, value);

        /// <summary>
        /// The [BooleanText] of the value, else True or False.
        /// </summary>
        public string DisplayBoolean() => mObject.DisplayValue(ID, false);

        public object GetRawValue() => mProperty.GetValue(mObject);

        /// <summary>
        /// The value as its object formats it, with its unit when asked.
        /// </summary>
        public string DisplayValue(bool showUnit) => mObject.DisplayValue(ID, showUnit);

        /// <summary>
        /// A value with units as the current unit style shows it; any other value as it is.
        /// </summary>
        public object GetValue() => HasUnits ? mObject.DisplayValue(ID, false) : GetRawValue();

        public bool IsSameProperty(IXRARIXPropertyInfo otherProp) => ID == otherProp?.ID;

        /// <summary>
        /// Reads a typed value, in the current unit style when the property has units; an int
        /// outside its [IntValueRange] is out of range.
        /// </summary>
        /// <param name="error">null, or why the text is not a value.</param>
        public double Parse(string text, out string error)
        {
            if (mUnits == null)
            {
                bool isNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double plain);
                IntValueRange range = IntRange;
                error = !isNumber ? $"{text} is not a number." :
                        range != null && (plain < range.Minimum || plain > range.Maximum) ? $"{text} is out of range for {DisplayName}." : null;
                return isNumber ? plain : double.NaN;
            }

            double value = Unit.parse(mUnits.Unit, text, mUnits.Range, mUnits.Min, mUnits.Max);
            error = Unit.LastParseError == 0 ? null :
                    Unit.LastParseError == 1 ? $"{text} is not a number." :
                    $"{text} is out of range for {DisplayName}.";
            return value;
        }

        /// <summary>
        /// The object shows the dialog of its [DialogControl] property.
        /// </summary>
        public void ShowDialog() => mObject.ShowDialog(ID);
    }
}

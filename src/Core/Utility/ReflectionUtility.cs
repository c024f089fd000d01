using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Reads the display attributes of properties ([DisplayName], [Description], [Units],
	/// [Format], [BooleanText], [Browsable]) to label and format their values.
	/// </summary>
	public static class ReflectionUtility
	{
		#region Values
		/// <summary>
		/// The named property of obj, formatted through its attributes and Unit. A name that the
		/// type does not have gives "error".
		/// </summary>
		public static string DisplayValue(this string propName, Type type, object obj, bool showUnits)
		{
			var prop = FindProperty(propName, type);
			return prop == null ? "error" : Format(prop, prop.GetValue(obj), showUnits);
		}

		/// <summary>
		/// A table cell: the value without its unit, which the column heading carries.
		/// </summary>
		public static string DisplayValue(PropertyInfo prop, object obj) => Format(prop, prop.GetValue(obj), false);

		/// <summary>
		/// A table cell: the value without its unit, which the column heading carries.
		/// </summary>
		public static string DisplayDoubleValue(string propName, Type type, object obj) => DisplayValue(propName, type, obj, false);

		private static string Format(PropertyInfo prop, object value, bool showUnits)
		{
			var units = prop.GetCustomAttribute<UnitsAttribute>();
			switch (value)
			{
				case null:
					return "";
				case bool b:
					var text = prop.GetCustomAttribute<BooleanTextAttribute>();
					return text == null ? b.ToString() : b ? text.TrueText : text.FalseText;
				case Enum e:
					return e.GetNiceName();
				case double _:
				case float _:
				case int _ when units != null:
					var format = prop.GetCustomAttribute<FormatAttribute>() ?? new FormatAttribute();
					return Unit.show(units?.Unit ?? ETUnit.UNITLESS_UNIT, Convert.ToDouble(value), format.Format, format.Precision,
						showUnits ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT);
				default:
					return value.ToString();
			}
		}
		#endregion

		#region Labels
		public static string PropertyDisplayName(this string propName, Type type)
		{
			var prop = FindProperty(propName, type);
			return prop == null ? propName : PropertyDisplayName(prop);
		}

		/// <summary>
		/// The [DisplayName] of the property, else its name.
		/// </summary>
		public static string PropertyDisplayName(PropertyInfo prop) => prop.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? prop.Name;

		public static string UnitLabel(string propName, Type type)
		{
			var prop = FindProperty(propName, type);
			return prop == null ? "" : UnitLabel(prop);
		}

		/// <summary>
		/// "(unit)" for a property with units, else "".
		/// </summary>
		public static string UnitLabel(PropertyInfo prop)
		{
			var units = prop.GetCustomAttribute<UnitsAttribute>();
			return units == null || units.Unit == ETUnit.UNITLESS_UNIT ? "" : "(" + Unit.showUnit(units.Unit) + ")";
		}

		/// <summary>
		/// The [Description] of the property, else "".
		/// </summary>
		public static string PropertyDescription(PropertyInfo prop) => prop.GetCustomAttribute<DescriptionAttribute>()?.Description ?? "";

		/// <summary>
		/// The [DisplayName] of the type, else its name.
		/// </summary>
		public static string DisplayName(this Type type) => type.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? type.Name;
		#endregion

		#region Properties
		/// <summary>
		/// The public readable properties of the type that are not [Browsable(false)].
		/// </summary>
		public static IEnumerable<PropertyInfo> BrowsableProperties(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<BrowsableAttribute>()?.Browsable != false);
		}

		/// <summary>
		/// The public property of that name, the most derived one first; on an interface, its
		/// base interfaces are searched too.
		/// </summary>
		private static PropertyInfo FindProperty(string propName, Type type)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			for (var t = type; t != null; t = t.BaseType)
			{
				var prop = t.GetProperty(propName, flags);
				if (prop != null)
					return prop;
			}
			return type?.GetInterfaces().Select(i => i.GetProperty(propName, flags)).FirstOrDefault(p => p != null);
		}
		#endregion
	}

	/// <summary>
	/// The ReflectionUtility calls for properties of T.
	/// </summary>
	public static class ReflectionUtility<T>
	{
		public static string DisplayDoubleValue(string propName, T obj, bool showUnits) =>
			ReflectionUtility.DisplayValue(propName, obj?.GetType() ?? typeof(T), obj, showUnits);

		public static string PropertyDisplayName(string propName) => ReflectionUtility.PropertyDisplayName(propName, typeof(T));

		public static string UnitLabel(string propName) => ReflectionUtility.UnitLabel(propName, typeof(T));
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;

namespace IXRARIX.Data
{
    /// <summary>
    /// Base of every object shown in a property grid (builders, settings, filters, report
    /// managers). The grid asks the object, property by property, through these hooks; by default
    /// the answers come from the property's attributes.
    /// </summary>
    public class UIObject : INotifyPropertyChanged
    {
        #region Hooks

        /// <summary>
        /// Whether the property is shown in the given category. Every property is shown unless a
        /// subclass hides it.
        /// </summary>
        public virtual bool Visible(string propertyName, string categoryName) => true;

        /// <summary>
        /// The property's [Category], or null.
        /// </summary>
        public virtual string Category(string propertyName) =>
            Attribute<CategoryAttribute>(propertyName)?.Category;

        /// <summary>
        /// The property's [DisplayName], else its name.
        /// </summary>
        public virtual string DisplayName(string propertyName) =>
            Attribute<DisplayNameAttribute>(propertyName)?.DisplayName ?? propertyName;

        /// <summary>
        /// The property's [Description], or null.
        /// </summary>
        public virtual string Description(string propertyName) =>
            Attribute<DescriptionAttribute>(propertyName)?.Description;

        /// <summary>
        /// Read-only when the property has no public setter or is marked [ReadOnly(true)].
        /// </summary>
        public virtual bool IsPropertyReadOnly(string propertyName)
        {
            var property = Property(propertyName);
            return property == null || property.GetSetMethod() == null ||
                   (Attribute<ReadOnlyAttribute>(propertyName)?.IsReadOnly ?? false);
        }

        /// <summary>
        /// Display names of an enum property's values, or null to show the enum's own names.
        /// </summary>
        public virtual IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) => null;

        /// <summary>
        /// The choices of a string property shown as a drop-down, or null for free text.
        /// </summary>
        public virtual IReadOnlyList<string> StringDropDownOptions(string propertyName) => null;

        /// <summary>
        /// Shows the dialog of a [DialogControl] property. There is none unless a subclass shows it.
        /// </summary>
        public virtual void ShowDialog(string propertyName) { }

        /// <summary>
        /// The properties the inspector shows: the public ones not marked [Browsable(false)]. A
        /// property that holds a UIObject (a nested builder) shows that object's properties in its
        /// place, under their own categories, where this object shows the holding property; an
        /// edit of one edits the nested object, so it is an edit of this one.
        /// </summary>
        public virtual IEnumerable<IXRARIXPropertyInfo> BrowsableProperties() =>
            ReflectionUtility.BrowsableProperties(GetType()).SelectMany(p => typeof(UIObject).IsAssignableFrom(p.PropertyType)
                ? (p.GetValue(this) as UIObject)?.BrowsableProperties().Where(n => Visible(p.Name, n.Category)) ?? Enumerable.Empty<IXRARIXPropertyInfo>()
                : new[] { (IXRARIXPropertyInfo)new UIPropertyInfo(this, p) });

        /// <summary>
        /// The property's value as text, formatted through its attributes and the unit style.
        /// </summary>
        public virtual string DisplayValue(string propertyName, bool showUnit) =>
            propertyName.DisplayValue(GetType(), this, showUnit);

        /// <summary>
        /// The model report of the object: one subcategory per category of its visible properties,
        /// each line "name = value" (a nested object's value as that object shows it).
        /// </summary>
        public virtual ReportCategory BuildReport() =>
            new ReportCategory(GetType().Name, Enumerable.Empty<object>(), BrowsableProperties().Where(p => p.IsVisible)
                .GroupBy(p => p.Category ?? "").Select(g => new ReportCategory(g.Key, g.Select(p => (object)$"{p.DisplayName} = {(p as UIPropertyInfo)?.DisplayValue(true) ?? DisplayValue(p.ID, true)}"))));

        #endregion

        /// <summary>
        /// Raised when a change may have shown or hidden whole categories, so the grid lays the
        /// object out again.
        /// </summary>
        public event EventHandler CategoriesInvalidated;

        protected void InvalidateCategories() => CategoriesInvalidated?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Raised when a property changed outside the inspector's own edits.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// A display-name map of the given enum values, built on first use.
        /// </summary>
        public static Lazy<IReadOnlyDictionary<string, Enum>> MakeLazyMap<T>(IEnumerable<T> values, Func<T, string> name)
            where T : Enum
        {
            return new Lazy<IReadOnlyDictionary<string, Enum>>(
                () => values.ToDictionary(name, v => (Enum)v));
        }

        private PropertyInfo Property(string propertyName) =>
            GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);

        private TAttribute Attribute<TAttribute>(string propertyName) where TAttribute : Attribute =>
            Property(propertyName)?.GetCustomAttribute<TAttribute>(true);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Reporting
{
	/// <summary>
	/// A report table of objects of one type: a column per shown property (its display name,
	/// with its unit under it), a row per object with the properties' display values.
	/// </summary>
	public class ReflectionTable
	{
		#region Fields

		private readonly Type mRowType;
		private readonly string mFootnote;
		private IReadOnlyList<PropertyInfo> mProperties;

		#endregion

		#region Constructors

		public ReflectionTable(string title, Type rowType, string footnote = null)
		{
			Title = title;
			mRowType = rowType;
			mFootnote = footnote;
			mProperties = ReflectionUtility.BrowsableProperties(rowType).ToList();
		}

		#endregion

		#region Properties

		public string Title { get; }

		/// <summary>
		/// The table that SetData filled, or null before.
		/// </summary>
		public TableData TableData { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows these properties only, in this order.
		/// </summary>
		public void SetVisiblePropertyNames(params string[] names) => SetVisiblePropertyNames((IEnumerable<string>)names);

		public void SetVisiblePropertyNames(IEnumerable<string> names)
		{
			mProperties = names.Select(n => mRowType.GetProperty(n, BindingFlags.Public | BindingFlags.Instance)).ToList();
		}

		/// <summary>
		/// Fills the table with a row per object.
		/// </summary>
		public void SetData(IEnumerable rows)
		{
			var objects = rows.Cast<object>().ToList();
			TableData = new TableData(Title, mProperties.Count, objects.Count, mFootnote);
			foreach (PropertyInfo property in mProperties)
			{
				TableData.SetHeading(ReflectionUtility.PropertyDisplayName(property));
				TableData.SetSubHeading(ReflectionUtility.UnitLabel(property));
			}
			foreach (object row in objects)
			{
				foreach (PropertyInfo property in mProperties)
				{
					TableData.SetData(ReflectionUtility.DisplayValue(property, row));
				}
			}
		}

		#endregion
	}
}

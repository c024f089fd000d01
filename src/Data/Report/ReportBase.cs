using System;
using IXRARIX.Core;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// Category a report belongs to.
	/// </summary>
	public enum Category
	{
		ProjectType,
		CustomerType,
		IXRARIXType
	}

	/// <summary>
	/// Sorting order for a table column.
	/// </summary>
	public enum ColumnSortOrder
	{
		Ascending,
		Descending
	};

	/// <summary>
	/// Kind of data shown in a table column.
	/// </summary>
	public enum ColumnType
	{
		Physical,
		Integer,
		Text
	}

	/// <summary>
	/// Text justification for a table column.
	/// </summary>
	public enum Justification
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// The Report table conciseness enum.
	/// </summary>
	public enum Conciseness
	{
		Summary,
		Typical,
		Verbose
	}

/// <summary>
/// Enumeration of model groupings for the report.
/// </summary>
public enum TableGroup
{
	Model,
	Loads,
	Project,
	Results,
	Design,
	Graphic
}

/// <summary>
/// Whether an appropriate value should be Showcased (included) in a report category section or merely mentioned once.
/// </summary>
public enum Included
{
	MaxAndMin,
	Max,
	Min,
	MaxAndMinIfSignChanges,
	Extreme
}

	/// <summary>
	/// Flag if report will be extreme value only...
	/// This tells whether extreme value only checkbox should be shown, not
	/// if it is on or off.
	/// </summary>
	public enum ExtremeType
	{
		Low,
		High,
		None
	}


	/// <summary>
	/// Flags for width of table in Customer Report
	/// </summary>
	public enum TableWidthType
	{
		Full,
		Half,
		Third,
		TwoThirds
	}

	/// <summary>
	/// Which model objects a report shows.
	/// </summary>
	public enum ModelObjectFilter
	{
		ShowAll,
		ShowSelected,
		/// <summary>
		/// ShowNameMatch works with ITextReport.NameFilterString for the same type.
		/// </summary>
		ShowNameMatch
	}

	/// <summary>
	/// Which objects without a name a report shows.
	/// </summary>
	public enum UnnamedObjectFilter
	{
		ShowAll,
		ShowSelected
	}

	/// <summary>
	/// Plate plane for which results are reported.
	/// </summary>
	public enum PlaneFilter
	{
		MidPlane,
		TopFace,
		BottomFace,
		/// <summary>
		/// AllPlanes reports all three plate faces.
		/// </summary>
		AllPlanes
	}

	/// <summary>
	/// Where a report is stored.
	/// </summary>
	public enum ReportStatus
	{
		Unsaved,
		ProjectReport,
		CustomerStyle,
		IXRARIXStyle,
		/// <summary>
		/// Status shows where the report is held, such as unsaved or saved with the project.
		/// </summary>
		SystemReport
	}

	/// <summary>
	/// Scope of a table setting.
	/// </summary>
	public enum Scope
	{
		TableWide,
		ByObject
	}
}

/*
 * Declares the contract for one report table. It covers the table's titles and description, the
 * data type it reports, and its grouping, conciseness and filter settings. It also covers the
 * available and included columns with their sort state, and the rows produced by Generate against
 * an ITextReport. Generated rows can then be read as a list, cell by cell, as a DataTable, or as
 * delimited text. Tables nest through ParentTable and SubTables.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IXRARIX.Data.Report
{
	public interface IReportTable
	{
		string Title { get; }
		string DefaultTitle { get; }
		string Footnote { get; }

		ReportTable CloneDefault();

		string Description { get; }
		Type DataType { get; }

		bool TableContains(Type T, bool allowIsDerivedFrom);

		TableGroup Group { get; }
		bool IsPrimary { get; }
		bool IsAvailableForProductLevel { get; }
		bool EchoInput { get; }
		Conciseness ConcisenessLevel { get; }
		PlaneFilter PlatePlaneFilter { get; }
		bool NeedsPlaneFilter { get; }
		bool PageBreakBefore { get; }

		void ClearRows();

		bool Generate(ITextReport report);

		bool DataAlignTop { get; }
		bool ShowColumnHeaders { get; }
		bool WhiteColumnHeaders { get; }
		IReadOnlyList<ITableColumn> AvailableColumns { get; }

		/// <summary>
		/// A column can be checked either by reference or by its index in AvailableColumns.
		/// </summary>
		bool IsColumnIncluded(ITableColumn column);

		bool IsColumnIncluded(int availbleIndex);

		IReadOnlyList<ITableColumn> IncludedColumns { get; }
		int SortColumn { get; }
		ColumnSortOrder SortOrder { get; }

		void ToggleSortOrder();

		bool CouldShowExtremesOnly { get; }
		ExtremeFilter ExtremeFilter { get; }
		int MemberResultLocations { get; }

		bool WouldGenerateRows(ITextReport report);

		bool HaveGeneratedRows { get; }
		int GeneratedRowCount { get; }
		IReadOnlyList<TableRow> GeneratedRows { get; }

		TableCell GeneratedCell(int row, int col);

		DataTable AsDataTable(bool forReportViewer, int maximumRowCount);

		string AsDelimitedText(ITextReport report, char delim);

		bool RowsContain(IBaseData obj);

		bool IsSubTable { get; }
		bool IsCompressedHorizontally { get; }
		TableWidthType WidthType { get; }
		int GroupingID { get; }
		bool HasSubTables { get; }
		IReportTable ParentTable { get; }
		IEnumerable<IReportTable> SubTables { get; }
	}
}

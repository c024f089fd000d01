/*
 * Declares a text report: its name and storage status, filters returned per model object type T,
 * and case name filters. It also lists the available and included tables with the current
 * selection, and offers a delimited-text export.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
	public interface ITextReport
	{
		string Name { get; }
		ReportStatus Status { get; }
		bool IsCustomerStyle { get; }

		ModelObjectFilter Filter<T>();

		string NameFilterString<T>();

		UnnamedObjectFilter UnnamedFilter<T>();

		IReadOnlyList<string> ServiceCaseNameFilter { get; }
		IReadOnlyList<string> ResultCaseNameFilter { get; }
		IReadOnlyList<IReportTable> AvailableTables { get; }
		IReadOnlyList<IReportTable> IncludedTables { get; }
		bool NeedsGeneration { get; }
		IReportTable SelectedTable { get; }

		bool ContainsFilterableType(Type t);

		bool HasSideBySideTables { get; }

		string AsDelimitedText(char delim);

		bool Show<T>(T obj) where T : BaseData;
	}
}

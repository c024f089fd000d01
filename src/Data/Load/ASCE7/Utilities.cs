using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Load.ASCE7
{
	public static class Utilities
	{
		/// <summary>
		/// A table named name with a text column per column header and a row per row of cells, the
		/// cells in column order.
		/// </summary>
		public static DataTable GetDataTable(string name, IReadOnlyList<ITableColumn> columns, IEnumerable<TableCell[]> rows)
		{
			var table = new DataTable(name);
			foreach (var column in columns)
			{
				table.Columns.Add(column.Header, typeof(string));
			}
			foreach (var row in rows)
			{
				table.Rows.Add(row.Select(c => (object)c.Text).ToArray());
			}
			return table;
		}
	}
}

using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A column of a report table: its header and the unit its values are shown in. A column
	/// without a unit holds text.
	/// </summary>
	public class TableColumn : ITableColumn
	{
		private readonly ETUnit? mUnit;

		public TableColumn(string header, ETUnit? unit, bool showInReport, bool isOutputColumn)
		{
			Header = header;
			mUnit = unit;
			ShowInReport = showInReport;
			IsOutputColumn = isOutputColumn;
		}

		public string Header { get; }
		public string TipText => Header;
		public string SubHeader => mUnit.HasValue && mUnit.Value != ETUnit.UNITLESS_UNIT ? Unit.showUnit(mUnit.Value) : "";
		public ColumnType ColumnType => mUnit.HasValue ? ColumnType.Physical : ColumnType.Text;
		public ETUnit UnitType => mUnit ?? ETUnit.UNITLESS_UNIT;
		public bool IsDefaultColumn => ShowInReport;
		public bool AllowsExtremes => IsOutputColumn && mUnit.HasValue;
		public bool ShowInReport { get; }
		public bool IsOutputColumn { get; }

		/// <summary>
		/// The value in the current unit style, without its unit (the sub-header shows it).
		/// </summary>
		public string PhysicalText(double value) => Unit.show(UnitType, value, showUnit: ETShowUnit.NO_UNIT);

		public double TableFractionWidth => 0;
		public Justification Justification => mUnit.HasValue ? Justification.Right : Justification.Left;
	}

	/// <summary>
	/// One cell of a report table: the value of a row in a column, and its tip.
	/// </summary>
	public class TableCell
	{
		public TableCell(ITableColumn column, string text, string tip)
		{
			Column = column;
			Text = text;
			Tip = tip;
		}

		public TableCell(ITableColumn column, double value, string tip)
			: this(column, column.PhysicalText(value), tip)
		{
			Value = value;
		}

		public ITableColumn Column { get; }
		public string Text { get; }
		public string Tip { get; }
		/// <summary>
		/// The number of a physical cell; null for text.
		/// </summary>
		public double? Value { get; }
	}

	/// <summary>
	/// A generated row of a report table.
	/// </summary>
	public class TableRow
	{
		public TableRow(IBaseData source, TableCell[] cells)
		{
			Source = source;
			Cells = cells;
		}

		public IBaseData Source { get; }
		public TableCell[] Cells { get; }
	}

	/// <summary>
	/// Which rows a table that could show extremes shows.
	/// </summary>
	public enum ExtremeFilter
	{
		AllValues,
		ExtremesOnly
	}

	/// <summary>
	/// The base of the report tables; IReportTable describes them.
	/// </summary>
	public abstract class ReportTable
	{
	}
}

/*
 * Declares one report table column: its headers and tooltip, data and unit type, default and
 * extremes flags, width fraction and justification. PhysicalText formats a numeric value for
 * display.
 */
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
	public interface ITableColumn
	{
		string Header { get; }
		string TipText { get; }
		string SubHeader { get; }
		ColumnType ColumnType { get; }
		ETUnit UnitType { get; }
		bool IsDefaultColumn { get; }
		bool AllowsExtremes { get; }

		string PhysicalText(double value);

		double TableFractionWidth { get; }
		Justification Justification { get; }
	}
}

/*
 * Declares read-write counters that GetStatistics on a canvas fills in.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
	public interface ICanvasStats
	{
		int RectangleAddAttempts { get; set; }
		int NbrCellsGenerated { get; set; }
		int LowestFreeHeightDeficit { get; set; }
	}
}

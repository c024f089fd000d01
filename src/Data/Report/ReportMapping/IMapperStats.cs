/*
 * Declares read-write counters for candidate sprites and canvas activity during mapping.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
	public interface IMapperStats
	{
		int CandidateSpriteFails { get; set; }
		int CandidateSpritesGenerated { get; set; }
		int CanvasRectangleAddAttempts { get; set; }
		int CanvasNbrCellsGenerated { get; set; }
	}
}

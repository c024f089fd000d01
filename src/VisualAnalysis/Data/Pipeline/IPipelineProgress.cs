namespace IXRARIX.VisualAnalysis.Data.Pipeline
{
    /// <summary>
    /// The progress of the analysis program's pipeline.
    /// </summary>
    public interface IPipelineProgress
    {
    }
}

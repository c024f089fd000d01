namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// What a stage of the pipeline hands back: its outcome and, once it has run, its log.
    /// </summary>
    public interface IPipelineResult
    {
        TaskInfo TaskInfo { get; }

        /// <summary>
        /// A copy of this result that carries the log.
        /// </summary>
        IPipelineResult WithLog(PipelineLog log);
    }
}

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// The outcome of a stage: its error, if it failed, and its log once it has run. Immutable.
    /// </summary>
    public class TaskInfo
    {
        /// <summary>
        /// No error and no log yet.
        /// </summary>
        public static TaskInfo Default { get; } = new TaskInfo(null, null);

        public TaskInfo(PipelineError error) : this(error, null)
        {
        }

        private TaskInfo(PipelineError error, PipelineLog log)
        {
            Error = error;
            Log = log;
        }

        public PipelineError Error { get; }

        public bool HasError => Error != null;

        public PipelineLog Log { get; }

        public TaskInfo WithLog(PipelineLog log) => new TaskInfo(Error, log);
    }
}

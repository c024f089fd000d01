using System;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// When a stage ran and how long it took.
    /// </summary>
    public class PipelineLog
    {
        public PipelineLog(string title, DateTime started, TimeSpan duration)
        {
            Title = title;
            Started = started;
            Duration = duration;
        }

        public string Title { get; }

        public DateTime Started { get; }

        public TimeSpan Duration { get; }

        public override string ToString() => $"{Title}: {Duration.TotalSeconds:0.###} s";
    }
}

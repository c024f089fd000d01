using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// Why a stage failed: a heading for the user and the details behind it. A message alone
    /// converts to an error with no details.
    /// </summary>
    public class PipelineError
    {
        public PipelineError(string heading, IEnumerable<string> details)
        {
            Heading = heading;
            Details = details?.ToImmutableArray() ?? ImmutableArray<string>.Empty;
        }

        /// <param name="details">The details as one text, e.g. an exception's messages.</param>
        public PipelineError(string heading, string details)
            : this(heading, string.IsNullOrEmpty(details) ? null : new[] { details })
        {
        }

        public string Heading { get; }

        public IReadOnlyList<string> Details { get; }

        public static implicit operator PipelineError(string heading) =>
            new PipelineError(heading, (string)null);

        public override string ToString() =>
            string.Join(System.Environment.NewLine, Enumerable.Repeat(Heading, 1).Concat(Details));
    }
}

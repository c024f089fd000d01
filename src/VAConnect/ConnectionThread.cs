/*
 * Base for pipeline worker steps: Work checks its arguments, runs the subclass's DoIt and then
 * throws if cancellation was requested meanwhile, and RunTask routes through the base class's
 * RunTaskSync.
 */
using System.Threading.Tasks;
using System.Threading;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core;

namespace IXRARIX.VAConnect
{
    public abstract class ConnectionThread<TInput, TResult> : BaseThread<TInput, TResult>
        where TResult : class, IPipelineResult
    {
        protected ConnectionThread() { }

        protected override void FixReferences(TResult result, TInput data) { }

        /// <summary>
        /// Subclasses do the step's work here, receiving input, progress and cancel straight from
        /// Work.
        /// </summary>
        protected abstract TResult DoIt(
            TInput input,
            EventTaskProgress progress,
            CancellationToken cancel
        );

        protected override TResult Work(
            TInput input,
            EventTaskProgress progress,
            CancellationToken cancel
        )
        {
            string msg = GetType().Name;
            Debugging.AssertObject(input, $"input sent to {msg}.Work");
            Debugging.AssertObject(progress, $"progress sent to {msg}.Work");
            Debugging.AssertObject(cancel, $"cancelToken sent to {msg}.Work");

            TResult result = DoIt(input, progress, cancel);
            // Checked after DoIt, so a result finished after a cancel request is dropped by
            // throwing OperationCanceledException.
            cancel.ThrowIfCancellationRequested();
            return result;
        }

        protected override Task<TResult> RunTask(
            EventTaskProgress progress,
            TInput copy,
            CancellationToken cancelToken
        ) =>
            RunTaskSync(progress, copy, cancelToken);
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// One stage of the pipeline: it turns an input into a result. A failure becomes a result
    /// that carries the error; a cancellation cancels the task.
    /// </summary>
    public abstract class BaseThread<TInput, TResult>
        where TResult : class, IPipelineResult
    {
        protected abstract TResult Work(TInput input, EventTaskProgress progress, CancellationToken cancel);

        /// <summary>
        /// The result that reports the error.
        /// </summary>
        protected abstract TResult MakeFaultedTask(PipelineError error);

        /// <summary>
        /// Lets the result refer to the input's objects; called after Work.
        /// </summary>
        protected virtual void FixReferences(TResult result, TInput data) { }

        protected virtual Task<TResult> RunTask(EventTaskProgress progress, TInput copy, CancellationToken cancel) =>
            RunTaskAsync(progress, copy, cancel);

        /// <summary>
        /// Runs the work on the calling thread.
        /// </summary>
        protected Task<TResult> RunTaskSync(EventTaskProgress progress, TInput copy, CancellationToken cancel)
        {
            try
            {
                return Task.FromResult(Execute(progress, copy, cancel));
            }
            catch (OperationCanceledException)
            {
                return Task.FromCanceled<TResult>(cancel.IsCancellationRequested ? cancel : new CancellationToken(true));
            }
        }

        /// <summary>
        /// Runs the work on the thread pool when the caller has a synchronization context to come
        /// back to (a user interface), else on the calling thread.
        /// </summary>
        protected Task<TResult> RunTaskAsync(EventTaskProgress progress, TInput copy, CancellationToken cancel)
        {
            if (SynchronizationContext.Current == null)
            {
                return RunTaskSync(progress, copy, cancel);
            }
            return Task.Run(() => Execute(progress, copy, cancel), cancel);
        }

        /// <summary>
        /// The pipeline's way in: takes the input on the calling thread, then runs the task. An
        /// input that cannot be made fails the task like the work would.
        /// </summary>
        internal Task<TResult> Start(EventTaskProgress progress, Func<TInput> input, CancellationToken cancel)
        {
            TInput copy;
            try
            {
                copy = input();
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                return Task.FromResult(Fault(e));
            }
            return RunTask(progress, copy, cancel);
        }

        private TResult Execute(EventTaskProgress progress, TInput copy, CancellationToken cancel)
        {
            try
            {
                TResult result = Work(copy, progress, cancel);
                FixReferences(result, copy);
                return result;
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                return Fault(e);
            }
        }

        private TResult Fault(Exception e)
        {
            Log.Error($"{GetType().Name} failed: {e}");
            return MakeFaultedTask(new PipelineError($"{GetType().Name} failed: {e.Message}", e.GetExceptionMessages()));
        }
    }
}

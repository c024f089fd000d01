using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// Runs a project's stages one after the other. A new start cancels the run before it, and a
    /// cancelled run's results are dropped. Each stage's input is taken, and its result handed
    /// back, on the thread that started the run; without a synchronization context (no user
    /// interface) the whole run happens inline, before the start returns.
    /// </summary>
    public abstract class BasePipeline
    {
        protected readonly EventTaskProgress mProgress = new EventTaskProgress();

        private CancellationTokenSource mSource;

        public IEventTaskProgress ProgressReporter => mProgress;

        /// <summary>
        /// Called when everything the pipeline works from has changed.
        /// </summary>
        public virtual void OnAllLevelChange() => Cancel();

        public abstract void StartAtBegining();

        /// <summary>
        /// How many stages come before the current one; progress counts from here.
        /// </summary>
        protected virtual double Offset => 0;

        /// <summary>
        /// The stages a run goes through: analysis, then design.
        /// </summary>
        private const int StageCount = 2;

        /// <summary>
        /// The progress, in stages done.
        /// </summary>
        protected double ProgressLevel
        {
            set => mProgress.ProgressPercent = 100.0 * value / StageCount;
        }

        protected string Status
        {
            set => mProgress.ProgressMessage = value;
        }

        /// <summary>
        /// Cancels the run in progress, if any.
        /// </summary>
        protected void Cancel()
        {
            mSource?.Cancel();
            mSource = null;
        }

        /// <summary>
        /// Cancels the run in progress and starts a new one without waiting for it.
        /// </summary>
        /// <param name="work">The run.</param>
        /// <param name="beforeStart">Called on this thread just before the run starts.</param>
        protected void CancelThenStart(Func<CancellationTokenSource, Task> work, Action beforeStart)
        {
            Cancel();
            var source = mSource = new CancellationTokenSource();
            beforeStart();
            work(source).ContinueWith(Report, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// A run that was cancelled ends quietly; one that failed is logged.
        /// </summary>
        private static void Report(Task run)
        {
            if (run.IsFaulted && !(run.Exception.GetBaseException() is OperationCanceledException))
            {
                Log.Error($"The analysis stopped: {run.Exception.GetBaseException()}");
            }
        }

        /// <summary>
        /// Runs one stage: takes its input, runs the thread and hands the result to done, unless
        /// the run was cancelled meanwhile. A stage that fails still hands on its result, which
        /// carries the error.
        /// </summary>
        /// <returns>true when the stage succeeded, so the next may run.</returns>
        protected async Task<bool> Run<TIn, TRes>(BaseThread<TIn, TRes> thread, string title,
            Func<CancellationToken, TIn> input, Action<TRes> done, CancellationTokenSource source)
            where TIn : class
            where TRes : class, IPipelineResult
        {
            CancellationToken cancel = source.Token;
            Status = title;
            DateTime started = DateTime.Now;
            var watch = Stopwatch.StartNew();

            TRes result;
            try
            {
                result = await thread.Start(mProgress, () => input(cancel), cancel);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            if (cancel.IsCancellationRequested)
            {
                return false;
            }

            result = (TRes)result.WithLog(new PipelineLog(title, started, watch.Elapsed));
            done(result);
            return !result.TaskInfo.HasError;
        }
    }
}

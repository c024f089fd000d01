/*
 * Runs an analysis stage followed by a design stage as one asynchronous job. It tracks the active
 * stage so that Offset reports progress as 0, 1 or 2. Subclasses supply Design and may override
 * Analysis, and each stage returns whether the job should go on.
 */
using IXRARIX.Core;
using IXRARIX.Core.Pipeline;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXRARIX.VAConnect
{
    internal abstract class Pipeline : BasePipeline
    {
        private enum State
        {
            Analysis,
            Design,
            Done
        };

        private State mLevel = State.Analysis;

        public Pipeline() { }

        /// <summary>
        /// Cancels running work, then returns to the Analysis level with status Canceled.
        /// </summary>
        public override void OnAllLevelChange()
        {
            Cancel();
            SetAnalysisLevel("Canceled");
        }

        public override void StartAtBegining() => CancelThenStart(DoAllAsyncWork, (() => SetAnalysisLevel("Starting")));

        /// <summary>
        /// Checks the token before each stage. Analysis returning false ends the job before Design,
        /// and only a true Design result sets Done. The finally block resets mProgress whether the
        /// job finishes, stops early or throws.
        /// </summary>
        private async Task DoAllAsyncWork(CancellationTokenSource source)
        {
            try
            {
                source.Token.ThrowIfCancellationRequested();
                mLevel = State.Analysis;
                if (!(await Analysis(source)))
                {
                    return;
                }

                source.Token.ThrowIfCancellationRequested();
                mLevel = State.Design;
                if (await Design(source))
                {
                    SetDoneLevel();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                mProgress.Reset();
            }
        }

        /// <summary>
        /// By default there is nothing to analyse, so the stage returns true and lets Design run.
        /// </summary>
        protected virtual Task<bool> Analysis(CancellationTokenSource source) => Task.FromResult(true);

        protected abstract Task<bool> Design(CancellationTokenSource source);

        /// <summary>
        /// Adapts a parameterless input factory to the base Run overload by wrapping it in a lambda
        /// that ignores its argument.
        /// </summary>
        protected Task<bool> Run<TInput, TResult>(
            ConnectionThread<TInput, TResult> thread,
            string title,
            Func<TInput> input,
            Action<TResult> done,
            CancellationTokenSource source
        )
            where TInput : class
            where TResult : class, IPipelineResult
                => Run(thread, title, (c) => input(), done, source);

        private void SetAnalysisLevel(string status)
        {
            mLevel = State.Analysis;
            // mLevel is set first because Offset, read here, is derived from it: Analysis gives 0
            // and Done gives 2.
            ProgressLevel = Offset;
            Status = status;
        }

        private void SetDoneLevel()
        {
            mLevel = State.Done;
            ProgressLevel = Offset;
            Status = "Done";
        }

        protected override double Offset => (int)mLevel;
    }
}

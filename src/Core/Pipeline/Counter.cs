using System;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Pipeline
{
    /// <summary>
    /// Counts the items of a long step into the progress and checks for cancellation at each one.
    /// </summary>
    public class Counter
    {
        private readonly EventTaskProgress mProgress;
        private readonly Action mCheckCancel;
        private int mCount;
        private int mTotal;

        public Counter(EventTaskProgress progress, Action checkCancel, string message, int total)
        {
            mProgress = progress;
            mCheckCancel = checkCancel;
            Reset(message, total);
        }

        /// <summary>
        /// Starts counting a new step.
        /// </summary>
        public void Reset(string message, int total)
        {
            mCount = 0;
            mTotal = total;
            mProgress.ProgressMessage = message;
            mProgress.ProgressPercent = 0;
        }

        /// <summary>
        /// One more item done.
        /// </summary>
        public void CheckIn()
        {
            ++mCount;
            mProgress.ProgressPercent = mTotal > 0 ? 100.0 * mCount / mTotal : 100.0;
            mCheckCancel();
        }
    }
}

using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// The progress of a running task as the UI shows it.
	/// </summary>
	public interface IEventTaskProgress
	{
		string ProgressMessage { get; }

		double ProgressPercent { get; }

		/// <summary>
		/// True while the task can't tell how far it is; the UI cycles its bar.
		/// </summary>
		bool Cycle { get; }

		/// <summary>
		/// Raised on every change.
		/// </summary>
		event EventHandler<ProgressEventArgs> ProgressEvent;
	}

	public class ProgressEventArgs : EventArgs
	{
	}

	/// <summary>
	/// The progress a task reports; each change raises ProgressEvent.
	/// </summary>
	public class EventTaskProgress : IEventTaskProgress
	{
		private string mProgressMessage;
		private double mProgressPercent;
		private bool mCycle;

		public event EventHandler<ProgressEventArgs> ProgressEvent;

		public string ProgressMessage
		{
			get => mProgressMessage;
			set { mProgressMessage = value; OnChange(); }
		}

		public double ProgressPercent
		{
			get => mProgressPercent;
			set { mProgressPercent = value; OnChange(); }
		}

		public bool Cycle
		{
			get => mCycle;
			set { mCycle = value; OnChange(); }
		}

		/// <summary>
		/// Clears the progress when the task ends.
		/// </summary>
		public virtual void Reset()
		{
			mProgressMessage = null;
			mProgressPercent = 0;
			mCycle = false;
			OnChange();
		}

		private void OnChange()
		{
			ProgressEvent?.Invoke(this, new ProgressEventArgs());
		}
	}

	/// <summary>
	/// Progress that also carries the user's request to cancel.
	/// </summary>
	public class CancelTaskProgress : EventTaskProgress
	{
		public bool IsCancelRequested { get; set; }

		public override void Reset()
		{
			IsCancelRequested = false;
			base.Reset();
		}
	}
}

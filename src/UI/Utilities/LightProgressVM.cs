using System;
using System.ComponentModel;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Utilities
{
	/// <summary>
	/// The view model of a progress display: the message, the percent done and whether the task
	/// can't tell how far it is, of the task set, raised anew on each of its progress events.
	/// A light display shows the message alone, without the percent.
	/// </summary>
	public class LightProgressVM : INotifyPropertyChanged
	{
		#region Fields

		private IEventTaskProgress mTask;

		#endregion

		#region Properties

		/// <summary>
		/// Whether the display shows the message alone.
		/// </summary>
		protected virtual bool Light => false;

		public string ProgressMessage
		{
			get
			{
				if (mTask == null || string.IsNullOrEmpty(mTask.ProgressMessage))
				{
					return "";
				}
				return Light || mTask.Cycle ? mTask.ProgressMessage : $"{mTask.ProgressMessage} ({mTask.ProgressPercent:0}%)";
			}
		}

		public double ProgressPercent => mTask?.ProgressPercent ?? 0;

		public bool Cycle => mTask?.Cycle ?? false;

		#endregion

		#region Public Methods

		/// <summary>
		/// Follows this task (null: none).
		/// </summary>
		public void SetTask(IEventTaskProgress task)
		{
			if (mTask != null)
			{
				mTask.ProgressEvent -= OnProgress;
			}
			mTask = task;
			if (mTask != null)
			{
				mTask.ProgressEvent += OnProgress;
			}
			OnProgress(this, null);
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnProgress(object sender, ProgressEventArgs e)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProgressMessage)));
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProgressPercent)));
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Cycle)));
		}

		#endregion
	}
}

/*
 * Shows the open project's progress task in a light progress view, refreshes it only on
 * project-type changes, and clears it when no project is open.
 */
using System;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VAConnect
{
	public class ProgressVM : LightProgressVM
	{
		protected override bool Light 
		{
			get
			{
				return true;
			}
		}

		public void OnChange(Change change)
		{
			if (change.Type == ChangeType.Project)
			{
				this.SetProgress();
			}
		}

		private void SetProgress()
		{
			if (VAC.Controller.IsProjectOpen)
			{
				this.SetTask(VAC.Controller.Project.Progress);
			}
			else
			{
				this.SetTask(null);
			}
		}
	}
}

/*
 * Holds editable builders made from the open project's criteria and settings, for an inspector to
 * edit and then compare against the project.
 */
using IXRARIX.Data;
using System.Collections.Generic;

namespace IXRARIX.VAConnect
{
	public class UISettings : UIObject
	{
		private readonly CombinationCriteriaBuilder lCCriteria;
		private readonly ProjectSettings.Builder settings;
		/// <summary>
		/// Returns null when no project is open, which callers treat as nothing to edit.
		/// </summary>
		public static UISettings Build()
		{
			if (!VAC.Controller.IsProjectOpen)
			{
				return null;
			}
			
			return new UISettings(VAC.Controller.Project.LoadManager.Criteria.ToBuilder(), VAC.Controller.Project.Settings.ToBuilder());
		}

		public UISettings(CombinationCriteriaBuilder criteria, ProjectSettings.Builder settings)
		{
			this.lCCriteria = criteria;
			this.settings = settings;
		}

		public CombinationCriteriaBuilder LCCriteria => this.lCCriteria;

		public ProjectSettings.Builder Settings => this.settings;

		public virtual List<string> CustomSettingsCategoryOrder()
		{
			return this.Settings.CustomCategoryOrder();
		}
	}
}

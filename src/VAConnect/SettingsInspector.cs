/*
 * Shows the open project's settings in an inspector and sends each edit back to the controller;
 * TryConstruct returns null when UISettings.Build does.
 */
using System;
using System.Collections.Generic;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VAConnect
{
	internal class SettingsInspector : SingleInspector<UISettings>
	{
		/// <summary>
		/// Creates a Settings inspector
		/// </summary>
		/// <returns>null if we could not construct a valid UISettings</returns>
		public static SettingsInspector TryConstruct()
		{
			UISettings settings = UISettings.Build();
			if (settings is null)
			{
				return null;
			}

			return new SettingsInspector(settings);
		}

		protected SettingsInspector(UISettings obj) : base(obj)
		{
		}

		public override void OnObjectsModified()
		{
			CombinationCriteria criteria = this.Single.LCCriteria.ToImmutable();
			// Only one kind of change is sent per edit: when the criteria differ, settings edits
			// made at the same time are not sent here.
			if (criteria != VAC.Controller.Project.LoadManager.Criteria)
			{
				VAC.Controller.ModifyCriteria(criteria);
			}
			else
			{
				ProjectSettings proj = this.Single.Settings.ToImmutable();
				if (proj != VAC.Controller.Project.Settings)
				{
					VAC.Controller.ModifySettings(proj);
				}
			}

			base.OnObjectsModified();
		}

		protected override List<string> CustomCategoryOrder(IEnumerable<string> categoryNames)
		{
			// Yields null when no single object is set.
			return this.Single?.CustomSettingsCategoryOrder();
		}
	}
}

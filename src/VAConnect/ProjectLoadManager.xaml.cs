/*
 * Drives a panel for choosing the visible service case and load set of the open project. It shows
 * an inspector on the matching load and lets the user zero that load or add, rename and remove
 * load sets. The selections are kept in the shared filter rather than in this control, and they
 * fall back to defaults when unset. OnChange re-raises change notifications so bindings re-read
 * the properties, and the inspector getter uses the recorded change type to decide between
 * refreshing and rebuilding. Editing actions require stand-alone mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect
{
	public partial class ProjectLoadManager : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Created once and reused; LoadInspector swaps its Inspector rather than replacing the
		/// control, so bindings keep one object.
		/// </summary>
		private readonly InspectorControl mLoadInspector;

		/// <summary>
		/// Last change type seen while in load mode; it is null until then, which makes the first
		/// LoadInspector read build a fresh inspector.
		/// </summary>
		private ChangeType? mCurrentChangeType;

		/// <summary>
		/// Shared filter holding the visible service case and load set; VisibleServiceCaseName and
		/// VisibleLoadSet read and write it.
		/// </summary>
		private readonly BaseViewFilter Filter;

		public ProjectLoadManager(BaseViewFilter filter)
		{
			Filter = filter;

			InitializeComponent();
			DataContext = this;

			mLoadInspector = new InspectorControl();
			mCurrentChangeType = null;
			mModifingLoadSet = false;
		}

		/// <summary>
		/// LoadModifyVisibility is raised on every change because it depends on the mode itself.
		/// The rest are raised, and the change type stored, only when a project is open in load
		/// mode, so the inspector is not rebuilt in other modes.
		/// </summary>
		public void OnChange(ChangeType changeType)
		{
			OnPropertyChanged("LoadModifyVisibility");
			if (VAC.Controller.IsProjectOpen && Filter.CurrentMode == BaseViewFilter.Mode.Load)
			{
				mCurrentChangeType = changeType;
				OnPropertyChanged("ServiceCaseOptions");
				OnPropertyChanged("ActiveCase");
				OnPropertyChanged("LoadSetOptions");
				OnPropertyChanged("ActiveLoadSet");
				OnPropertyChanged("LoadInspector");
				OnPropertyChanged("LoadInspectorVisibility");
				OnPropertyChanged("CanRemoveLoad");
				OnPropertyChanged("CanAddLoadSet");
				OnPropertyChanged("CanRemoveOrEditLoadSet");
			}
		}

		public Visibility LoadModifyVisibility
		{
			get
			{
				Visibility vis = Visibility.Collapsed;
				if (VAC.Controller.IsProjectOpen && Filter.CurrentMode == BaseViewFilter.Mode.Load)
					vis = Visibility.Visible;
				return vis;
			}
		}

		public Visibility LoadInspectorVisibility
		{
			get
			{
				Visibility vis = Visibility.Collapsed;
				if (VAC.Controller.IsProjectOpen && VisibleColumnReaction != null)
				{
					vis = Visibility.Visible;
				}
				return vis;
			}
		}

		/// <summary>
		/// Getter with side effects: bound views re-read it after OnChange raises LoadInspector. A
		/// Data or AnalysisDone change refreshes an existing inspector in place. Any other change
		/// type, a null type, or a missing inspector builds a new ReactionInsp for the visible
		/// load.
		/// </summary>
		public InspectorControl LoadInspector
		{
			get
			{
				if (VAC.Controller.IsProjectOpen && VisibleColumnReaction != null)
				{
					if (mLoadInspector.Inspector != null && (mCurrentChangeType == ChangeType.Data || mCurrentChangeType == ChangeType.AnalysisDone))
					{
						mLoadInspector.Inspector.Refresh();
					}
					else
					{
						Debugging.AssertString(VisibleServiceCaseName, "can't have a visible column reaction without a visible service case");
						// First throws if no service case carries the visible name, so that name
						// must come from the project's cases.
						ConnectionServiceCase serviceCase = LoadCaseManager.ServiceCases.First(c => { return c.Name == VisibleServiceCaseName; });
						UILoad UIRxn = VAC.Controller.Project.UILoadFactory(VisibleColumnReaction, serviceCase);
						mLoadInspector.Inspector = new ReactionInsp(UIRxn);
					}
				}
				return mLoadInspector;
			}
		}

		private partial class ReactionInsp : CxnSingleInspector
		{
			private readonly UILoad mObject;

			public ReactionInsp(UILoad load) : base(load, false) { mObject = load; }

			/// <summary>
			/// Edits are sent to the controller as a change from Original to Template within the
			/// load's case. With no Template nothing is sent, and the base notification is skipped
			/// too.
			/// </summary>
			public override void OnObjectsModified()
			{
				if (mObject.Template != null)
				{
					VAC.Controller.ModifyConnectionLoad(mObject.Original, mObject.Template, mObject.Case);
					base.OnObjectsModified();
				}
			}
		}

		public IEnumerable<string> ServiceCaseOptions
		{
			get
			{
				IEnumerable<string> caseNames = null;
				if (VAC.Controller.IsProjectOpen)
				{
					Debugging.AssertObject(LoadCaseManager.ServiceCases, "service cases shouldn't be null if the project is open");
					caseNames = LoadCaseManager.ServiceCases.Select(s => s.Name);
				}

				return caseNames;
			}
		}

		public string ActiveCase
		{
			get
			{
				string name = null;
				if (VAC.Controller.IsProjectOpen)
				{
					name = VisibleServiceCaseName;
				}

				return name;
			}
			set
			{
				VisibleServiceCaseName = value;
			}
		}

		public bool CanRemoveLoad
		{
			get
			{
				return VAC.Controller.IsProjectOpen && VisibleColumnReaction != null && VAC.Controller.InStandAloneMode;
			}
		}

		public string ActiveLoadSet
		{
			get
			{
				string name = null;
				if (VAC.Controller.IsProjectOpen)
				{
					name = VisibleLoadSet;
				}

				return name;
			}
			set
			{
				VisibleLoadSet = value;
			}
		}

		public IEnumerable<string> LoadSetOptions
		{
			get
			{
				IEnumerable<string> setNames = null;
				if (VAC.Controller.IsProjectOpen)
				{
					setNames = LoadCaseManager.LoadSets;
				}

				return setNames;
			}
		}

		public bool CanAddLoadSet
		{
			get
			{
				return VAC.Controller.IsProjectOpen && VAC.Controller.InStandAloneMode && !IsNewLoadSetPanelVisible;
			}
		}
		public bool CanRemoveOrEditLoadSet
		{
			get
			{
				return VAC.Controller.IsProjectOpen && VisibleLoadSet != null && VAC.Controller.InStandAloneMode && !IsNewLoadSetPanelVisible;
			}
		}

		private string VisibleServiceCaseName
		{
			get
			{
				// If the filter has no case, the first project case is stored as the default. The
				// value read before storing is what gets returned, so that read still yields null
				// and only later reads yield the default.
				string visibleServiceCase = Filter.VisibleServiceCase;

				// 8.1.0 - for now just default to the first one in the list if we don't have one
				// this could be changed later to be some better heuristic
				if (visibleServiceCase == null)
				{
					Debugging.AssertObject(LoadCaseManager.ServiceCases, "service cases should not be null if the project is open");
					if (LoadCaseManager.ServiceCases.Any())
					{
						ConnectionServiceCase defaultCase = LoadCaseManager.ServiceCases.FirstOrDefault();
						if (defaultCase != null)
						{
							Filter.VisibleServiceCase = defaultCase.Name;
						}
					}
				}

				return visibleServiceCase;
			}
			set
			{
				// Null is allowed and clears the selection; a non-null name is asserted to match a
				// case in the project.
				if (value != null)
				{
					Debugging.AssertObject(LoadCaseManager.ServiceCases, "service cases should not be null if the project is open");
					Debugging.AssertObject(LoadCaseManager.ServiceCases.SingleOrDefault(s => { return s.Name == value; }), "shouldn't try to set the visible service case to a case not in the project");
				}
				Filter.VisibleServiceCase = value;
			}
		}

		private string VisibleLoadSet
		{
			get
			{
				// 8.1.0 - if we don't have a load set that is visible, choose the most recent one
				string visSet = Filter.VisibleLoadSet;
				// As with the service case, the default is stored in the filter, but this read
				// still returns the null it found.
				if (visSet == null)
				{
					Debugging.AssertObject(LoadCaseManager.LoadSets, "load sets should not be null if the project is open");
					if (LoadCaseManager.LoadSets.Any())	// sometimes there are no load sets, this would crash if that's the case
					{
						Filter.VisibleLoadSet = LoadCaseManager.LoadSets.LastOrDefault();
					}
				}
				return visSet;
			}
			set
			{
				if (value != null)
				{
					Debugging.AssertObject(LoadCaseManager.LoadSets, "load sets should not be null if the project is open");
					Debugging.AssertCondition(LoadCaseManager.LoadSets.Contains(value), "shouldn't try to set the visible load set to a load set not in the project");
				}

				Filter.VisibleLoadSet = value;
			}
		}

		private ConnectionServiceCase VisibleServiceCase
		{
			get
			{
				Debugging.AssertObject(LoadCaseManager, "load case manager should not be null if the project is open");
				ConnectionServiceCase retVal = null;
				if (VisibleServiceCaseName != null)
				{
					retVal = LoadCaseManager.FindServiceCase(VisibleServiceCaseName);
					Debugging.AssertObject(retVal, "should be able to find the service case from VisibleServiceCaseName");
				}

				return retVal;
			}
		}

		/// <summary>
		/// Needs both a visible case and a visible load set. Each getter is evaluated again here
		/// and may store a default into the filter. The case is expected to hold a load for every
		/// load set.
		/// </summary>
		private ConnectionLoad VisibleColumnReaction
		{
			get
			{
				ConnectionLoad load = null;
				if (VisibleServiceCase != null && VisibleLoadSet != null)
				{
					load = VisibleServiceCase.FindLoad(VisibleLoadSet);
					Debugging.AssertCondition(load != null, "there should always be a load for each load set in each service case");
				}

				return load;
			}
		}

		private ILoadManager LoadCaseManager
		{
			get
			{
				return VAC.Controller.Project.LoadManager;
			}
		}

		/// <summary>
		/// Removing means replacing the visible load with a zeroed clone through the controller, so
		/// a load stays present for its load set.
		/// </summary>
		private void RemoveLoad_Click(object sender, RoutedEventArgs e)
		{
			Debugging.AssertObject(VisibleColumnReaction, "remove load click should be disabled if there isn't a visible load");
			Debugging.AssertObject(VisibleServiceCase, "can't have a visible column reaction without a visible service case");

			ConnectionLoad newLoad = VisibleColumnReaction.Clone();
			newLoad.SetToZero();

			VAC.Controller.ModifyConnectionLoad(VisibleColumnReaction, newLoad, VisibleServiceCase);
		}

		#region Load Sets

		/// <summary>
		/// True from EditLoadSet_Click until OK succeeds or Cancel is pressed; it decides whether
		/// OK renames the visible set or adds a new one.
		/// </summary>
		private bool mModifingLoadSet;

		private void AddLoadSet_Click(object sender, RoutedEventArgs e)
		{
			ShowNewLoadSetPanel();
			newLoadSetName.Text = "";
			// With the text cleared, setting SelectedText inserts the prompt as a selection, so
			// the first keystroke replaces it.
			newLoadSetName.SelectedText = "Enter Load Set Name...";
			newLoadSetName.Focus();
			LoadSetOKButton.IsDefault = true;
		}

		private void RemoveLoadSet_Click(object sender, RoutedEventArgs e)
		{
			Debugging.AssertObject(VisibleLoadSet, "RemoveLoadSet_Click should be disabled if there isn't a visible load set");
			// The selection is cleared only when the controller reports removal; the next read
			// then falls back to the last remaining set.
			if (VAC.Controller.RemoveLoadSet(VisibleLoadSet))
			{
				VisibleLoadSet = null;
				OnPropertyChanged("ActiveLoadSet");
			}
		}

		private void EditLoadSet_Click(object sender, RoutedEventArgs e)
		{
			Debugging.AssertObject(VisibleLoadSet, "EditLoadSet_Click should be disabled if there isn't a visible load set");
			ShowNewLoadSetPanel();
			newLoadSetName.Text = "";
			newLoadSetName.SelectedText = VisibleLoadSet;
			newLoadSetName.Focus();
			LoadSetOKButton.IsDefault = true;
			mModifingLoadSet = true;
		}

		private bool IsNewLoadSetPanelVisible
		{
			get
			{
				return newLoadSetPanel.Visibility == Visibility.Visible;
			}
		}
		/// <summary>
		/// CanAddLoadSet and CanRemoveOrEditLoadSet test this panel's visibility, so both are
		/// re-raised whenever it changes.
		/// </summary>
		private void ShowNewLoadSetPanel()
		{
			newLoadSetPanel.Visibility = Visibility.Visible;
			OnPropertyChanged("CanRemoveOrEditLoadSet");
			OnPropertyChanged("CanAddLoadSet");
		}
		private void HideNewLoadSetPanel()
		{
			newLoadSetPanel.Visibility = Visibility.Collapsed;
			OnPropertyChanged("CanRemoveOrEditLoadSet");
			OnPropertyChanged("CanAddLoadSet");
		}

		/// <summary>
		/// On failure the panel, the default button and the edit flag stay as they are, so the user
		/// can correct the name.
		/// </summary>
		private void LoadSetOK_Click(object sender, RoutedEventArgs e)
		{
			string loadSetName = newLoadSetName.Text;
			bool success = false;

			if (mModifingLoadSet)
				success = VAC.Controller.ModifyLoadSet(VisibleLoadSet, loadSetName);
			else
				success = VAC.Controller.AddLoadSet(loadSetName);

			if (success)
			{
				HideNewLoadSetPanel();
				LoadSetOKButton.IsDefault = false;
				mModifingLoadSet = false;
				// Set only after success, because the setter asserts the name is already among the
				// project's load sets. For a rename, VisibleLoadSet was read above to name the old
				// set.
				VisibleLoadSet = loadSetName;
				OnPropertyChanged("ActiveLoadSet");
			}
		}

		private void LoadSetCancel_Click(object sender, RoutedEventArgs e)
		{
			HideNewLoadSetPanel();
			LoadSetOKButton.IsDefault = false;
			mModifingLoadSet = false;
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion LoadSets
	}
}

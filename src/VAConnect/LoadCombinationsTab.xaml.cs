/*
 * Shows the project's factored load combinations in a grid, next to a list of building codes whose
 * selection turns each code on or off. Setup must run first: it stores the owner window, copies
 * the load case manager's combinations into UIFactoredCombination wrappers and fills the code
 * list. Every action (code toggle, create, modify, delete, import, convert, include flag) goes
 * through VAC.Controller and then calls RefreshEquations. RefreshEquations rebuilds the wrappers
 * from the manager, so the grid always shows the manager's current list rather than edits made in
 * place. Selection changes raise notifications for the delete and modify bindings.
 */
using System.Runtime.CompilerServices;
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Licensing;
using IXRARIX.UI.Utilities;
using System.Windows;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public partial class LoadCombinationsTab : UserControl, INotifyPropertyChanged
    {
        private IEnumerable<string> mBuildingCodeNames;
        /// <summary>
        /// Static, so the editing warning appears at most once per process, across all instances of
        /// this tab.
        /// </summary>
        private static bool mWarnModifyingBuildingCodes;
        /// <summary>
        /// Static like the editing flag, so the delete warning is also shown at most once per
        /// process.
        /// </summary>
        private static bool mWarnDeleteBuildingCodes;
        private Window mOwner;
        private ObservableCollection<UIFactoredCombination> mEquations;

        /// <summary>
        /// Read through VAC.Controller on every access, so this always reflects the controller's
        /// current manager and is never a stored copy.
        /// </summary>
        private ILoadManager mLoadCaseManager { get { return VAC.Controller.LoadCaseManager; } }

        /// <summary>
        /// Constructor for LoadCombinationsTab user control
        /// </summary>
        public LoadCombinationsTab()
        {
            InitializeComponent();
            Equations = new ObservableCollection<UIFactoredCombination>();
            this.DataContext = this;
            // Focus is set on Loaded because the list box cannot take focus before the control is
            // in the visual tree.
            this.Loaded += (s, e) => { BuildingCodeListBox.Focus(); };
        }

        //load in all of the load combinations necessary to correctly reflect the files loadcaseman
        /// <summary>
        /// Called when the tab loads in, sets up the rest of the fields
        /// </summary>
        /// <param name="owner">The window that owns the tab, used to set up load case dialog boxes</param>
        public void Setup(Window owner)
        {
            mOwner = owner;
            //reference the building codes from the load case manager
            mBuildingCodeNames = mLoadCaseManager.BuildingCodeNames;
            Equations.Clear();
            foreach (var c in mLoadCaseManager.FactoredCombinations)
            {
                Equations.Add(new UIFactoredCombination(c));
            }
            // The same collection instance stays bound, so the Clear and Add calls in
            // RefreshEquations update the grid without rebinding.
            EquationDataGrid.ItemsSource = Equations;

            SetupBuildingCodeList();
            // The include checkbox stays off until CombinationGrid_SelectionChanged sees a
            // selection made only of custom combinations.
            IncludeInAnalysis.IsEnabled = false;
        }

        public ObservableCollection<UIFactoredCombination> Equations
        {
            get
            {
                return mEquations;
            }
            set
            {
                mEquations = value;
            }
        }

        /// <summary>
        /// Editing is allowed only when the controller is in stand-alone mode; otherwise the tab is
        /// read-only.
        /// </summary>
        public bool IsReadOnly { get { return !VAC.Controller.InStandAloneMode; } }
        public bool IsNotReadOnly { get { return !IsReadOnly; } }

        /// <summary>
        /// These two are computed on each read, so the bindings see new values only when
        /// CombinationGrid_SelectionChanged raises their names.
        /// </summary>
        public bool CanDelete { get { return IsNotReadOnly && EquationDataGrid.SelectedItems.Count > 0; } }
        public bool CanModify { get { return IsNotReadOnly && EquationDataGrid.SelectedItems.Count == 1; } }
        /// <summary>
        /// For example, twelve combinations give "12 Factored Combinations"; RefreshEquations
        /// raises the change, but Setup does not.
        /// </summary>
        public string GeneratedComboText { get { return $"{Equations.Count} Factored Combinations"; } }
        public string ImportToolTip { get { return "Clipboard data format is as follows (tab seperated):\r\n\r\nName    Factor    Case [optional, repeat \"Factor\" and \"Case\" as necessary]\r\n\r\nExample:\r\nCustom Case 1    1.0    D    1.7    L"; } }
        #region Setup

        //a helper method used to setup the building code list
        private void SetupBuildingCodeList()
        {
            BuildingCodeListBox.Items.Clear();
            foreach (var name in mBuildingCodeNames)
            {
                // Only non-empty names whose combination type matches the project's type are
                // listed; each one the manager reports as enabled is also preselected.
                // Preselecting raises SelectionChanged, but EnableBuildingCode does nothing for a
                // code that is already enabled.
                if (name != "" && mLoadCaseManager.CodeCombinationType(name) == VAC.Controller.Project.LoadManager.CombinationType)
                {
                    BuildingCodeListBox.Items.Add(name);
                    if (mLoadCaseManager.IsCodeEnabled(name))
                    {
                        BuildingCodeListBox.SelectedItems.Add(name);
                    }
                }
            }
        }

        //a helper method used to update the synced building code list
        private void UpdateBuildingCodeList()
        {
            foreach (var name in mBuildingCodeNames)
            {
                // Deselecting raises SelectionChanged, which calls DisableBuildingCode for a code
                // the manager already reports as disabled.
                if (!mLoadCaseManager.IsCodeEnabled(name) && BuildingCodeListBox.SelectedItems.Contains(name))
                {
                    BuildingCodeListBox.SelectedItems.Remove(name);
                }
            }
        }
        #endregion

        private void EnableBuildingCode(string codeName)
        {
            // The check prevents a second enable and a needless refresh when the list box reports
            // a code that is already on.
            if (!VAC.Controller.LoadCaseManager.IsCodeEnabled(codeName))
            {
                VAC.Controller.EnableBuildingCode(codeName);
                RefreshEquations();
            }
        }

        private void DisableBuildingCode(string codeName)
        {
            VAC.Controller.DisableBuildingCode(codeName);
            RefreshEquations();
        }

        /// <summary>
        /// Handles deleting a wrapped combination
        /// </summary>
        /// <param name="fc">The combination to be deleted</param>
        private void DeleteCombination(ConnectionFactoredCombination fc)
        {
            Debugging.AssertCondition(fc != null, "factored combination does not exist");
            if (fc.IsAutoGenerated)
            {
                Debugging.AssertCondition(false, "DeleteCombination failed");
                return;
            }
            VAC.Controller.RemoveCustomCombination(fc);
            RefreshEquations();
        }

        private void DeleteSelectedCombinations()
        {
            if (EquationDataGrid.SelectedItems.OfType<UIFactoredCombination>().Any(ui => ui.WrappedCombination.IsAutoGenerated))
            {
                DeleteBuildingCodeWarning();
                return;
            }
            // The selection is copied to a list first because each DeleteCombination refreshes
            // Equations. That refresh clears the grid's items and its selection while the loop is
            // still running.
            var selected = new List<ConnectionFactoredCombination>();
            selected.AddRange(EquationDataGrid.SelectedItems.OfType<UIFactoredCombination>().Select(ui => ui.WrappedCombination));
            foreach(var fc in selected)
            {
                DeleteCombination(fc);
            }
        }


        private bool ModifyBuildingCodeWarning()
        {
            // The first call shows a Yes/No prompt and passes on the answer; every later call
            // returns true without asking.
            if (!mWarnModifyingBuildingCodes)
            {
                mWarnModifyingBuildingCodes = true;
                return MessageBox.Show("Editing a Building Code Combination will convert it to a custom combinations and may result in duplicate combinations. \r\nContinue Anyway?", Product.Information.Name, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes;
            }
            return true;
        }

        private void DeleteBuildingCodeWarning()
        {
            if (!mWarnDeleteBuildingCodes)
            {
                mWarnDeleteBuildingCodes = true;
                MessageBox.Show("Deleting an automatically generated Building Code Combination is not allowed. You can convert them to manual combinations, and then delete some.", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public void RefreshEquations()
        {
            Equations.Clear();
            foreach (var combo in mLoadCaseManager.FactoredCombinations)
                Equations.Add(new UIFactoredCombination(combo));
            OnPropertyChanged("GeneratedComboText");
        }

        #region UI Events

        //event handles when the creat cell is clicked
        private void CreateCombination_Click(object sender, RoutedEventArgs e)
        {
            // A null combination and false open the dialog for a new combination; the grid is
            // refreshed once the modal dialog closes.
            CreateModifyFactoredCombination  window = new CreateModifyFactoredCombination(null, false, mOwner);
            window.ShowDialog();
            RefreshEquations();
        }

        //event that handles the modify cell being clicked on, brings up the load case dialog box
        private void Modify_Click(object sender, RoutedEventArgs e)
        {
            var fc = (EquationDataGrid.SelectedItem as UIFactoredCombination).WrappedCombination;
            var modify = true;
            if (fc.IsAutoGenerated)
            {
                if (!ModifyBuildingCodeWarning())
                {
                    return;
                }
                modify = false;
            }
            if (fc != null)
            {
                CreateModifyFactoredCombination window = new CreateModifyFactoredCombination(fc, modify, mOwner);
                window.ShowDialog();
                RefreshEquations();
            }
        }

        //event that handles deleting equations 
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedCombinations();
        }

        private void ImportFromClipboard_Click(object sender, RoutedEventArgs e)
        {
            VAC.Controller.ImportLoadComboFromClipboard(SafeClipboard.GetText());
            RefreshEquations();
        }

        private void ConvertToCustom_Click(object sender, RoutedEventArgs e)
        {
            // Rows whose code name equals the custom label are dropped, so only building-code rows
            // are sent for conversion.
            var selected = EquationDataGrid.SelectedItems.OfType<UIFactoredCombination>().Where(uifc => uifc.CodeName != mLoadCaseManager.CustomCodeLabel).Select(uifc => uifc.WrappedCombination).ToList();
            if (!selected.Any())
            {
                MessageBox.Show("Please select one or more automatically generated Building Code Combination to convert.", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            VAC.Controller.ConvertToCustom(selected);
            RefreshEquations();
        }

        //event handles when the selction is changed, syncs the building code list
        private void BuildingCodeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Added codes are enabled before removed codes are disabled, and each call refreshes
            // the grid.
            foreach(string item in e.AddedItems)
            {
                EnableBuildingCode(item);
            }

            foreach(string item in e.RemovedItems)
            {
                DisableBuildingCode(item);
            }
        }

        private void CombinationGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var items = EquationDataGrid.SelectedItems.OfType<UIFactoredCombination>();
            IncludeInAnalysis.IsEnabled = items.Count() > 0 && items.All(fc => !fc.IsAutoGenerated);

            // Yes on every selected row gives checked and No on every row gives unchecked. A mix,
            // such as one Yes and one No, gives the indeterminate null state. An empty selection
            // gives true, but the box is disabled then.
            IncludeInAnalysis.IsChecked = items.All(fc => fc.IncludeInAnalysis == "Yes")
                ? true
                : items.All(fc => fc.IncludeInAnalysis == "No")
                ? false
                : (bool?)null;

            OnPropertyChanged("CanDelete");
            OnPropertyChanged("CanModify");
        }

        private void IncludeInAnalysis_Click(object sender, RoutedEventArgs e)
        {
            // Each selected combination is replaced by a copy carrying the new flag, and the grid
            // is refreshed once after all of them are replaced. An indeterminate box counts as
            // false.
            var selected = new List<ConnectionFactoredCombination>();
            selected.AddRange(EquationDataGrid.SelectedItems.OfType<UIFactoredCombination>().Select(ui => ui.WrappedCombination));
            foreach(var fc in selected)
            {
                var newFc = new ConnectionFactoredCombination(fc);
                newFc.IncludeInAnalysis = IncludeInAnalysis.IsChecked.GetValueOrDefault();
                VAC.Controller.ModifyCustomCombination(fc, newFc);
            }
            RefreshEquations();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key does the same as the delete button, but only when the tab is
            // editable.
            if (e.Key == Key.Delete && IsNotReadOnly)
                DeleteSelectedCombinations();
        }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

/*
 * Hosts the load combination and service case tabs, calling Setup on each with this window.
 * Closing succeeds only when a building code is selected or a custom equation is included in the
 * analysis.
 */
using System;
using System.Linq;
using System.Windows;

namespace IXRARIX.VAConnect
{
    public partial class LoadCombinationDialog : Window
    {

#region Constructor

        public LoadCombinationDialog()
        {
            InitializeComponent();
            // Initiate the tabs
            LoadCombinationTab.Setup(this);
            LoadCombinationTab.IsVisibleChanged +=
                new DependencyPropertyChangedEventHandler(LoadCombinationTabChange);
            ServiceCaseTab.Setup(this);
        }

#endregion

#region Event Handlers

        /// <summary>
        /// Refreshes equations when the tab becomes visible but has not finished loading.
        /// </summary>
        private void LoadCombinationTabChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!LoadCombinationTab.IsLoaded && (bool) e.NewValue)
                LoadCombinationTab.RefreshEquations();
        }

        /// <summary>
        /// Failing validation shows a warning and leaves the window open; setting DialogResult true
        /// closes a dialog shown with ShowDialog, which then returns true. A null product name
        /// gives an empty caption.
        /// </summary>
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Validate
            if (LoadCombinationTab.BuildingCodeListBox.SelectedItems.Count <= 0 &&
                !LoadCombinationTab.Equations.Any(eqn => eqn.WrappedCombination.IncludeInAnalysis))
            {
                Core.Utility.MessageBoxLink.ShowWarning.Invoke(
                    "Please make sure you have one or more Building Codes selected, or have Custom Equations included in the analysis " +
                    "before exiting.", Data.Management.Controller<ConnectionProject, Change>.ProductName ?? "");
            }
            else
                DialogResult = true;
        }

#endregion

    } // LoadCombinationDialog class definition
} // end of namespace VAConnect

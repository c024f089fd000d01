using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using IXRARIX.Core.Utility;
using System.Linq;

namespace IXRARIX.VAConnect
{
	public partial class ServiceCaseTab : UserControl, INotifyPropertyChanged
	{
		private ObservableCollection<UIServiceCase> mUIServiceCases;
		private Window mOwner;

		private ILoadManager mLoadCaseManager
		{
			get
			{
				return VAC.Controller.LoadCaseManager;
			}
		}

		public ServiceCaseTab()
		{
			InitializeComponent();
			DataContext = this;
		}

		/// <summary>
		/// Must be called before use: the collection and the dialog owner are created here, not in
		/// the constructor.
		/// </summary>
		public void Setup(Window owner)
		{
			mOwner = owner;
			mUIServiceCases = new ObservableCollection<UIServiceCase>();
			UpdateServiceCaseGrid();
		}

		public bool IsReadOnly
		{
			get { return !VAC.Controller.InStandAloneMode; }
		}

		public bool IsNotReadOnly
		{
			get { return !IsReadOnly; }
		}

		public bool CanModify
		{
			// Modify edits one case, so exactly one row must be selected; delete takes any number.
			get { return IsNotReadOnly && ServiceCaseGrid.SelectedItems.Count == 1; }
		}

		public bool CanDelete
		{
			get { return IsNotReadOnly && ServiceCaseGrid.SelectedItems.Count > 0; }
		}

		public bool IsDropDownReadOnly
		{
			get { return IsNotReadOnly; }
		}

        /// <summary>
        /// 12.0.0 code to update the UI grid used in the service case tab
        /// previously, this was in several different functions, so you had to track the code through some include-ables
        /// I want all the functions that will make it change in this area to reference this code and see what's going on
        /// </summary>
        private void UpdateServiceCaseGrid()
        {
            // The grid is rebuilt from the load manager on every change instead of being patched.
            mUIServiceCases.Clear();

            // 12.0.0 if "show empty" is checked, then include all cases in the list
            if (ShowEmptyCheckBox.IsChecked == true)
            {
                foreach (ConnectionServiceCase sc in mLoadCaseManager.ServiceCases)
                    mUIServiceCases.Add(new UIServiceCase(sc));

                ServiceCaseGrid.ItemsSource = mUIServiceCases;
            }

            //otherwise only include cases with loads
            else
            {
                foreach (ConnectionServiceCase sc in mLoadCaseManager.ServiceCases)
                {
                    if (!sc.IsEmpty)
                        mUIServiceCases.Add(new UIServiceCase(sc));
                }

                //and it's possible we don't actually have any loads to show, then we'll show everything anyways
                if (mUIServiceCases.Count > 0)
                    ServiceCaseGrid.ItemsSource = mUIServiceCases;
                else
                {
                    // When every case is empty, the list would otherwise be blank, so all cases
                    // are shown and the box is forced on and disabled so it cannot hide them all.
                    // It is never re-enabled here.
                    foreach (ConnectionServiceCase sc in mLoadCaseManager.ServiceCases)
                        mUIServiceCases.Add(new UIServiceCase(sc));

                    ServiceCaseGrid.ItemsSource = mUIServiceCases;

                    //also enable "show empty" - if they're seeing the cases then they should be able to hide them later
                    ShowEmptyCheckBox.IsChecked = true;
                    ShowEmptyCheckBox.IsEnabled = false;
                }                
            }
        }

		private void CreateServiceCaseButton_Click(object sender, RoutedEventArgs e)
		{
			// A null case opens the dialog in create mode; the grid refreshes after it closes
			// whether or not anything changed.
			CreateModifyServiceCase window = new CreateModifyServiceCase(null, mOwner);
			window.ShowDialog();

			UpdateServiceCaseGrid();
		}

		private void ModifyServiceCaseButton_Click(object sender, RoutedEventArgs e)
		{
			UIServiceCase selectedCase = ServiceCaseGrid.SelectedItem as UIServiceCase;
			if (selectedCase != null)
			{
				CreateModifyServiceCase window = new CreateModifyServiceCase(selectedCase.WrappedServiceCase, mOwner);
				window.ShowDialog();

				UpdateServiceCaseGrid();
			}
		}

		private void DeleteServiceCaseButton_Click(object sender, RoutedEventArgs e)
		{
			RemoveServiceCases();
		}

        private void ShowEmptyCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // 12.0.0 if they're showing only the non-empty ones, then check for loads in each and update the list
            //otherwise, all we need to do is show everything (and bottom out check anyways)
            UpdateServiceCaseGrid();
        }

		/// <summary>
		/// Delete is caught in PreviewKeyDown before the grid handles it, and only removes
		/// selected cases when CanDelete allows it, as the delete button does.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete && CanDelete)
				RemoveServiceCases();
		}

		private void RemoveServiceCases()
		{
			// The selection is projected lazily; the controller enumerates it before the grid is
			// rebuilt.
			IEnumerable<ConnectionServiceCase> selectedCases = ServiceCaseGrid.SelectedItems.Cast<UIServiceCase>().Select(s => s.WrappedServiceCase);
			VAC.Controller.RemoveServiceCases(selectedCases);

			UpdateServiceCaseGrid();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			OnPropertyChanged("CanDelete");
			OnPropertyChanged("CanModify");
		}
	}
}

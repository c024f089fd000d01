/*
 * A WPF ribbon that is its own data context, exposing unit styles, recent files and stand-alone
 * mode to its bindings and raising PropertyChanged to refresh them. OnChange refreshes the
 * unit-style bindings, keeps the blueprint tab hidden and minimizes the ribbon when no project is
 * open. It skips all of this while the ribbon's own SelectedUnitStyle setter is running. The undo
 * and redo drop-downs are rebuilt from the controller each time they open, with at most ten
 * entries. Each entry's Tag holds its 1-based position, and clicking it undoes or redoes that many
 * steps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.UI.Utilities;
using IXRARIX.UI.Controls;
using static IXRARIX.VAConnect.VAC;
namespace IXRARIX.VAConnect {
	
	public partial class Ribbon : UserControl, INotifyPropertyChanged {
		public Ribbon() { 
			// The data context is set before InitializeComponent, so XAML bindings resolve against
			// this instance from the start.
			this.DataContext = this;
			InitializeComponent();
			mUndoIcon = new BitmapImage(new Uri("pack://application:,,,/VAConnect;component/Base/RibbonImages/20x20/Undo20.png"));
			mRedoIcon = new BitmapImage(new Uri("pack://application:,,,/VAConnect;component/Base/RibbonImages/20x20/Redo20.png"));
			RibbonUtilities.SetupRibbonGroups(mRibbon);
		}
		internal void OnChange(Change change) {
			// mMyChange is true only while SelectedUnitStyle's setter is applying a style, so a
			// change arriving during that time does not re-raise the unit-style notifications.
			if(!mMyChange) {
				OnPropertyChanged("UnitStyles");
				OnPropertyChanged("SelectedUnitStyle");
				// No connection type has a blueprint: the tab stays hidden.
				mBlueprint.Visibility = Visibility.Collapsed;
				mRibbon.IsMinimized = !Controller.IsProjectOpen;
			}
		}
		public bool IsStandAlone { get { return Controller.InStandAloneMode; } }
		public string PrecisionDescription { get { return UICommands.IncreasePrecision.ToolTipDescription; } }
		public System.Collections.Generic.IEnumerable<string> UnitStyles { get { return Unit.UnitStyleNames; } }
		public string SelectedUnitStyle {
			get { return Unit.UnitStyle; }
			set {
				// Blank names and the already-active style are ignored, so no broadcast happens
				// for them.
				if(!String.IsNullOrWhiteSpace(value) && !value.Equals(Unit.UnitStyle)) {
					mMyChange = true;
					Unit.UnitStyle = value;
					UICommands.BroadcastWindowChange();
					mMyChange = false;
				}
			}
		}
		private void OnShowUndoList(object sender, EventArgs e) {
			mUndoButton.Items.Clear();
			int count = 0;
			// For example, the third entry gets Tag "3" and the tooltip "Undo last 3 items", and
			// clicking it calls Controller.Undo(3).
			foreach(string item in Controller.UndoItems) {
				++count;
				var menuItem = new RibbonMenuItem {
					Header = item,
					Tag = count.ToString(),
					ImageSource = mUndoIcon,
					ToolTip = (count > 1) ? "Undo last " + count + " items" : "Undo this"
				};
				// If the template resource is not found, the item keeps its default look.
				if(TryFindResource("RibbonMenuItemControlTemplate") is ControlTemplate controlTemplate) {
					menuItem.Template = controlTemplate;
				}
				menuItem.Click += UndoItem_Click;
				mUndoButton.Items.Add(menuItem);
				// The check follows the Add, so the tenth item is still listed before the loop
				// stops.
				if(count >= 10) { break; }
			}
		}
		private void OnShowRedoList(object sender, EventArgs e) {
			mRedoButton.Items.Clear();
			int count = 0;
			foreach(string item in Controller.RedoItems) {
				++count;
				var menuItem = new RibbonMenuItem {
					Header = item,
					Tag = count.ToString(),
					ImageSource = mRedoIcon,
					ToolTip = (count > 1) ? "Redo last " + count + " undo items" : "Redo this"
				};
				if(TryFindResource("RibbonMenuItemControlTemplate") is ControlTemplate controlTemplate) {
					menuItem.Template = controlTemplate;
				}
				menuItem.Click += RedoItem_Click;
				mRedoButton.Items.Add(menuItem);
				if(count >= 10) { break; }
			}
		}
		private static void UndoItem_Click(object sender, RoutedEventArgs e) {
			if(sender is RibbonMenuItem menuItem) {
				// A Tag that gives no positive number leads to no undo.
				int count = StringHelpers.atoi((string)menuItem.Tag);
				if(count > 0) {
					Controller.Undo(count);
				}
			}
		}
		private static void RedoItem_Click(object sender, RoutedEventArgs e) {
			if(sender is RibbonMenuItem menuItem) {
				int count = StringHelpers.atoi((string)menuItem.Tag);
				if(count > 0) {
					Controller.Redo(count);
				}
			}
		}
		public System.Collections.Generic.IEnumerable<RecentFileItem> RecentFiles { get { return Controller.RecentFiles.Items(); } }
		/// <summary>
		/// Marking the event handled suppresses the ribbon's context menu.
		/// </summary>
		private void OnContextMenu(object sender, ContextMenuEventArgs e) { e.Handled = true; }
		/// <summary>
		/// Raising RecentFiles makes the binding read Controller.RecentFiles.Items() again, so the
		/// list is current each time the drop-down opens.
		/// </summary>
		private void DropDownOpened(object sender, System.EventArgs e) {
			OnPropertyChanged("RecentFiles");
		}
		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		private bool mMyChange;
		private readonly System.Windows.Media.Imaging.BitmapImage mUndoIcon;
		private readonly System.Windows.Media.Imaging.BitmapImage mRedoIcon;
	}
}

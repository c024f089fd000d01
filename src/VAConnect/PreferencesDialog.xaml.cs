using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// The user's preferences and settings, a tab per category and a row per preference. OK keeps
	/// and saves the values; Cancel puts back the values the dialog opened with.
	/// </summary>
	public partial class PreferencesDialog : Window
	{
		private readonly UserPreferences[] mPreferences;
		private readonly List<(IPreferenceItem item, string text)> mOpened;

		public PreferencesDialog(params UserPreferences[] preferences)
		{
			InitializeComponent();
			mPreferences = preferences.Where(p => p != null).ToArray();
			var categories = mPreferences.SelectMany(p => p.Categories).Where(c => c.HasPreferences).ToList();
			mOpened = categories.SelectMany(c => c.Preferences).Select(i => (i, i.ValueText)).ToList();
			foreach (IPreferenceCategory category in categories)
			{
				mCategories.Items.Add(new TabItem { Header = category.Name, Content = new ScrollViewer { Content = Rows(category) } });
			}
		}

		/// <summary>
		/// A name and an editor per preference: the choices of an option, else its text (text that
		/// doesn't read puts the value back).
		/// </summary>
		private static Grid Rows(IPreferenceCategory category)
		{
			var grid = new Grid { Margin = new Thickness(4) };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			foreach (IPreferenceItem item in category.Preferences)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var label = new Label { Content = item.Name, ToolTip = item.ToolTip };
				Control editor;
				if (item is IOptionPreference option)
				{
					var box = new ComboBox { ItemsSource = option.Options, SelectedIndex = option.CurrentOption };
					box.SelectionChanged += (s, e) => item.SetValue(box.SelectedItem as string);
					editor = box;
				}
				else
				{
					var box = new TextBox { Text = item.ValueText };
					box.LostFocus += (s, e) =>
					{
						item.SetValue(box.Text);
						box.Text = item.ValueText;
					};
					editor = box;
				}
				editor.Margin = new Thickness(2);
				editor.ToolTip = item.ToolTip;
				Grid.SetRow(label, grid.RowDefinitions.Count - 1);
				Grid.SetRow(editor, grid.RowDefinitions.Count - 1);
				Grid.SetColumn(editor, 1);
				grid.Children.Add(label);
				grid.Children.Add(editor);
			}
			return grid;
		}

		private void OnOK(object sender, RoutedEventArgs e)
		{
			// The focused text box takes its text before the values are saved.
			mCategories.Focus();
			foreach (UserPreferences preferences in mPreferences)
			{
				preferences.Save();
			}
			DialogResult = true;
		}

		protected override void OnClosed(System.EventArgs e)
		{
			if (DialogResult != true)
			{
				foreach (var (item, text) in mOpened)
				{
					item.SetValue(text);
				}
			}
			base.OnClosed(e);
		}
	}
}

/*
 * Lays out an inspector's properties as rows under bold category headings: each row has a
 * fixed-width name and an editor picked from the property's kind. Setting Inspector moves the
 * Changed subscription to the new object and rebuilds. Rows are never patched: each Changed event
 * queues a Rebuild that clears the panel and makes every editor anew. Edits go through Modified,
 * which writes the value and then calls the inspector's OnObjectsModified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Inspector
{
	/// <summary>
	/// The property grid: the properties of its <see cref="Inspector"/> by category, a name and
	/// an editor on each line (a check box, a drop-down, a dialog button or a text box). An edit
	/// sets the value and tells the inspector.
	/// </summary>
	public class InspectorControl : UserControl
	{
		#region Fields

		private readonly StackPanel mPanel = new StackPanel();
		private Inspector mInspector;
		private double mNameWidth = 140;

		#endregion

		#region Constructors

		public InspectorControl()
		{
			Content = new ScrollViewer { Content = mPanel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
		}

		#endregion

		#region Properties

		public Inspector Inspector
		{
			get => mInspector;
			set
			{
				if (mInspector != null)
				{
					// The old inspector is unhooked so its later changes no longer rebuild this
					// grid.
					mInspector.Changed -= OnInspectorChanged;
				}
				mInspector = value;
				if (mInspector != null)
				{
					mInspector.Changed += OnInspectorChanged;
				}
				Rebuild();
			}
		}

		/// <summary>
		/// The width of the names' column.
		/// </summary>
		public double NameWidth
		{
			get => mNameWidth;
			set
			{
				mNameWidth = value;
				Rebuild();
			}
		}

		#endregion

		#region Private Methods

		private void OnInspectorChanged(object sender, EventArgs e)
		{
			// BeginInvoke queues the rebuild instead of running it at once. A Changed raised from
			// inside an editor's own handler therefore can't clear the panel under that handler,
			// and a Changed raised on another thread still runs the rebuild on the UI thread.
			Dispatcher.BeginInvoke(new Action(Rebuild));
		}

		private void Rebuild()
		{
			mPanel.Children.Clear();
			if (mInspector == null)
			{
				return;
			}
			foreach (var category in mInspector.Categories)
			{
				mPanel.Children.Add(new TextBlock { Text = category.Key, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
				foreach (IXRARIXPropertyInfo property in category)
				{
					var line = new DockPanel { Margin = new Thickness(2, 1, 2, 1) };
					var name = new TextBlock { Text = property.DisplayName, Width = mNameWidth, ToolTip = property.Description, VerticalAlignment = VerticalAlignment.Center };
					DockPanel.SetDock(name, Dock.Left);
					line.Children.Add(name);
					// A row is read-only when the whole inspector is or when the property itself
					// is.
					line.Children.Add(Editor(property, mInspector.IsAllReadOnly || property.IsPropertyReadOnly));
					mPanel.Children.Add(line);
				}
			}
		}

		/// <summary>
		/// The first match wins, in this order: dialog button, boolean check box, enum or option
		/// drop-down, string drop-down, then text box.
		/// </summary>
		private FrameworkElement Editor(IXRARIXPropertyInfo property, bool readOnly)
		{
			if (property.IsDialogControl)
			{
				// The button's enabled state depends on IsAllReadOnly alone; the readOnly argument
				// isn't read here.
				var button = new Button { Content = property.GetValue()?.ToString(), IsEnabled = !mInspector.IsAllReadOnly, HorizontalContentAlignment = HorizontalAlignment.Left };
				button.Click += (s, e) => mInspector.ShowDialog(property.ID);
				return button;
			}
			if (property.PropertyType == typeof(bool))
			{
				var check = new CheckBox { IsChecked = (bool)property.GetRawValue(), Content = property.DisplayBoolean(), IsEnabled = !readOnly };
				check.Click += (s, e) => Modified(property, check.IsChecked == true);
				return check;
			}
			IReadOnlyDictionary<string, Enum> options = property.DropDownOptions;
			if (options == null && property.PropertyType.IsEnum)
			{
				// An enum without its own options gets one entry per value, keyed by its name; for
				// example, values A and B give "A"→A and "B"→B.
				options = Enum.GetValues(property.PropertyType).Cast<Enum>().ToDictionary(v => v.ToString(), v => v);
			}
			if (options != null)
			{
				var combo = new ComboBox { ItemsSource = options.Keys.ToList(), IsEnabled = !readOnly };
				// When no option matches, FirstOrDefault gives a default pair with a null key, so
				// nothing is selected.
				combo.SelectedItem = options.FirstOrDefault(o => Equals(o.Value, property.GetRawValue())).Key;
				// The handler is attached after the initial selection, so showing the current
				// value doesn't write it back.
				combo.SelectionChanged += (s, e) => Modified(property, options[(string)combo.SelectedItem]);
				return combo;
			}
			if (property.IsStringComboBox && property.StringDropDownOptions != null)
			{
				var combo = new ComboBox { ItemsSource = property.StringDropDownOptions, SelectedItem = property.GetRawValue(), IsEnabled = !readOnly };
				combo.SelectionChanged += (s, e) => Modified(property, combo.SelectedItem);
				return combo;
			}
			var text = new TextBox { Text = property.GetValue()?.ToString(), IsReadOnly = readOnly };
			// shown keeps the last committed text. Commit returns early when the text equals it,
			// so leaving the box unedited, or pressing Enter and then losing focus, writes at most
			// once.
			string shown = text.Text;
			void Commit()
			{
				if (readOnly || text.Text == shown)
				{
					return;
				}
				if (property.PropertyType == typeof(string))
				{
					shown = text.Text;
					Modified(property, text.Text);
					return;
				}
				// Non-string values are parsed as a double. When parsing fails, the error is shown
				// and the box goes back to the last committed text.
				double value = property.Parse(text.Text, out string error);
				if (error != null)
				{
					MessageBox.Show(Window.GetWindow(this), error, property.DisplayName);
					text.Text = shown;
					return;
				}
				shown = text.Text;
				// ChangeType turns the double into the property's own type; for example, 2.0
				// becomes 2 for an int property.
				Modified(property, Convert.ChangeType(value, property.PropertyType));
			}
			text.LostFocus += (s, e) => Commit();
			text.KeyDown += (s, e) =>
			{
				if (e.Key == Key.Enter)
				{
					Commit();
				}
			};
			return text;
		}

		private void Modified(IXRARIXPropertyInfo property, object value)
		{
			property.SetValue(value);
			mInspector.OnObjectsModified();
		}

		#endregion
	}
}

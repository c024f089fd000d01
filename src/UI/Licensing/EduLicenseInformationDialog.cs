/*
 * Builds a fixed-size, centred dialog with one sentence giving the product's name and the
 * licence's end date in the current culture's short date format. Its OK button is the default
 * button, so Enter confirms it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Licensing
{
	/// <summary>
	/// Tells the student or the school the day their education licence ends.
	/// </summary>
	public class EduLicenseInformationDialog : Window
	{
		public EduLicenseInformationDialog(DateTime expirationDate)
		{
			Title = Product.Information.Name;
			SizeToContent = SizeToContent.WidthAndHeight;
			ResizeMode = ResizeMode.NoResize;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;

			var ok = new Button { Content = "OK", IsDefault = true, Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
			// Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
			// returns true.
			ok.Click += (sender, e) => DialogResult = true;
			var panel = new StackPanel { Margin = new Thickness(12) };
			panel.Children.Add(new TextBlock
			{
				Text = $"This education licence of {Product.Information.Name} ends on {expirationDate.ToShortDateString()}.",
				Margin = new Thickness(0, 0, 0, 12)
			});
			panel.Children.Add(ok);
			Content = panel;
		}
	}
}

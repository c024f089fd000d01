using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Licensing
{
	internal static class Internet
	{
		/// <summary>
		/// Generic download for download a pdf for example
		/// </summary>
		/// <param name="httpPath"></param>
		internal static string GetTextFile(string httpPath)
		{
			string output = null;
			if(!string.IsNullOrWhiteSpace(httpPath))
			{
				// create a reader for a particular stream
				try
				{
					var wc = new WebClient();
					output = new StreamReader(wc.OpenRead(httpPath)).ReadToEnd();
				}
				catch { }
			}

			return output;
		}
		
		/// <summary>
		/// Attempts to open a browser pointing to a web site
		/// </summary>
		internal static void SafeWebSiteVisit(string url)
		{
			try
			{
				Process.Start(new ProcessStartInfo(url));
			}
			catch
			{
				MessageBox.Show("Unable to launch your browser, please visit www.product-site.example", Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}
	}
}

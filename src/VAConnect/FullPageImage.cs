/*
 * Feeds an RDLC report one full-page picture. The layout comes from an embedded resource.
 * Inserting data renders the filtered view to a temp image file, and that file's URI becomes a
 * report parameter.
 */
using System.IO;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
	public class FullPageImage : IRDLCReportObject
	{
        private bool mShowLoads;
		private readonly IBaseViewFilter mFilter;
		private double mWidth;
		private double mHeight;

		/// <summary>
		/// A width or height at or below zero keeps the 1050 by 1152 default; width -1 with height
		/// 800 gives 1050 by 800.
		/// </summary>
		public FullPageImage(bool showLoads, IBaseViewFilter filter, double width = -1, double height = -1)
        {
            mWidth = 1050;
            mHeight = 1152;
			Debugging.AssertObject(filter,"filter sent to FullPageImage");
            mShowLoads = showLoads;
            mFilter = filter;

			if (width > 0)
				mWidth = width;

			if (height > 0)
				mHeight = height;
        }

		public Stream ReportStream
		{
			get
			{
				return this.GetType().Assembly.GetManifestResourceStream(@"IXRARIX.VAConnect.Base.Printing_and_Reports.FullPageImage.rdlc");
			}
		}

		public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
		{
			string filePath = ConnectionWindow.SaveImageToTemp(mFilter, mWidth, mHeight, mShowLoads);
			report.SetParameters(new ReportParameter(prefix + "ImageLocation", @"file:///" + filePath));
		}
	}
}

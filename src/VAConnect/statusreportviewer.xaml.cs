/*
 * Hosts a WinForms ReportViewer inside a WPF control to show one limit state's summary report. The
 * constructor builds the viewer and its WindowsFormsHost before InitializeComponent runs, so the
 * ReportViewer property already holds the host at that point. With a null limit state, no viewer
 * is built and the property returns null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Microsoft.Reporting.WinForms;

using UserControl = System.Windows.Controls.UserControl;

namespace IXRARIX.VAConnect
{
    public partial class StatusReportViewer : UserControl
    {
        private readonly WindowsFormsHost mHost;
        private readonly ReportViewer mReportViewer;
        private readonly BaseLS mWrappedLimitState;

        public StatusReportViewer(BaseLS limitState)
        {
            mWrappedLimitState = limitState;

            if (mWrappedLimitState != null)
            {
                var reports = new List<RDLCUtilities.ReportDataItem>();
                reports.Add(new RDLCUtilities.ReportDataItem(limitState.ReportStream, "summary", limitState.InsertReportData));

                mReportViewer = new ReportViewer()
                {
                    BorderStyle = BorderStyle.None
                };

                // The summary is loaded without a header or a footer.
                RDLCUtilities.SetReportViewer(reports, mReportViewer.LocalReport, includeHeader: false, includeFooter: false);

                mHost = new WindowsFormsHost() { Child = mReportViewer };
                // Renders the report once its data source and stream are set.
                mReportViewer.RefreshReport();

            }
            DataContext = this;
            InitializeComponent();
        }

        public WindowsFormsHost ReportViewer
        {
            get
            {
                return mHost;
            }
        }
        
    }
}

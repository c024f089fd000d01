/*
 * Exposes the report options as inspector properties on a single shared instance built over the
 * connection's view filter. Every setter stores its value, marks the inspector for refresh and
 * calls NotifyReportModified, so changing an option updates both the inspector and the report.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public partial class ReportManager : BaseReportManager
    {
        private bool mIncludeDetailedReport;
        private bool mIncludeDesignSummaryReport;
        /// <summary>
        /// -1 stands for the controlling load. Any other value is a load key parsed from the
        /// dropdown text.
        /// </summary>
        private int mDetailedReportLoad;
        private readonly List<ReportItem> mItems;
        /// <summary>
        /// Assigned once in the static constructor and exposed through Manager.
        /// </summary>
        private static readonly ReportManager mInstance;

        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        [Browsable(false)]
        public static ReportManager Manager => mInstance;

        #region Inspector Members

        [BooleanText("Included", ""), DisplayName("Design Summary"), Description("A single report summarizing each limit state check."), Category("Summary")]
        public bool IncludeSummaryReport
        {
            get => mIncludeDesignSummaryReport;
            set
            {
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [BooleanText("Included", ""), DisplayName("Detailed Reports"), Description("A hand-calculation sytle report for the double angle bolted/welded design."), Category("Detailed Reports")]
        public bool IncludeDetailedReport
        {
            get => mIncludeDetailedReport;
            set
            {
                mIncludeDetailedReport = value;
                // The refresh matters here because Visible shows or hides the load selector and
                // the detailed items based on this flag.
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [StringComboBox, DisplayName("Report Load Key"), Description("The design load for this detailed report, see the Load Legend Table for guidance."), Category("Detailed Reports")]
        public string DetailedReportLoad
        {
            get
            {
                var output = "No Results";
                // When there are no current limit states, the text is "No Results" whatever value
                // is stored.
                if (mCurrentLimitStates.Any())
                    output = mDetailedReportLoad == -1 ? mControllingString : mDetailedReportLoad.ToString();
                return output;
            }
            set
            {
                // Any text that is not an integer, such as "No Results", stores -1, which reads
                // back as the controlling string once results exist. For example, "3" stores 3.
                mDetailedReportLoad = int.TryParse(value, out var val) ? val : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [DisplayName("Controlling Row Only"), Description("Show only the extreme result (largest unity value) in each limit state table."), Category("Tables")]
        public bool ControllingRowOnly
        {
            get => mControllingRowOnly;
            set
            {
                mControllingRowOnly = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        #endregion
    }
}

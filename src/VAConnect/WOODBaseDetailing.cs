/*
 * Base for wood detailing checks that collect prefixed text messages and a pass, warning or fail
 * status instead of a computed capacity. Subclasses call AddInfo, AddWarning or AddFail and set
 * DetailingStatus. The collected messages then fill a one-column report table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    [DisplayName("Detailing Checks")]
    public abstract class WoodBaseDetailing : BaseLS
    {
        public enum Status
        {
            OK,
            Warning,
            Fail
        }

        private Status mDetailingStatus;

        private readonly List<string> mMessages;

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseDetailing.rdlc";

        protected WoodBaseDetailing()
            : base()
        {
            mMessages = new List<string>();
        }

        public Status DetailingStatus
        {
            get => mDetailingStatus;
            protected set => mDetailingStatus = value;
        }

        /// <summary>
        /// Returns the live list, so callers can add entries to it without any prefix.
        /// </summary>
        public List<string> Messages => mMessages;

        /// <summary>
        /// Only Fail reports a unity of 2; Warning and OK both report 0.
        /// </summary>
        public override double UnityValue => DetailingStatus == Status.Fail ? 2 : 0;

        public override string UnityDisplay => DetailingStatus.ToString();

        protected override void InsertReportTable(LocalReport report, string dataSourceName)
        {
            var messageTable = new DataTable();

            messageTable.Columns.Add("Messages", typeof(string));

            // One row per message, in the order the messages were added.
            foreach (var msg in Messages)
            {
                messageTable.Rows.Add(msg);
            }

            report.DataSources.Add(new ReportDataSource(dataSourceName, messageTable));
        }

        protected void AddInfo(string msg)
        {
            AddMessage("Info", msg);
        }

        protected void AddWarning(string msg)
        {
            AddMessage("Warning", msg);
        }

        protected void AddFail(string msg)
        {
            AddMessage("Fail", msg);
        }

        private void AddMessage(string prefix, string msg)
        {
            // For example, AddWarning("edge distance") stores "Warning: edge distance".
            mMessages.Add($"{prefix}: {msg}");
        }
    }
}

using Microsoft.Reporting.WinForms;
using System.IO;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Interface for all of the ReportSnippets
    /// </summary>
    public interface IRDLCReportObject
    {
        /// <summary>
        /// Given the parent report creates the sub-reports
        /// </summary>
        /// <param name="report">the parent report</param>
        /// <param name="prefix">the name of this object, which is used to give the sub report a name</param>
        /// <param name="prefixEndingKey">If the prefix name is variable this defines a skip this number of underscores</param>
        /// <param name="ignorePrefix">If this should be ignored, and the given name is just the object name, such as "Characteristics"</param>
        void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix);

        /// <summary>
        /// Original stream of the report, before it has been changed.
        /// </summary>
        Stream ReportStream { get; }
    }
}

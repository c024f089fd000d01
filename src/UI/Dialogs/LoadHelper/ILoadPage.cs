using System.ComponentModel;
using System.Data;

namespace IXRARIX.UI.Dialogs.LoadHelper
{
    /// <summary>
    /// A page of the load helper
    /// </summary>
    public interface ILoadPage : INotifyPropertyChanged
    {
        /// <summary>
        /// The load source this page edits.
        /// </summary>
        IXRARIX.Data.Load.LoadSource LoadSource { get; }

        /// <summary>
        /// Builds this page's data as a table for the report.
        /// </summary>
        DataTable GetReportTable();

        /// <summary>
        /// Called after the unit system changes so the page can refresh its values.
        /// </summary>
        void UnitChange();
    }
}

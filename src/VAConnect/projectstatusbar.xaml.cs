/*
 * Shows one status entry per limit-state group of the open project, plus a progress message. For
 * each group it picks the controlling limit state. Each call to OnChange rebuilds the LimitStates
 * list and notifies listeners. It then passes the change to the progress view model, which the
 * message element is bound to.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public partial class ProjectStatusBar : UserControl, INotifyPropertyChanged
    {
        private readonly ProgressVM mProgress;

        public ProjectStatusBar()
        {
            mProgress = new ProgressVM();
            LimitStates = new List<StatusItem>();

            this.DataContext = this;
            InitializeComponent();
            // The control is its own data context, while mMessage is given the progress view model
            // instead. This must follow InitializeComponent so that mMessage exists.
            mMessage.DataContext = mProgress;
        }

        public void OnChange(Change change)
        {
            LimitStates = VAC.Controller.Project.LimitStateGroups()
                                         .Select(group =>
                                         {
                                             if (group == null || !group.Any())
                                                 return null; // as long as it's null or "Not Applicable" it'll be hidden

                                             // Max with CompareControllingLS picks the group's
                                             // controlling limit state. Null or empty groups yield
                                             // null and are dropped by the Where below.
                                             return new StatusItem(group.Max(CompareControllingLS.Instance));
                                         })
                                         .Where(x => x != null)
                                         .ToList();
            OnPropertyChanged(nameof(LimitStates));

            mProgress.OnChange(change);
        }

        public IEnumerable<StatusItem> LimitStates { get; private set; }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName=null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

/*
 * Exposes a filter's inspector control and its visibility as bindable properties, both tied to
 * whether the controller has a project open. Callers invoke OnChange after project state changes
 * so that listeners re-read both properties. Reading FilterInspector then builds the inspector the
 * first time, sets its read-only state from the filter mode and refreshes it.
 */
using System.Windows;

using IXRARIX.Core.Utility;
using IXRARIX.UI.Inspector;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
    public class ProjectFilterManager : INotifyPropertyChanged
    {
        BaseViewFilter mFilter;

        readonly InspectorControl mFilterInspector;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectFilterManager(BaseViewFilter filter)
        {
            mFilter = filter;
            mFilterInspector = new InspectorControl();
        }

        public void OnChange()
        {
            OnPropertyChanged(nameof(FilterInspectorVisibility));
            OnPropertyChanged(nameof(FilterInspector));
        }

        public Visibility FilterInspectorVisibility
        {
            get
            {
                return VAC.Controller.IsProjectOpen ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public InspectorControl FilterInspector
        {
            get
            {
                if (VAC.Controller.IsProjectOpen)
                {
                    Debugging.AssertObject(mFilterInspector, "filter inspector control should be created in ProjectFilterManager constructor");
                    // The inspector is built once, on the first read while a project is open.
                    // Later reads reuse it and only update its read-only state and refresh it.
                    if (mFilterInspector.Inspector == null)
                    {
                        mFilterInspector.Inspector = new CxnSingleInspector(mFilter, false);
                    }

                    ((CxnSingleInspector)(mFilterInspector.Inspector)).SetReadOnly (mFilter.CurrentMode == BaseViewFilter.Mode.Report);

                    mFilterInspector.Inspector.Refresh();
                }

                // With no project open, the same control is returned without being configured or
                // refreshed.
                return mFilterInspector;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

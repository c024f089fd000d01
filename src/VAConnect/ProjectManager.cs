namespace IXRARIX.VAConnect
{
  using IXRARIX.UI.Inspector;
  using System;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Ribbon;

  /// <summary>
  /// Interaction logic for ProjectManager.xaml
  /// </summary>  
  public partial class ProjectManager : UserControl, INotifyPropertyChanged
  {
    #region fields

    private ProjectLoadManager mLoadManager;
    private ProjectFilterManager mFilterManager;
    private InspectorControl mReportingInspector;
    private Func<Inspector> mGetCurrent;

    #endregion // fields

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectManager"/> class.
    /// </summary>
    public ProjectManager(ISpecific data)
    {
      this.InitializeComponent();
      this.Data = data;
      this.DataContext = this;            

      // Both managers share the one filter of the specific data, so a mode change seen by one is
      // seen by the other.
      this.mLoadManager = new ProjectLoadManager(this.mFilter);
      this.mFilterManager = new ProjectFilterManager(this.mFilter);
      // The inspector is built anew on each call, so it matches the current selection when the
      // modify tab is set up.
      this.mGetCurrent = (() => data.InspectorFactory());

      this.mReportingInspector = new InspectorControl();
      this.mReportingInspector.Inspector = new CxnSingleInspector(this.mReportManager, false);
      this.mReportingInspector.NameWidth = 170;
      // The report manager calls back here, so the reporting inspector and the update button
      // refresh on its changes.
      this.mReportManager.RefreshInspector = this.UpdateEnabled_;
    }

    #endregion // constructor

    #region properties

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <value>The data.</value>
    public ISpecific Data { get; }

    private BaseViewFilter mFilter
    {
      get
      {
        return this.Data.Filter;
      }
    }

    private BaseReportManager mReportManager
    {
      get
      {
        return this.Data.ReportManager;
      }
    }

    #endregion // properties

    #region methods

    /// <summary>
    /// Called when [change].
    /// </summary>
    public void OnChange(ChangeType type)
    {
      this.OnPropertyChanged("ConnectionModifyVisibility");
      // A data change or finished analysis only refreshes the present inspector; any other change
      // replaces it.
      this.SetupModifyTab(type);

      this.mLoadManager.OnChange(type);
      this.mFilterManager.OnChange();

      this.OnPropertyChanged("ReportingTabVisibility");
      this.OnPropertyChanged("ReportingInspector");
    }

    /// <summary>
    /// Gets the project load manager.
    /// </summary>
    /// <value>The project load manager.</value>
    public ProjectLoadManager ProjectLoadManager
    {
      get
      {
        return this.mLoadManager;
      }
    }

    /// <summary>
    /// Gets the filter manager.
    /// </summary>
    /// <value>The filter manager.</value>
    public ProjectFilterManager FilterManager
    {
      get
      {
        return this.mFilterManager;
      }
    }

    /// <summary>
    /// Gets a value indicating whether [connection modify visibility].
    /// </summary>
    /// <value><c>true</c> if [connection modify visibility]; otherwise, <c>false</c>.</value>
    public Visibility ConnectionModifyVisibility
    {
      get
      {
        Visibility viz = Visibility.Collapsed;
        if (VAC.Controller.IsProjectOpen && this.mFilter.CurrentMode == BaseViewFilter.Mode.Connection)
        {
          viz = Visibility.Visible;
        }

        return viz;
      }
    }

    private void SetupModifyTab(ChangeType type)
    {
      if (VAC.Controller.IsProjectOpen)
      {
        this.inspectorControl.Visibility = Visibility.Visible;
        if (this.inspectorControl.Inspector != null)
        {
          if (type == ChangeType.Data || type == ChangeType.AnalysisDone)
          {
            this.inspectorControl.Inspector.Refresh();
            return;
          }
        }

        // This is reached when there is no inspector yet or the change is not a data or analysis
        // change.
        this.inspectorControl.Inspector = this.mGetCurrent();
      }
      else
      {
        this.inspectorControl.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Gets the reporting tab visibility.
    /// </summary>
    /// <value>The reporting tab visibility.</value>
    public Visibility ReportingTabVisibility
    {
      get
      {
        Visibility viz = Visibility.Collapsed;
        if (VAC.Controller.IsProjectOpen && this.mFilter.CurrentMode == BaseViewFilter.Mode.Report)
        {
          viz = Visibility.Visible;
        }

        return viz;
      }
    }

    /// <summary>
    /// Gets the reporting inspector.
    /// </summary>
    /// <value>The reporting inspector.</value>
    public InspectorControl ReportingInspector
    {
      get
      {
        // Each read builds a new inspector on the current report manager, so raising this property
        // rebuilds the reporting panel.
        this.mReportingInspector.Inspector = new CxnSingleInspector(this.mReportManager, false);
        return this.mReportingInspector;
      }
    }

    private void CreateReportClick(object sender, RoutedEventArgs e)
    {
      this.mReportManager.OnChange();
    }

    /// <summary>
    /// Gets a value indicating whether [update enabled].
    /// </summary>
    /// <value><c>true</c> if [update enabled]; otherwise, <c>false</c>.</value>
    public bool UpdateEnabled
    {
      get
      {
        return this.mReportManager.InspectorNeedsUpdate;
      }
    }

    private void UpdateEnabled_()
    {
      this.OnPropertyChanged("ReportingInspector");
      this.OnPropertyChanged("UpdateEnabled");
    }

    #endregion // methods

    #region Event Handlers

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion // Event Handlers
  }
}

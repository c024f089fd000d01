namespace IXRARIX.VAConnect
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;
  using WinForms = System.Windows.Forms.Integration;

  /// <summary>
  /// Interaction logic for TabbedWindowFrame.xaml
  /// </summary>
  public partial class TabbedWindowFrame : UserControl, INotifyPropertyChanged
  {
    #region fields

    /// <summary>
    /// Points at the view that zoom, pan and image calls act on; it is null while the report tab is
    /// shown.
    /// </summary>
    public ModelView mCurrentModel;
    private BaseReportManager mReport;
    private BaseViewFilter mFilter;
    private ModelView mModelView
    {
      get
      {
        return this.modelViewTab.Content as ModelView;
      }
    }

    private ModelView mLoadView
    {
      get
      {
        return this.loadHolder.Content as ModelView;
      }
    }

    #endregion // fields

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="TabbedWindowFrame"/> class.
    /// </summary>
    public TabbedWindowFrame(ISpecific data)
    {
      this.mReport = data.ReportManager;      
      this.mFilter = data.Filter;

      this.InitializeComponent();
      this.DataContext = this;

      // Both tabs use the same graphics factory, but the model view hides loads and the load view
      // turns off selection.
      this.modelViewTab.Content = new ModelView(data.GraphicsFactory);
      this.mModelView.DrawLoads = false;

      this.loadHolder.Content = new ModelView(data.GraphicsFactory);
      this.mLoadView.AllowSelection = false;

      this.mCurrentModel = this.mModelView;
      this.LoadTable = new LoadTable();

      // When a report finishes, the viewer binding is raised so the report tab shows the new
      // viewer.
      this.mReport.NotifyReportFinished = this.ReportViewer_Changed_;
    }

    #endregion // constructor   

    #region methods

    /// <summary>
    /// Called when [change].
    /// </summary>
    public void OnChange(ChangeType type)
    {
      this.mModelView.OnChange();
      this.mLoadView.OnChange();
      this.mReport.OnChange();
      this.LoadTable.OnChange(type);

      // A project opened brings the mode its filter was saved in, which the filter restores
      // without a change: the tab shown and the view that zoom and pan act on follow it.
      if (type == ChangeType.Project)
      {
        this.mCurrentModel = this.SetMode == 0 ? this.mModelView : this.SetMode == 1 ? this.mLoadView : null;
        this.OnPropertyChanged(nameof(this.SetMode));
      }
    }

    /// <summary>
    /// Gets the load table.
    /// </summary>
    /// <value>The load table.</value>    
    public LoadTable LoadTable { get; }

    /// <summary>
    /// Gets the report viewer.
    /// </summary>
    /// <value>The report viewer.</value>
    public WinForms.WindowsFormsHost ReportViewer
    {
      get
      {
        return this.mReport.ReportViewer;
      }
    }

    /// <summary>
    /// Gets or sets the set mode.
    /// </summary>
    /// <value>The set mode.</value>
    public int SetMode
    {
      get
      {
        // The tab index follows the order of the tabs in the XAML: 0 model, 1 loads, 2 report; any
        // other mode reads as 0.
        switch (this.mFilter.CurrentMode)
        {
          case BaseViewFilter.Mode.Connection: return 0;
          case BaseViewFilter.Mode.Load: return 1;
          case BaseViewFilter.Mode.Report: return 2;
        }

        return 0;
      }

      set
      {
        switch (value)
        {
          case 0:
            this.mCurrentModel = this.mModelView;
            this.mFilter.CurrentMode = BaseViewFilter.Mode.Connection;
            break;
          case 1:
            this.mCurrentModel = this.mLoadView;
            this.mFilter.CurrentMode = BaseViewFilter.Mode.Load;
            VAC.Controller.UnselectAll();
            break;
          case 2:
            this.mCurrentModel = null;
            this.mFilter.CurrentMode = BaseViewFilter.Mode.Report;
            break;
          // A TabControl can set -1 when no tab is selected; the current mode and view are then
          // kept.
          case -1:
            break;
          default:
            this.mCurrentModel = null;
            Core.Utility.Debugging.AssertCondition(false, "did you add a new window tab");
            break;
        }
      }
    }

    /// <summary>
    /// Prints the report.
    /// </summary>
    public void Print()
    {
      this.mReport.PrintReport();
    }

    /// <summary>
    /// Saves the report.
    /// </summary>
    /// <param name="path">The path.</param>
    public void SaveReport(string path)
    {
      this.mReport.SaveReport(path);
    }

    /// <summary>
    /// Gets the full model image.
    /// </summary>
    /// <returns>BitmapSource.</returns>
    public BitmapSource GetFullModelImage()
    {
      // There is no null check here, so calling this while the report tab is shown fails.
      return this.mCurrentModel.Graphics.BitmapSourceImage();
    }

    public void ZoomIn()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.ZoomIn();
      }
    }

    public void ZoomOut()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.ZoomOut();
      }
    }

    public void ZoomExtentsAll()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.ZoomExtentsAll();
      }
    }

    public void ZoomExtentsBasePlate()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.ZoomExtentsBasePlate();
      }
    }

    public void PanLeft()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.PanLeft();
      }
    }

    public void PanRight()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.PanRight();
      }
    }

    public void PanUp()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.PanUp();
      }
    }

    public void PanDown()
    {
      if (this.mCurrentModel != null)
      {
        this.mCurrentModel.PanDown();
      }
    }

    #endregion // methods

    #region event handlers

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called when property changed.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    private void OnPropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void ReportViewer_Changed_()
    {
      this.OnPropertyChanged(nameof(ReportViewer));
    }

    #endregion // event handlers
  }
}

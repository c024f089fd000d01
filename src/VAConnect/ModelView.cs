namespace IXRARIX.VAConnect
{
  using System;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Media;

  /// <summary>
  /// Interaction logic for ModelView.xaml
  /// </summary>
  public partial class ModelView : UserControl, INotifyPropertyChanged
  {
    #region fields

    /// <summary>
    /// Set until the first render, which both draws and fits the model to the view once; later
    /// renders only redraw and keep the user's zoom and pan.
    /// </summary>
    private bool bfirst = true;
    private readonly Canvas mCanvas;
    private bool mInPan;
    private Point mStartPoint;

    #endregion // fields

    #region constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ModelView"/> class.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    public ModelView(Func<Canvas, GraphicView2D> graphics)
    {
      this.InitializeComponent();
      this.DataContext = this;

      // The canvas is built here rather than in XAML, then exposed through GraphicsCanvas and
      // bound into the ContentControl.
      this.mCanvas = new Canvas();
      this.mCanvas.Background = new SolidColorBrush(Colors.White);
      this.mCanvas.MouseDown += this.OnClick;
      this.mCanvas.MouseWheel += this.OnScale;
      // Preview events let the canvas start, track and end a middle-button pan before child
      // elements on the canvas handle the mouse.
      this.mCanvas.PreviewMouseMove += this.Mouse_Move;
      this.mCanvas.PreviewMouseDown += this.Mouse_Down;
      this.mCanvas.PreviewMouseUp += this.Mouse_Up;

      // The factory receives the canvas it must draw on, so the canvas must exist and be wired
      // before this call.
      this.Graphics = graphics(this.mCanvas);
    }

    #endregion // constructor

    #region properties

    /// <summary>
    /// Gets the graphics.
    /// </summary>
    /// <value>The graphics.</value>
    public GraphicView2D Graphics { get; }

    /// <summary>
    /// Gets the graphics canvas.
    /// </summary>
    /// <value>The graphics canvas.</value>
    public Canvas GraphicsCanvas
    {
      get
      {
        // At design time this returns null, so the designer does not host a canvas that has no
        // model behind it.
        if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(ModelView)).DefaultValue)
        {
          return null;
        }

        return this.mCanvas;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [draw loads].
    /// </summary>
    /// <value>The draw loads.</value>
    public bool DrawLoads
    {
      get
      {
        return this.Graphics.ShowLoads;
      }

      set
      {
        this.Graphics.ShowLoads = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [allow selection].
    /// </summary>
    /// <value>The allow selection.</value>
    public bool AllowSelection
    {
      get
      {
        return this.Graphics.AllowSelection;
      }

      set
      {
        this.Graphics.AllowSelection = value;
      }
    }

    #endregion // properties

    #region methods

    /// <summary>
    /// Called when [change].
    /// </summary>
    public void OnChange()
    {
      this.Graphics.DrawModel();
      // Raising the change makes the binding fetch the canvas again after the model is redrawn.
      this.OnPropertyChanged("GraphicsCanvas");
    }

    /// <summary>
    /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
    /// </summary>
    /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
    protected override void OnRender(DrawingContext drawingContext)
    {
      if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(ModelView)).DefaultValue)
      {
        return;
      }

      // The first render fits the model to the view, then returns so the model is not drawn twice
      // in one pass.
      if (this.bfirst)
      {
        this.Graphics.DrawModel();
        this.Graphics.ZoomExtentsAll();

        this.bfirst = false;
        return;
      }

      this.Graphics.DrawModel();
    }

    /// <summary>
    /// Zooms the in.
    /// </summary>
    internal void ZoomIn()
    {
      this.Graphics.ZoomIn();
    }

    /// <summary>
    /// Zooms the out.
    /// </summary>
    internal void ZoomOut()
    {
      this.Graphics.ZoomOut();
    }

    /// <summary>
    /// Zooms to the extents of the loaded model.
    /// </summary>
    internal void ZoomExtentsAll()
    {
      this.Graphics.ZoomExtentsAll();
    }

    /// <summary>
    /// Zooms to the extents of the base plate; the view must draw a base plate.
    /// </summary>
    internal void ZoomExtentsBasePlate()
    {
      ((BasePlate.Graphics)this.Graphics).ZoomExtentsBasePlate();
    }

    /// <summary>
    /// Pans the model left
    /// </summary>
    internal void PanLeft()
    {
      this.Graphics.PanLeft();
    }

    /// <summary>
    /// Pans the model right.
    /// </summary>
    internal void PanRight()
    {
      this.Graphics.PanRight();
    }

    /// <summary>
    /// Pans the model up.
    /// </summary>
    internal void PanUp()
    {
      this.Graphics.PanUp();
    }

    /// <summary>
    /// Pans the model down.
    /// </summary>
    internal void PanDown()
    {
      this.Graphics.PanDown();
    }

    private void OnClick(object sender, MouseButtonEventArgs e)
    {
      // A left click that reaches the canvas itself clears the selection, and only while a project
      // is open.
      if (VAC.Controller.IsProjectOpen && e.LeftButton == MouseButtonState.Pressed)
      {
        VAC.Controller.UnselectAll();
      }
    }

    private void OnScale(object sender, MouseWheelEventArgs e)
    {
      // Only the wheel direction is used, so each notch zooms one step whatever the size of its
      // delta.
      this.Graphics.ZoomMouse(Math.Sign(e.Delta));
    }

    private void Mouse_Down(object sender, MouseButtonEventArgs e)
    {
      this.mCanvas.Focus();
      // A middle double click fits the whole model, and the same press also starts a pan below.
      if (e.ClickCount == 2 && e.MiddleButton == MouseButtonState.Pressed)
      {
        this.ZoomExtentsAll();
      }

      if (e.MiddleButton == MouseButtonState.Pressed)
      {
        // Capturing the mouse keeps move and up events coming while the pointer is outside the
        // canvas, so a pan always ends.
        this.mCanvas.CaptureMouse();
        this.mStartPoint = e.GetPosition(this.mCanvas);
        this.mInPan = true;
      }
      else
      {
        e.Handled = false;
      }
    }

    private void Mouse_Up(object sender, MouseButtonEventArgs e)
    {
      // Any release while the middle button is up ends the pan, even if a different button was let
      // go.
      if (e.MiddleButton == MouseButtonState.Released)
      {
        this.mCanvas.ReleaseMouseCapture();
        this.mInPan = false;
      }

      e.Handled = false;
    }

    private void Mouse_Move(object sender, MouseEventArgs e)
    {
      if (this.mInPan)
      {
        // The delta runs from the last move, not from the press, because the start point is reset
        // after each step; for example, moves at 10 then 14 pixels pan by 4.
        var delta = e.GetPosition(this.mCanvas) - this.mStartPoint;
        this.Graphics.PanVector(delta);
        this.mStartPoint = e.GetPosition(this.mCanvas);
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

    #endregion // event handlers
  }
}

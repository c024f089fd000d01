/*
 * Draws a 2D model onto a WPF Canvas through a pan-and-zoom mapping, and can capture that drawing
 * as a PNG image. A subclass supplies the model's bounding box through ModelExtents and its shapes
 * through Draw. DrawModel clears the canvas and rebuilds everything each time, and every zoom, pan
 * or ShowLoads change ends by calling it. Two values shared by all drawing helpers set the
 * mapping: the zoom factor in pixels per model unit, and the canvas point where the model's center
 * lands. The helpers turn model geometry into lines, polygons, labels, dimensions and load symbols
 * on the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Shapes = System.Windows.Shapes;
using System.IO;
using System.Windows.Input;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Licensing;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// GraphicView2D: Maintains the legacy capacity to display drawings
    /// in the context of a 2D axis system. This class represents a view
    /// of the "model" based upon a translating/zooming viewport. This
    /// view will be mapped directly to the viewing pane (i.e., canvas) 
    /// with respect to a coordinate vector. Zoom is based upon a 
    /// zoom ratio. Drawing updates will automatically update as the 
    /// view controls are engaged.
    /// </summary>
    public abstract class GraphicView2D
    {
        #region GraphicView2D Attributes

        /// <summary>
        /// Maintains the reference to the display frame; the buffer to
        /// the view. Drawings are preempted into this buffer.
        /// </summary>
        protected Canvas mCanvas;
        /// <summary>
        /// Canvas position, in pixels, where the center of the model extents is drawn. As a struct
        /// it starts at (0,0), the canvas's top-left corner, until a zoom or pan moves it.
        /// </summary>
        protected Point mViewportCenter;
        /// <summary>
        /// Watermark label built once and reused; DrawModel adds it back after each clear when the
        /// licence is a free trial.
        /// </summary>
        private Label mFreeTrialLabel;

        #endregion

        #region GraphicView2D - Constructors & Destructors

        /// <summary>
        /// The canvas must not be null; every drawing helper writes into it.
        /// </summary>
        protected GraphicView2D(Canvas canvas, IBaseViewFilter baseFilter)
        {
            Debugging.AssertObject(canvas, "canvas sent to GraphicView2D was null");

            // Maintain a ref to the drawing canvas
            mCanvas = canvas;
            // Lets the canvas take keyboard focus, so it can receive key input.
            mCanvas.Focusable = true;

            // Loads are shown and selection is allowed by default; subclasses may change the
            // protected fields directly.
            mShowLoads = true;
            mAllowSelection = true;
            mBaseFilter = baseFilter;
            // The watermark is created here but is only added to the canvas by DrawModel.
            mFreeTrialLabel = BuildLabel();
        }

        #endregion

        #region GraphicView2D - Interface(s)

        /// <summary>
        /// Property to get the zoom scale
        /// </summary>
        protected double ZoomScaleFactor
        {
            // Pixels per model unit used by ModelToCanvas, CanvasToModel and PanToPoint.
            get
            {
                return mZoomScaleFactor;
            }
            set
            {
                // Only values strictly between 0.01 and 500 are stored; anything else is silently
                // ignored and the old factor stays.
                if (value > 0.01 && value < 500)
                {
                    mZoomScaleFactor = value;
                }
            }
        }
        /// <summary>
        /// Starts at 1.0, so one model unit draws as one pixel until the view is zoomed.
        /// </summary>
        private double mZoomScaleFactor = 1.0;

        /// <summary>
        /// Determines whether to display loads
        /// </summary>
        public bool ShowLoads
        {
            get
            {
                return mShowLoads;
            }
            // Setting the flag redraws at once, even when the value has not changed.
            set
            {
                mShowLoads = value;
                DrawModel();
            }
        }

        /// <summary>
        /// Determines whether users can select model parts.
        /// </summary>
        public bool AllowSelection
        {
            get
            {
                return mAllowSelection;
            }
            // Only stored here; no redraw follows, so the change is seen the next time a selection
            // is checked.
            set
            {
                mAllowSelection = value;
            }
        }

        /// <summary>
        /// Property to return the height of the buffer canvas
        /// in pixels.
        /// </summary>
        public double Height
        {
            get
            {
                // Falls back to 600 pixels while the canvas has not been laid out yet and reports
                // zero height.
                return mCanvas.ActualHeight > 0.0 ? mCanvas.ActualHeight : 600.0;
            }
        }

        /// <summary>
        /// Property to return the width of the buffer canvas
        /// in pixels.
        /// </summary>
        public double Width
        {
            get
            {
                // Falls back to 600 pixels while the canvas has not been laid out and reports zero
                // width.
                return mCanvas.ActualWidth > 0.0 ? mCanvas.ActualWidth : 600.0;
            }
        }

        /// <summary>
        /// Center of the subclass's extents box. ModelExtents is evaluated again on every read, so
        /// each coordinate conversion asks the subclass for its extents twice.
        /// </summary>
        protected IPoint3D ModelCenter
        {
            get
            {
                return ModelExtents().Center();
            }
        }

        /// <summary>
        /// Offsets the point from the model center, scales it by the zoom and adds the viewport
        /// center. Y is negated because canvas Y grows downward and model Y grows upward. Example:
        /// viewport (300,300), model center (10,5), zoom 2: model (15,5) maps to (310,300), and
        /// model (10,8) maps to (300,294).
        /// </summary>
        protected Point ModelToCanvas(IPoint3D point3D)
        {
            return new Point(
                mViewportCenter.X + (point3D.X - ModelCenter.X) * ZoomScaleFactor,
                mViewportCenter.Y - (point3D.Y - ModelCenter.Y) * ZoomScaleFactor
                );
        }

        /// <summary>
        /// Exact inverse of ModelToCanvas; the result has no Z value set here. Example with
        /// viewport (300,300), model center (10,5), zoom 2: canvas (310,294) maps back to model
        /// (15,8).
        /// </summary>
        protected Point3D CanvasToModel(Point canvasPt)
        {
            return new Point3D(
                ModelCenter.X - (mViewportCenter.X - canvasPt.X) / ZoomScaleFactor,
                ModelCenter.Y + (mViewportCenter.Y - canvasPt.Y) / ZoomScaleFactor
                );
        }
        /// <summary>
        /// Solves the ModelToCanvas equations for the viewport center, so that modelPt is drawn
        /// exactly at canvasPt with the current zoom, then redraws. Zoom uses this to keep one
        /// model point fixed on screen while the scale changes.
        /// </summary>
        protected void PanToPoint(IPoint3D modelPt, Point canvasPt)
        {
            mViewportCenter.X = canvasPt.X - (modelPt.X - ModelCenter.X) * ZoomScaleFactor;
            mViewportCenter.Y = canvasPt.Y + (modelPt.Y - ModelCenter.Y) * ZoomScaleFactor;

            DrawModel();
        }
        /// <summary>
        /// Method generates a PNG by capturing canvasBuffer
        /// copying it into memory it.
        /// </summary>
        /// <param name="w">View width</param>
        /// <param name="h">View height</param>
        public byte[] CaptureImage(double w, double h)
        {
            // Remove layout transforms from the actual canvas
            Transform origTransform = mCanvas.LayoutTransform;
            // Clears the layout transform so the capture is not scaled by any transform set on the
            // canvas.
            mCanvas.LayoutTransform = null;

            // Perform a re-drawing with the window at the specified dimensions. ZoomExtentsAll
            // is called so that all content in the window is captured.
            Size size = new Size(w, h);

            // Measuring and arranging at the requested size makes the canvas's actual size, and so
            // Width and Height, match w and h before the model is fitted.
            mCanvas.Measure(size);
            mCanvas.Arrange(new Rect(size));
            DrawModel();
            // The watermark is taken out of the children after this draw, so it does not show in
            // the captured image.
            mCanvas.Children.Remove(mFreeTrialLabel);
            // Fits the whole model into the requested size. The view keeps this fitted zoom and
            // pan after the capture returns.
            ZoomExtentsAll();
            // A second layout pass picks up the shapes that the zoom redraw created.
            mCanvas.Measure(size);
            mCanvas.Arrange(new Rect(size));

            // Create the bitmap capture
            RenderTargetBitmap bmp = new RenderTargetBitmap(
                (int)size.Width, (int)size.Height, 96.0, 96.0, PixelFormats.Pbgra32);
            // At 96 DPI one device-independent unit is one pixel, so the bitmap is w by h pixels,
            // each truncated to an int.
            bmp.Render(mCanvas);

            // Copy the bitmapped image to an encoder, then save the data as a PNG in memory.
            byte[] data;
            // Encodes the single rendered frame as PNG into memory and copies out the bytes.
            using (MemoryStream ms = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(ms);
                data = ms.ToArray();
            }

            // Revert back to the original dimensions
            mCanvas.LayoutTransform = origTransform;
            // Only the layout transform is restored; the canvas keeps the size from the last
            // Arrange until WPF lays it out again.
            return data;
        }

        /// <summary>
        /// Method returns a BitmapSourceImage of the current model.
        /// </summary>
        public BitmapSource BitmapSourceImage()
        {
            // Captures at the canvas's current size (600 in either direction if not yet laid out),
            // then decodes the PNG bytes back into a bitmap.
            MemoryStream ms = new MemoryStream(CaptureImage(Width,Height));
            BitmapImage bitmapSource = new BitmapImage();
            bitmapSource.BeginInit();
            bitmapSource.StreamSource = ms;
            bitmapSource.EndInit();

            return bitmapSource;
        }


        /// <summary>
        /// Method redraws the graph view to show all elements 
        /// found within the current model. If the model is 
        /// empty, no change will result.
        /// </summary>
        public void ZoomExtentsAll()
        {
            // Relies on ZoomAll, which does nothing when the extents have zero width or zero
            // height.
            ZoomAll(ModelExtents());
        }

        /// <summary>
        /// Zooms to the boundaries passed as an argument
        /// </summary>
        /// <param name="boundary">3d boundary to zoom extend to</param>
        public void ZoomAll(IBox3D boundary)
        {
            // Both sides must be positive; a model with no width or no height, such as a single
            // horizontal line, leaves the view as it was.
            if (boundary.Width() > 0 && boundary.Height() > 0)
            {
                // Total pixel margin left across the fit, about 112 pixels on each side.
                double margin = 225;

                // Takes the tighter of the horizontal and vertical fits so the whole box is
                // visible. Example: an 800 by 600 canvas and a 100 by 50 box give min(575/100,
                // 375/50) = 5.75 pixels per unit.
                double zoomFactor = Math.Min((Width - margin) / boundary.Width(),
                   (Height - margin) / boundary.Height());

                // Centers the box in the canvas at the new zoom; if the zoom falls outside the
                // range Zoom accepts, nothing changes.
                Zoom(zoomFactor, boundary.Center(), ViewCenter);
            }
        }

        /// <summary>
        /// Method simulates a magnification pull to zoom the
        /// view into the model at about the center of the 
        /// buffer window. For a zoom about the mouse position,
        /// use ZoomMouse.
        /// </summary>
        public void ZoomIn()
        {
            // A positive sign raises the zoom by ten percent.
            ZoomIncrement(1, ViewCenter);
        }

        /// <summary>
        /// Method simulates a pull-back to zoom the "camera" out
        /// from the model about the center of the viewport.
        /// </summary>
        public void ZoomOut()
        {
            ZoomIncrement(-1, ViewCenter);
        }

        /// <summary>
        /// Middle of the canvas in pixels, using the 600 pixel fallback sizes when the canvas is
        /// not laid out.
        /// </summary>
        private Point ViewCenter
        {
            get
            {
                return new Point(Width / 2, Height / 2);
            }
        }

        /// <summary>
        /// Only the sign of the argument matters; the point under the mouse stays fixed while the
        /// scale changes.
        /// </summary>
        public void ZoomMouse(int sign)
        {
            ZoomIncrement(sign, Mouse.GetPosition(mCanvas));
        }

        private void ZoomIncrement(int sign, Point canvasPt)
        {
            // Changes the zoom by ten percent of its current value in the direction of sign, so
            // steps grow and shrink with the zoom. Example: zoom 2 becomes 2.2 or 1.8. The model
            // point under canvasPt is found before the change so Zoom can pin it there afterwards.
            // A sign of zero keeps the zoom and only redraws.
            Zoom(ZoomScaleFactor + (Math.Sign(sign) * ZoomScaleFactor / 10), CanvasToModel(canvasPt), canvasPt);
        }

        /// <summary>
        /// Method redraws the view with a new zoom value.
        /// </summary>
        /// <param name="newZoom">Value to zoom to</param>
        /// <param name="modelPt">Location in model to zoom to</param>
        /// <param name="canvasPt">Location in view to zoom to</param>
        private void Zoom(double newZoom, IPoint3D modelPt, Point canvasPt)
        {
            // Inclusive range check; a request outside it is dropped with no pan and no redraw.
            if (newZoom >= 0.01 && newZoom <= 500)
            {
                // The zoom must be set before PanToPoint, because PanToPoint computes the viewport
                // center with the new factor.
                ZoomScaleFactor = newZoom;
                PanToPoint(modelPt, canvasPt);
            }
        }

        /// <summary>
        /// Method provides a delta for the viewport and redraws
        /// the model.
        /// </summary>
        /// <param name="distance">
        /// Translate the model by delta about the viewport.
        /// </param>
        public void PanVector(Vector distance)
        {
            // The delta is in canvas pixels and moves the whole drawing by that amount.
            mViewportCenter.X += distance.X;
            mViewportCenter.Y += distance.Y;
            DrawModel();
        }
        /// <summary>
        /// Method imitates pan to the left direction.
        /// </summary>
        public void PanLeft()
        {
            // Shifts the drawing 10 pixels toward the left of the canvas.
            Pan(-1, Cartesian.X);
        }

        /// <summary>
        /// Method imitates pan to the right direction.
        /// </summary>
        public void PanRight()
        {
            Pan(1, Cartesian.X);
        }

        /// <summary>
        /// Method imitates pan to the up direction.
        /// </summary>
        public void PanUp()
        {
            // A negative Y step moves the drawing up, since canvas Y grows downward.
            Pan(-1, Cartesian.Y);
        }

        /// <summary>
        /// Method imitates pan to the down direction.
        /// </summary>
        public void PanDown()
        {
            Pan(1, Cartesian.Y);
        }

        /// <summary>
        /// Moves the viewport center 10 pixels along the chosen canvas axis; any direction other
        /// than X is treated as Y. Only the sign of the sign argument matters.
        /// </summary>
        private void Pan(int sign, Cartesian direction)
        {
            if (direction == Cartesian.X)
            {
                mViewportCenter.X += Math.Sign(sign) * 10;
            }
            else
            {
                mViewportCenter.Y += Math.Sign(sign) * 10;
            }
            DrawModel();
        }

        /// <summary>
        /// Method that returns a System.Windows.Shapes.Line primitive to the buffer as a 
        /// standard black 1px line. No drawing is done at this point.
        /// </summary>
        /// <param name="p1">start point</param>
        /// <param name="p2">end point</param>
        /// <returns>line drawn to the WPF Canvas</returns>
        protected Shapes.Line GetLine(IPoint3D p1, IPoint3D p2)
        {


            // The line is only built here; callers must add it to the canvas themselves.
            Shapes.Line line = new Shapes.Line();
            Point canvasPoint1 = ModelToCanvas(p1);
            Point canvasPoint2 = ModelToCanvas(p2);

            line.X1 = canvasPoint1.X;
            line.Y1 = canvasPoint1.Y;
            line.X2 = canvasPoint2.X;
            line.Y2 = canvasPoint2.Y;
            line.StrokeThickness = 1.0;
            line.Stroke = new SolidColorBrush(Colors.Black);

            return line;
        }

        /// <summary>
        /// Side of a line used by LabelLine to place text and by DrawDimension to choose the side
        /// and axis of the offset.
        /// </summary>
        public enum TextLocation
        {
            Right,
            Left,
            Bottom,
            Top,
            BottomRight,
            BottomLeft

        }
        /// <summary>
        /// Method used to put a text label next to a line.  
        /// Only used internally by the GraphicView2D utilities.
        /// </summary>
        /// <param name="line">Drawn line</param>
        /// <param name="label">Text</param>
        /// <param name="location">Locatioon of text</param>
        protected void LabelLine(Shapes.Line line, string label, TextLocation location)
        {
            // A null label draws nothing; an empty string still adds an empty label.
            if (label != null)
            {
                Label textLabel = new Label
                {
                    Content = label,
                    FontSize = 12,
                    ClipToBounds = true
                };

                // Create X/Y offsets
                Point midPt = new Point((line.X1 + line.X2) / 2, (line.Y1 + line.Y2) / 2);
                // The rotation is added to the group before the translation, so text turns about
                // its own top-left corner and is then moved into place.
                TransformGroup group = new TransformGroup();
                TranslateTransform transform = new TranslateTransform();
                RotateTransform translateTransform = new RotateTransform();
                // Counts text lines by carriage returns; only Top uses it, to lift multi-line text
                // clear of the line.
                int spaces = label.Count(c => c == '\r') + 1;
                // Left and Right turn the text to read upward along a vertical line. The vertical
                // shift of 2.5 pixels per character roughly centers the turned text on the
                // midpoint.
                if (location == TextLocation.Left)
                {
                    transform.X = midPt.X - 20;
                    transform.Y = midPt.Y + label.Length * 2.5;

                    translateTransform.Angle = -90;
                    group.Children.Add(translateTransform);
                }
                if (location == TextLocation.Right)
                {
                    transform.X = midPt.X - 3;
                    transform.Y = midPt.Y + label.Length * 2.5;

                    translateTransform.Angle = -90;
                    group.Children.Add(translateTransform);
                }
                // Centers the text horizontally using about 5 pixels per character and lifts it 20
                // pixels per text line. Example: "12 in" with no carriage return sits 12.5 pixels
                // left of and 20 pixels above the midpoint.
                if (location == TextLocation.Top)
                {
                    transform.X = midPt.X - label.Length * 2.5;
                    transform.Y = midPt.Y - 20 * spaces;
                }
                if (location == TextLocation.Bottom)
                {
                    transform.X = midPt.X - label.Length * 2.5;
                    transform.Y = midPt.Y - 3;
                }
                // BottomRight starts the text at the line's second end point, 10 pixels above the
                // midpoint height.
                if (location == TextLocation.BottomRight)
                {
                    transform.Y = midPt.Y - 10;
                    transform.X = line.X2;
                }
                if (location == TextLocation.BottomLeft)
                {
                    transform.Y = midPt.Y - 10;
                    // Ends the text near the second end point, taking each character as half the
                    // 12 point font size, which is 6 pixels.
                    transform.X = line.X2 - label.Length * textLabel.FontSize / 2;
                }
                // The translation is always added last, so it applies after any rotation.
                group.Children.Add(transform);
                textLabel.RenderTransform = group;

                mCanvas.Children.Add(textLabel);
            }
        }

        /// <summary>
        /// Places text at a model point: shifted left 3.5 pixels per character and 30 pixels up, so
        /// it sits above the point and roughly centered.
        /// </summary>
        protected void DrawLabel(IPoint3D modelPoint, double offset, string label, double fontSize = 12)
        {
            if (label != null)
            {
                Label textLabel = new Label
                {
                    Content = label,
                    FontSize = fontSize,
                    ClipToBounds = true
                };

                TransformGroup group = new TransformGroup();
                TranslateTransform transform = new TranslateTransform
                {
                    X = ModelToCanvas(modelPoint).X - (label.Length * 3.5),
                    Y = ModelToCanvas(modelPoint).Y - 30
                };
                group.Children.Add(transform);

                textLabel.RenderTransform = group;
                mCanvas.Children.Add(textLabel);
            }
        }

        /// <summary>
        /// Method returns either a list of arrows or moments for the load type.
        /// </summary>
        protected List<UIElement> GetLoadElements(GlobalDOF type, bool IsSelected, bool positive, TranslateTransform offsetTransform, IPoint3D centroid)
        {
            // Set up base aspects
            double l = 45.0;
            // With l = 45 pixels, the head and body widths are 15, the shaft width is 5.625 and
            // the moment circle is 22.5; these sizes are fixed pixels and do not follow the zoom.
            double arrowHead = l / 3.0;
            double arrowBody = l / 3.0;
            double arrowWidth = l / 8.0;
            // Builds the load symbols for one degree of freedom at centroid. Shapes are defined
            // around their own origin, then moved to the centroid's canvas point, then shifted by
            // offsetTransform. The caller adds the returned elements to the canvas.
            double momentHeight = l / 2.0;

            // Create two brushes for tracing
            SolidColorBrush brush1 = new SolidColorBrush(Colors.GreenYellow);
            SolidColorBrush strokeBrush = new SolidColorBrush(Colors.Black);

            List<UIElement> reaction = new List<UIElement>();

            // Move the element to the center
            Point cCentroid = ModelToCanvas(centroid);
            // WPF applies a TransformGroup's children in order: this move to the centroid comes
            // first, then the caller's offset, then any rotation.
            var offset = new TranslateTransform() { X = cCentroid.X, Y = cCentroid.Y };
            // The rotation pivots on the final position of the shape's origin, so the arrow turns
            // about its own center rather than the canvas origin.
            var rotate = new RotateTransform() { CenterX = cCentroid.X + offsetTransform.X, CenterY = cCentroid.Y + offsetTransform.Y };

            // Apply the slide transform and the offset transform to the element
            var group = new TransformGroup();
            group.Children.Add(offset);
            group.Children.Add(offsetTransform);

            // Used only for the straight arrows (DX, DY, RX, RY); the DZ and RZ branches build
            // Path shapes instead.
            Shapes.Polygon p = new Shapes.Polygon() { Stroke = strokeBrush, StrokeThickness = 1, Fill = brush1 };

            if (type == GlobalDOF.DX || type == GlobalDOF.DY)
            {
                // A single-headed arrow pointing along +Y in its own coordinates, which is down on
                // the canvas, with its tip at (0,22.5) and the head starting 15 pixels before it.
                p.Points.Add(new Point(-(arrowWidth / 2.0), -(l / 2.0)));
                p.Points.Add(new Point((arrowWidth / 2.0), -(l / 2.0)));
                p.Points.Add(new Point((arrowWidth / 2.0), (l / 2.0) - arrowHead));
                p.Points.Add(new Point(arrowBody / 2.0, (l / 2.0) - arrowHead));
                p.Points.Add(new Point(0, (l / 2.0)));
                p.Points.Add(new Point(-(arrowBody / 2.0), (l / 2.0) - arrowHead));
                p.Points.Add(new Point(-(arrowWidth / 2.0), (l / 2.0) - arrowHead));

                // Rotations, with canvas Y pointing down: -90 turns the arrow to point right, 90
                // left, 180 up and 0 leaves it pointing down. So a positive DX points right and a
                // positive DY points up the screen.
                rotate.Angle = type == GlobalDOF.DX ? (positive ? -90 : 90) : (positive ? 180 : 0);

                group.Children.Add(rotate);
                p.RenderTransform = group;
                reaction.Add(p);
            }
            else if (type == GlobalDOF.DZ)
            {
                // Create the arcs
                PathFigure g1 = new PathFigure();
                // Two half-circle arcs of radius 11.25, from the top point to the bottom and back,
                // close into a filled circle. No rotation is added for this case.
                g1.StartPoint = new Point(0, -momentHeight / 2.0);
                g1.IsClosed = true;

                ArcSegment endArc1 = new ArcSegment(
                new Point(0, momentHeight / 2.0),
                new Size(momentHeight / 2, momentHeight / 2),
                180,
                false,
                SweepDirection.Clockwise,
                true);
                ArcSegment lowerArc1 = new ArcSegment(
                    new Point(0, -momentHeight / 2.0),
                    new Size(momentHeight / 2, momentHeight / 2),
                    180,
                    false,
                    SweepDirection.Clockwise,
                    true);

                // The closed circle is drawn filled and outlined in black; the blue mark below is
                // drawn on top of it.
                g1.Segments.Add(endArc1);
                g1.Segments.Add(lowerArc1);

                PathGeometry myPathGeometry = new PathGeometry();
                myPathGeometry.Figures.Add(g1);

                Shapes.Path axialPath = new Shapes.Path()
                {
                    Fill = brush1,
                    Stroke = strokeBrush,
                    StrokeThickness = 1.0,
                    Data = myPathGeometry,
                    RenderTransform = group
                };

                reaction.Add(axialPath);

                // A positive value adds a small blue ring of diameter 5.625 at the center, drawn
                // thick so it reads as a dot.
                if (positive == true)
                {
                    // Both paths for this case share the same transform group, so they stay
                    // centered together.
                    PathFigure g2 = new PathFigure();
                    g2.StartPoint = new Point(0, -arrowWidth / 2.0);
                    g2.IsClosed = true;

                    ArcSegment endArc2 = new ArcSegment(
                        new Point(0, arrowWidth / 2.0),
                        new Size(arrowWidth / 2, arrowWidth / 2),
                        180,
                        false,
                        SweepDirection.Clockwise,
                        true);
                    ArcSegment lowerArc2 = new ArcSegment(
                        new Point(0, -arrowWidth / 2.0),
                        new Size(arrowWidth / 2, arrowWidth / 2),
                        180,
                        false,
                        SweepDirection.Clockwise,
                        true);

                    g2.Segments.Add(endArc2);
                    g2.Segments.Add(lowerArc2);

                    PathGeometry myPathGeometry2 = new PathGeometry();
                    myPathGeometry2.Figures.Add(g2);

                    Shapes.Path axialPath2 = new Shapes.Path()
                    {
                        Stroke = new SolidColorBrush(Colors.Blue),
                        StrokeThickness = 3.0,
                        Data = myPathGeometry2,
                        RenderTransform = group
                    };
                    reaction.Add(axialPath2);
                }

                else
                {
                    // Create the points as a array list; these create the arrow head
                    PathFigure g2 = new PathFigure();
                    // A negative value draws a blue plus sign instead: a vertical stroke of length
                    // 15, an unstroked move to the right end, then a horizontal stroke back
                    // across.
                    g2.StartPoint = new Point(0, arrowBody / 2.0);

                    LineSegment nextPt = new LineSegment(new Point(0, -arrowBody / 2), true);
                    LineSegment nextPt2 = new LineSegment(new Point(arrowBody / 2.0, 0), false);   // Pen up for this line segment
                    LineSegment nextPt3 = new LineSegment(new Point(-arrowBody / 2.0, 0), true);

                    g2.Segments.Add(nextPt);
                    g2.Segments.Add(nextPt2);
                    g2.Segments.Add(nextPt3);

                    PathGeometry myPathGeometry2 = new PathGeometry();
                    myPathGeometry2.Figures.Add(g2);

                    Shapes.Path axialPath2 = new Shapes.Path()
                    {
                        Stroke = new SolidColorBrush(Colors.Blue),
                        StrokeThickness = 2.0,
                        Data = myPathGeometry2,
                        RenderTransform = group
                    };
                    reaction.Add(axialPath2);
                }

            }
            else if (type == GlobalDOF.RY || type == GlobalDOF.RX)
            {
                // A double-headed arrow: a second head sits 7.5 pixels behind the tip head, and
                // the shaft ends where the rear head starts.
                p.Points.Add(new Point((-arrowWidth / 2.0), -(l / 2.0)));
                p.Points.Add(new Point((arrowWidth / 2.0), -(l / 2.0)));
                p.Points.Add(new Point((arrowWidth / 2.0), (l / 2.0) - (arrowHead * 1.5)));
                p.Points.Add(new Point((arrowBody / 2.0), (l / 2.0) - (arrowHead * 1.5)));
                p.Points.Add(new Point((arrowWidth / 2.0), (l / 2.0) - (arrowHead)));
                p.Points.Add(new Point((arrowBody / 2.0), (l / 2.0) - (arrowHead)));
                p.Points.Add(new Point(0, (l / 2.0)));
                p.Points.Add(new Point(-(arrowBody / 2.0), (l / 2.0) - (arrowHead)));
                p.Points.Add(new Point(-(arrowWidth / 2.0), (l / 2.0) - (arrowHead)));
                p.Points.Add(new Point(-(arrowBody / 2.0), (l / 2.0) - (arrowHead * 1.5)));
                p.Points.Add(new Point(-(arrowWidth / 2.0), (l / 2.0) - (arrowHead * 1.5)));

                // Uses the same angles as the single arrows, with RX taking the place of DX:
                // positive RX points right and positive RY points up.
                rotate.Angle = (type == GlobalDOF.RX ? (positive ? -90 : 90) : (positive ? 180 : 0));

                group.Children.Add(rotate);
                p.RenderTransform = group;
                reaction.Add(p);
            }
            else // RZ
            {
                // RZ draws a curved band along a half circle with an arrowhead on the right end;
                // 22.5 * 1.3 gives an arc size of 29.25 pixels.
                double arcSize = momentHeight * 1.3;

                // The outer edge runs clockwise on screen, over the top, from the far left end (x
                // = -32.0625) to the far right end (x = 32.0625).
                ArcSegment arc1 = new ArcSegment()
                {
                    Point = new Point(arcSize + (arrowWidth / 2.0), 0),
                    Size = new Size(arcSize, arcSize),
                    RotationAngle = 180,
                    IsStroked = true,
                    SweepDirection = SweepDirection.Clockwise
                };

                // The arrowhead flares out to 36.75, reaches its tip at (29.25,15) below the band,
                // and comes back in to 21.75 and then to the inner edge at 26.4375.
                LineSegment line1 = new LineSegment(new Point(arcSize + (arrowBody / 2.0), 0), true);
                LineSegment line2 = new LineSegment(new Point(arcSize, arrowHead), true);
                LineSegment line3 = new LineSegment(new Point(arcSize - (arrowBody / 2.0), 0), true);
                LineSegment line4 = new LineSegment(new Point(arcSize - (arrowWidth / 2.0), 0), true);

                // The inner edge returns counterclockwise to the left end with the smaller radius,
                // so the band keeps a width of 5.625 pixels.
                ArcSegment arc2 = new ArcSegment()
                {
                    Point = new Point(-(arcSize - (arrowWidth / 2)), 0),
                    Size = new Size(arcSize - (arrowWidth / 2.0), arcSize - (arrowWidth / 2.0)),
                    RotationAngle = 180,
                    IsStroked = true,
                    SweepDirection = SweepDirection.Counterclockwise
                };

                PathFigure arrowPF = new PathFigure();
                arrowPF.StartPoint = new Point(-(arcSize + (arrowWidth / 2.0)), 0);

                arrowPF.Segments.Add(arc1);
                arrowPF.Segments.Add(line1);
                arrowPF.Segments.Add(line2);
                arrowPF.Segments.Add(line3);
                arrowPF.Segments.Add(line4);
                arrowPF.Segments.Add(arc2);

                // Closing the figure joins the inner edge back to the start point, which seals the
                // left end of the band.
                arrowPF.IsClosed = true;

                PathGeometry outGeometry = new PathGeometry();
                outGeometry.Figures.Add(arrowPF);

                Shapes.Path arrow = new Shapes.Path()
                {
                    Data = outGeometry,
                    Fill = brush1,
                    Stroke = strokeBrush,
                    StrokeThickness = 1.0,

                };

                // Rotate the arrow for the negative displacement
                if (positive == true)
                {
                    // Mirroring about the vertical axis is inserted first, so it acts in the
                    // shape's own coordinates before the move to the centroid. It applies when
                    // positive is true and puts the arrowhead on the left end.
                    ScaleTransform trans = new ScaleTransform(-1, 1);
                    group.Children.Insert(0, trans);
                }

                arrow.RenderTransform = group;

                reaction.Add(arrow);
            }
            return reaction;
        }

        /// <summary>
        /// Method to draw the linear alignment of a loaded beam.
        /// </summary>
        protected void AlignedDimension(ILine3D line, double offsetLength = 0.0, string addedText = null)
        {
            // Only lines lying in the X-Y plane are accepted, because the perpendicular is found
            // by a rotation about global Z.
            Debugging.AssertCondition(line.Z.IsZero(), "line must be in the X-Y Plane");

            // A copy of the line, turned 90 degrees about its start point, serves as the
            // perpendicular offset direction.
            Line3D directionLine = new Line3D(line);

            // Rotate the geometry
            directionLine.RotateAbout(line.StartPoint, Math.PI / 2, Vector3D.GlobalZ);

            // Dividing pixels by the zoom gives model units, so the 3 pixel gap stays 3 pixels on
            // screen at any zoom.
            double offsetDimLine = 3.0 / ZoomScaleFactor;
            // offsetLength is read as pixels and raised to at least 3. Example: zoom 2 and
            // offsetLength 20 give a gap of 1.5 model units and a dimension offset of 10 model
            // units, which is 3 and 20 pixels on screen.
            double dimLineLength = Math.Max(offsetLength, 3.0) / ZoomScaleFactor;

            // l1 and l2 mark where each leader starts and ends: just off the measured line, then 3
            // pixels past the dimension line.
            Line3D l1 = line.WithOffset(offsetDimLine, directionLine);
            Line3D l2 = line.WithOffset(offsetDimLine + dimLineLength, directionLine);

            // Map turns the offset line into a canvas Line through GetLine, so the dimension line
            // runs parallel to the measured line.
            Shapes.Line dim = line.WithOffset(dimLineLength, directionLine).Map(l => GetLine(l.StartPoint, l.EndPoint));
            Shapes.Line leader1 = GetLine(l1.StartPoint, l2.StartPoint);
            Shapes.Line leader2 = GetLine(l1.EndPoint, l2.EndPoint);

            mCanvas.Children.Add(dim);
            mCanvas.Children.Add(leader1);
            mCanvas.Children.Add(leader2);
            // The label shows the full model length of the line in the small length unit, always
            // placed as Top. A null addedText adds nothing, because concatenating null in C#
            // yields the original string.
            LabelLine(dim, Unit.show(ETUnit.LENGTH_SMALL_UNIT, line.Length, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT) + addedText, TextLocation.Top);
        }

        /// <summary>
        /// Method to draw dimension aspects.
        /// </summary>
        protected void DrawDimension(IPoint3D pt1, IPoint3D pt2, double offsetLength, TextLocation location, string addedText = null)
        {
            // Using each point as both ends of its leader gives leaders of zero model length; the
            // pixel offsets in the four-point version still stretch them out.
            DrawDimension(pt1, pt1, pt2, pt2, offsetLength, location, addedText);
        }


        /// <summary>
        /// Method to draw dimension aspects.
        /// </summary>
        protected void DrawDimension(IPoint3D pt1a, IPoint3D pt1b, IPoint3D pt2a, IPoint3D pt2b, double offsetLength, TextLocation location, string addedText = null)
        {
            // Draw the dimension line and determine the linear distance between points
            Shapes.Line dimensionLine = GetLine(pt1b, pt2b);
            Shapes.Line leaderLine1 = GetLine(pt1a, pt1b);
            Shapes.Line leaderLine2 = GetLine(pt2a, pt2b);
            // Canvas-pixel offsets are applied after mapping, so the spacing does not change with
            // the zoom.
            double linearDimension;

            // Vertical dimension lines
            if (location == TextLocation.Right)
            {
                // Right: the dimension line moves offsetLength pixels right. Each leader starts 3
                // pixels off its a point and ends 3 pixels past the dimension line. Example:
                // offsetLength 20 gives leaders from x+3 to x+23 and a dimension line at x+20.
                dimensionLine.X1 += Math.Sign(1) * offsetLength;
                dimensionLine.X2 += Math.Sign(1) * offsetLength;

                leaderLine1.X1 += Math.Sign(1) * 3;
                leaderLine1.X2 += Math.Sign(1) * (3.0 + offsetLength);

                leaderLine2.X1 += Math.Sign(1) * 3;
                leaderLine2.X2 += Math.Sign(1) * (3.0 + offsetLength);

                // Left and Right measure the vertical model distance between the two b points.
                linearDimension = Math.Abs(pt2b.Y - pt1b.Y);
            }

            else if (location == TextLocation.Left)
            {
                // Left mirrors Right, with every offset toward negative canvas X.
                dimensionLine.X1 += Math.Sign(-1) * offsetLength;
                dimensionLine.X2 += Math.Sign(-1) * offsetLength;

                leaderLine1.X1 += Math.Sign(-1) * 3;
                leaderLine1.X2 += Math.Sign(-1) * (3.0 + offsetLength);

                leaderLine2.X1 += Math.Sign(-1) * 3;
                leaderLine2.X2 += Math.Sign(-1) * (3.0 + offsetLength);

                linearDimension = Math.Abs(pt2b.Y - pt1b.Y);
            }

            // Horizontal dimension lines
            else if (location == TextLocation.Top)
            {
                // Top moves everything toward negative canvas Y, which is up the screen.
                dimensionLine.Y1 += Math.Sign(-1) * offsetLength;
                dimensionLine.Y2 += Math.Sign(-1) * offsetLength;

                leaderLine1.Y1 += Math.Sign(-1) * 3;
                leaderLine1.Y2 += Math.Sign(-1) * (3.0 + offsetLength);

                leaderLine2.Y1 += Math.Sign(-1) * 3;
                leaderLine2.Y2 += Math.Sign(-1) * (3.0 + offsetLength);

                // Top and the final branch measure the horizontal model distance between the two b
                // points.
                linearDimension = Math.Abs(pt2b.X - pt1b.X);
            }
            else
            {
                // Bottom, BottomRight and BottomLeft all fall here and shift down the screen.
                dimensionLine.Y1 += Math.Sign(1) * offsetLength;
                dimensionLine.Y2 += Math.Sign(1) * offsetLength;

                leaderLine1.Y1 += Math.Sign(1) * 3;
                leaderLine1.Y2 += Math.Sign(1) * (3.0 + offsetLength);

                leaderLine2.Y1 += Math.Sign(1) * 3;
                leaderLine2.Y2 += Math.Sign(1) * (3.0 + offsetLength);

                linearDimension = Math.Abs(pt2b.X - pt1b.X);
            }

            mCanvas.Children.Add(dimensionLine);
            mCanvas.Children.Add(leaderLine1);
            mCanvas.Children.Add(leaderLine2);
            // The label is placed beside the shifted dimension line using the same location, so
            // text follows the side the dimension was drawn on.
            LabelLine(dimensionLine, Unit.show(ETUnit.LENGTH_SMALL_UNIT, linearDimension, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)+addedText, location);
        }

        /// <summary>
        /// Method to draw the axes
        /// </summary>
        protected virtual void DrawAxes()
        {
            // Axes are drawn only when the view filter asks for them.
            if (mBaseFilter.DrawAxes)
            {
                // The axes start at the model origin and are a fixed 100 pixels long at any zoom;
                // the Y axis goes up the screen, which is positive model Y.
                Point origin = ModelToCanvas(new Point3D(0, 0));
                Point right = new Point(origin.X + 100, origin.Y);
                Point up = new Point(origin.X, origin.Y - 100);

                // Labels sit just past each axis end, shifted so the letter does not overlap the
                // line.
                Point xLabelLoc = new Point(right.X + 15, right.Y - 10);
                Point yLabelLoc = new Point(up.X - 15, up.Y - 25);

                DrawAxes(origin, right, Colors.Red, "X", xLabelLoc);
                DrawAxes(origin, up, Colors.Green, "Y", yLabelLoc);
            }
        }

        /// <summary>
        /// Subroutine to reduce redundancy.
        /// </summary>
        protected void DrawAxes(Point pt1, Point pt2, Color color, string axisLabel, Point labelLocation)
        {
            // Draws a 3 pixel colored line between two canvas points and a 16 point label in the
            // same color placed by a translation.
            Shapes.Line line = new Shapes.Line
            {
                X1 = pt1.X,
                Y1 = pt1.Y,
                X2 = pt2.X,
                Y2 = pt2.Y,
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 3
            };
            mCanvas.Children.Add(line);

            Label label = new Label
            {
                Content = axisLabel,
                FontSize = 16,
                Foreground = new SolidColorBrush(color)
            };

            TranslateTransform translateTransform = new TranslateTransform
            {
                X = labelLocation.X,
                Y = labelLocation.Y
            };
            label.RenderTransform = translateTransform;

            mCanvas.Children.Add(label);
        }

        #region Labels

        private Label BuildLabel()
        {
            // One semi-transparent watermark, centered on the canvas, that DrawModel reuses on
            // every redraw.
            Label freeTrialLabel = new Label
            {
                Content = "Free Trial Version",
                FontSize = 80.0
            };

            SolidColorBrush brush = new SolidColorBrush(Colors.Black) { Opacity = 0.4 };
            freeTrialLabel.Foreground = brush;
            // Clicks pass through to the shapes under the watermark, and Z index 100 keeps it on
            // top of shapes with a lower Z index.
            freeTrialLabel.IsHitTestVisible = false;
            Panel.SetZIndex(freeTrialLabel, 100);
            var trans = new TranslateTransform();

            // Re-centers on every layout pass using the label's rendered size, so it stays
            // centered when the canvas is resized. The same TranslateTransform is reused each
            // time.
            freeTrialLabel.LayoutUpdated += (x, y) =>
            {
                trans.X = (Width - freeTrialLabel.RenderSize.Width) / 2;
                trans.Y = Height / 2 - freeTrialLabel.RenderSize.Height / 2;
                freeTrialLabel.RenderTransform = trans;
            };
            return freeTrialLabel;
        }

        #endregion

        #region GraphicView2D Drawing Setup - Line and Polygon
        protected Shapes.Line DrawDimensionLine(ILine3D line, MouseButtonEventHandler handler = null)
        {
            // Fully qualified because, inside this class, the simple name DrawingOptions binds to
            // the method of that name declared further down.
            return DrawLine(line, IXRARIX.VAConnect.DrawingOptions.Dimensions, handler);
        }
        protected Shapes.Line DrawLine(ILine3D line, DrawingOptions options, MouseButtonEventHandler handler = null)
        {
            Point pt1 = ModelToCanvas(line.StartPoint);
            Point pt2 = ModelToCanvas(line.EndPoint);

            // Thickness, dashing and brush come from options; the start and end points are mapped
            // at the current zoom and pan.
            Shapes.Line uiLine = new Shapes.Line()
            {
                X1 = pt1.X,
                Y1 = pt1.Y,
                X2 = pt2.X,
                Y2 = pt2.Y,
                StrokeThickness = options.LineThickness
            };
            // Dash and gap lengths in a WPF dash array are multiples of the stroke thickness.
            if(options.DashedLine)
            {
                uiLine.StrokeDashArray = new DoubleCollection() { 2, 2 };
            }
            uiLine.Stroke = options.StrokeBrush;

            // The model line is stored in Tag, so a mouse handler can get back the model object
            // from the shape it was given.
            uiLine.Tag = line;

            if(handler != null)
            {
                uiLine.MouseDown += handler;
            }
            mCanvas.Children.Add(uiLine);
            return uiLine;
        }

        /// <summary>
        /// Maps each corner point to the canvas in order; the shape is added to the canvas and also
        /// returned to the caller.
        /// </summary>
        protected Shapes.Polygon DrawPolygon(IPolygon3D poly, DrawingOptions options, MouseButtonEventHandler handler = null)
        {
            Shapes.Polygon p = new Shapes.Polygon();

            foreach (IPoint3D pt in poly.CornerPoints)
            {
                p.Points.Add(ModelToCanvas(pt));
            }

            p.StrokeThickness = options.LineThickness;
            p.Stroke = options.StrokeBrush;

            if (options.Fill)
            {
                p.Fill = options.FillBrush;
                // Even-odd filling leaves areas enclosed an even number of times unfilled when the
                // outline crosses itself.
                p.FillRule = FillRule.EvenOdd;
            }

            p.Tag = poly;
            if (handler != null)
            {
                p.MouseDown += handler; 
            }
            else
            {
                // Without a handler the polygon ignores the mouse, so clicks reach the shapes
                // underneath, such as lines with their own handlers.
                p.IsHitTestVisible = false;
            }
            mCanvas.Children.Add(p);
            return p;
        }

        /// <summary>
        /// Stroke color for selected shapes; the load arrows use the same GreenYellow as their
        /// fill.
        /// </summary>
        protected static readonly Color SelectedStroke = Colors.GreenYellow;
        /// <summary>
        /// Builds the common style: black 1 pixel outlines, or 3 pixel GreenYellow ones when
        /// selected. A Transparent fill color turns filling off, although FillBrush is still set.
        /// </summary>
        protected DrawingOptions DrawingOptions(bool selected, Color fillColor)
        {
            DrawingOptions op = new DrawingOptions
            {
                StrokeBrush = new SolidColorBrush(Colors.Black),
                LineThickness = 1
            };
            if (selected)
            {
                op.LineThickness = 3;
                op.StrokeBrush = new SolidColorBrush(SelectedStroke);
            }
            op.Fill = fillColor != Colors.Transparent;
            op.FillBrush = new SolidColorBrush(fillColor);

            return op;
        }
        #endregion

        #endregion

        #region GraphicView2D Virtual Behaviors

        /// <summary>
        /// Method calculated by child class to return a box that
        /// envelopes all model parts.
        /// </summary>
        protected abstract IBox3D ModelExtents();
        #endregion

        #region GraphicView2D Drawing Setup
        /// <summary>
        /// Backing field for ShowLoads; DrawLoads reads it directly.
        /// </summary>
        protected bool mShowLoads;
        protected bool mAllowSelection;
        /// <summary>
        /// Supplies the axis flag and the names of the visible service case and load set.
        /// </summary>
        private IBaseViewFilter mBaseFilter;
        /// <summary>
        /// Method to draws the model aspects, including model parts
        /// and boundary conditions.
        /// </summary>
        public void DrawModel()
        {
            // Every redraw starts from an empty canvas, so shapes kept from an earlier draw are no
            // longer on it.
            mCanvas.Children.Clear();
            // With no project open the canvas is left empty.
            if (VAC.Controller.IsProjectOpen)
            {
                // The watermark goes in first; its Z index of 100 keeps it above later shapes that
                // have a lower Z index.
                if (LicenseeInformation.IsFreeTrial)
                {
                    mCanvas.Children.Add(mFreeTrialLabel);
                }
                // The subclass draws first and the axes follow, so the axes render above model
                // shapes that share their Z index.
                Draw();
                DrawAxes();
            }
            mCanvas.InvalidateVisual();
        }

        /// <summary>
        /// Method to draw the connected device.
        /// </summary>
        protected abstract void Draw();

        /// <summary>
        /// Method draws the linear/moment loads associated with
        /// each vector.
        /// </summary>
        protected void DrawLoads(double loadOffset, IPoint3D centroid)
        {
            // Draws nothing when loads are hidden.
            if (mShowLoads)
            {
                // Get the reaction state for the current service case/
                ConnectionLoad reaction = null;
                string VisibleLoad = mBaseFilter.VisibleLoadSet;
                string serviceCase = mBaseFilter.VisibleServiceCase;
                var load = VAC.Controller.Project.LoadManager.FindServiceCase(serviceCase);
                // The load is looked up only when the service case exists and a load set name is
                // chosen; if either lookup fails, nothing is drawn.
                if (load != null && VisibleLoad != null)
                    reaction = load.FindLoad(VisibleLoad);

                if (reaction == null)
                    return;

                // Turns the model-unit offset into pixels, so the symbols move further from the
                // centroid as the view zooms in.
                double offset = loadOffset * ZoomScaleFactor;

                // Draws the symbols for one degree of freedom only when its value is non-zero; the
                // sign of the value picks the arrow direction.
                Action<GlobalDOF, TranslateTransform> translateLoad = (GlobalDOF loadType, TranslateTransform translate) =>
                {
                    double loadValue = reaction[loadType];
                    if (!loadValue.IsZero())
                    {
                        List<UIElement> co = GetLoadElements(loadType, false, loadValue > 0, translate, centroid);

                        foreach (UIElement i in co)
                            mCanvas.Children.Add((i));
                    }
                };

                // Each symbol gets its own side of the centroid: DX above, DY to the right, RX
                // below, RY to the left, while DZ and RZ sit on the centroid itself. Example:
                // loadOffset 10 at zoom 2 puts the DX arrow 20 pixels above the centroid.
                translateLoad(GlobalDOF.DX, new TranslateTransform(0.0, -offset));
                translateLoad(GlobalDOF.DY, new TranslateTransform(offset, 0.0));
                translateLoad(GlobalDOF.DZ, new TranslateTransform(0.0, 0.0));
                translateLoad(GlobalDOF.RX, new TranslateTransform(0.0, offset));
                translateLoad(GlobalDOF.RY, new TranslateTransform(-offset, 0));
                translateLoad(GlobalDOF.RZ, new TranslateTransform(0.0, 0.0));
            }
        }

        #endregion
    }
}

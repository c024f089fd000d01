namespace IXRARIX.VAConnect.ShearTab
{
    using System.Windows.Controls;

    using IXRARIX.UI.Inspector;

    /// <summary>
    /// The Singleton for the Specific instance of the ShearTab model
    /// </summary>
    public class STSpecific : ISpecific
    {
        /// <summary>
        /// Created eagerly by the static initializer, and the private constructor stops any other
        /// instances.
        /// </summary>
        private static readonly STSpecific sInstance = new STSpecific();
        /// <summary>
        /// Gets the singleton instance of the ShearTab Specifics.
        /// </summary>
        public static STSpecific Instance { get { return sInstance; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="STSpecific"/> class.
        /// </summary>
        private STSpecific()
        {
        }

        /// <summary>
        /// Gets the filter governing the Specific portion of the graphics display.
        /// </summary>
        public BaseViewFilter Filter { get { return ViewFilter.Filter; } }

        /// <summary>
        /// Gets the object that manages the ShearTab reports.
        /// </summary>
        public BaseReportManager ReportManager { get { return IXRARIX.VAConnect.ShearTab.ReportManager.Manager; } }

        /// <summary>
        /// Gets the inspector maintaining/displaying ShearTab Specific data.
        /// </summary>
        /// <returns>
        /// The inspector.
        /// </returns>
        public Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        /// <summary>
        /// Gets the graphics displays for the ShearTab.
        /// </summary>
        /// <param name="c">
        /// The canvas on which to draw the object.
        /// </param>
        /// <param name="f">
        /// The filter governing which elements to draw.
        /// </param>
        /// <returns>
        /// The <see cref="GraphicView2D"/>.
        /// </returns>
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter f)
        {
            // A filter that is not an IViewFilter is passed on as null.
            return new Graphics(c, f as IViewFilter);
        }

        /// <summary>
        /// Find and return the primary element (usually beam or column) of the connection being displayed.
        /// </summary>
        /// <returns>
        /// The <see cref="CopedBeamBuilder"/>.
        /// </returns>
        public CopedBeamBuilder DisplayBeam()
        {
            if (!VAC.Controller.IsProjectOpen)
            {
                return null;
            }

            // GetProject returns null when the current project is not a shear tab project, and the
            // null-conditional operator then gives null.
            CopedBeam cb = VAC.Controller.GetProject()?.Model.Beam;
            return cb == null ? null : new CopedBeamBuilder(cb);
        }
    }
}

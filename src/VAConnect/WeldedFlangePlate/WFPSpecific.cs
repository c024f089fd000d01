using System.Windows.Controls;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>
    /// Registers the welded flange-plate configuration with the application: it supplies the view
    /// filter, report manager, inspector and graphics for this connection type.
    /// </summary>
    public class WFPSpecific : ISpecific
    {
        private static readonly WFPSpecific sInstance;

        #region Properties

        // <Summary>
        // Get's the singleton instance of the WFPSpecific object
        // </Summary>
        // <Returns></Returns>
        public static WFPSpecific Instance
        {
            get
            {
                return sInstance;
            }
        }

        /// <summary>
        /// Returns the configuration's ViewFilter object
        /// </summary>
        public BaseViewFilter Filter
        {
            get
            {
                return ViewFilter.Filter;
            }
        }

        /// <summary>
        /// Returns the configuration's BaseReportManager object
        /// </summary>
        public BaseReportManager ReportManager
        {
            get
            {
                return IXRARIX.VAConnect.WeldedFlangePlate.ReportManager.Manager;
            }
        }

        #endregion Properties

        #region Constructor

        // <Summary>
        // Private constructor so no one other than Instance can create this object
        // </Summary>
        private WFPSpecific()
        {
        }

        /// <summary>
        /// Returns the configuration's Inspector object
        /// </summary>
        public IXRARIX.UI.Inspector.Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        /// <summary>
        /// Creates a new instance of the configuration's GraphicView2D object
        /// </summary>
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter f)
        {
            // If f does not implement IViewFilter, the as-cast passes null to the graphics view.
            return new Graphics(c, f as IViewFilter);
        }

        /// <summary>
        /// Static constructor
        /// </summary>
        static WFPSpecific()
        {
            sInstance = new WFPSpecific();
        }

        #endregion Constructor
    }
}

using System.Windows.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// Contains specific logic to construct the graphic view and inspector content.
    /// </summary>
    public class BFPSpecific : ISpecific
    {
        private static readonly BFPSpecific mInstance;
        /// <summary>
        /// Accessor for the singleton instance of BFPSpecific.
        /// </summary>
        public static BFPSpecific Instance
        {
            get { return BFPSpecific.mInstance; }
        }

        /// <summary>
        /// Private so Instance is the only object of this type.
        /// </summary>
        private BFPSpecific()
        {
        }

        public BaseViewFilter Filter
        {
            get { return ViewFilter.Filter; }
        }

        public BaseReportManager ReportManager
        {
            get { return IXRARIX.VAConnect.BoltedFlangePlate.ReportManager.Manager; }
        }

        /// <summary>
        /// Accessor to returns a new inspector instance.
        /// </summary>
        public Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        /// <summary>
        /// Accessor returns a new graphic view instance.
        /// </summary>
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter f)
        {
            // A filter that does not implement this module's IViewFilter reaches Graphics as null.
            return new Graphics(c, f as IViewFilter);
        }

        static BFPSpecific()
        {
            BFPSpecific.mInstance = new BFPSpecific();
        }
    }
}

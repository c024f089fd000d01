/*
 * Singleton that gives the host the bolted-shear wood connection's view filter, report manager,
 * inspector and 2D graphics.
 */
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class WBSSpecific : ISpecific
    {
        public static WBSSpecific Instance { get; } = new WBSSpecific();

        WBSSpecific() { }

        public BaseViewFilter Filter => ViewFilter.Filter;

        public BaseReportManager ReportManager => Wood.BoltedShear.ReportManager.Manager;

        public Inspector InspectorFactory() => Inspectors.Current();

        /// <summary>
        /// A filter that is not an IViewFilter reaches Graphics as null.
        /// </summary>
        public GraphicView2D GraphicsFactory(System.Windows.Controls.Canvas c, IBaseViewFilter filter) => new Graphics(c, filter as IViewFilter);
    }
}

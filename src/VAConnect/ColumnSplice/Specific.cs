/*
 * Supplies the column splice module's view filter, report manager, inspector and 2D graphics,
 * through a single shared instance.
 */
using IXRARIX.Core.Utility;

using IXRARIX.Data;

using IXRARIX.UI.Inspector;
using IXRARIX.UI;

using System.Windows.Controls;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class ColSpliceSpecific : ISpecific
    {
        public static ColSpliceSpecific Instance { get; } = new ColSpliceSpecific();
        private ColSpliceSpecific() { }
        public BaseViewFilter Filter => ViewFilter.Filter;
        public BaseReportManager ReportManager => ColumnSplice.ReportManager.Manager;
        public Inspector InspectorFactory() => Inspectors.Current();
        /// <summary>
        /// The filter is cast with as, so a filter that is not IViewFilter reaches Graphics as
        /// null.
        /// </summary>
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter filter) => new Graphics(c, filter as IViewFilter);
    }

    public static class Extensions
    {
        /// <summary>
        /// Returns null when the controller's project is not an IProject.
        /// </summary>
        public static IProject GetProject(this VAC controller) { return controller.Project as IProject; }
    }
}

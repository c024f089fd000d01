using System.Windows.Controls;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The parts that are specific to one connection type
    /// </summary>
    public interface ISpecific
    {
        /// <summary>
        /// The view filter for this connection type.
        /// </summary>
        BaseViewFilter Filter { get; }

        BaseReportManager ReportManager { get; }

        IXRARIX.UI.Inspector.Inspector InspectorFactory();

        /// <summary>
        /// Creates the 2D drawing on the given canvas, controlled by the filter.
        /// </summary>
        GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter filter);
    }
}

/*
 * Supplies what the connection module asks for through ISpecific: the shared view filter, the
 * report manager, the current inspector, a 2D graphics view on a canvas, and a coped beam builder
 * made from the open project's beam. Its private constructor means only the one instance reached
 * through Instance exists.
 */
using System.Windows.Controls;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public class DABWSpecific : ISpecific
    {
        private static readonly DABWSpecific mInstance = new DABWSpecific();
        public static DABWSpecific Instance => mInstance;

        private DABWSpecific()
        {
        }

        public BaseViewFilter Filter => ViewFilter.Filter;

        public BaseReportManager ReportManager => global::IXRARIX.VAConnect.DoubleAngleBoltedWelded.ReportManager.Manager;

        public Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        public GraphicView2D GraphicsFactory(Canvas canvas, IBaseViewFilter filter)
        {
            // The `as` cast passes null to Graphics when the filter does not implement
            // IViewFilter.
            return new Graphics(canvas, filter as IViewFilter);
        }

        public CopedBeamBuilder DisplayBeam()
        {
            // Gives null when no project is open, or when the project or its beam is missing;
            // otherwise it wraps the model's beam in a new builder.
            if (!VAC.Controller.IsProjectOpen)
                return null;

            var beam = VAC.Controller.GetProject()?.Model.Beam;
            return
                beam == null
                    ? null
                    : new CopedBeamBuilder(beam);
        }
    }
}

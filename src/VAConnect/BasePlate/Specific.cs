using System.Windows.Controls;

using IXRARIX.UI.Inspector;
using IXRARIX.VAConnect;

namespace IXRARIX.VAConnect.BasePlate
{
    //the base-plate specific code that allows for code re-use
    public class BPSpecific : ISpecific
    {
        //use a singleton
        private static readonly BPSpecific mSpecific = new BPSpecific();
        /// <summary>
        /// A single shared instance, since the class holds no state and simply routes to base-plate
        /// statics.
        /// </summary>
        public static BPSpecific Instance { get { return mSpecific; } }
        private BPSpecific()
        {
        }

        //get the view filter
        public BaseViewFilter Filter
        {
            get { return ViewFilter.Filter; }
        }

        //provide and report manager
        public BaseReportManager ReportManager
        {
            get { return IXRARIX.VAConnect.BasePlate.ReportManager.Manager; }
        }

        //provide an inspector
        public Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        //provide a base plate graphics object
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter f)
        {
            // A filter that is not an IViewFilter becomes null here and trips the assertion in the
            // Graphics constructor.
            return new Graphics(c, (f as IViewFilter));
        }
    }

    public static class Extensions
    {
        public static IBasePlateProject GetProject(this VAC controller)
        {
            // Returns null when the current project is not a base-plate project, and callers then
            // dereference it.
            return controller.Project as IBasePlateProject;
        }
    }
}

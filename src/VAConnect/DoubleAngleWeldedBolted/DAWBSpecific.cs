/*
 * Supplies the welded-bolted double-angle parts that the shared connection UI requests through
 * ISpecific: the view filter, the report manager, the inspector, a 2D graphics view and a builder
 * for the displayed beam, all from one shared Instance.
 */
using System.Windows.Controls;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VAConnect.DoubleAngleWeldedBolted
{
    public class DAWBSpecific : ISpecific
    {
        static readonly private DAWBSpecific mInstance = new DAWBSpecific();
        static public DAWBSpecific Instance { get { return mInstance; } }

        private DAWBSpecific() { }

        #region ISpecific Members

        public BaseViewFilter Filter { get { return ViewFilter.Filter; } }

        /// <summary>
        /// Fully qualified because inside this class the bare name ReportManager would bind to this
        /// property.
        /// </summary>
        public BaseReportManager ReportManager { get { return global::IXRARIX.VAConnect.DoubleAngleWeldedBolted.ReportManager.Manager; } }

        public UI.Inspector.Inspector InspectorFactory()
        {
            return Inspectors.Current();
        }

        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter f)
        {
            // The as cast passes null to Graphics when f does not implement IViewFilter.
            return new Graphics( c, f as IViewFilter );
        }

        public CopedBeamBuilder DisplayBeam()
        {
            // Returns null when no project is open or it has no beam; otherwise it builds a new
            // builder around the current beam on each call.
            if ( !VAC.Controller.IsProjectOpen ) return null;
            var project = ( ( VAC.Controller ).GetProject() );
            var beam = project?.Model.Beam;
            if ( beam == null ) return null;
            return new CopedBeamBuilder( beam );
        }
        #endregion
    }
}

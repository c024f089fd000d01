using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Reporting;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Implements the ISpecific interface for BEP.
    /// </summary>
    public class BEPSpecific : ISpecific
    {
        // ==============================================================================================
        // PAGE 1: ISpecific INTERFACE
        //
        // The ISpecific object defines the following:
        // - a Filter property holding view settings for which objects to draw.
        // - a ReportManager property holding the report manager.
        // - a InspectorFactory method for creating an inspector object.
        // - a GraphicsFactory method for creating a graphics object.
        // ==============================================================================================
        static readonly BEPSpecific instance = new BEPSpecific();
        /// <summary>
        /// The single shared instance is created once when the type is first used, and the private
        /// constructor below keeps any other instance from being made.
        /// </summary>
        public static BEPSpecific Instance { get { return instance; } }
        // Overrided ISpecific properties
        BEPSpecific() { }
        /// <summary>
        /// Returns the shared ViewFilter object, so every view that reads this sees the same
        /// settings.
        /// </summary>
        public BaseViewFilter Filter { get { return ViewFilter.Filter; } }
        public BaseReportManager ReportManager { get { return IXRARIX.VAConnect.BoltedEndPlate.ReportManager.Manager; } }
        // Overrided ISpecific functions
        public Inspector InspectorFactory()
        {
            // Returns whatever inspector is current at the moment of the call, so two calls can
            // give different objects.
            return Inspectors.Current();
        }
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter filter)
        {
            // If the filter given is not an IViewFilter, the cast yields null and the graphics get
            // a null filter.
            return new Graphics(c, filter as IViewFilter);
        }
    }

    /// <summary>
    /// Defines extension methods for the controller object
    /// </summary>
    public static class Extensions
    {
        // ==============================================================================================
        // PAGE 1: SHORTCUTS FOR CONTROLLER STUFF
        //
        // The controller object is accessed through VAC.Controller.
        //
        // The Project property holds the current Project object and when it is cast to IProject it
        // holds the BEP Model and BEPDesignSet.
        // ==============================================================================================
        public static IProject GetProject(this VAC controller)
        {
            // Gives null when there is no project or the project does not implement IProject, so
            // callers must check before use.
            return controller.Project as IProject;
        }
    }
}

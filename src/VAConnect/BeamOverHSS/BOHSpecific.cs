/*
 * Supplies the beam-over-HSS module's pieces to the host through one shared instance: its view
 * filter, its report manager, an inspector factory and a factory for the 2D graphic view.
 */
using IXRARIX.UI.Inspector;
using IXRARIX.Data;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Shapes;
using IXRARIX.UI;
using Inspectors = IXRARIX.VAConnect.BeamOverHSS.Inspectors;
using WW;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    public class BOHSpecific : ISpecific
    {
        public static BOHSpecific Instance => IS_Specific;
        static readonly BOHSpecific IS_Specific = new BOHSpecific();
        private BOHSpecific() { }
        public BaseViewFilter Filter => ViewFilter.Filter;
        public BaseReportManager ReportManager => BeamOverHSS.ReportManager.Manager;
        public IXRARIX.UI.Inspector.Inspector InspectorFactory() => Inspectors.Current();
        /// <summary>
        /// The filter is cast with 'as', so a filter that does not implement IViewFilter reaches
        /// Graphics as null.
        /// </summary>
        public GraphicView2D GraphicsFactory(Canvas c, IBaseViewFilter filter) => new Graphics(c, filter as IViewFilter);
    }
}

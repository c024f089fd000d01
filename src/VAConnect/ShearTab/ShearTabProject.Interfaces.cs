using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.ShearTab
{
    /// <summary>
    /// Interface to ShearTabProject
    /// </summary>
    public interface IShearTabProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the shear tab design checks
        /// </summary>
        ShearTabDesignSet DesignSet { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The View filter for the Shear Tab project.
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the beams
        /// </summary>
        bool DrawBeam { get; }

        /// <summary>
        /// Whether or not to draw the shear tab
        /// </summary>
        bool DrawShearTab { get; }

        /// <summary>
        /// Whether or not to draw the support (either a beam or column)
        /// </summary>
        bool DrawSupport { get; }

        /// <summary>
        /// Whether or not to draw the welds (connect the shear tab to beam and support)
        /// </summary>
        bool DrawWelds { get; }

        /// <summary>
        /// Whether or not to draw the bolts in the shear tab
        /// </summary>
        bool DrawBolts { get; }
    }
}

using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Interface to BEPProject
    /// </summary>
    public interface IProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the end plate design checks
        /// </summary>
        BEPDesignSet DesignSet { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The View filter for the BEP connection
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the beams
        /// </summary>
        bool DrawBeam { get; }

        /// <summary>
        /// Whether or not to draw the columns
        /// </summary>
        bool DrawColumn { get; }

        /// <summary>
        /// Whether or not to draw the end plate. While there is always one,
        /// with the two end plate connections you need a way to turn off
        /// the other connection's end plate.
        /// </summary>
        bool DrawEndPlate { get; }

        /// <summary>
        /// Whether or not to draw the bolts.
        /// </summary>
        bool DrawBolts { get; }

        /// <summary>
        /// Whether or not to draw the welds.
        /// </summary>
        bool DrawWelds { get; }

        /// <summary>
        /// Whether or not to display in end view.
        /// </summary>
        bool DrawEndView { get; }
    }
}

using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VAConnect.ShearTab;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VAConnect.BoltedEndPlate;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    /// <summary>
    /// Interface to BOHProject
    /// </summary>
    public interface IProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the BOH design checks
        /// </summary>
        BOHDesignSet DesignSet { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The View filter for the BOH connection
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
        /// Whether or not to draw the cap plate
        /// </summary>
        bool DrawCapPlate { get; }

        /// <summary>
        /// Whether or not to draw the bolts
        /// </summary>
        bool DrawBolts { get; }

        /// <summary>
        /// Whether or not to draw the welds
        /// </summary>
        bool DrawWelds { get; }

        /// <summary>
        /// Whether or not display in end view
        /// </summary>
        bool DrawEndView { get; }
    }
}

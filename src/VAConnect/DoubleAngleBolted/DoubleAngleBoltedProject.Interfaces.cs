using System;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Xml.Schema;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
    /// <summary>
    /// Interface to DoubleAngleProject
    /// </summary>
    public interface IDoubleAngleBoltedProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the double angle design checks
        /// </summary>
        CheckSet DesignSet { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The View filter for the Double Angle Bolted connection
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the front view
        /// </summary>
        bool DrawFrontView { get; }

        /// <summary>
        /// Whether or not to draw the beams
        /// </summary>
        bool DrawBeam { get; }

        /// <summary>
        /// Whether or not to draw the double angles
        /// </summary>
        bool DrawDoubleAngle { get; }

        /// <summary>
        /// Whether or not to draw the support (beam or column)
        /// </summary>
        bool DrawSupport { get; }

        /// <summary>
        /// Whether or not to draw the bolts
        /// </summary>
        bool DrawBolts { get; }
    }
}

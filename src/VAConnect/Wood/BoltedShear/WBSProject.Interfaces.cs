using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    /// <summary>
    /// Interface to WBSProject
    /// </summary>
    public interface IProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The struct containing all the design information,
        /// most importantly membrane forces
        /// </summary>
        WBSDesignSet DesignSet { get; }

        /// <summary>
        /// The wood spec, based on the settings
        /// </summary>
        string WoodSpec { get; }
    }

    /// <summary>
    /// The View filter for the wood bolted shear project.
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the main member
        /// </summary>
        bool DrawMainMember { get; }

        /// <summary>
        /// Whether or not to draw the side member
        /// </summary>
        bool DrawSideMember { get; }

        /// <summary>
        /// Whether or not to draw the repetitive bolts
        /// </summary>
        bool DrawBolts { get; }

        /// <summary>
        /// Whether or not to separate the top and bottom single and double,
        /// only available if drawing the main and side member.
        /// </summary>
        bool DrawSideView { get; }

        /// <summary>
        /// Whether or not to display the resultant load
        /// </summary>
        bool DisplayResultantLoad { get; }
    }

    // Structures

    // Fastener Dimensions
    /// <summary>
    /// Used so that I can access the face line data for the joined bolts
    /// </summary>
    public interface IDowelFastener
    {
        /// <summary>
        /// Whether or not the fastener is double shear
        /// </summary>
        bool IsDoubleShear { get; }

        /// <summary>
        /// Fastener diameter
        /// </summary>
        double Diameter { get; }

        /// <summary>
        /// Reduced diameter
        /// </summary>
        double Dr { get; }

        /// <summary>
        /// Design diameter
        /// </summary>
        double DesignDiameter { get; }

        /// <summary>
        /// Yield strength
        /// </summary>
        double Fyb { get; }
    }
}

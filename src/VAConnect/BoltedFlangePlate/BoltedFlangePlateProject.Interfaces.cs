using System.Linq;
using System.Xml.Schema;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Data.Management;

namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// Interface to BFPProject
    /// </summary>
    public interface IBoltedFlangePlateProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK, length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the bolted flange plate design checks
        /// </summary>
        CheckSet Checks { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The view filter for the BFP project.
    /// </summary>
    public interface IViewFilter : VAConnect.ShearTab.IViewFilter
    {
        /// <summary>
        /// Whether or not to draw the top view (looking down at the bolted flange plates)
        /// </summary>
        bool DrawPlanView { get; }

        /// <summary>
        /// Whether or not to draw the flange plates
        /// </summary>
        bool DrawFlangePlates { get; }

        /// <summary>
        /// Whether or not to draw the flange plates welds
        /// </summary>
        bool DrawFlangePlateWelds { get; }
    }
}

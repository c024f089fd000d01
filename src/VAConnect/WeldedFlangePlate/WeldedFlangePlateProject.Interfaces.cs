using System.Linq;
using System.Xml.Schema;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>
    /// Interface to the WFP View Filter
    /// </summary>
    public interface IViewFilter : VAConnect.ShearTab.IViewFilter
    {
        /// <summary>
        /// Whether or not to draw the flange plates
        /// </summary>
        bool DrawFlangePlates { get; }

        /// <summary>
        /// Whether or not to draw the flange plate welds (connection of the flange plates to the beam and support)
        /// </summary>
        bool DrawFlangePlateWelds { get; }
    }

    /// <summary>
    /// Interface to WFP Connection class
    /// </summary>
    public interface IWeldedFlangePlateProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the "controlling" check
        /// </summary>
        CheckSet Checks { get; }

        /// <summary>
        /// The steel spec, from the settings actually
        /// </summary>
        string SteelSpec { get; }
    }
}

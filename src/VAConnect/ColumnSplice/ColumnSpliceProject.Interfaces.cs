using System.Linq;
using System.Xml.Schema;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.Data.Management;

namespace IXRARIX.VAConnect.ColumnSplice
{
    /// <summary>
    /// Interface to the column splice connection
    /// </summary>
    public interface IProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }
        
        /// <summary>
        /// The collection of the "controlling" check
        /// </summary>
        ColSpliceDesignSet DesignSet { get; }

        /// <summary>
        /// Gets the steel spec from the settings
        /// </summary>
        string SteelSpec { get; }

    }

    /// <summary>
    /// View filter for the column splice connection
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not the upper column should be drawn
        /// </summary>
        bool DrawUpperColumn { get; }

        /// <summary>
        /// Whether or not the lower column should be drawn, usually true
        /// </summary>
        bool DrawLowerColumn { get; }

        /// <summary>
        /// Whether or not the flange plates are drawn
        /// </summary>
        bool DrawFlangePlates { get; }

        /// <summary>
        /// Whether or not the bolts are drawn
        /// </summary>
        bool DrawBolts { get; }
    }
}

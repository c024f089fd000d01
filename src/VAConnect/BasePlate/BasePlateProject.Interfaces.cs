using System.Collections.Generic;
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

namespace IXRARIX.VAConnect.BasePlate
{
    /// <summary>
    /// Interface to the base plate connection
    /// </summary>
    public interface IBasePlateProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The settings specific to the base plate connection
        /// </summary>
        BasePlateSettings BPSettings { get; }

        /// <summary>
        /// The model, not as a part of the abstract class Model
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The analysis results, not as a part of the abstract class AnalysisResults
        /// </summary>
        IReadOnlyList<IBPAnalysisResult> PlateResults { get; }

        /// <summary>
        /// Gets the anchorage results, as derived from the FEA design (that is calculating the anchor bolt forces).
        /// </summary>
        IReadOnlyList<IAnchorBoltAnalysisResult> AnchorageResults { get; }

        /// <summary>
        /// Gets the design set for the base plate, which is a set of BasePlateDesigns that contains limit states
        /// </summary>
        IBasePlateDesignSet BasePlateDesign { get; }

        /// <summary>
        /// Gets the anchorage design, which contains the results from the anchorage LRFD design (that is limit states for
        /// things such as anchorage shear and tension).
        /// </summary>
        IAnchorageDesignSet AnchorageDesign { get; }

        /// <summary>
        /// Gets the concrete spec from the settings
        /// </summary>
        string ConcreteSpec { get; }

        /// <summary>
        /// Gets the steel spec from the settings
        /// </summary>
        string SteelSpec { get; }

        /// <summary>
        /// Estimates what the analysis input would be,
        /// that is what the base plate would potentially run into based on our estimated base plate design and detailing
        /// </summary>
        AnalysisInput AnalysisInput();        
    }

    /// <summary>
    /// The view filter for the base plate connection
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the pedestal (may be autocalculated)
        /// </summary>
        bool DrawPedestal { get; }

        /// <summary>
        /// Whether or not to draw the base plate
        /// </summary>
        bool DrawBasePlate { get; }

        /// <summary>
        /// Whether or not to draw the column
        /// </summary>
        bool DrawColumn { get; }

        /// <summary>
        /// Whether or not to draw the anchorage
        /// </summary>
        bool DrawAnchorage { get; }

        /// <summary>
        /// Whether or not to draw the anchor labels
        /// </summary>
        bool LabelAnchorage { get; }
    }
}

using System;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.Core.Engineering;
using System.Xml.Schema;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VAConnect.Design.Wood
{
    // The withdrawal type of fastener
    /// <summary>
    /// Enum of the different types of fasteners
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Named to match results")]
    public enum WithdrawalType
    {
        /// <summary>
        /// Fastener kinds for withdrawal design; the names follow the result tables, hence the
        /// naming warning is suppressed.
        /// </summary>
        LagScrew,
        WoodScrew,
        NailSmoothCarbon,
        NailSmoothStainless,
        NailRSRS,
        NailPF
    }
}

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
    /// <summary>
    /// Interface to the fastener withdrawal project
    /// </summary>
    public interface IProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam), usually
        /// with helpful properties such as mK,length, etc.
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The the fastener capacity calculations
        /// </summary>
        FWDesignSet DesignSet { get; }

        /// <summary>
        /// The wood spec, based on the settings
        /// </summary>
        string WoodSpec { get; }
    }

    /// <summary>
    /// The View filter for the fastener withdrawal project.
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
        /// Whether or not to draw the fastener
        /// </summary>
        bool DrawFastener { get; }
    }
}

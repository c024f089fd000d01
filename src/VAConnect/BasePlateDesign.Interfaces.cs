using System.Collections.Generic;
using System.Xml.Schema;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Interface for the set of base plate designs
    /// </summary>
    public interface IBasePlateDesignSet : IEnumerable<BasePlateDesign>
    {
        /// <summary>
        /// The controlling result (based on a calculated ratio: demand/capacity) in the base plate
        /// design set.
        /// </summary>
        BasePlateDesign ControllingResult { get; }

        /// <summary>
        /// The controlling bending result in the base plate
        /// design sets limit states.
        /// </summary>
        BasePlateDesign ControllingBendingResult { get; }

        /// <summary>
        /// The controlling bearing result in the base plate
        /// design sets limit states.
        /// </summary>
        BasePlateDesign ControllingBearingResult { get; }

        /// <summary>
        /// Gets the design result for a specific load combination
        /// </summary>
        /// <param name="loadKey">The key ID to look up the design result for the load combination</param>
        /// <returns></returns>
        IBasePlateDesign DesignResult(int loadKey);

        /// <summary>
        /// The base plate detailing limit state, dependent on the 
        /// specific base plate design.
        /// Use this one to get the minimum grout thickness, not at the
        /// base plate design level.
        /// </summary>
        BasePlateDetailingLS BasePlateDetailing { get; }

        /// <summary>
        /// Gets all the BaseLS in the base plate, with respect to the Base plate design
        /// step.
        /// This will not include the load combination BasePlateDesigns.
        /// </summary>
        IEnumerable<BaseLS> LimitStates { get; }

        /// <summary>
        /// Whether or not the BasePlateDesignSet has run a check and contains results
        /// </summary>
        bool HasResults { get; }
    }

    /// <summary>
    /// Interface for a singular base plate design
    /// </summary>
    public interface IBasePlateDesign
    {
        /// <summary>
        /// The base plate "prerequisite" check,
        /// which derives things such as uniform bearing
        /// pressure. Often used by the other designs in the
        /// base plate design set.
        /// </summary>
        IBPAnalysisResult AnalysisResult { get; }

        /// <summary>
        /// The base plate design, based on the concrete
        /// </summary>
        ConcreteBearingLS ConcreteBearing { get; }

        /// <summary>
        /// The base plate design, based on the plate
        /// </summary>
        PlateBendingLS PlateBending { get; }
    }
}

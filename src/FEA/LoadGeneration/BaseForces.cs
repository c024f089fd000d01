using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.FEA.LoadGeneration
{
    /// <summary>
    /// Direction of the area load
    /// </summary>
    public enum AreaLoadDirection
    {
        /// <summary>
        /// Perpendicular to the area plane
        /// </summary>
        PERPENDICULAR_TO_PLANE,

        /// <summary>
        /// Global X
        /// </summary>
        GLOBAL_X,

        /// <summary>
        /// Global Y
        /// </summary>
        GLOBAL_Y,

        /// <summary>
        /// Global Z
        /// </summary>
        GLOBAL_Z,

        /// <summary>
        /// Global X projected onto the area plane
        /// </summary>
        GLOBAL_X_PROJ,

        /// <summary>
        /// Global Y projected onto the area plane
        /// </summary>
        GLOBAL_Y_PROJ,

        /// <summary>
        /// Global Z projected onto the area plane
        /// </summary>
        GLOBAL_Z_PROJ
    }

    /// <summary>
    /// Analysis performance level; Auto leaves the choice to the analysis instead of fixing one.
    /// </summary>
    public enum Performance
    {
        Auto,
        Fast,
        Normal,
        Academic
    }

    /// <summary>
    /// Simple representatin of an area load, without the serialization and operator overloads in AreaLoad
    /// </summary>
    public interface IAreaLoad
    {
        /// <summary>
        /// Whether or not to load plates with this area load
        /// </summary>
        bool LoadPlates { get; }

        /// <summary>
        /// Whether or not this load is one-way or two-way
        /// </summary>
        bool IsTwoWaySpan { get; }

        /// <summary>
        /// For one-way spanning areas this is the direction that load will travel
        /// </summary>
        IVector3D OneWaySpanDirection { get; }

        /// <summary>
        /// Direction of the area load
        /// </summary>
        AreaLoadDirection Direction { get; }

        /// <summary>
        /// The magnitude at a given point
        /// </summary>
        /// <param name="global">The global location on the plate</param>
        /// <param name="criteria">The load criteria</param>
        /// <returns>Magnitude at the location of interest</returns>
        double MagnitudeAtPoint(IPoint3D global, ILoadCriteria criteria);

        /// <summary>
        /// The magnitude at a given point
        /// </summary>
        /// <param name="global">The global location on the plate</param>
        /// <param name="criteria">The load criteria</param>
        /// <param name="hitResult">The hit result for the given point, if some area is being swept the exact area containing this point would need to be known</param>
        /// <returns>Magnitude at the location of interest</returns>
        double MagnitudeAtPoint(IPoint3D global, ETAreaHit hitResult, ILoadCriteria criteria);

        /// <summary>
        /// Calculates the total stress between 0,0 and tl.
        /// That is this calculates the integral of the stress function output by AreaLoad
        /// </summary>
        /// <param name="criteria">The load criteria</param>
        /// <returns>The total stress between 0,0 and tl</returns>
        double CalculateResultant(ILoadCriteria criteria);

        /// <summary>
        /// The name of the area parent
        /// </summary>
        string AreaName { get; }

        /// <summary>
        /// The name of the load case
        /// </summary>
        string LoadCaseName { get; }

        /// <summary>
        /// The id of the area parent
        /// </summary>
        int ID { get; }

        /// <summary>
        /// The boundary of the area parent
        /// </summary>
        IPolygon3D Boundary { get; }

        /// <summary>
        /// Performs a hit test on the boundary of our parent polygon
        /// </summary>
        /// <param name="global">The global point to check</param>
        /// <param name="toleranceOverride">Overrides the default tolerance for the hit test, if null the parent polygon default tolerance is used</param>
        /// <returns>Result of the hit test</returns>
        ETAreaHit HitTest(IPoint3D global, double? toleranceOverride);
    }
}

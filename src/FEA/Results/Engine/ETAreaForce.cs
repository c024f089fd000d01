
namespace IXRARIX.FEA.Results.Engine
{
    /// <summary>
    /// Direction for typical area forces
    /// </summary>
    public enum ETAreaForce
    {
        /// <summary>
        /// Kinds of force reported for an area.
        /// </summary>
        AREA_INPLANE_SHEAR,
        AREA_INPLANE_AXIAL,
        AREA_FLEXURAL_SHEAR,
        AREA_FLEXURAL_MOMENT,
        AREA_OVERTURNING_MOMENT
    }
}

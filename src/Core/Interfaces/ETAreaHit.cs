namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// Where a point lies against the boundary of an area.
    /// </summary>
    public enum ETAreaHit
    {
        OUTSIDE,
        INSIDE,
        ON_BOUNDARY
    }
}

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The global axes, used to pick a coordinate or a direction.
    /// </summary>
    public enum Cartesian
    {
        X,
        Y,
        Z
    }
}

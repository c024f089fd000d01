namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A piece of a plane outline: a straight segment or a circular arc.
    /// </summary>
    public interface IArc2D
    {
    }
}

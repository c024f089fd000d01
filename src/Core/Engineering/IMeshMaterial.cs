namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// A material that a meshed part can be made of; the base of every library material.
    /// </summary>
    public interface IMeshMaterial
    {
    }

    /// <summary>
    /// Marks a material that has a yield stress, such as steel.
    /// </summary>
    public interface IYield
    {
    }
}

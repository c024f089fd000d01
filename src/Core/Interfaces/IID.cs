namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// An object known by a project-wide number.
    /// </summary>
    public interface IID
    {
        int ID { get; }
    }
}

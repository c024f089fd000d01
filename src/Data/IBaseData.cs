namespace IXRARIX.Data
{
    /// <summary>
    /// What a project object hands to another when one is assigned onto the other.
    /// </summary>
    public interface IBaseData
    {
        /// <summary>
        /// The project's number for this object; below 1 while the object is not yet numbered.
        /// </summary>
        int ID { get; }

        string Name { get; }

        /// <summary>
        /// Null when valid, otherwise the reason.
        /// </summary>
        string IsValid();
    }
}

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// What a project operation reports back to the controller.
    /// </summary>
    public interface IChange
    {
        /// <summary>
        /// Null when the operation succeeded.
        /// </summary>
        string ErrorMsg { get; }

        bool HasError { get; }

        string Warning { get; }
    }
}

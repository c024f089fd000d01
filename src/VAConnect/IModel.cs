using IXRARIX.Data;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Interface for the model that goes with specific connection classes
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// If the connection object has at least 1 selected object
        /// </summary>
        bool HaveSelection { get; }

        /// <summary>
        /// Deselects all the objects in the model
        /// </summary>
        /// <returns></returns>
        IModel UnselectAll();

        /// <summary>
        /// Checks to ensure the connection has a valid configuration
        /// </summary>
        string IsValid();
    }
}

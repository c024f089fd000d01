namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Base view filter shared by all connections
    /// </summary>
    public interface IBaseViewFilter
    {
        /// <summary>
        /// The load set being displayed
        /// </summary>
        string VisibleLoadSet { get; }

        /// <summary>
        /// The service case being displayed
        /// </summary>
        string VisibleServiceCase { get; }

        /// <summary>
        /// Whether or not to draw the dimensions
        /// </summary>
        bool DrawDimensions { get; }

        /// <summary>
        /// Whether or not to draw the axes
        /// </summary>
        bool DrawAxes { get; }
    }
}

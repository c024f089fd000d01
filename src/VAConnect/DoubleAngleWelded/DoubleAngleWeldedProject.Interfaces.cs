
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
    /// <summary>
    /// Interface to the double angle welded project
    /// </summary>
    public interface IDoubleAngleWeldedProject : IReadOnlyConnectionProject
    {
        /// <summary>
        /// The model containing each of the counterparts (such as the Beam)
        /// </summary>
        Model Model { get; }

        /// <summary>
        /// The collection of the double angle design checks
        /// </summary>
        CheckSet DesignSet { get; }

        /// <summary>
        /// The steel spec, from the settings
        /// </summary>
        string SteelSpec { get; }
    }

    /// <summary>
    /// The View filter for the Double Angle Welded connection
    /// </summary>
    public interface IViewFilter : IBaseViewFilter
    {
        /// <summary>
        /// Whether or not to draw the front view
        /// </summary>
        bool DrawFrontView { get; }

        /// <summary>
        /// Whether or not to draw the beams
        /// </summary>
        bool DrawBeam { get; }

        /// <summary>
        /// Whether or not to draw the double angles
        /// </summary>
        bool DrawDoubleAngle { get; }

        /// <summary>
        /// Whether or not to draw the supports
        /// </summary>
        bool DrawSupport { get; }

        /// <summary>
        /// Whether or not to draw the welds
        /// </summary>
        bool DrawWelds { get; }
    }
}

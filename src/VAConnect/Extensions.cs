using System.Windows.Controls;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Extension shortcuts over ISpecific.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Shortcut method to create graphics.
        /// </summary>
        /// <param name="sp">The interface to extend.</param>
        /// <param name="c">The canvas.</param>
        /// <returns>The graphic scene.</returns>
        public static GraphicView2D GraphicsFactory(this ISpecific sp, Canvas c)
        {
            // Uses the implementer's own Filter, so callers only need to supply the canvas.
            return sp.GraphicsFactory(c, sp.Filter);
        }
    }
}

/*
 * Names the two orders in which polygon vertices can run.
 */
namespace IXRARIX.UI.Graphics.Meshing
{
    public enum WindingOrder
    {
        Clockwise,
        CounterClockwise
    }
}

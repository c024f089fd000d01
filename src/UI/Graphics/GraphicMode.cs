/*
 * Lists the display modes the graphics views can be in.
 */
namespace IXRARIX.UI.Graphics
{
    public enum GraphicMode
    {
        Model,
        Results,
        Design,
        ReportView,
        MemberGraph,
        NodeGraph,
        InfluenceDiagram
    }
}

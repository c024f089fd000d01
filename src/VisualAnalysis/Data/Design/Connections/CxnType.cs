/*
 * Lists design connection types, the names of Connection without the wood, column splice and
 * beam-over-HSS kinds.
 */
namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    public enum CxnType
    {
        BasePlate,
        ShearTab,
        WeldedFlangePlate,
        BoltedFlangePlate,
        BoltedEndPlate,
        DoubleAngleBolted,
        DoubleAngleWeldedBolted,
        DoubleAngleWelded,
        DoubleAngleBoltedWelded
    }
}

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    // The analysis program's loads, as far as the interfaces of VisualAnalysis.Data name them.
    // This program builds no such model; the types carry no members.

    /// <summary>
    /// A load on an object of the structural model.
    /// </summary>
    public abstract class Load
    {
    }

    /// <summary>
    /// A load case of the analysis model.
    /// </summary>
    public abstract class LoadCase
    {
    }

    /// <summary>
    /// The read-only view of the load cases and loads.
    /// </summary>
    public interface IReadonlyLoadManager
    {
    }

    /// <summary>
    /// What a node load applies: a force or a moment along a direction, or a displacement.
    /// </summary>
    public enum NodeLoadType
    {
        FX,
        FY,
        FZ,
        MX,
        MY,
        MZ,
        DX,
        DY,
        DZ,
        RX,
        RY,
        RZ
    }
}

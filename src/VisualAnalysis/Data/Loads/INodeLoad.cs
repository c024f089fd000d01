namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A load applied at a node
    /// </summary>
    public interface INodeLoad
    {
        /// <summary>
        /// Load magnitude, read together with Type.
        /// </summary>
        double Magnitude { get; }

        NodeLoadType Type { get; }
    }
}

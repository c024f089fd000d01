namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// A connection placed in the analysis model, of one of the CxnType types.
    /// </summary>
    public abstract class Connection
    {
    }

    /// <summary>
    /// Connections designed together.
    /// </summary>
    public abstract class ConnectionGroup
    {
    }
}

namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The settings under which loads are generated for a load case.
    /// </summary>
    public interface ILoadCriteria
    {
    }
}

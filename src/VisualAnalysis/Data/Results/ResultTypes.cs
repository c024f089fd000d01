namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of one load case or combination.
    /// </summary>
    public abstract class ResultCase
    {
    }
}

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// A service case as the building codes see it: its source, whether codes take it, and its
    /// live load pattern.
    /// </summary>
    public interface IServiceCase
    {
        string Name { get; }

        LoadSource LoadSource { get; }

        bool IncludeInBuildingCodes { get; }

        /// <summary>
        /// Zero when the case is not patterned; cases with the same pattern number act together.
        /// </summary>
        int LoadPattern { get; }

        bool IsEmpty { get; }
    }
}

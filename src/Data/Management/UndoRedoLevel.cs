namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The earliest stage of the work that a command touches: the model itself, or only what the
    /// analysis is given (the loads).
    /// </summary>
    public enum UndoRedoLevel
    {
        Model,
        Analysis,
    }
}

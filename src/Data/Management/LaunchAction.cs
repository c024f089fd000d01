namespace IXRARIX.Data.Management
{
    /// <summary>
    /// What the program does once the controller has started. Normal is the default.
    /// </summary>
    public enum LaunchAction
    {
        Normal = 0,
        Exit,
    }
}

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Usage figures sent when the program exits.
    /// </summary>
    public interface IUserMetrics
    {
        void SendReport();
    }
}

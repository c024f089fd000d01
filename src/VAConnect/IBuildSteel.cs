namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Steel material of a connection part
    /// </summary>
    public interface IBuildSteel
    {
        /// <summary>
        /// Yield strength
        /// </summary>
        double Fy { get; set; }

        /// <summary>
        /// Ultimate strength
        /// </summary>
        double Fu { get; set; }

        /// <summary>
        /// Name of the material database dialog used to choose this steel.
        /// </summary>
        string MaterialDatabaseDialog { get; }
    }
}

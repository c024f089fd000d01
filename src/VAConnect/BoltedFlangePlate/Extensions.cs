namespace IXRARIX.VAConnect.BoltedFlangePlate
{
    /// <summary>
    /// Collection of extension methods for bolted flange plate classes.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Gets the bolted flange plate project from the vaconnect controller.
        /// </summary>
        /// <param name="controller">Instance of connection controller.</param>
        /// <returns>Bolted Flange Plate project, or null if current project is different type.</returns>
        public static IBoltedFlangePlateProject GetProject(this VAC controller)
        {
            // Returns null, not an exception, when the open project is a different connection
            // type, so callers must check the result.
            return controller.Project as IBoltedFlangePlateProject;
        }
    }
}

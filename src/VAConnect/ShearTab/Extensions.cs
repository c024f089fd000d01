namespace IXRARIX.VAConnect.ShearTab
{
    /// <summary>
    /// Extension methods on VAC for shear tab connections.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Convenience method to get the current project as a shear tab project
        /// </summary>
        /// <param name="controller">
        /// The controller holding the project
        /// </param>
        /// <returns>
        /// The <see cref="IShearTabProject"/>.
        /// </returns>
        public static IShearTabProject GetProject(this VAC controller) { return controller.Project as IShearTabProject; }
    }
}

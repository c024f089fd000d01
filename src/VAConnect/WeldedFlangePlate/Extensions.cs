/*
 * Adds an extension on VAC that casts its current project to the welded flange plate project
 * interface, giving null for any other kind of project.
 */
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the current WFP project
        /// </summary>
        public static IWeldedFlangePlateProject GetProject(this VAC controller)
        {
            return controller.Project as IWeldedFlangePlateProject;
        }
    }
}

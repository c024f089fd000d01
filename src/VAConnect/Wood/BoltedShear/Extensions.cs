/*
 * Casts the controller's project to the bolted-shear IProject, giving null for any other type.
 */
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public static class Extensions
    {
        public static IProject GetProject(this VAC controller) => controller.Project as IProject;
    }
}

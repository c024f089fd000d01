/*
 * Adds a GetProject extension that views the controller's current project as a double angle bolted
 * welded project, giving null when it is another kind.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;

namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public static class Extensions
    {
        public static IDoubleAngleBoltedWeldedProject GetProject(this VAC controller)
        {
            return controller.Project as IDoubleAngleBoltedWeldedProject;
        }
    }
}

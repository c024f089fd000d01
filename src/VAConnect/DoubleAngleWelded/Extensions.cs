/*
 * Gives the controller's project as a double-angle welded project, or null otherwise.
 */
using IXRARIX.VAConnect;

namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	public static class Extensions
	{
		public static IDoubleAngleWeldedProject GetProject(this VAC controller)
		{
			return controller.Project as IDoubleAngleWeldedProject;
		}
	}
}

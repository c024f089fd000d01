namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
  /// <summary>
  /// Extension methods for the controller.
  /// </summary>
  public static class Extensions
  {
    /// <summary>
    /// Gets the project.
    /// </summary>
    /// <param name="controller">The controller.</param>
    /// <returns>Project.</returns>
    public static IProject GetProject(this VAC controller)
    {
      // The result is null when the project is not an IProject.
      return controller.Project as IProject;
    }
  }
}

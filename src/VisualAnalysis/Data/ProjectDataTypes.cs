namespace IXRARIX.VisualAnalysis.Data
{
    // The analysis program's project data, as far as IReadOnlyVAProject names it. This program
    // builds no such project; the types carry no members.

    /// <summary>
    /// The analysis and design settings of a project.
    /// </summary>
    public sealed class VACriteria
    {
    }

    /// <summary>
    /// A note the user placed in the model view.
    /// </summary>
    public sealed class StickeyNote
    {
    }

    /// <summary>
    /// The finite-element mesh of the plates.
    /// </summary>
    public sealed class MeshData
    {
    }

    /// <summary>
    /// The findings of the model check.
    /// </summary>
    public sealed class ModelCheckInformation
    {
    }

    /// <summary>
    /// The findings of the results check.
    /// </summary>
    public sealed class ResultCheckInformation
    {
    }

    /// <summary>
    /// The state of the analysis task.
    /// </summary>
    public sealed class AnalysisTaskInfo
    {
    }
}

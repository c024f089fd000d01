/*
 * Splits project access into two layers. IProjectData exposes the model, loads, design groups,
 * criteria and notes; IReadOnlyVAProject extends it with selectable objects, meshes, result cases,
 * model and result check information, pipeline progress, and a task record for each processing
 * stage such as meshing, load generation, analysis, checks and design.
 */
using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The data of a project
    /// </summary>
    public interface IProjectData
    {
        Structure.IReadonlyModel Model { get; }

        Loads.IReadonlyLoadManager LoadManager { get; }

        Design.IReadOnlyDesignProject Design { get; }

        VACriteria Criteria { get; }

        IEnumerable<StickeyNote> Notes { get; }
    }

    /// <summary>
    /// Read-only access to a project and its results
    /// </summary>
    public interface IReadOnlyVAProject : IProjectData
    {
        /// <summary>
        /// Two selection sources are kept apart: one spans all selectable objects, the other
        /// selectable result objects.
        /// </summary>
        IEnumerable<IXRARIX.Data.BaseData> AllSelectableObjects { get; }

        IEnumerable<IXRARIX.Data.BaseData> AllSelectableResultObjects { get; }

        MeshData Mesh { get; }

        IXRARIX.Core.Engineering.MemberMesh.MemberMeshResult MemberMeshResults { get; }

        ModelCheckInformation ModelCheck { get; }

        ResultCheckInformation ResultCheck { get; }

        IReadOnlyList<Results.ResultCase> Results { get; }

        Pipeline.IPipelineProgress Progress { get; }

        IXRARIX.Core.Pipeline.TaskInfo MeshingInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo MemberMeshInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo LoadGenerationInfo { get; }

        /// <summary>
        /// Every stage record is a TaskInfo except analysis, which has its own AnalysisTaskInfo
        /// type.
        /// </summary>
        AnalysisTaskInfo AnalysisInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo CheckModelInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo CheckResultsInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo AGMembersInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo AGConnectionInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo AGPlatesInfo { get; }

        IXRARIX.Core.Pipeline.TaskInfo DesignInfo { get; }

        bool CanExportToLegacy { get; }
    }
}

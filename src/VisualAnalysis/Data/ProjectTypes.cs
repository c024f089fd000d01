namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The kind of change broadcast to the views
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Kind of change sent to the views; a set of *Done values marks the end of each pipeline
        /// step.
        /// </summary>
        Project,
        Save,
        Criteria,
        Data,
        Selection,
        Window,
        Grid,
        Units,
        MeshingDone,
        MemberMeshingDone,
        AreaLoadsDone,
        AnalysisDone,
        DesignDone,
        ModelCheckDone,
        ResultCheckDone,
        ReportSettings,
        ReportTables,
        ReportTableSelect,
        ReportCreated,
        ReportTemplate
    }

    /// <summary>
    /// Whether design results are exported per service case or per combination.
    /// </summary>
    public enum DesignResultsExportType
    {
        ServiceResults,
        CombinationResults
    }

    /// <summary>
    /// Represents different model structure types
    /// </summary>
    public enum StructureType
    {
        /// <summary>
        /// The structure types stored in project data.
        /// </summary>
        PlaneTruss,
        PlaneFrame,
        SpaceTruss,
        SpaceFrame
    }
}

namespace IXRARIX.FEA.ShapeAnalysis
{
    /// <summary>
    /// Advanced shape analysis results
    /// </summary>
    public enum AdvResult
    {
        /// <summary>
        /// Stress and warping results that a shape analysis can report.
        /// </summary>
        StVenantTauXZ,
        StVenantTauYZ,
        WarpingFunction,
        FlexuralShearStressXZ,
        FlexuralShearStressYZ,
        TotalCombinedShearStressXZ,
        TotalCombinedShearStressYZ,
        ResultantShearStress
    }

    /// <summary>
    /// Source of the loads applied to a shape
    /// </summary>
    public interface IEngineLoadSource
    {
        /// <summary>
        /// Gets the total moments on the shape
        /// </summary>
        EngineShapeLoad GetTotalMoments(double scA, double scB, double cA, double cB, double thetaP);

        /// <summary>
        /// Gets the global shears on the shape
        /// </summary>
        void GlobalShears(double thetaP, out double globalVx, out double globalVy);

        /// <summary>
        /// Copies this load source, offset by the given distances
        /// </summary>
        IEngineLoadSource Clone(double dx, double dy);
    }
}

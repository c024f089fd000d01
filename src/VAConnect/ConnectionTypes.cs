namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The kind of change broadcast to the connection views
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Kind of change sent to the connection views; this is a separate enum from the data
        /// model's ChangeType.
        /// </summary>
        Project,
        Data,
        AnalysisDone,
        Selection,
        Window
    }

    /// <summary>
    /// Load classification used in base plate design; Failed means no other case fits.
    /// </summary>
    internal enum Classifiction
    {
        ConcentricAxialCompression,
        CompressionSmallMomentWeak,
        CompressionLargeMomentWeak,
        CompressionSmallMomentStrong,
        CompressionLargeMomentStrong,
        ConcentricAxialTension,
        Failed
    }

    /// <summary>
    /// The connection types
    /// </summary>
    public enum Connection
    {
        /// <summary>
        /// Connection types offered in connection design; CxnType holds a shorter list for the
        /// analysis model.
        /// </summary>
        BasePlate,
        ShearTab,
        WeldedFlangePlate,
        BoltedFlangePlate,
        WoodBoltedShear,
        BoltedEndPlate,
        WoodFastenerWithdrawal,
        DoubleAngleBolted,
        ColumnSplice,
        BeamOverHSS,
        DoubleAngleWeldedBolted,
        DoubleAngleWelded,
        DoubleAngleBoltedWelded
    }

    /// <summary>
    /// Whether threads are included (N) or excluded (X) from the shear planes
    /// </summary>
    public enum Threads
    {
        /// <summary>
        /// N means threads are in the shear plane and X means they are excluded, as in bolt grade
        /// names.
        /// </summary>
        N,
        X
    }
}

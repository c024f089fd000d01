using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BasePlate
{
    /// <summary>
    /// Anchor forms; the type changes anchorage detailing and pullout checks.
    /// </summary>
    public enum AnchorType
    {
        ThreadedRod,
        HeadedBolt,
        HeadedStud,
        HookedBolt
    }

    /// <summary>
    /// Column cross-section shape sitting on the base plate.
    /// </summary>
    public enum ColumnType
    {
        IBEAM,
        RECTANGLE,
        ROUND
    }

    /// <summary>
    /// Nut shape used for the anchor bearing area.
    /// </summary>
    public enum NutType
    {
        Square,
        HeavySquare,
        Hex,
        HeavyHex
    }

    /// <summary>
    /// Direction of the shear applied to the anchorage.
    /// </summary>
    public enum ShearDirection
    {
        PositiveX,
        NegativeX,
        PositiveY,
        NegativeY
    }

    /// <summary>
    /// Concrete reinforcing available to resist anchor shear breakout.
    /// </summary>
    public enum ShearReinforcing
    {
        NoReinforcing,
        BasicReinforcing,
        No4BarOrGreater,
        No4BarOrGreaterAndStirrups,
        BarsSizedToPreventBreakout
    }

    /// <summary>
    /// Concrete reinforcing available to resist anchor tension breakout.
    /// </summary>
    public enum TensionReinforcing
    {
        NoReinforcing,
        BasicReinforcing,
        BarsSizedToPreventBreakout
    }

    /// <summary>
    /// Load source that puts the anchors in tension.
    /// </summary>
    public enum TensionType
    {
        AxialTension,
        PositiveMX,
        NegativeMX,
        PositiveMY,
        NegativeMY
    }

    /// <summary>
    /// The anchor bolt forces of one load combination
    /// </summary>
    public interface IAnchorBoltAnalysisResult
    {
        /// <summary>
        /// The reaction at the base plate
        /// </summary>
        UltimateLoad Reaction { get; }

        /// <summary>
        /// Gets the force in a given anchor bolt in a given direction
        /// </summary>
        double GetAnchorBoltForce(int boltID, Cartesian direction);
    }

    /// <summary>
    /// The base plate analysis result of one load combination
    /// </summary>
    public interface IBPAnalysisResult
    {
        /// <summary>
        /// The plate moment
        /// </summary>
        double MuPlate { get; }

        /// <summary>
        /// The bearing pressure
        /// </summary>
        double Fpu { get; }

        /// <summary>
        /// The reaction at the base plate
        /// </summary>
        UltimateLoad Reaction { get; }
    }
}

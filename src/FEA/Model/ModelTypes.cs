using System;

namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// A tapered member as seen by the analysis
    /// </summary>
    public interface IAnalysisTaper
    {
        /// <summary>
        /// The shape at a given location along the member
        /// </summary>
        /// <param name="x">The location along the member</param>
        MemberShape Shape(double x);

        /// <summary>
        /// The volume of the tapered member
        /// </summary>
        double Volume { get; }
    }

    /// <summary>
    /// Plate degrees of freedom that are released
    /// </summary>
    [Flags]
    public enum PlateReleases
    {
        /// <summary>
        /// Values are single bits so releases can be combined, for example Dx | Rz gives 33.
        /// </summary>
        None = 0,
        Dx = 1,
        Dy = 2,
        Dz = 4,
        Rx = 8,
        Ry = 16,
        Rz = 32
    }

    /// <summary>
    /// Semi-rigid connection model
    /// </summary>
    public enum SemiRigid
    {
        /// <summary>
        /// How the stiffness of a semi-rigid connection is modelled.
        /// </summary>
        Constant,
        Bilinear,
        PowerModel
    }

    /// <summary>
    /// Represents different model structure types
    /// </summary>
    public enum StructureType
    {
        /// <summary>
        /// The structure type of the analysis model; TorsionShape is only in this set, not in the
        /// data model's StructureType.
        /// </summary>
        PlaneTruss,
        PlaneFrame,
        SpaceTruss,
        SpaceFrame,
        PlaneGrid,
        TorsionShape
    }
}

using IXRARIX.Core.Engineering.Plate;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of a plate at one point (a corner).
    /// </summary>
    public interface IPlateResultLocation
    {
        /// <summary>A principal stress on the top or bottom face.</summary>
        double this[PlatePrincipalStress stress, PlatePlane plane] { get; }

        /// <summary>The contact pressure under the plate at this point, positive in compression.</summary>
        double BearingPressure { get; }
    }
}

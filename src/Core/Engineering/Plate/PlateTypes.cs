namespace IXRARIX.Core.Engineering.Plate
{
    /// <summary>
    /// Which principal stress of a plate result.
    /// </summary>
    public enum PlatePrincipalStress
    {
        MaxPrincipal
    }

    /// <summary>
    /// The face of a plate that a stress is taken on.
    /// </summary>
    public enum PlatePlane
    {
        TopPlane,
        BottomPlane
    }

    /// <summary>
    /// How a pressure is spread over a plate; linear varies from corner to corner.
    /// </summary>
    public enum PlateLoadType
    {
        Linear
    }
}

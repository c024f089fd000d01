namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Shear yield on the web left between the top and bottom copes.
    /// </summary>
    public class CopedBeamShearYieldLS : PlateShearYieldLS
    {
        private static SteelPlate Plate(CopedBeam beam)
        {
            // AISC Section J4.2(b) - assume that shear yield governs over block shear.
            return new SteelPlate(false, "web", 100, beam.Depth - beam.Dct - beam.Dcb, beam.WebThickness, beam.Fy, beam.Fu);
        }
    }
}

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Shear yield on the web left between the top and bottom copes.
    /// </summary>
    public class CopedBeamShearYieldLS : PlateShearYieldLS
    {
        /// <summary>
        /// An uncoped beam carries zero demand unless isNoCopedConsidered is set.
        /// </summary>
        public CopedBeamShearYieldLS(string element, CopedBeam beam, double demandY, bool isNoCopedConsidered,
            string loadset, string loadcombo, int loadkey)
            : base(element, Plate(beam), (isNoCopedConsidered || beam.IsCoped) ? demandY : 0, IXRARIX.Core.Interfaces.Cartesian.Y, loadset, loadcombo, loadkey)
        {
        }

        private static SteelPlate Plate(CopedBeam beam)
        {
            // AISC Section J4.2(b) - assume that shear yield governs over block shear.
            return new SteelPlate(false, "web", 100, beam.Depth - beam.Dct - beam.Dcb, beam.WebThickness, beam.Fy, beam.Fu, 0, 0);
        }
    }
}

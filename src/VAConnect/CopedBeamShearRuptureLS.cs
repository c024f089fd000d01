/*
 * Checks shear rupture of a coped beam web by handing the plate shear-rupture base a plate sized
 * to the web between the copes, plus the bolt group and a demand zeroed for an uncoped beam.
 */
namespace IXRARIX.VAConnect
{
    public class CopedBeamShearRuptureLS : PlateShearRuptureLS
    {
        public CopedBeamShearRuptureLS(string element, CopedBeam beam, BoltGroup bolts, double demandY,
            string loadset, string loadcombo, int loadkey)
            : base(element, Plate(beam), bolts, DemandY(beam, demandY), loadset, loadcombo, loadkey)
        {
        }

        /// <summary>
        /// The plate depth is the web left between the copes, e.g. Depth 18, Dct 2, Dcb 1.5 gives
        /// 14.5.
        /// </summary>
        private static SteelPlate Plate(CopedBeam beam)
        {
            // AISC Section J4.2(b) - assume that shear yield governs over block shear.
            return new SteelPlate(false, "web", 100, beam.Depth - beam.Dct - beam.Dcb, beam.WebThickness, beam.Fy, beam.Fu, 0, 0);
        }

        private static double DemandY(CopedBeam beam, double demandY)
        {
            if (!beam.IsCoped)
                return 0;

            return demandY;
        }
    }
}

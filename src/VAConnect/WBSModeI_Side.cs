/*
 * Computes the Mode Is yield value from D, ls, Fes and Rd, all inherited from WoodYieldLS. The
 * result is multiplied by 2 when the bolts are in double shear. The constructor sets Z first and
 * then captures the report strings, so the strings show that value. Applies is not set here.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.VAConnect.Wood.BoltedShear;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "D", "ls", "Fes", "Rd", "Z", "CTotal", "Zprime", "Strength", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Yield Mode Is")]
    public class WBSModeI_Side : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;

        public override IReadOnlyList<string> LSDetails { get { return mDetails; } }

        protected override string SSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIsSSImage.png"; } }

        protected override string DSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIsDSImage.png"; } }

        public WBSModeI_Side(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors,
           Model m) : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeIs)
        {
            // Must precede SetDetails, which reads Z and the values derived from it.
            SetCapacity();
            mDetails = SetDetails();
        }

        private void SetCapacity()
        {
            // The factor counts shear planes: 2 for double shear and 1 otherwise.
            var n = DoubleShear ? 2.0 : 1.0;
            // Example: D = 0.75, ls = 1.5, Fes = 5000 and Rd = 4 give 1406.25 in single shear and
            // 2812.5 in double shear.
            Z = n * D * ls * Fes / Rd;
        }

        private IReadOnlyList<string> SetDetails()
        {
            // Materialised with ToList, so LSDetails keeps the values present at construction, in
            // this order.
            return new[]
               {
                   Detail("Bolts in " +(DoubleShear ?"Double" : "Single") + " Shear"),
                   Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                   Detail("ls", ETUnit.LENGTH_SMALL_UNIT, ls),
                   Detail("Fes-Parallel", ETUnit.STRESS_UNIT, FesParallel),
                   Detail("Fes-Perpendicular", ETUnit.STRESS_UNIT, FesPerp),
                   Detail("θs", ETUnit.ANGLE_UNIT, Thetas),
                   Detail("Fesθ", ETUnit.STRESS_UNIT, Fes),
                   Detail("Rd", ETUnit.UNITLESS_UNIT, Rd),
                   Detail("Z",ETUnit.FORCE_UNIT,Z),
                   Detail("Z '",ETUnit.FORCE_UNIT,Zprime),
                   Detail("N bolts",ETUnit.UNITLESS_UNIT, NBolts),
                   Detail("Capacity",ETUnit.FORCE_UNIT,Strength),
               }.Select(i => i.Display).ToList();
        }
    }
}

/*
 * Computes the Mode Im yield value from the bolt diameter, the length lm, the stress Fem and Rd,
 * all inherited from WoodYieldLS. The constructor sets Z and then freezes the report strings. No
 * shear-count factor is applied, and Applies is not set, so the same formula is used for single
 * and double shear.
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
    [Summary("LoadKey", "D", "lm", "Fem", "Rd", "Z", "CTotal", "Zprime", "Strength", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Yield Mode Im")]
    public class WBSModeI_Main : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;

        public override IReadOnlyList<string> LSDetails { get { return mDetails; } }

        protected override string SSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeImSSImage.png"; } }

        protected override string DSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeImDSImage.png"; } }

        public WBSModeI_Main(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors,
           Model m) : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeIm)
        {
            // Must run before SetDetails, whose strings read Z, Zprime and Strength.
            SetCapacity();
            mDetails = SetDetails();
        }

        private void SetCapacity()
        {
            // Example: D = 0.75, lm = 3, Fem = 5000 and Rd = 4 give Z = 0.75 × 3 × 5000 / 4 =
            // 2812.5.
            Z = D * lm * Fem / Rd;
        }

        private IReadOnlyList<string> SetDetails()
        {
            // The strings are materialised once here, so later changes to inherited values will
            // not appear in LSDetails.
            return new[]
               {
                   Detail("Bolts in " +(DoubleShear ?"Double" : "Single") + " Shear"),
                   Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                   Detail("lm", ETUnit.LENGTH_SMALL_UNIT, lm),
                   Detail("Fem-Parallel", ETUnit.STRESS_UNIT, FemParallel),
                   Detail("Fem-Perpendicular", ETUnit.STRESS_UNIT, FemPerp),
                   Detail("θm", ETUnit.ANGLE_UNIT, Thetam),
                   Detail("Femθ", ETUnit.STRESS_UNIT, Fem),
                   Detail("Rd", ETUnit.UNITLESS_UNIT, Rd),
                   Detail("Z",ETUnit.FORCE_UNIT,Z),
                   Detail("Z '",ETUnit.FORCE_UNIT,Zprime),
                   Detail("N bolts",ETUnit.UNITLESS_UNIT, NBolts),
                   Detail("Capacity",ETUnit.FORCE_UNIT,Strength),
               }.Select(i => i.Display).ToList();
        }
    }
}

/*
 * Computes the single-shear yield Mode II value for a bolt group. The constructor first marks the
 * check as applicable only when the typical bolt is not in double shear. It then derives k1 from
 * the Re and Rt ratios, sets Z from k1, D, ls, Fes and Rd, and freezes a list of display strings.
 * The steps must run in that order, because each one reads what the previous one stored. Inputs
 * such as D, Fes and Rd, and results such as Zprime and Strength, come from WoodYieldLS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.VAConnect.Wood.BoltedShear;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "D", "ls", "Fes", "Rd", "k1", "Z", "CTotal", "Zprime", "Strength", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Yield Mode II")]
    public class WBSModeII : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;
        private readonly double mK1;

        public override IReadOnlyList<string> LSDetails { get { return mDetails; } }

        protected override string SSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIImage.png"; } }

        protected override string DSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIImage.png"; } }

        /// <summary>
        /// Double shear selects the does-not-apply report, which matches the Applies flag set in
        /// the constructor.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                if (DoubleShear)
                    return "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS_DoesNotApply.rdlc";
                else
                    return "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS.rdlc";
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.UNITLESS_UNIT)] public double k1 { get { return mK1; } }

        public WBSModeII(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors,
           Model m) : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeII)
        {
            Applies = !m.BoltGroup.Typical.IsDoubleShear;

            // k1 must be stored before SetCapacity runs, because its formula reads k1 through the
            // property; in the other order, Z would be computed with 0.
            mK1 = CalcK1();
            SetCapacity();
            // Built last so the captured strings include the final Z; the readonly list is
            // assigned only once and is never rebuilt.
            mDetails = SetDetails();
        }

        private void SetCapacity()
        {
            if (!Applies)
            {
                // A check that does not apply gets Z = 1.0 and skips the formula.
                Z = 1.0;
                return;
            }

            // Example: k1 = 0.414, D = 1, ls = 2, Fes = 4000 and Rd = 3.6 give Z = 0.414 × 1 × 2 ×
            // 4000 / 3.6 ≈ 920.
            Z = k1 * D * ls * Fes / Rd;
        }

        private IReadOnlyList<string> SetDetails()
        {
            // Each Detail is reduced to its Display string and materialised with ToList, so the
            // order here is the order shown.
            return new[]
               {
                   Detail("Bolts in " +(DoubleShear ?"Double" : "Single") + " Shear"),
                   Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                   Detail("lm", ETUnit.LENGTH_SMALL_UNIT, lm),
                   Detail("ls", ETUnit.LENGTH_SMALL_UNIT, ls),
                   Detail("Fes-Parallel", ETUnit.STRESS_UNIT, FesParallel),
                   Detail("Fes-Perpendicular", ETUnit.STRESS_UNIT, FesPerp),
                   Detail("θs", ETUnit.ANGLE_UNIT, Thetas),
                   Detail("Fesθ", ETUnit.STRESS_UNIT, Fes),
                   Detail("Femθ", ETUnit.STRESS_UNIT, Fem),
                   Detail("k1", ETUnit.UNITLESS_UNIT, k1),
                   Detail("Re", ETUnit.UNITLESS_UNIT, Re),
                   Detail("Rt", ETUnit.UNITLESS_UNIT, Rt),
                   Detail("Rd", ETUnit.UNITLESS_UNIT, Rd),
                   Detail("Z",ETUnit.FORCE_UNIT,Z),
                   Detail("Z '",ETUnit.FORCE_UNIT,Zprime),
                   Detail("N bolts",ETUnit.UNITLESS_UNIT, NBolts),
                   Detail("Capacity",ETUnit.FORCE_UNIT,Strength),
               }.Select(i => i.Display).ToList();
        }

        /// <summary>
        /// k1 = (sqrt(Re + 2Re²(1 + Rt + Rt²) + Rt²Re³) − Re(1 + Rt)) / (1 + Re). Example: Re = 1
        /// and Rt = 1 give sqrt(8) ≈ 2.828; subtracting 2 and dividing by 2 gives k1 ≈ 0.414.
        /// </summary>
        private double CalcK1()
        {
            var a = Math.Sqrt(Re + 2.0 * Math.Pow(Re, 2.0) * (1.0 + Rt + Math.Pow(Rt, 2.0)) + Math.Pow(Rt, 2.0) * Math.Pow(Re, 3.0));
           var b = Re * (1.0 + Rt);
           var c = 1.0 + Re;
           return (a - b) / c;
        }
    }
}

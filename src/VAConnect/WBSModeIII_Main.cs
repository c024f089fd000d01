/*
 * Computes the Mode IIIm yield value for single-shear bolt groups. The check applies only when the
 * typical bolt is not in double shear. The constructor derives k2 from Re, Fyb, D, Fem and lm,
 * then uses it in Z = k2·D·lm·Fem / ((1 + 2Re)·Rd). Finally it captures a fixed list of report
 * strings. In double shear, both the flag and the report path mark the mode as not applicable.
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
    [Summary("LoadKey", "D", "lm", "Fem", "Rd", "Re", "k2", "Z", "CTotal", "Zprime", "Strength", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Yield Mode IIIm")]
    public class WBSModeIII_Main : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;
        private readonly double mK2;

        public override IReadOnlyList<string> LSDetails { get { return mDetails; } }

        protected override string SSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIImImage.png"; } }

        protected override string DSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIImImage.png"; } }

        protected override string mLocalReportPath
        {
            get
            {
                // Double shear selects the does-not-apply report, in step with Applies being false
                // for double-shear bolts.
                if (DoubleShear)
                    return "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS_DoesNotApply.rdlc";
                else
                    return "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS.rdlc";
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.UNITLESS_UNIT)] public double k2 { get { return mK2; } }

        public WBSModeIII_Main(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors, Model m)
           : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeIIIm)
        {
            Applies = !m.BoltGroup.Typical.IsDoubleShear;

            // k2 must exist before SetCapacity runs, because the Z formula reads it through the k2
            // property.
            mK2 = CalcK2();

            SetCapacity();
            // Runs after SetCapacity so that the frozen strings show the computed Z.
            mDetails = SetDetails();
        }

        private void SetCapacity()
        {
            if (!Applies)
            {
                // When the mode does not apply, Z is set to 1.0 and the formula is skipped.
                Z = 1.0;
                return;
            }

            // Example: k2 = 2, D = 1, lm = 2, Fem = 4000, Re = 1 and Rd = 3.2 give Z = 16000 / 9.6
            // ≈ 1666.7.
            Z = k2 * D * lm * Fem / ((1.0 + 2.0 * Re) * Rd);
        }

        private IReadOnlyList<string> SetDetails()
        {
            return new[]
               {
                   Detail("Bolts in " +(DoubleShear ?"Double" : "Single") + " Shear"),
                   Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                   Detail("lm", ETUnit.LENGTH_SMALL_UNIT, lm),
                   Detail("Fem-Parallel", ETUnit.STRESS_UNIT, FemParallel),
                   Detail("Fem-Perpendicular", ETUnit.STRESS_UNIT, FemPerp),
                   Detail("θm", ETUnit.ANGLE_UNIT, Thetam),
                   Detail("Femθ", ETUnit.STRESS_UNIT, Fem),
                   Detail("Fesθ", ETUnit.STRESS_UNIT, Fes),
                   Detail("k2", ETUnit.UNITLESS_UNIT, k2),
                   Detail("Fyb", ETUnit.STRESS_UNIT, Fyb),
                   Detail("Re", ETUnit.UNITLESS_UNIT, Re),
                   Detail("Rd", ETUnit.UNITLESS_UNIT, Rd),
                   Detail("Z",ETUnit.FORCE_UNIT,Z),
                   Detail("Z '",ETUnit.FORCE_UNIT,Zprime),
                   Detail("N bolts",ETUnit.UNITLESS_UNIT, NBolts),
                   Detail("Capacity",ETUnit.FORCE_UNIT,Strength),
               }.Select(i => i.Display).ToList();
        }

        /// <summary>
        /// k2 = sqrt(2(1 + Re) + 2Fyb(1 + 2Re)D² / (3Fem·lm²)) − 1. Example: Re = 1 with the
        /// fraction equal to 5 gives sqrt(4 + 5) − 1 = 2.
        /// </summary>
        private double CalcK2()
        {
            var c = 2.0 * (1.0 + Re);
          var a = 2.0 * Fyb * (1.0 + 2.0 * Re) * Math.Pow(D, 2.0);
          var b = 3.0 * Fem * Math.Pow(lm, 2.0);
          return Math.Sqrt(c + a / b) - 1.0;
        }
    }
}

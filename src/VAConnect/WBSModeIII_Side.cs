/*
 * Computes the Mode IIIs yield value. Unlike the other Mode III check, it does not set Applies and
 * has no report-path override. It computes k3 from Re, Fyb, D, Fem and ls, then uses it in Z =
 * n·k3·D·ls·Fem / ((2 + Re)·Rd). The factor n is 2 for double shear and 1 for single shear. The
 * display strings are captured afterwards, so they show that Z.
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
    [Summary("LoadKey", "D", "ls", "Fem", "Rd", "Re", "k3", "Z", "CTotal", "Zprime", "Strength", "Demand", "UnityDisplay")]
    [System.ComponentModel.DisplayName("Yield Mode IIIs")]
    public class WBSModeIII_Side : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;
        private readonly double mK3;

        public override IReadOnlyList<string> LSDetails { get { return mDetails; } }

        protected override string SSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIIsSSImage.png"; } }

        protected override string DSImage { get { return "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIIIsDSImage.png"; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.UNITLESS_UNIT)] public double k3 { get { return mK3; } }

        public WBSModeIII_Side(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors, Model m)
           : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeIIIs)
        {
            // Stored first because SetCapacity reads k3 through its property.
            mK3 = CalcK3();

            SetCapacity();
            mDetails = SetDetails();
        }

        private void SetCapacity()
        {
            // Double shear doubles the value. Example: k3 = 2, D = 1, ls = 2, Fem = 4000, Re = 1
            // and Rd = 3.2 give about 1666.7 in single shear and about 3333.3 in double shear.
            var n = DoubleShear ? 2.0 : 1.0;
            Z = n * k3 * D * ls * Fem / ((2.0 + Re) * Rd);
        }

        private IReadOnlyList<string> SetDetails()
        {
            return new[]
               {
                   Detail("Bolts in " +(DoubleShear ?"Double" : "Single") + " Shear"),
                   Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                   Detail("ls", ETUnit.LENGTH_SMALL_UNIT, ls),
                   Detail("Fem-Parallel", ETUnit.STRESS_UNIT, FemParallel),
                   Detail("Fem-Perpendicular", ETUnit.STRESS_UNIT, FemPerp),
                   Detail("θm", ETUnit.ANGLE_UNIT, Thetam),
                   Detail("Femθ", ETUnit.STRESS_UNIT, Fem),
                   Detail("Fesθ", ETUnit.STRESS_UNIT, Fes),
                   Detail("k3", ETUnit.UNITLESS_UNIT, k3),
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
        /// k3 = sqrt(2(1 + Re)/Re + 2Fyb(2 + Re)D² / (3Fem·ls²)) − 1. Example: Re = 1 with the
        /// fraction equal to 5 gives sqrt(4 + 5) − 1 = 2.
        /// </summary>
        private double CalcK3()
        {
            var c = 2.0 * (1.0 + Re) / Re;
          var a = 2.0 * Fyb * (2.0 + Re) * Math.Pow(D, 2.0);
          var b = 3.0 * Fem * Math.Pow(ls, 2.0);
          return Math.Sqrt(c + a / b) - 1.0;
        }
    }
}

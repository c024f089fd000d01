/*
 * Computes the yield mode IV capacity of a wood bolted connection and keeps a fixed list of
 * formatted detail lines for reports. The constructor lets the base class set up member, bolt and
 * load data first. SetCapacity then stores Z. Only after that does SetDetails read Z, Zprime and
 * Strength, so the detail lines show the finished capacity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.VAConnect.Wood.BoltedShear;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The strings match property names declared on this class and its bases.
    /// </summary>
    [Summary("LoadKey", "D", "Fem", "Fyb", "Rd", "Re", "Z", "CTotal", "Zprime", "Strength", "Demand",
        "UnityDisplay")]
    [DisplayName("Yield Mode IV")]
    public class WBSModeIV : WoodYieldLS
    {
        private readonly IReadOnlyList<string> mDetails;

        protected override string SSImage => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIVSSImage.png";

        protected override string DSImage => "pack://application:,,,/VAConnect;component/Design/Wood/LimitStates/Resources/ModeIVDSImage.png";

        public WBSModeIV(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad, CFactors cFactors, Model m)
            : base(loadSet, loadCombo, loadKey, resultantLoad, cFactors, m, WBSDesign.LS.ModeIV)
        {
            SetCapacity();
            // Built once, so a later change to Z through its protected setter would not show in
            // LSDetails.
            mDetails = SetDetails();
        }

        public override IReadOnlyList<string> LSDetails => mDetails;

        private void SetCapacity()
        {
            // Double shear counts two shear planes and so doubles the capacity.
            var n = DoubleShear ? 2 : 1;
            // Example, single shear: D = 0.5, Fem = 6000, Fyb = 45000, Re = 1 and Rd = 4 give
            // sqrt(540000000 / 6) ≈ 9486.8. Times 0.25 that is ≈ 2371.7, and over 4 it is ≈ 592.9.
            // Double shear gives about 1185.8.
            Z = n * Math.Pow(D, 2) * Math.Sqrt(2 * Fem * Fyb / (3 * (1 + Re))) / Rd;
        }

        private IReadOnlyList<string> SetDetails()
        {
            // Each Detail is turned into its Display string, keeping the order listed here.
            return new List<Detail>
            {
                Detail("Bolts in " + (DoubleShear ? "Double" : "Single") + " Shear"),
                Detail("D", ETUnit.LENGTH_SMALL_UNIT, D),
                Detail("Fem-Parallel", ETUnit.STRESS_UNIT, FemParallel),
                Detail("Fem-Perpendicular", ETUnit.STRESS_UNIT, FemPerp),
                Detail("θm", ETUnit.ANGLE_UNIT, Thetam),
                Detail("Femθ", ETUnit.STRESS_UNIT, Fem),
                Detail("Fesθ", ETUnit.STRESS_UNIT, Fes),
                Detail("Fyb", ETUnit.STRESS_UNIT, Fyb),
                Detail("Re", ETUnit.UNITLESS_UNIT, Re),
                Detail("Rd", ETUnit.UNITLESS_UNIT, Rd),
                Detail("Z", ETUnit.FORCE_UNIT, Z),
                Detail("Z '", ETUnit.FORCE_UNIT, Zprime),
                Detail("N bolts", ETUnit.UNITLESS_UNIT, NBolts),
                Detail("Capacity", ETUnit.FORCE_UNIT, Strength),
            }.Select(i => i.Display).ToList();
        }
    }
}

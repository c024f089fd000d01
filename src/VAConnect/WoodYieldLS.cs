/*
 * Base for wood bolt yield limit states. From the connection model it derives the angle between
 * each member and the load, the Hankinson bearing strengths of the main and side members, and the
 * Rd term for the given mode. It exposes these as display properties for reports. A subclass sets
 * Z from these values, and Zprime, NominalCapacity and Strength scale that Z by the C factors and
 * the bolt count. The report image depends on whether the typical bolt is in double shear.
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
    public abstract class WoodYieldLS : WoodBaseLS
    {
        /// <summary>
        /// Resultant load vector that Fx, Fy, Resultant and Demand read from, and that also gives
        /// the member load angles.
        /// </summary>
        protected readonly IVector3D mLoad;

        private readonly Member mMain;

        private readonly Member mSide;

        private readonly WoodBoltGroup mBoltGroup;

        private readonly CFactors mFactors;

        private readonly NDS.Hankinson mainMemberHankinson;

        private readonly NDS.Hankinson sideMemberHankinson;

        private readonly double Rdim;

        private double mZ;

        protected WoodYieldLS(string loadSet, string loadCombo, int loadKey, IVector3D resultantLoad,
            CFactors cFactors, Model m,
            WBSDesign.LS mode)
            : base(loadSet, loadCombo, loadKey)
        {
            mLoad = resultantLoad;
            mMain = m.MainMember;
            mSide = m.SideMember;
            // Must be assigned before the Hankinson calls below, because D reads the typical bolt
            // of this group.
            mBoltGroup = m.BoltGroup;

            var theta = NDS.AngleBetweenMemberAndLoad(mMain.Centerline(), mLoad);
            // Main member bearing strength at the angle between its centerline and the load.
            mainMemberHankinson = NDS.CalcHankinson(D, mMain.Material, theta);

            var sideTheta = NDS.AngleBetweenMemberAndLoad(mSide.Centerline(), mLoad);
            sideMemberHankinson = NDS.CalcHankinson(D, mSide.Material, sideTheta);

            // Depends on the yield mode passed in by the subclass, so each mode gets its own Rd.
            Rdim = NDS.Rd(mode, mMain.Centerline(), mSide.Centerline(), m.BoltGroup.Typical, mLoad);

            mFactors = cFactors;

            CodeText = "NDS Appendix I";
        }

        public override IReadOnlyList<string> CFactorDetails => mFactors.BasicDetails.Select(d => d.Display).ToList();

        public override IReadOnlyList<string> ForceDetails => new List<Detail>
        {
            new TextDetail(LoadSet),
            new TextDetail($"Load Combination: {LoadCombination}"),
            new TextDetail($"Load Key: {LoadKey}"),
            new PhysicalDetail("Fx", ETUnit.FORCE_UNIT, Fx),
            new PhysicalDetail("Fy", ETUnit.FORCE_UNIT, Fy),
            new PhysicalDetail("Resultant", ETUnit.FORCE_UNIT, Resultant),
        }.Select(d => d.Display).ToList();

        /// <summary>
        /// Demand is the length of the load vector; Fx = 3 and Fy = 4 with no other component give
        /// 5.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public override double Demand => Resultant;

        /// <summary>
        /// Example: Z = 592.9 with 4 bolts gives 2371.6.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public override double NominalCapacity => mBoltGroup.BoltCount * Z;

        /// <summary>
        /// With CTotal = 0.9 the example above gives about 2134.4; a zero result makes UnityDisplay
        /// show 9.999.
        /// </summary>
        [DisplayName("Capacity")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public override double Strength => mFactors.CTotal * NominalCapacity;

        #region Equation values

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fx => mLoad.X;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fy => mLoad.Y;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Resultant => mLoad.Length;


        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("C")]
        public double CTotal => mFactors.CTotal;


        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double lm => mMain.Thickness;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FemParallel => mainMemberHankinson.FeParallel;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FemPerp => mainMemberHankinson.FePerpendicular;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.ANGLE_UNIT)]
        public double Thetam => mainMemberHankinson.Theta;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fem => mainMemberHankinson.FeTheta;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double ls => mSide.Thickness;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FesParallel => sideMemberHankinson.FeParallel;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double FesPerp => sideMemberHankinson.FePerpendicular;

        [Units(ETUnit.ANGLE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Thetas => sideMemberHankinson.Theta;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fes => sideMemberHankinson.FeTheta;

        [Units(ETUnit.UNITLESS_UNIT)]
        public int NBolts => mBoltGroup.BoltCount;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        public double D => mBoltGroup.Typical.DesignDiameter;

        [DisplayName("Is Double Shear?")]
        [BooleanText("Yes", "No")]
        public bool DoubleShear => mBoltGroup.Typical.IsDoubleShear;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fyb => mBoltGroup.Typical.Fyb;

        /// <summary>
        /// Combines the main and side member bearing strengths at their own load angles.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Re => NDS.Re(Fem, Fes);

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Rt => NDS.Rt(lm, ls);

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Rd => Rdim;

        /// <summary>
        /// Stays 0 until a subclass sets it, and everything derived from Z reads it on each access.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Z
        {
            get => mZ;
            protected set => mZ = value;
        }

        /// <summary>
        /// Per-bolt adjusted value, CTotal times Z without the bolt count; for example 0.9 × 592.9
        /// ≈ 533.6.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Z'")]
        public override double Zprime => mFactors.CTotal * Z;

        #endregion

        protected abstract string SSImage { get; }

        protected abstract string DSImage { get; }

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS.rdlc";

        /// <summary>
        /// Picks the double shear image when the typical bolt is in double shear, otherwise the
        /// single shear one.
        /// </summary>
        protected override Uri GetUri() => new Uri(DoubleShear ? DSImage : SSImage);
    }
}

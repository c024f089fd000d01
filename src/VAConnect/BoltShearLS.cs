/*
 * Computes the steel shear strength of an anchor bolt group in one direction for ACI 17.7.1. The
 * constructor stores the signed demand as a magnitude plus a sign flag and copies the controlling
 * bolts. It takes material and size data from the bolt and phi and futa from the anchor design.
 * Nominal capacity is then the product of bolt count, the two ψ factors, Ase and futa. The
 * properties expose these inputs for summaries and reports.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "Vu", "BoltCount", "PsiBolt", "PsiGrout", "Ase", "futa", "Phi", "PhiVsa", "UnityValue")]
    [DisplayName("Bolt Shear")]

    public class BoltShearLS : AnchorageLS
    {
        private readonly int mBoltCount;
        private readonly string mBoltType;
        private readonly double mDia;
        private readonly double mFuta;
        private readonly double mFu;
        private readonly double mFy;
        private readonly double mAse;
        private readonly double mPsiGrout;
        private readonly double mPsiBoltType;
        /// <summary>
        /// Report label only. It follows bolt.ductileSteel and is set separately from the phi value
        /// that the anchor design returns.
        /// </summary>
        private readonly string mPhiCondition;

        protected override string mLocalReportPath => @"IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.BoltShearLS.rdlc";

        public BoltShearLS(AnchorLoadClass load, 
            double demand,
            AnchorBoltClass bolt, 
            AnchorACIDesignClass anchorDesign, 
            Cartesian direction, 
            IEnumerable<AnchorGeometryBolt> bolts) : base(load) {
            Debugging.AssertObject(anchorDesign, @"AnchorDesign sent to BoltShearLS");
            Debugging.AssertObject(bolt, @"Bolt sent to BoltShearLS");
            Debugging.AssertObject(bolts, @"bolts sent to BoltShearLS");
            Debugging.AssertCondition(bolts.Any(), @"should be some bolts in the BoltShearLS");
            CodeText = @"Bolt Shear (17.7.1)";

            mDirection = direction;
            // The sign is kept apart so that Demand is always non-negative for the unity check,
            // while Vu can still report the signed load.
            mIsPositive = demand >= 0;
            Demand = System.Math.Abs(demand);
            mBoltType = bolt.anchorTypeName;
            // The bolts are materialized into a list once, so the count and the stored bolts come
            // from the same enumeration.
            mControllingBolts = bolts.ToList();
            mBoltCount = mControllingBolts.Count;
            Debugging.AssertCondition(mBoltCount > 0, @"BoltShearLS requires at least one bolt");
            mFu = bolt.fu;
            mFy = bolt.fy;
            mDia = bolt.GetDiameter();
            mAse = bolt.GetArea();
            Debugging.AssertCondition(mAse > 0, @"anchor area must be greater than zero.");
            // The anchor design supplies the shear phi, chosen by passing isTensionLS false.
            Phi = anchorDesign.GetPhiFactor(bolt, isTensionLS: false);
            mPhiCondition = bolt.ductileSteel ? @"Ductile Anchor" : @"Brittle Anchor";
            mFuta = anchorDesign.GetBoltStrength(mFu, mFy);
            Debugging.AssertCondition(mFuta > 0, @"steel stress needs to be greater than zero.");
            // ψbolt is 1.0 for headed studs and 0.6 otherwise.
            mPsiBoltType = bolt.IsHeadedStud() ? 1.0 : 0.6;
            // ψgrout is 0.8 when there are grout pads and 1.0 otherwise.
            mPsiGrout = bolt.groutPads ?  0.8 : 1.0;
            // Example: 4 non-stud bolts with grout pads, Ase 0.5 and futa 100 give 4 × 0.6 × 0.8 ×
            // 0.5 × 100 = 96.
            NominalCapacity = mBoltCount * mPsiBoltType * mPsiGrout * mAse * mFuta;
        }

        public string PhiCondition => mPhiCondition;

        [DisplayName("ψbolt")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, deltaFixed: 1)]
        [Description(@"Coefficient for bolt type")]
        public double PsiBolt => mPsiBoltType;

        [DisplayName("ψgrout")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, deltaFixed: 1)]
        [Description(@"Coefficient for grout pads")]
        public double PsiGrout => mPsiGrout;
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Steel ultimate strength")]
        public double fu => mFu;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Steel yield strength")]
        public double fy => mFy;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        public double UpperBound => 125.0;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Tensile strength of anchor steel")]
        public double futa => mFuta;

        [Description(@"Number of anchors")]
        public int BoltCount => mBoltCount;

        public string BoltType => mBoltType;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Bolt diameter")]
        public double Dia => mDia;

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Effective cross sectional area of anchor")]
        public double Ase => mAse;

        /// <summary>
        /// Returns the base class Strength for the whole group, not a per-bolt value.
        /// </summary>
        [DisplayName("ϕVsag")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear strength of the steel bolt group")]
        public double PhiVsa => Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        public double Vu => mIsPositive ? Demand : -Demand;
    }
}

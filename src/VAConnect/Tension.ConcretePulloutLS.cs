/*
 * Works out the concrete pullout strength of the tension anchors. It handles hooked bolts by
 * effective hook length and headed bolts by bearing area. The constructor validates the parameter
 * objects and copies the concrete strength, bolt data, phi factor and seismic factor into fields.
 * Then it calls SetCapacity, which reads those fields to fill in the hook limits, effective hook
 * length, single-anchor pullout Np, cracking factor and NominalCapacity. The hook results and the
 * bearing-area flag are kept as state, so the report can show whether the hook length was adequate
 * and whether the bearing area lookup was valid.
 */
using System;
using System.ComponentModel;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect
{
    [DisplayName("Tension Pullout")]
    [Summary("LoadKey", "Tu", "BoltCount", "SeismicReduction", "Psic", "Np", "Phi", "PhiNpn", "UnityValue")]
    public class ConcretePulloutLS : AnchorageLS
    {
        private readonly int mBoltCount;

        private readonly string mPhiCondition;

        private string mHookError;

        private readonly String mBoltType;

        private readonly double mSeismicReduction;

        private readonly double mFc;

        private readonly double mDia;

        private double mPsiCP;

        private readonly double mAbrg;

        private readonly bool mIsHooked;

        private bool mHookAdequate;

        private readonly double mBoltHookLength;

        private double mLowerHookLimit, mUpperHookLimit;

        private double mEh;

        private double mNp;

        private readonly bool mBadBearingArea;

        protected override string mLocalReportPath
        { get { return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.ConcretePulloutLS.rdlc"; } }

        public ConcretePulloutLS(AnchorProblemParameters designInfo) : base(designInfo)
        {
            // The single space is the default shown when no hook problem is found. SetCapacity
            // overwrites it only for a short hook.
            mHookError = " ";
            Debugging.AssertObject(designInfo, "anchor parameters sent to ConcretePulloutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, 
                "AnchorDesign sent to ConcretePulloutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to ConcretePulloutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to ConcretePulloutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to ConcretePulloutLS");
            AnchorConcreteClass oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to ConcretePulloutLS");
            
            CodeText = "Tension Pullout (17.6.3)";
            // The anchor count comes from the geometry's Z-direction bolt count, not from the size
            // of the tension bar list assigned below.
            mBoltCount = designInfo.Geometry.NumberOfBolts(Cartesian.Z);
            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, true);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, true);
            mSeismicReduction = designInfo.AnchorDesign.SeismicTensionFactor(
                designInfo.Load.categoryCOrHigher,designInfo.Load.ContainsSeismicLoads);
            // The factor must lie in (0, 1]. It is stored and shown as SeismicReduction.
            Debugging.AssertCondition(mSeismicReduction <= 1 && mSeismicReduction > 0,
                "ConcretePulloutLS requires SeismicReduction between 0 and 1");
            mFc = oConcrete.fc;
            Debugging.AssertCondition(mFc > 0, "ConcretePulloutLS requires mFc > 0.");
            mBoltType = designInfo.Bolt.anchorTypeName;
            mIsHooked = designInfo.Bolt.IsAnchorHooked();
            mHookAdequate = true;
            mBoltHookLength = designInfo.Bolt.hookLength;
            mDia = designInfo.Bolt.GetDiameter();
            Debugging.AssertCondition(mDia > 0, "ConcretePulloutLS requires mDia > 0.");
            // The bearing lookup reports an invalid anchor/nut/diameter combination through the
            // out flag. The area is still used below, and the flag only drives BearingAreaMsg.
            mAbrg = designInfo.Bolt.GetBearingArea(out mBadBearingArea);
            Demand = designInfo.Load.nZ;
            mControllingBolts = designInfo.Geometry.tensionBars;
            // This must stay last. SetCapacity reads mDia, mIsHooked, mBoltHookLength, mAbrg and
            // mFc, so all of them must be assigned first.
            SetCapacity(designInfo,oConcrete);
        }

        private void SetCapacity(AnchorProblemParameters designInfo,
            AnchorConcreteClass oConcrete)
        {
            // The hook length is bounded between 3 and 4.5 bolt diameters. For example, a 0.75
            // diameter gives limits of 2.25 and 3.375.
            mLowerHookLimit = 3d*mDia;
            mUpperHookLimit = 4.5*mDia;
            // This default stays in effect for headed bolts and for hooks that are too short.
            // Headed bolts never use it, because their Np uses the bearing area instead.
            mEh = 0.01;
            if(mIsHooked)
            {
                if (mBoltHookLength >= mLowerHookLimit)
                {
                    // The effective length is the hook length, capped at the upper limit. With
                    // limits 2.25/3.375, a 3.0 hook gives eh = 3.0 and a 4.0 hook gives eh =
                    // 3.375.
                    mEh = mBoltHookLength <= mUpperHookLimit
                        ? mBoltHookLength
                        : mUpperHookLimit;
                }
                else
                {
                    // A short hook is flagged for the report but still gets a capacity, computed
                    // with eh = 0.01. For example, 0.9 × fc 4 × 0.01 × dia 0.75 = 0.027 per
                    // anchor.
                    mHookAdequate = false;
                    mHookError = "Hook is not of adequate length";
                }
            }

            // Hooked example: 0.9 × fc 4 × eh 3.375 × dia 0.75 = 9.1125. Headed example: 8 × Abrg
            // 0.654 × fc 4 = 20.928.
            mNp = mIsHooked
                ? 0.9*mFc*mEh*mDia
                : 8*mAbrg*mFc;
            // Uncracked concrete raises pullout by 1.4; cracked concrete uses 1.
            mPsiCP = oConcrete.isUncracked ? 1.4 : 1;
            // For example, 1.4 × 20.928 × 4 anchors = 117.1968 for a headed group in uncracked
            // concrete.
            NominalCapacity = mPsiCP*mNp*mBoltCount;
        }

        #region Properties

        public String PhiCondition
        { get { return mPhiCondition; } }
        public String HookError
        { get { return mHookError; } }
        public String BoltType
        { get { return mBoltType; } }
        public bool HookAdequate
        { get { return mHookAdequate; } }
        public bool IsHooked
        { get { return mIsHooked; } }
        [Format(ETUnitFormat.FIXED_UNIT,2)]
        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("ψe")]
        [Description("Seismic reduction factor")]
        public double SeismicReduction
        { get { return mSeismicReduction; } }
        [DisplayName("ψc,P")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Pullout modification factor for cracking in concrete.")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        public double Psic
        { get { return mPsiCP; } }
        [Description("Number of anchors")]
        public int BoltCount
        { get { return mBoltCount; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Anchor head's bearing area")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Abrg
        { get { return mAbrg; } }
        /// <summary>
        /// The single space keeps the report field non-empty when the bearing area lookup was
        /// valid.
        /// </summary>
        public String BearingAreaMsg
        {
            get
            {
                return mBadBearingArea
                    ? "Invalid combination of Anchor Type, Nut Type, and Anchor Diameter"
                    : " ";
            }
        }

        [Description("Concrete compressive strength")]
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fc
        { get { return mFc; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double BoltHookLength
        { get { return mBoltHookLength; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double LowerLimit
        { get { return mLowerHookLimit; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double UpperLimit
        { get { return mUpperHookLimit; } }
        [Description("Effective hooked length")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double eh
        { get { return mEh; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Anchor Diameter")]
        public double dia
        { get { return mDia; } }
        [Description("Basic concrete pullout of a single anchor")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Np
        { get { return mNp; } }
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Group pullout strength")]
        [DisplayName("ϕNpn")]
        public double PhiNpn
        { get { return Strength; } }
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Tu
        { get { return Demand; } }
        #endregion
    }
}

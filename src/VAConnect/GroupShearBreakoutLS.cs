/*
 * Checks concrete breakout in shear for an anchor group loaded along one direction, storing phi,
 * capacity and demand on the AnchorageLS base and exposing each intermediate value as a report
 * property. The first constructor reads the bolt, concrete and geometry data, picks the loaded
 * side from the sign of the total force, then runs SetCapacityAndDemand, which calls CalculateVcb.
 * The second constructor is for concrete whose bars prevent shear breakout: it skips the
 * calculation and leaves capacity unbounded. Spacing fields must be set before
 * SetCapacityAndDemand runs, because UseAlternateVbEqn reads them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The Summary attribute names the properties, plus LoadKey and UnityValue, that make up the
    /// summary row; renaming any of these properties must be matched there.
    /// </summary>
    [DisplayName( "Group Shear Breakout" )]
    [ Summary( "LoadKey", "Vu", "Avc", "Avco", "Psiec", "Psied", "Psic", "Psih", "Vb", "Phi", "PhiVcbg", "UnityValue" ) ]
    public class GroupShearBreakoutLS : AnchorageLS
    {
        private readonly AnchorACIDesignClass mDesignSpec;
        /// <summary>
        /// Stays a single space when the bars-prevent constructor is used, since only the first
        /// constructor asks the design spec for a phi condition.
        /// </summary>
        private readonly string mPhiCondition = " ";
        private double mPsiC;
        private readonly double mha;
        private readonly double mFc;
        private readonly double mda;
        private readonly double mle;
        private readonly double mHef;
        private double mVcbg;
        private double mAvc;
        private double mAvco;
        private double mPsiEC;
        private double mPsiED;
        private double mPsiH;
        private double mVb;
        private double mCa1;
        private double mCa1prime;
        private double mCa2min;
        private double mCa2max;
        private bool mThreeEdges;
        private bool mUsedAlternateVbEqn;
        private double mEccentricity;
        /// <summary>
        /// Fixed at construction and chosen by which constructor is called; it also switches the
        /// report template in mLocalReportPath.
        /// </summary>
        private readonly bool mBarsPreventBreakout;
        private readonly bool mWeldedToPlate;
        private readonly AnchorType mAnchorType;
        private readonly double mPlateT;
        /// <summary>
        /// Filled in SetCapacityAndDemand before CalculateVcb so that UseAlternateVbEqn sees it;
        /// true for any reinforcing setting other than NoReinforcing.
        /// </summary>
        private bool mReinfAtCorners;
        private readonly double mMinSpacing;
        private readonly double mMaxSpacing;
        private readonly int mBoltCount;
        private readonly bool mIsCase3;
        /// <summary>
        /// The bars-prevent case has its own template because none of the breakout values are
        /// computed for it.
        /// </summary>
        protected override string mLocalReportPath => mBarsPreventBreakout ?
            "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.GroupShearBreakoutPrevent.rdlc" :
            "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.GroupShearBreakoutLS.rdlc";

        /// <summary>
        /// Full calculation path; asserts that bars do not prevent breakout, so the second
        /// constructor must be used for that case.
        /// </summary>
        public GroupShearBreakoutLS( AnchorProblemParameters designInfo, Cartesian direction, ShearBreakoutData group,
            bool case3 ) : base( designInfo )
        {
            Debugging.AssertObject( designInfo, "anchor parameters sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( designInfo.AnchorDesign, "AnchorDesign sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( designInfo.Bolt, "Bolt sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( designInfo.Geometry, "Geometry sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( designInfo.Load, "Load sent to GroupShearBreakoutLS" );
            var concrete = designInfo.Concrete;
            Debugging.AssertObject( concrete, "Concrete sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( @group, "group sent to GroupShearBreakoutLS" );
            CodeText = "Shear Breakout Group (17.7.2)";
            mDesignSpec = designInfo.AnchorDesign;
            mPhiCondition = designInfo.AnchorDesign.PhiCondition( concrete, false );
            mDirection = direction;
            // The sign of the total force in this direction selects which side's group members,
            // edge distances, eccentricity and shear area are read from the ShearBreakoutData.
            mIsPositive = designInfo.Load.Force( mDirection ) > 0;
            mControllingBolts = group.GroupMembers( mIsPositive );
            mIsCase3 = case3;
            mha = concrete.thickness;
            mFc = concrete.fc;
            mda = designInfo.Bolt.GetDiameter();
            mHef = designInfo.Bolt.embedDepth;
            mle = mDesignSpec.le( mHef, mda );
            mWeldedToPlate = designInfo.Bolt.anchorsWelded;
            mPlateT = designInfo.Bolt.WeldedPlateThickness;
            mAnchorType = designInfo.Bolt.anchorType;
            // Spacing needs at least two anchors; MinBoltSpacing is static on AnchorGeometryClass,
            // while MaxBoltSpacing is read from this instance's geometry.
            if( mControllingBolts.Count > 1 )
            {
                mMinSpacing = AnchorGeometryClass.MinBoltSpacing(mControllingBolts);
                mMaxSpacing = designInfo.Geometry.MaxBoltSpacing(mControllingBolts);
            }
            else
            {
                // With one anchor, a maximum spacing of 0 adds nothing to the three-edge maximum
                // in CalculateVcb, and MaxValue is what UseAlternateVbEqn passes as the minimum
                // spacing.
                mMaxSpacing = 0.0;
                mMinSpacing = Double.MaxValue;
            }
            mBoltCount = group.GroupMembers( mIsPositive ).Count();
            mBarsPreventBreakout = concrete.BarsPreventShearBreakout;
            Debugging.AssertCondition( !mBarsPreventBreakout,
                "bars should not prevent breakout if you are going to use this constructor" );
            // Must stay last, since the calculation reads every field set above.
            SetCapacityAndDemand( designInfo.Bolt, designInfo.Geometry, designInfo.Load, concrete, group );
        }

        /// <summary>
        /// Used when bars prevent shear breakout: demand is still taken from the total force, but
        /// phi is 1 and capacity is Double.MaxValue, so this check cannot govern. mDesignSpec and
        /// the breakout fields stay at their defaults.
        /// </summary>
        public GroupShearBreakoutLS( AnchorLoadClass load, Cartesian direction, AnchorConcreteClass concrete,
            IEnumerable<AnchorGeometryBolt> bolts )
            : base( load )
        {
            Debugging.AssertObject( concrete, "Concrete sent to GroupShearBreakoutLS" );
            Debugging.AssertObject( bolts, "bolts sent to GroupShearBreakoutLS" );
            Debugging.AssertCondition( bolts.Any(), "should be some bolts in GroupShearBreakoutLS" );
            mBarsPreventBreakout = concrete.BarsPreventShearBreakout;
            Debugging.AssertCondition( mBarsPreventBreakout,
                "bars should prevent breakout if you are going to use this constructor" );
            mControllingBolts = bolts.ToList();
            mDirection = direction;
            // Demand is kept positive; the sign is held separately in mIsPositive and restored by
            // Vu.
            Demand = Math.Abs( load.Force( mDirection ) );
            mIsPositive = load.Force( mDirection ) > 0.0;
            Phi = 1.0;
            NominalCapacity = Double.MaxValue;
            mIsCase3 = false;
        }


        /// <summary>
        /// Phi, eccentricity, ψc,V and the corner-reinforcing flag are set first because
        /// CalculateVcb uses them.
        /// </summary>
        private void SetCapacityAndDemand( AnchorBoltClass bolt, AnchorGeometryClass geometry, AnchorLoadClass load,
            AnchorConcreteClass oConcrete, ShearBreakoutData group )
        {
            Phi = mDesignSpec.GetPhiFactor( oConcrete, false );
            mEccentricity = group.Eccentricity( mIsPositive );
            mPsiC = mDesignSpec.CrackedConcShearFactor( oConcrete.ShearReinforcing, oConcrete.isUncracked );
            mReinfAtCorners = oConcrete.ShearReinforcing != ShearReinforcing.NoReinforcing;
            CalculateVcb( group );
            // Demand on the controlling anchors comes from the load object, given the number of
            // bolts in this direction and whether case 3 applies.
            double maxLoad = load.Force( mControllingBolts, mDirection,
                geometry.NumberOfBolts( mDirection ), IsCase3 );
            Demand = Math.Abs( maxLoad );
            // NominalCapacity is the unfactored group strength; the factored value reported as
            // PhiVcbg is read from the base Strength.
            NominalCapacity = mVcbg;
        }

        /// <summary>
        /// Builds Vcbg = (Avc/Avco)·ψec,V·ψed,V·ψc,V·ψh,V·Vb for the loaded side and keeps every
        /// term in a field for the report.
        /// </summary>
        private void CalculateVcb( ShearBreakoutData data )
        {
            mCa1 = data.GroupCa1(mIsPositive);
            mCa2min = data.GroupCa2Min(mIsPositive);
            mCa2max = data.GroupCa2Max(mIsPositive);
            // When the far side edge lies at or beyond 1.5·Ca1 (less tolerance, so rounding just
            // under still counts), Ca2max is replaced by Ca2min. Example: Ca1 = 10, Ca2max = 16 ≥
            // 15, so Ca2max takes Ca2min, and the three-edge step below uses that smaller value.
            if (mCa2max >= 1.5 * mCa1 - DoubleUtility.Tolerance)
            {
                mCa2max = mCa2min;
            }
            // Ca1 is used unchanged unless the group is bounded on three sides.
            mCa1prime = mCa1;
            mThreeEdges = data.GroupThreeEdges(mIsPositive, mha);
            if (mThreeEdges)
            {
                // Ca1' = min(Ca1, max(Ca2max/1.5, ha/1.5, s/3)). Example: Ca1 = 20, Ca2max = 9, ha
                // = 12, s = 6 gives max(6, 8, 2) = 8, so Ca1' = 8.
                var ccTemp = new[] { mCa2max / 1.5, mha / 1.5, mMaxSpacing / 3.0 };
                double ca1PrimeCalc = DoubleUtility.Max(ccTemp);
                mCa1prime = Math.Min(mCa1, ca1PrimeCalc);
            }

            // Every factor from here on uses Ca1' so that Avco, ψ factors and Vb all refer to the
            // same edge distance.
            mAvco = mDesignSpec.Avco(mCa1prime);
            Debugging.AssertCondition(mAvco > 0.0, "Avco must be positive");
            mAvc = data.GroupShearArea(mIsPositive);
            Debugging.AssertCondition(mAvc > 0.0, "Avc must be positive");
            int boltsInGroup = data.GroupMembers(mIsPositive).Count;
            // Caps the area ratio Avc/Avco at the anchor count. Example: 2 anchors, Avco = 100,
            // Avc = 250 gives Avc = 200 and a ratio of 2.
            if (mAvc > boltsInGroup * mAvco)
            {
                mAvc = boltsInGroup * mAvco;
            }
            mPsiED = mDesignSpec.EdgeShearFactor(mCa1prime, mCa2min);
            mPsiEC = mDesignSpec.EccentricShearFactor(mEccentricity, mCa1prime);
            mPsiH = mDesignSpec.ConcreteThicknessFactor(mCa1prime, mha);
            // Only Ca2min is passed; the other conditions come from fields set in the constructor.
            mUsedAlternateVbEqn = this.UseAlternateVbEqn(mCa2min);
            VbCalc = mDesignSpec.Vb(mda, mCa1prime, mFc, mle, mUsedAlternateVbEqn);
            VbLimit = mDesignSpec.VbLimit(mCa1prime, mFc);
            // Both candidates stay visible as VbCalc and VbLimit so the report can show which one
            // governed.
            mVb = Math.Min(VbCalc, VbLimit);
            mVcbg = (mAvc/mAvco)*mPsiEC*mPsiED*mPsiC*mPsiH*mVb;
        }

        /// <summary>
        /// The literal true is passed unchanged on every call, so whatever that argument controls
        /// never varies here.
        /// </summary>
        private bool UseAlternateVbEqn( double ca2 )
        {
            return mDesignSpec.QualifiesForAlternateVbEqn( mWeldedToPlate, mAnchorType, mPlateT, mda, mHef, true,
                mReinfAtCorners, mMinSpacing, ca2 );
        }

        /// <summary>
        /// Counted again from the group rather than from mControllingBolts; it stays 0 when the
        /// bars-prevent constructor is used.
        /// </summary>
        public int BoltCount => mBoltCount;

        public bool BarsPreventBreakout => mBarsPreventBreakout;

        [Description( "Distance between anchors in a row" )]
        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double MaxSpacing => mMaxSpacing;

        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Description( "Anchor embed depth" )]
        public double hef => mHef;

        /// <summary>
        /// Three times the embed depth, exposed only for the report.
        /// </summary>
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        public double hef3 => mHef * 3;

        public string PhiCondition => mPhiCondition;

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Description( "Minimum distance to edge in shear direction" )]
        public double Ca1 => mCa1;

        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Description( "Reduced Ca1 if anchor is influenced by three boundaries" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Ca1Prime => mCa1prime;

        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Description( "Minimum distance to edge perpendicular to shear direction, or 1.5*Ca1" )]
        public double Ca2min => mCa2min;

        [Description( "Max distance to edge perpendicular to shear direction, or 1.5*Ca1" )]
        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Ca2max => mCa2max;

        public bool ThreeEdgeCheck => mThreeEdges;

        /// <summary>
        /// Report wording for the result of the three-edge test in CalculateVcb.
        /// </summary>
        public string ThreeEdgeString
        {
            get
            {
                if( mThreeEdges )
                {
                    return "Section is narrow and thickness is limited.";
                }

                return "Section is not narrow and/or thickness is not limited.";
            }
        }

        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Description( "Pedestal thickness" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double ha => mha;

        [Description( "Shear failure area on pedestal for group" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.AREA_SMALL_UNIT )]
        public double Avc => mAvc;

        [Description( "Projected shear failure area of single anchor" )]

        [Units( ETUnit.AREA_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Avco => mAvco;

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Description( "Eccentricity in shear load" )]
        [DisplayName( "e'v" )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double eV => mEccentricity;

        [Units( ETUnit.UNITLESS_UNIT )]
        [Description( "Modification factor for eccentricity" )]
        [Format( ETUnitFormat.FIXED_UNIT, 3 )]
        [DisplayName( "ψec,V" )]
        public double Psiec => mPsiEC;

        [Units( ETUnit.UNITLESS_UNIT )]
        [Description( "Modification factor for edge effects" )]
        [Format( ETUnitFormat.FIXED_UNIT, 3 )]
        [DisplayName( "ψed,V" )]
        public double Psied => mPsiED;

        [Units( ETUnit.UNITLESS_UNIT )]
        [Format( ETUnitFormat.FIXED_UNIT, 1 )]
        [Description( "Modification factor for cracked concrete" )]
        [DisplayName( "ψc,V" )]
        public double Psic => mPsiC;

        [DisplayName( "ψh,V" )]
        [Description( "Modification factor for pedestal thickness" )]
        [Format( ETUnitFormat.FIXED_UNIT, 3 )]
        [Units( ETUnit.UNITLESS_UNIT )]
        public double Psih => mPsiH;

        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Description( "Anchor diameter" )]
        public double dia => mda;

        [Description( "Concrete compressive strength" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.STRESS_UNIT )]
        public double Fc => mFc;

        [Description( "Load bearing length of anchor" )]
        [Units( ETUnit.LENGTH_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double le => mle;

        public bool UsedAlternateVbEqn => mUsedAlternateVbEqn;

        /// <summary>
        /// Report wording showing whether Vb came from the alternate equation.
        /// </summary>
        public string ConditionMet
        {
            get
            {
                if( mUsedAlternateVbEqn )
                {
                    return "Conditions are met, use 17.7.2.2.2";
                }

                return "Conditions are not met, use 17.7.2.2.1";
            }
        }

        /// <summary>
        /// Set only in CalculateVcb; stays 0 in the bars-prevent case.
        /// </summary>
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.FORCE_UNIT )]
        [Description( "Basic concrete breakout of a single anchor" )]
        public double VbCalc { get; private set; } = 0.0;

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Description( "Basic concrete breakout of a single anchor" )]
        [Units( ETUnit.FORCE_UNIT )]
        public double VbLimit { get; private set; } = 0.0;

        [Units( ETUnit.FORCE_UNIT )]
        [Description( "Basic concrete breakout of a single anchor" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Vb => mVb;

        [Description( "Controlling anchor group's concrete breakout strength in shear" )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [DisplayName( "ϕVcbg" )]
        [Units( ETUnit.FORCE_UNIT )]
        public double PhiVcbg => Strength;

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.FORCE_UNIT )]
        [Description( "Shear demand on anchor group" )]
        public double Vu => mIsPositive ? Demand : -Demand;

        /// <summary>
        /// Returns a single space instead of an empty string when case 3 does not apply.
        /// </summary>
        public string Case3Note => IsCase3 ? "(Case 3 controls see ACI 318-19 Fig. R17.7.2.1b)" : " ";

        /// <summary>
        /// Always false for the bars-prevent constructor.
        /// </summary>
        public bool IsCase3 => mIsCase3;
    }
}

/*
 * Checks concrete breakout of a single anchor in tension for one load case. The constructor reads
 * the per-anchor demand, phi factor, seismic reduction, embedment, concrete strength and cracking
 * factor from the problem parameters. SetCapacity then decides whether the single-anchor check
 * applies, which it does not when the design treats the bolts as a tension group. When it applies,
 * every tension bar is evaluated, the weakest one governs, and its intermediate values are kept in
 * fields for the read-only properties. mLocalReportPath picks one of three report layouts from
 * Applies and BarsPreventBreakout.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using IXRARIX.Core;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    // 17.6.2 for single
    [DisplayName("Single Tension Breakout")]
    [Summary(new string[] { "LoadKey", "Tu", "Anc", "Anco", "SeismicReduction", "Psied", "Psic", "Nb", "Phi", "PhiNcb", "UnityValue" })]
    public class SingleTensionBreakoutLS : AnchorageLS
    {
        public SingleTensionBreakoutLS(AnchorProblemParameters designInfo) : base(designInfo)
        {
            Debugging.AssertObject(designInfo, "anchor parameters sent to SingleTensionBreakoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, "AnchorDesign sent to SingleTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to SingleTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to SingleTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to SingleTensionBreakoutLS");
            AnchorConcreteClass oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to SingleTensionBreakoutLS");

            CodeText = "Tension Breakout Single (17.6.2)";
            // The Z load is shared evenly among the bolts counted in Z; for example, 12 over 4
            // bolts gives 3 per anchor.
            Demand = designInfo.Load.nZ / designInfo.Geometry.NumberOfBolts(Cartesian.Z);

            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, true);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, true);
            mSeismicReduction = designInfo.AnchorDesign.SeismicTensionFactor(designInfo.Load.categoryCOrHigher, designInfo.Load.ContainsSeismicLoads);

            // The seismic factor can only scale capacity down, so it must lie in (0, 1];
            // SetCapacity multiplies the governing capacity by it.
            Debugging.AssertCondition(this.mSeismicReduction <= 1 && this.mSeismicReduction > 0, "SingleTensionBreakoutLS requires SeismicReduction between 0 and 1");

            mHef = designInfo.Bolt.embedDepth;       
            Debugging.AssertCondition(mHef > 0, "SingleTensionBreakoutLS requires Hef > 0");
            mFc = oConcrete.fc;      
            Debugging.AssertCondition(mFc > 0, "SingleTensionBreakoutLS requires Fc > 0");            
            mKc = 24.0;            
            // Uncracked concrete gets a cracking factor of 1.25 and cracked concrete gets 1.0; kc
            // above is fixed at 24 for every anchor type.
            mPsiC = oConcrete.isUncracked ? 1.25 : 1.0;
            // Together with the maximum spacing and hef, this count decides group versus single
            // behaviour in SetCapacity.
            mTotalBoltCount = designInfo.Geometry.tensionBars.Count;

            mBarsPreventBreakout = oConcrete.BarsPreventTensionBreakout;
            mMaxSpacing = designInfo.Geometry.MaxTensionBoltSpacing();
            // Must run last, because it reads mTotalBoltCount, mMaxSpacing, mHef, mFc, mKc, mPsiC
            // and mSeismicReduction, all of which are set above.
            SetCapacity(designInfo, oConcrete);
        }

        // Sets Applies and NominalCapacity and fills the controlling-anchor fields; when bars
        // prevent breakout, NominalCapacity is set to Double.MaxValue instead of being computed.
        private void SetCapacity(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete)
        {
            Applies = !designInfo.AnchorDesign.IsTensionGroup(mTotalBoltCount, mMaxSpacing, mHef);

            if (Applies)
            {
                if (!mBarsPreventBreakout)
                {
                    // Starts at Double.MaxValue so the first bar evaluated always becomes the
                    // controlling one; the assert after the loop checks that at least one bar was
                    // evaluated.
                    double lcapacity = Double.MaxValue;
                    for (int i = 0; i < designInfo.Geometry.tensionBars.Count; ++i)
                    {
                        IPoint3D anchor = designInfo.Geometry.tensionBars[i];
                        double lhef = mHef;

                        bool ThreeOrMoreEdges = designInfo.Geometry.IsCloseToThreeBoundaries(anchor, mHef, out double maxSideDistance);
                        if (ThreeOrMoreEdges)
                        {
                            Debugging.AssertCondition(maxSideDistance > 0, "max side distance should be greater than zero here.");
                            // Near three or more edges, the depth used is the largest side
                            // distance divided by 1.5, never above hef; side distance 9 and hef 8
                            // give min(6, 8) = 6.
                            lhef = Math.Min(maxSideDistance / 1.5, mHef);
                        }
                        Debugging.AssertCondition(lhef > 0, "SingleTensionBreakoutLS requires hef' > 0");

                        // Both areas use the reduced depth, so the ratio Anc/Anco measures how
                        // much of this anchor's projected area the boundaries leave.
                        double lAnco = designInfo.AnchorDesign.Anco(lhef);
                        double lAnc = designInfo.Geometry.SingleAncBoundaryArea(anchor, lhef);
                        // Ca1 distances are read by the same index as tensionBars, so both lists
                        // must have the same order and length.
                        double lCa1 = designInfo.Geometry.tensionBarCa1Distances[i];
                        Debugging.AssertCondition(lCa1 > 0, "SingleTensionBreakoutLS requires Ca,min > 0");

                        double lEdgeEffect = designInfo.AnchorDesign.EdgeEffectTensionFactor(lCa1, lhef);
                        // The out flag reports whether Nb used its alternate equation; it is kept
                        // only for the controlling anchor.
                        double lNbEqn = designInfo.AnchorDesign.Nb(lhef, designInfo.Bolt.anchorType, mKc, mFc, out bool usedAlternateEqn);
                        // For example, Anc/Anco 0.75, edge factor 0.9, cracking factor 1.25 and Nb
                        // 20 give 0.75 x 0.9 x 1.25 x 20 = 16.875.
                        double lUncappedCapacity = (lAnc / lAnco) * lEdgeEffect * mPsiC * lNbEqn;
                        // Strict less-than keeps the first bar on ties, and all intermediates are
                        // overwritten together so they always describe the same anchor.
                        if (lUncappedCapacity < lcapacity)
                        {
                            lcapacity = lUncappedCapacity;
                            this.mAnc = lAnc;
                            this.mAnco = lAnco;
                            this.mPsiED = lEdgeEffect;
                            this.mNb = lNbEqn;
                            // Reset whenever a new anchor governs, so Camax reports
                            // double.MinValue unless the controlling anchor is near three edges.
                            this.mCaMax = double.MinValue;
                            this.mThreeOrMoreEdges = ThreeOrMoreEdges;
                            if (mThreeOrMoreEdges)
                            {
                                this.mCaMax = maxSideDistance;
                            }
                            this.mHefPrime = lhef;
                            this.mCa_min = lCa1;
                            this.mControllingIndex = i;
                            this.mUsedAlternateNbEqn = usedAlternateEqn;
                        }
                    }
                    Debugging.AssertCondition(lcapacity < Double.MaxValue, "didn't calculate a single anchor tension capacity");
                    // The seismic reduction is applied once, to the governing value; continuing
                    // the example, 16.875 times 0.75 gives about 12.66.
                    NominalCapacity = lcapacity * mSeismicReduction;
                }
                else
                {
                    NominalCapacity = Double.MaxValue;
                }
                // In the bars-prevent branch the loop never runs, so mControllingIndex keeps its
                // default 0 and the first tension bar is recorded.
                mControllingBolts.Add(designInfo.Geometry.tensionBars[mControllingIndex]);
            }
        }

        public int BoltCount { get { return mTotalBoltCount; } }

        [Format(ETUnitFormat.FIXED_UNIT, 1), Units(ETUnit.UNITLESS_UNIT)]
        public double kc { get { return mKc; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.STRESS_UNIT), Description("Concrete compressive strength")]
        public double Fc { get { return mFc; } }


        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double MaxSpacing { get { return mMaxSpacing; } }

        
        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.AREA_SMALL_UNIT), Description("Tension failure area on pedestal")]
        public double Anc { get { return mAnc; } }


        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.LENGTH_SMALL_UNIT), Description("Anchor embed depth")]
        public double hef { get { return mHef; } }


        [Units(ETUnit.LENGTH_SMALL_UNIT), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double hef3 { get { return mHef*3; } }


        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.LENGTH_SMALL_UNIT), Description("Maximum distance to controlling edges")]
        public double Camax { get { return mCaMax; } }

        [Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.LENGTH_SMALL_UNIT), Description("Effective anchor embed depth")]
        public double hefPrime { get { return mHefPrime; } }


        [Description("Projected failure area for anchor in tension"), Format(ETUnitFormat.NICE_UNIT, -1), Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anco{ get { return mAnco; } }


        [Format(ETUnitFormat.NICE_UNIT, -1), Description("Minimum distance to edge"), Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Camin { get { return mCa_min; } }


        [Description("Seismic reduction factor"), DisplayName("ψe")]
        [Format(ETUnitFormat.FIXED_UNIT, 2), Units(ETUnit.UNITLESS_UNIT)]
        public double SeismicReduction { get { return mSeismicReduction; } }


        [DisplayName("ψed,N"), Units(ETUnit.UNITLESS_UNIT)]
        [Description("Modification factor for edge effects"), Format(ETUnitFormat.FIXED_UNIT, 3)]
        public double Psied { get { return mPsiED; } }


        [Units(ETUnit.UNITLESS_UNIT), Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Description("Modification factor for cracked concrete"), DisplayName("ψc,N")]
        public double Psic { get { return mPsiC; } }


        [Units(ETUnit.FORCE_UNIT), Description("Basic concrete breakout for single anchor in tension"), Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Nb { get { return mNb; } }


        [Format(ETUnitFormat.NICE_UNIT, -1), DisplayName("ϕNcb")]
        [Description("Concrete breakout strength for single anchor in tension"), Units(ETUnit.FORCE_UNIT)]
        public double PhiNcb { get { return Strength; } }


        [Units(ETUnit.FORCE_UNIT), Format(ETUnitFormat.NICE_UNIT, -1), Description("Tension demand on single anchor")]
        public double Tu { get { return Demand; } }


        public bool BarsPreventBreakout
        {
            get { return mBarsPreventBreakout; }
        }

        public string PhiCondition
        {
            get { return mPhiCondition; }
        }

        public bool ThreeEdgeCheck
        {
            get { return mThreeOrMoreEdges; }
        }

        public bool UsedAlternateNbEqn
        {
            get { return mUsedAlternateNbEqn; }
        }

        protected override string mLocalReportPath
        {
            get
            {
                // The not-applicable layout takes precedence, so the prevent layout is shown only
                // when the single-anchor check applies.
                if (!Applies)
                {
                    return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.SingleTensionBreakoutNA.rdlc";
                }
                if (!mBarsPreventBreakout)
                {
                    return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.SingleTensionBreakoutLS.rdlc";
                }
                return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.SingleTensionBreakoutPrevent.rdlc";
            }
        }

        private readonly int mTotalBoltCount;
        private readonly double mHef;
        private readonly double mKc;
        private readonly double mFc;

        // Fields without readonly are written in SetCapacity for the controlling anchor and keep
        // their defaults when the check does not apply or bars prevent breakout.
        private double mAnc;
        private bool mThreeOrMoreEdges;
        private double mCaMax;
        private double mHefPrime;
        private double mAnco;
        private readonly double mMaxSpacing;
        private double mCa_min;
        private double mPsiED;
        private readonly double mPsiC;
        private double mNb;
        private int mControllingIndex;

        private bool mUsedAlternateNbEqn;
        private readonly bool mBarsPreventBreakout;

        private readonly string mPhiCondition;
        private readonly double mSeismicReduction;
    }
}

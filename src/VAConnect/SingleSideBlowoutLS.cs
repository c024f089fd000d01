/*
 * Computes side-face blowout capacity for a single headed anchor in tension by checking each
 * tension bar and keeping the weakest one. The constructor stores the per-bolt demand and the
 * anchor and concrete data, then SetCapacity calls SingleNsb, which computes Nsb for every bar
 * that is deep enough for its edge distance and scales it by ψp from the Ca2/Ca1 ratio. A null
 * result, from hooked anchors or from no bar qualifying, marks the check as not applicable. mCa1
 * and mCa2 act as shared scratch state: SingleNsb overwrites them bar by bar, and SetCapacity
 * resets them to the controlling bar's values. mAlpha and mPsiPerp are recomputed from them on
 * every read.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// This is the Demand-Capacity model for the Single Bolt Side Blowout Limit State.
    /// </summary>
    [DisplayName("Single Side Blowout")]
    [Summary("LoadKey",
             "Tu",
             "Ca1",
             "Ca2",
             "Nsb",
             "SeismicReduction",
             "Phi",
             "PhiNsb",
             "UnityValue")]
    public class SingleSideBlowoutLS : AnchorageLS
    {
        private readonly string mBoltType;
        private readonly double mDia;

        /// <summary>
        /// Minimum distance to edge
        /// </summary>
        private double mCa1;

        /// <summary>
        /// Minimum distance to edge (perpendicular to Ca1), or 1.5*Ca1
        /// </summary>
        private double mCa2;
        private readonly double mHef;
        private readonly bool mIsHooked;
        private readonly double mAbrg;
        private readonly double mFc;
        private readonly string mPhiCondition;
        private readonly double mSeismicReduction;

        /// <summary>
        /// Index into geometry.tensionBars of the bar that governs, or of the bar closest to an
        /// edge when the check does not apply.
        /// </summary>
        private int mControllingBolt;
        /// <summary>
        /// Set by GetBearingArea through its out parameter and only used to choose BearingAreaMsg.
        /// </summary>
        private readonly bool mBadBearingArea;

        private double mAlpha
        {
            get
            {
                Debugging.AssertCondition(mCa1 > 0, "Ca1 must be positive");
                // Ca2/Ca1 clamped to the range 1 to 3; for example Ca2 6 and Ca1 4 give 1.5, and
                // Ca2 15 and Ca1 4 give 3.
                return Math.Min(Math.Max(mCa2/mCa1, 1), 3);
            }
        }

        private double mPsiPerp
        {
            // Ranges from 0.5 at alpha 1 to 1.0 at alpha 3; alpha 1.5 gives 0.625.
            get { return 0.25*(1 + mAlpha); }
        }

        protected override string mLocalReportPath
        {
            get
            {
                if (!Applies)
                {
                    return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.SingleSideBlowoutNA.rdlc";
                }
                return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.SingleSideBlowoutLS.rdlc";
            }
        }

        public SingleSideBlowoutLS(AnchorProblemParameters designInfo)
            : base(designInfo)
        {
            mBoltType = " ";
            Debugging.AssertObject(designInfo, "anchor parameters sent to SingleSideBlowoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, "AnchorDesign sent to SingleSideBlowoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to SingleSideBlowoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to SingleSideBlowoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to SingleSideBlowoutLS");
            var oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to SingleSideBlowoutLS");

            CodeText = "Side-Face Blowout Single (17.6.4.1)";
            double boltCount = designInfo.Geometry.NumberOfBolts(Cartesian.Z);
            Debugging.AssertCondition(boltCount > 0, "SingleSideBlowoutLS requires at least one bolt");
            // Demand is the group Z tension split evenly over the bolts, for example 20 over 4
            // bolts gives 5 per bolt.
            Demand = designInfo.Load.nZ/boltCount;
            mBoltType = designInfo.Bolt.anchorTypeName;
            mDia = designInfo.Bolt.GetDiameter();
            mHef = designInfo.Bolt.embedDepth;
            Debugging.AssertCondition(mHef > 0, "SingleSideBlowoutLS requires Hef > 0.");
            mIsHooked = designInfo.Bolt.IsAnchorHooked();
            mFc = oConcrete.fc;
            Debugging.AssertCondition(mFc > 0, "SingleSideBlowoutLS requires mFc > 0.");
            mAbrg = designInfo.Bolt.GetBearingArea(out mBadBearingArea);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, true);
            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, true);
            mSeismicReduction = designInfo.AnchorDesign.SeismicTensionFactor(designInfo.Load.categoryCOrHigher,
                                                                             designInfo.Load.ContainsSeismicLoads);
            Debugging.AssertCondition(mSeismicReduction <= 1 && mSeismicReduction > 0, "SingleSideBlowoutLS requires SeismicReduction between 0 and 1");
            // Runs last because SingleNsb reads mIsHooked, mHef, mAbrg and mFc, all assigned
            // above.
            SetCapacity(designInfo.AnchorDesign, designInfo.Geometry);
        }

        private void SetCapacity(AnchorACIDesignClass spec, AnchorGeometryClass geometry)
        {
            var nSB = SingleNsb(spec, geometry);
            Applies = nSB != null;
            if (Applies)
            {
                // Restores the controlling bar's edge distances, since the loop in SingleNsb
                // leaves them at the last bar it examined.
                mCa1 = geometry.tensionBarCa1Distances[mControllingBolt];
                mCa2 = geometry.tensionBarCa2Distances[mControllingBolt];
                // The seismic factor is applied here, so the Nsb property reports the value after
                // both ψp and ψe.
                NominalCapacity = ((double) nSB)*mSeismicReduction;
            }
            else
            {
                // No qualifying bar, so Ca1 falls back to the smallest tension edge distance and
                // that bar becomes the controlling one.
                mCa1 = geometry.MinTensionEdgeCa1(out mControllingBolt);
            }

            // Adds the controlling bar in both branches, so the report always names one bar.
            mControllingBolts.Add(geometry.tensionBars[mControllingBolt]);
        }

        private double? SingleNsb(AnchorACIDesignClass spec, AnchorGeometryClass geometry)
        {
            double? nSB = null;
            // Hooked anchors skip the loop and return null, which makes the check not applicable.
            if (!mIsHooked)
            {
                for (var bolt = 0; bolt < geometry.tensionBars.Count; bolt++)
                {
                    mCa1 = geometry.tensionBarCa1Distances[bolt];
                    // Only bars with hef greater than 2.5 Ca1 are checked; with hef 12, Ca1 4
                    // qualifies (10 < 12) and Ca1 5 does not (12.5).
                    if (mHef > mCa1*2.5)
                    {
                        var nSBb = spec.Nsb(mCa1, mAbrg, mFc);
                        // mCa2 must be set before mPsiPerp is read on the next line, because ψp is
                        // derived from the current mCa1 and mCa2.
                        mCa2 = geometry.tensionBarCa2Distances[bolt];
                        nSBb *= mPsiPerp;

                        // The first qualifying bar seeds the minimum, and a later bar replaces it
                        // only when strictly weaker, so ties keep the earlier bar.
                        if (nSB == null || nSBb < nSB)
                        {
                            nSB = nSBb;
                            mControllingBolt = bolt;
                        }
                    }
                }
            }
            return nSB;
        }

        public string IsHooked
        {
            get { return !mIsHooked ? "OK" : "Anchors are hooked, side face blowout does not apply."; }
        }

        public string PhiCondition
        {
            get { return mPhiCondition; }
        }

        public string BoltType
        {
            get { return mBoltType; }
        }

        /// <summary>
        ///     Minimum distance to edge
        /// </summary>
        [Description("Minimum distance to edge")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Ca1
        {
            get { return mCa1; }
        }

        /// <summary>
        ///     Minimum distance to edge (perpendicular to Ca1), or 1.5*Ca1
        /// </summary>
        [Description("Minimum distance to edge (perpendicular to Ca1), or 1.5*Ca1")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Ca2
        {
            get { return mCa2; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Alpha
        {
            get { return mAlpha; }
        }

        /// <summary>
        ///     Bolt diameter
        /// </summary>
        [Description("Bolt diameter")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double dia
        {
            get { return mDia; }
        }

        /// <summary>
        ///     Effective embed depth
        /// </summary>
        [Description("Effective embed depth")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Hef
        {
            get { return mHef; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Hef_over_Ca1
        {
            get
            {
                Debugging.AssertCondition(mCa1 > 0, "Ca1 must be positive");
                // Ratio shown in the report to explain the 2.5 depth-to-edge test.
                return mHef/mCa1;
            }
        }

        /// <summary>
        /// Bearing head's area
        /// </summary>
        [Description("Bearing head's area")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Abrg
        {
            get { return mAbrg; }
        }

        public string BearingAreaMsg
        {
            // A single space is returned when the bearing area is valid, so the report field is
            // not empty.
            get { return mBadBearingArea ? "Invalid combination of Anchor Type, Nut Type, and Anchor Diameter" : " "; }
        }

        /// <summary>
        ///     Concrete compressive strength
        /// </summary>
        [Description("Concrete compressive strength")]
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fc
        {
            get { return mFc; }
        }

        [Description("Seismic reduction factor")]
        [DisplayName("ψe")]
        [Format(ETUnitFormat.FIXED_UNIT, 2)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double SeismicReduction
        {
            get { return mSeismicReduction; }
        }

        [DisplayName("ψp")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        public double PsiPerp
        {
            get { return mPsiPerp; }
        }

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Tu
        {
            get { return Demand; }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Nsb
        {
            get { return NominalCapacity; }
        }

        [DisplayName("ϕNsb")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Side-face blowout strength for single anchor")]
        public double PhiNsb
        {
            get { return Strength; }
        }
    }
}

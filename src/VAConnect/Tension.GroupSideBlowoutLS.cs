/*
 * Works out side-face blowout strength for groups of headed, non-hooked tension anchors set close
 * to a pedestal edge. GroupNsbg checks every side of the pedestal boundary and gathers the tension
 * bars near that side. Among the sides that hold a qualifying group, it keeps the one with the
 * lowest group capacity. As a side effect it records that group's edge distance, spacings,
 * single-anchor Nsb and controlling bolts in fields. SetCapacityAndDemand then sets Applies from
 * whether any side qualified. When a side qualifies, it applies the seismic factor to the capacity
 * and gives the group a share of the total tension in proportion to its bolt count. Applies also
 * chooses which report layout is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    [Summary("LoadKey", "Tu", "Ca1", "s", "Nsb", "SeismicReduction", "Phi", "PhiNsbg", "UnityValue")]
    [DisplayName("Group Side Blowout")]
    public class GroupSideBlowoutLS : AnchorageLS
    {
        private double mOutSideSpacing;

        private double mAnchorSpacing;

        private int mBoltCount;

        private readonly String mBoltType;

        private readonly double mdia;

        private double mSeismicReduction;

        private double mCa1;

        private double mNsb;

        private readonly bool mIsHooked;

        private readonly double mFc;

        private readonly double mAbrg;

        private readonly double mHef;

        private readonly string mPhiCondition;

        private readonly bool mBadBearingArea;

        protected override string mLocalReportPath
        {
            get
            {
                // When no side qualified, the "not applicable" layout is used. In that case Ca1,
                // Nsb and the spacing fields keep their default zeros.
                return Applies
                    ? "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.GroupSideBlowoutLS.rdlc"
                    : "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.GroupSideBlowoutNA.rdlc";
            }
        }

        public GroupSideBlowoutLS(AnchorProblemParameters designInfo) : base(designInfo)
        {
            Debugging.AssertObject(designInfo,
                "anchor parameters sent to GroupSideBlowoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign,
                "AnchorDesign sent to GroupSideBlowoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to GroupSideBlowoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to GroupSideBlowoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to GroupSideBlowoutLS");
            AnchorConcreteClass oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to GroupSideBlowoutLS");
            CodeText = "Side-Face Blowout Group (17.6.4.2)";

            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, true);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, true);
            mIsHooked = designInfo.Bolt.IsAnchorHooked();
            mHef = designInfo.Bolt.embedDepth;
            Debugging.AssertCondition(mHef > 0, "GroupSideBlowoutLS requires Hef > 0.");
            mBoltType = designInfo.Bolt.anchorTypeName;
            mdia = designInfo.Bolt.GetDiameter();
            mAbrg = designInfo.Bolt.GetBearingArea(out mBadBearingArea);
            mFc = oConcrete.fc;
            Debugging.AssertCondition(mFc > 0, "GroupSideBlowoutLS requires mFc > 0.");

            // This runs after mIsHooked, mHef, mAbrg and mFc are set, because the group search
            // reads all of them.
            SetCapacityAndDemand(designInfo, oConcrete);

        }

        private void SetCapacityAndDemand(AnchorProblemParameters designInfo,
            AnchorConcreteClass oConcrete)
        {
            // The search must run before the count below, because it replaces mControllingBolts
            // with the governing side's bolts.
            double? dOptionalValue = GroupNsbg(designInfo.AnchorDesign, designInfo.Geometry);
            Applies = dOptionalValue != null;
            if (Applies)
            {
                mSeismicReduction = designInfo.AnchorDesign.SeismicTensionFactor(
                    designInfo.Load.categoryCOrHigher, designInfo.Load.ContainsSeismicLoads);
                // The seismic factor is only looked up when the check applies. Otherwise
                // SeismicReduction stays 0.
                NominalCapacity = dOptionalValue.Value*mSeismicReduction;
                mBoltCount = mControllingBolts.Count;
                Debugging.AssertCondition(mBoltCount>1, 
                    "should be more than one bolt in group at this point");
                int iTotalBolts = designInfo.Geometry.NumberOfBolts(Cartesian.Z);
                Debugging.AssertCondition(iTotalBolts >= mBoltCount,
                    "should be at least as many bolts in connection");
                double dDemandFactored = designInfo.Load.nZ;
                // The demand is split evenly per bolt across all tension bolts. For example, 2
                // controlling bolts of 4, with nZ 40, gives 2 × 40 / 4 = 20.
                Demand = mBoltCount*dDemandFactored/iTotalBolts;
            }
        }

        /// <summary>
        /// Returns null when the anchors are hooked or when no side has at least two near-edge
        /// bolts with nonzero spread along it. Otherwise it returns the smallest side capacity
        /// found.
        /// </summary>
        private double? GroupNsbg(AnchorACIDesignClass spec, AnchorGeometryClass oGeometry)
        {
            double? dReturn = null;
            if (!mIsHooked)
            {
                // It relies on the inherited controlling set still being empty on entry. It is
                // replaced only when a governing side is found.
                Debugging.AssertCondition(mControllingBolts.Count==0,
                    "shouldn't be any bolts yet");
                for (int i = 0; i < oGeometry.pedestalBoundary.SideCount; i++)
                {
                    List<AnchorGeometryBolt> colBolts = new List<AnchorGeometryBolt>();
                    double dCa1 = double.MaxValue;
                    ILine3D oLine = oGeometry.pedestalBoundary.Side(i);
                    for (int j = 0; j < oGeometry.tensionBars.Count; j++)
                    {
                        AnchorGeometryBolt oBolt = oGeometry.tensionBars[j];
                        double dDist = oLine.ShortestDistanceToInfiniteLine(oBolt);
                        // A bolt counts as near this side when its distance to the side's infinite
                        // line is less than hef / 2.5. For example, with hef 12, a distance of 4
                        // (2.5 × 4 = 10) qualifies and a distance of 5 (12.5) does not. dCa1 ends
                        // up as the smallest qualifying distance.
                        if ((mHef > (dDist*2.5)))
                        {
                            colBolts.Add(oBolt);
                            if (dDist < dCa1)
                                dCa1 = dDist;
                        }
                    }

                    // A single near-edge bolt is not a group, so the side is skipped.
                    if (colBolts.Count > 1)
                    {
                        Debugging.AssertCondition(dCa1 > 0 && dCa1 < double.MaxValue, 
                            "should have ca1 greater than zero here");
                        // If all gathered bolts share the same coordinate along the side, the
                        // spread is 0 and the side is skipped.
                        double dS = FindOutSideSpacing(oLine, colBolts);
                        if (dS > 0)
                        {
                            double dNsb = spec.Nsb(dCa1, mAbrg, mFc);
                            Debugging.AssertCondition(dNsb>0,
                                "GroupSideBlowoutLS nsb should be greater than zero here");
                            double dCapacity = double.MaxValue;
                            double dSMax = oGeometry.MaxBoltSpacing(colBolts);
                            // The group formula is used only when the largest spacing is under 6 ×
                            // ca1. For example, ca1 4, s 6 and Nsb 50 give (1 + 6/24) × 50 = 62.5.
                            // Otherwise dCapacity stays double.MaxValue, which any later finite
                            // side replaces.
                            if (dSMax < 6*dCa1)
                                dCapacity = (1 + dS/(6*dCa1))*dNsb;
                            // Only a strictly lower capacity replaces the current choice, so on a
                            // tie the earlier side is kept.
                            if ((dReturn != null) && (dCapacity >= dReturn))
                                continue;
                            dReturn = dCapacity;
                            mCa1 = dCa1;
                            mNsb = dNsb;
                            mOutSideSpacing = dS;
                            mAnchorSpacing = dSMax;
                            mControllingBolts = colBolts;
                        }

                    }
                }
            }

            return dReturn;
        }

        /// <summary>
        /// Measures how far the bolts spread along the edge. A side parallel to the global X axis
        /// uses the spread of X coordinates. Every other side uses the spread of Y. For example,
        /// bolts at X 2 and 8 give 6.
        /// </summary>
        private static double FindOutSideSpacing(ILine3D side, IEnumerable<IPoint3D> bolts)
        {
            // spacing between bolts parallel to edge
            double dOutSideSpacing = 0;
            if(side.IsParallel(new Line3D(new Point3D(0,0,0), new Point3D(1,0,0))))
            {
                dOutSideSpacing = bolts.Select(p => p.X).Max()
                    - bolts.Select(p => p.X).Min();
            }
            else
            {
                dOutSideSpacing = bolts.Select(p => p.Y).Max()
                    - bolts.Select(p => p.Y).Min();
            }

            return dOutSideSpacing;
        }

        #region Properties

        /// <summary>
        /// Returns a message rather than a bool, so the report can show why the check does not
        /// apply.
        /// </summary>
        public string IsHooked
        {
            get
            {
                return mIsHooked
                    ? ("Anchors are hooked, side face blowout does not apply.")
                    : ("OK");
            }
        }
        public String PhiCondition
        { get { return mPhiCondition; } }
        public String BoltType
        { get { return mBoltType; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Minimum distance to edge")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ca1
        { get { return mCa1; } }
        /// <summary>
        /// Six times the edge distance is the limit that the largest spacing is compared against in
        /// GroupNsbg.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Ca16
        { get { return mCa1*6.0; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective embed depth")]
        public double Hef
        { get { return mHef; } }
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT,3)]
        public double Hef_over_Ca1
        {
            get
            {
                // mCa1 is 0 when the check does not apply, so this ratio is only meaningful when
                // Applies is true.
                Debugging.AssertCondition(mCa1>0, "zero check in Hef_over_Ca1");
                return mHef/mCa1;
            }
        }
        [Description("Outside bolt spacing")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double s
        { get { return mOutSideSpacing; } }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Spacing between anchors")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Spacing
        { get { return mAnchorSpacing; } }
        public int BoltCount
        { get { return mBoltCount; } }
        [Units(ETUnit.STRESS_UNIT)]
        [Description("Concrete compressive strength")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fc
        { get { return mFc; } }
        [Description("Seismic reduction factor")]
        [Format(ETUnitFormat.FIXED_UNIT,2)]
        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("ψe")]
        public double SeismicReduction
        { get { return mSeismicReduction; } }
        [Description("Bearing head area")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Abrg
        { get { return mAbrg; } }

        public String BearingAreaMsg
        {
            get
            {
                return mBadBearingArea
                    ? "Invalid combination of Anchor Type, Nut Type, and Anchor Diameter"
                    : " ";
            }
        }

        [Description("Bolt diameter")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double dia
        { get { return mdia; } }
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Tu
        { get { return Demand; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Nominal side-face blowout capacity for single bolt")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Nsb
        { get { return mNsb; } }
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Side-face blowout strength for anchor group")]
        [DisplayName("ϕNsbg")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double PhiNsbg
        { get { return Strength; } }
        #endregion
    }

}

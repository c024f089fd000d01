/*
 * Computes the concrete breakout capacity of a group of tension anchors and exposes each factor as
 * a formatted property for the summary table and the report. The constructor copies load, bolt,
 * geometry and concrete data into fields, then calls SetCapacity, which reads those fields.
 * SetCapacity first asks the anchor design whether the bolts act as a tension group; if they do
 * not, the check does not apply and every derived field keeps its default. Otherwise, when bars
 * are not set to prevent breakout, it multiplies the capped area ratio, the eccentricity, edge,
 * cracking and seismic factors and the basic single-anchor strength. When bars are set to prevent
 * breakout, it sets the capacity to double.MaxValue. The report template is chosen from the same
 * two flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// This is the Demand-Capacity model for the Tension Concrete Breakout Group Limit State.
    /// </summary>
    [DisplayName("Group Tension Breakout")]

    [Summary("LoadKey",
            "Tu",
            "Anc",
            "Anco",
            "SeismicReduction",
            "Psiec",
            "Psied",
            "Psic",
            "Nb",
            "Phi",
            "PhiNcbg",
            "UnityValue")]
    public class GroupTensionBreakoutLS : AnchorageLS
    {
        /// <summary>
        ///     Area of failure for group
        /// </summary>
        private double mAnc;

        /// <summary>
        ///     Area of failure for single anchor
        /// </summary>
        private double mAnco;

        /// <summary>
        /// Seismic tension factor from the anchor design, applied as the last multiplier in the
        /// nominal capacity product.
        /// </summary>
        private readonly double mPsiSeismic;

        /// <summary>
        ///     Modification factor for eccentrically loaded anchor groups
        /// </summary>
        private double mPsiEccentricity;

        /// <summary>
        ///     Modification factor for edge effects
        /// </summary>
        private double mPsiEdge;

        /// <summary>
        /// Cracking factor, basic single-anchor strength, the close-edge flag, the largest close
        /// edge distance and the reduced embed depth used in place of hef; they stay zero or false
        /// when the check does not apply or bars prevent breakout, and mCaMax is set only when
        /// three or more sides are close.
        /// </summary>
        private double mPsiCracking;
        private double mNb;
        private bool mThreeCloseBoundaries;
        private double mCaMax;
        private double mHefPrime;

        /// <summary>
        /// Filled through the out parameter of the Nb call, recording which strength equation
        /// produced mNb.
        /// </summary>
        private bool mUsedAlternateNbEquation;

        /// <summary>
        ///     Group eccentricity
        /// </summary>
        private double mEPrimeN;

        /// <summary>
        ///     Minimum distance to edge
        /// </summary>
        private double mCa1;

        /// <summary>
        /// Name of the tension bar closest to an edge, found from the index that MinTensionEdgeCa1
        /// returns.
        /// </summary>
        private string mCa1Bolt;

        /// <summary>
        /// mKc is fixed at 24 in the constructor, and mBoltCount counts only bolts along the Z
        /// axis.
        /// </summary>
        private readonly int mBoltCount;
        private readonly double mKc;
        private readonly double mFc;
        private readonly double mHef;
        private readonly double mMaxSpacing;

        /// <summary>
        /// When true, SetCapacity computes no breakout factors and the capacity becomes
        /// double.MaxValue.
        /// </summary>
        private readonly bool mBarsPreventBreakout;
        private readonly string mPhiCondition;
        /// <summary>
        /// Backing field for AncBoundary; it stays null unless the breakout branch of SetCapacity
        /// runs.
        /// </summary>
        private IPolygon3D smj;

        protected override string mLocalReportPath
        {
            get
            {
                // The not-applicable template is checked first, so a bolt layout that is not a
                // tension group gets the NA report even when bars are set to prevent breakout.
                if (!Applies)
                {
                    return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.GroupTensionBreakoutNA.rdlc";
                }
                if (!mBarsPreventBreakout)
                {
                    return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.GroupTensionBreakoutLS.rdlc";
                }
                return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.GroupTensionBreakoutPrevent.rdlc";
            }
        }

        public GroupTensionBreakoutLS(AnchorProblemParameters designInfo)
            : base(designInfo)
        {
            Debugging.AssertObject(designInfo, "anchor parameters sent to GroupTensionBreakoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, "AnchorDesign sent to GroupTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to GroupTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to GroupTensionBreakoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to GroupTensionBreakoutLS");
            var oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to GroupTensionBreakoutLS");

            CodeText = "Tension Breakout Group (17.6.2)";
            // Demand is the total Z tension on the whole group, not a per-bolt share, because the
            // capacity computed below is for the group.
            Demand = designInfo.Load.nZ;
            mHef = designInfo.Bolt.embedDepth;
            mMaxSpacing = designInfo.Geometry.MaxTensionBoltSpacing();
            mFc = oConcrete.fc;
            mKc = 24;
            mBoltCount = designInfo.Geometry.NumberOfBolts(Cartesian.Z);
            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, true);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, true);
            mPsiSeismic = designInfo.AnchorDesign.SeismicTensionFactor(designInfo.Load.categoryCOrHigher, designInfo.Load.ContainsSeismicLoads);
            mBarsPreventBreakout = oConcrete.BarsPreventTensionBreakout;

            // Must stay last: SetCapacity reads mHef, mMaxSpacing, mBoltCount, mKc, mFc,
            // mPsiSeismic and mBarsPreventBreakout, which are all assigned above.
            SetCapacity(designInfo, oConcrete);
        }

        private void SetCapacity(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete)
        {
            // Decided from bolt count, maximum spacing and hef; on false the method returns before
            // setting any factor, area or NominalCapacity.
            Applies = designInfo.AnchorDesign.IsTensionGroup(mBoltCount, mMaxSpacing, mHef);
            if (!Applies)
            {
                return;
            }

            // All tension bars are treated as controlling, and this must come before
            // CloseEdgeDist, which takes their bounding box.
            mControllingBolts = designInfo.Geometry.tensionBars;

            if (!mBarsPreventBreakout)
            {
                var dimensions = CloseEdgeDist(designInfo.Geometry.pedestalBoundary);
                // More than two entries means three or four sides of the pedestal lie within 1.5
                // hef of the bolts.
                mThreeCloseBoundaries = dimensions.Count > 2;
                mHefPrime = mHef;

                if (mThreeCloseBoundaries)
                {
                    mCaMax = dimensions.Max();
                    // Example: hef 12, maximum spacing 9, close distances 6, 4 and 5 give mCaMax 6
                    // and hef' = max(9/3, 6/1.5) = max(3, 4) = 4; the check flags a reduced depth
                    // that exceeds hef.
                    mHefPrime = Math.Max(mMaxSpacing / 3, mCaMax / 1.5);
                    Debugging.CheckCondition(mHefPrime <= mHef);
                }

                // AncGroup builds the projected failure polygon for hef' and returns the group
                // eccentricity through its out parameter; Anc is that polygon's area.
                AncBoundary = designInfo.Geometry.AncGroup(mHefPrime, out mEPrimeN);
                mAnc = AncBoundary.Area;
                mAnco = designInfo.AnchorDesign.Anco(mHefPrime);
                // Example: e'N 2 and hef' 4 give 1 / (1 + 4/12) = 0.75; zero eccentricity gives 1.
                mPsiEccentricity = 1 / (1 + 2 * mEPrimeN / (3 * mHefPrime));
                int controllingBolt;
                // Ca1 is the smallest edge distance over the tension bars; the out index picks the
                // bar whose name is shown.
                mCa1 = designInfo.Geometry.MinTensionEdgeCa1(out controllingBolt);
                mCa1Bolt = designInfo.Geometry.tensionBars[controllingBolt].Name;
                mPsiEdge = designInfo.AnchorDesign.EdgeEffectTensionFactor(mCa1, mHefPrime);

                mPsiCracking = designInfo.AnchorDesign.TensionCrackingFactor(oConcrete);

                mNb = designInfo.AnchorDesign.Nb(mHefPrime,
                                                 designInfo.Bolt.anchorType,
                                                 mKc,
                                                 mFc,
                                                 out mUsedAlternateNbEquation);
                // The ratio is capped at the bolt count; for example Anc 900 and Anco 324 give
                // 2.78, which becomes 2 for two bolts.
                var anchorGroupRatio = mAnc / mAnco;
                if (anchorGroupRatio > mBoltCount)
                {
                    anchorGroupRatio = mBoltCount;
                }

                NominalCapacity = anchorGroupRatio * mPsiEccentricity * mPsiEdge *
                                  mPsiCracking * mNb * mPsiSeismic;
            }
            else
            {
                // With the largest double as capacity, this limit state cannot govern when bars
                // carry the breakout.
                NominalCapacity = double.MaxValue;
            }
        }

        private IReadOnlyList<double> CloseEdgeDist(IPolygon3D pedestalBoundary)
        {
            // Gaps between the bolt bounding box and the pedestal bounding box on the low X, low
            // Y, high X and high Y sides; a non-rectangular pedestal is measured by its extents.
            var bounds = mControllingBolts.Bounds();
            var pedBounds = pedestalBoundary.GetBounds();

            // Only gaps below 1.5 times the full hef are kept; with hef 10, gaps 8, 20, 14 and 30
            // leave 8 and 14, only two sides, so hef is not reduced.
            return
                MoreLinq
                    .Enumerate(bounds.MinimumPoint.X - pedBounds.MinimumPoint.X,
                               bounds.MinimumPoint.Y - pedBounds.MinimumPoint.Y,
                               pedBounds.MaximumPoint.X - bounds.MaximumPoint.X,
                               pedBounds.MaximumPoint.Y - bounds.MaximumPoint.Y)
                    .Where(d => d < 1.5 * mHef).ToArray();
        }

        public bool BarsPreventBreakout
        {
            get { return mBarsPreventBreakout; }
        }

        public bool UsedAlternateNbEqn
        {
            get { return mUsedAlternateNbEquation; }
        }

        public string PhiCondition
        {
            get { return mPhiCondition; }
        }

        public bool ThreeEdgeCheck
        {
            get { return mThreeCloseBoundaries; }
        }

        public string ThreeEdgeString
        {
            get
            {
                if (!mThreeCloseBoundaries)
                {
                    return "Anchors are not close to at least three edges.";
                }
                return "Anchors are close to at least three edges.";
            }
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        public int BoltCount
        {
            get { return mBoltCount; }
        }

        /// <summary>
        ///     Group eccentricity
        /// </summary>
        [Description("Eccentricity of load")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double eN
        {
            get { return mEPrimeN; }
        }

        public string Ca1Bolt
        {
            get { return mCa1Bolt; }
        }

        /// <summary>
        ///     Concrete compressive strength
        /// </summary>
        [Description("Concrete compressive strength")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fc
        {
            get { return mFc; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double kc
        {
            get { return mKc; }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double MaxSpacing
        {
            get { return mMaxSpacing; }
        }

        /// <summary>
        ///     Effective embed depth
        /// </summary>
        [Description("Embed depth for anchor")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef
        {
            get { return mHef; }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef3
        {
            // Three times the full embed depth, shown in the report alongside the spacing.
            get { return 3 * mHef; }
        }

        /// <summary>
        ///     Failure area on pedestal for anchor group
        /// </summary>
        [Description("Failure area on pedestal for anchor group")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anc
        {
            get { return mAnc; }
        }

        /// <summary>
        /// Set only in the breakout branch of SetCapacity; the report reads it after construction.
        /// </summary>
        public IPolygon3D AncBoundary
        {
            get { return smj; }
            private set { smj = value; }
        }

        /// <summary>
        ///     Effective embed depth
        /// </summary>
        [Description("Effective embed depth")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hefPrime
        {
            get { return mHefPrime; }
        }

        /// <summary>
        ///     Projected concrete failure area for single anchor
        /// </summary>
        [Description("Projected concrete failure area for single anchor")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anco
        {
            get { return mAnco; }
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
        ///     Maximum distance to edge
        /// </summary>
        [Description("Maximum distance to controlling edge")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Camax
        {
            get { return mCaMax; }
        }

        /// <summary>
        /// Seismic reduction factor
        /// </summary>
        [Description("Seismic Reduction Factor")]
        [DisplayName("ψe")]
        [Format(ETUnitFormat.FIXED_UNIT, 2)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double SeismicReduction
        {
            get { return mPsiSeismic; }
        }

        /// <summary>
        /// Modification factor for eccentrically loaded anchor groups
        /// </summary>
        [DisplayName("ψec,N")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Modification factor for eccentrically loaded anchor groups")]
        public double Psiec
        {
            get { return mPsiEccentricity; }
        }

        /// <summary>
        /// Modification factor for edge effects
        /// </summary>
        [Description("Modification factor for edge effects")]
        [DisplayName("ψed,N")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psied
        {
            get { return mPsiEdge; }
        }

        /// <summary>
        /// Modification factor for concrete
        /// </summary>
        [Description("Modification factor for concrete")]
        [DisplayName("ψc,N")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psic
        {
            get { return mPsiCracking; }
        }

        /// <summary>
        ///     Basic concrete breakout strength of single anchor
        /// </summary>
        [Description("Basic concrete breakout strength of single anchor")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Nb
        {
            get { return mNb; }
        }

        /// <summary>
        ///     Group breakout strength
        /// </summary>
        [Description("Group breakout strength")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("ϕNcbg")]
        public double PhiNcbg
        {
            // Forwards the base Strength value.
            get { return Strength; }
        }

        /// <summary>
        ///     Anchor group demand
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Description("Anchor group demand")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Tu
        {
            get { return Demand; }
        }
    }
}

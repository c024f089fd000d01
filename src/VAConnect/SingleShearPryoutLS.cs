/*
 * Checks concrete pryout of single anchors under shear by running a hypothetical single-anchor
 * tension breakout check on the given bolts and multiplying its nominal capacity by kcp. The
 * constructor stores the shear direction and load sign, builds mSingleTensionLS through
 * SetUpTensionLS and adopts its Applies flag. When that flag is set, the demand is the absolute
 * force on the tension check's controlling bolts, and SetCapacity sets Phi and the capacity;
 * otherwise fixed values fill in. Most report properties read through to mSingleTensionLS; kcp,
 * hef3, Vu and the labels are computed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.VAConnect.BasePlate;

namespace IXRARIX.VAConnect
{
    
    /// <summary>
    /// The summary names refer to properties such as Vu, kcp, Ncb and PhiVcp, so renaming one of
    /// them needs the matching string changed here.
    /// </summary>
    [DisplayName("Single Shear Pryout")]
    [Summary(new[] { "LoadKey", "Vu", "kcp", "Ncb", "Phi", "PhiVcp", "UnityValue" })]
    // ReSharper disable once InconsistentNaming
    public class SingleShearPryoutLS : AnchorageLS
    {
        // Left at the default 0 when the check does not apply, since SetCapacity runs only when it
        // does.
        private double mkcp;
        private string mPhiCondition = " ";
        // Source of Applies, the controlling bolts, Ncb and most of the report values; it is built
        // once, in the constructor.
        private SingleTensionBreakoutLS mSingleTensionLS;
        protected override string mLocalReportPath
        {
            get
            {
                return Applies ? "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.SingleShearPryoutLS.rdlc"
                    : "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.SingleShearPryoutNA.rdlc";
            }
        }

        // bolts must be non-empty, and direction picks the shear component used for both the
        // demand and the sign of Vu.
        public SingleShearPryoutLS(AnchorProblemParameters designInfo, Cartesian direction, IEnumerable<AnchorGeometryBolt> bolts)
            : base (designInfo)
        {
            Debugging.AssertObject(designInfo, "anchor parameters sent to SingleShearPryoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, "AnchorDesign sent to SingleShearPryoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to SingleShearPryoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to SingleShearPryoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to SingleShearPryoutLS");
            AnchorConcreteClass oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to SingleShearPryoutLS");
            Debugging.AssertObject(bolts, "group sent to SingleShearPryoutLS");
            Debugging.AssertCondition(bolts.Any(), "should be more than one bolt in SingleShearPryoutLS");

            CodeText = "Shear Pryout Single (17.7.3.1a)";
            // The sign is taken from the whole load in direction and is applied later only to Vu.
            mIsPositive = designInfo.Load.Force(direction) >= 0.0;
            mDirection = direction;

            // Has to run first, because Applies, the controlling bolts and the capacity are all
            // read from mSingleTensionLS.
            SetUpTensionLS(designInfo, oConcrete, direction, bolts);
            Applies = mSingleTensionLS.Applies;

            if (Applies)
            {
                // The demand uses the same bolts the tension check marked as controlling.
                mControllingBolts = mSingleTensionLS.ControllingBolts.ToList();
                double load = designInfo.Load.Force(mControllingBolts, direction, designInfo.Geometry.NumberOfBolts(direction));
                // Kept as a magnitude; for example, a force of -8 gives Demand 8, and Vu reports
                // -8.
                Demand = Math.Abs(load);

                //Find Phi
                SetCapacity(designInfo, oConcrete, direction);
            }
            else
            {
                // With no pryout check, demand is 0 and Phi and capacity are 1, so no zero
                // capacity remains.
                Demand = 0.0;
                Phi = 1.0;
                NominalCapacity = 1.0;
            }
        }

        // Puts the copied bolts into the pedestal outline at the concrete thickness, under pure
        // tension, with concrete matching the original apart from the tension reinforcing.
        private void SetUpTensionLS(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete,
            Cartesian direction, IEnumerable<AnchorGeometryBolt> bolts)
        {
            AnchorBoltClass oBolt = designInfo.Bolt;
            List<AnchorGeometryBolt> limitBolts = new List<AnchorGeometryBolt>();
            foreach (AnchorGeometryBolt currentBolt in bolts)
            {
                // New bolt objects are created for the hypothetical geometry, so it does not hold
                // the caller's instances.
                limitBolts.Add(new AnchorGeometryBolt(currentBolt));
            }
            IPolygon3D limitShape = designInfo.Geometry.pedestalBoundary;
            double limitThickness = oConcrete.thickness;
            AnchorGeometryClass hypoGeom = new AnchorGeometryClass(limitBolts, new List<AnchorGeometryBolt>(), new List<AnchorGeometryBolt>(), limitShape, limitThickness, true);
            AnchorLoadClass hypoLoad = new AnchorLoadClass(false);
            // Tension of 1.0 per bolt and no shear; for example, three bolts give nZ = 3.0. The
            // label strings and LoadKey 0 are fixed values.
            hypoLoad.nZ = 1.0*limitBolts.Count;
            hypoLoad.vX = 0.0;
            hypoLoad.vY = 0.0;
            hypoLoad.LoadCombination = "place holder";
            hypoLoad.LoadKey = 0;
            hypoLoad.LoadSet = "place holder";
            TensionReinforcing limitTensionReinforcing = oConcrete.TensionReinforcing;
            // Bars sized to prevent breakout are swapped for basic reinforcing in the hypothetical
            // concrete only; the original concrete keeps its setting.
            if (oConcrete.TensionReinforcing == TensionReinforcing.BarsSizedToPreventBreakout)
            {
                limitTensionReinforcing = TensionReinforcing.BasicReinforcing;
            }
            // fc, thickness, shear reinforcing and the uncracked flag are carried over unchanged.
            AnchorConcreteClass limitConcrete = new AnchorConcreteClass(oConcrete.fc, oConcrete.thickness, oConcrete.ShearReinforcing,
                limitTensionReinforcing, oConcrete.isUncracked);
            // Anchor parameters
            AnchorProblemParameters tensionParam = new AnchorProblemParameters(designInfo.AnchorDesign, hypoLoad,
                oBolt, hypoGeom, limitConcrete);

            mSingleTensionLS = new SingleTensionBreakoutLS(tensionParam);
        }

        // Needs mSingleTensionLS; Phi and its description come from the original concrete with the
        // flag false. Capacity is Ncb times kcp; for example, Ncb 15 and kcp 2.0 give 30.
        private void SetCapacity(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete, Cartesian direction)
        {
            //Find Phi
            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, false);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, false);
            mkcp = designInfo.AnchorDesign.Kcp(designInfo.Bolt.embedDepth);

            //Find Vcp
            NominalCapacity = mSingleTensionLS.NominalCapacity*mkcp;
        }
        /// <summary>
        /// are all the bolts in question close to at least three edges (17.7.2.3.1)
        /// </summary>
        public bool ThreeEdgeCheck
        {
            get { return mSingleTensionLS.ThreeEdgeCheck; }
        }

        public string PhiCondition
        {
            get { return mPhiCondition; }
        }

        /// <summary>
        /// Set to true if the projected area couldn't take in to account the edge modifications
        /// </summary>
        public bool UsedAlternateNbEqn
        {
            get { return mSingleTensionLS.UsedAlternateNbEqn; }
        }
        #region code visible properties

        public string hefcomparison
        {
            // An exact kcp of 1 picks the below-2.5 in text; any other value, including the
            // default 0, picks the other text.
            get { return DoubleUtility.Equals(mkcp, 1) ? "(hef < 2.5 in)" : "(hef ≥ 2.5 in)"; }
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        public int BoltCount
        {
            get { return mSingleTensionLS.BoltCount; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete compressive strength")]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fc
        {
            get { return mSingleTensionLS.Fc; }
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        public double kc
        {
            get { return mSingleTensionLS.kc; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double kcp
        {
            get { return mkcp; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Failure area on pedestal")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anc
        {
            get { return mSingleTensionLS.Anc; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Max spacing between bolts")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double MaxSpacing
        {
            get { return mSingleTensionLS.MaxSpacing; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Minimum distance to edge")]
        [Units(ETUnit.LENGTH_SMALL_UNIT )]
        public double Camin
        {
            // Reads the tension check's Camin directly.
            get { return mSingleTensionLS.Camin; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Embed depth for anchor")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef
        {
            get { return mSingleTensionLS.hef; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef3
        {
            // Computed here as three times the tension check's hef; for example, hef 6 gives 18.
            get { return 3.0*mSingleTensionLS.hef; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Maximum distance to close edges")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Camax
        {
            get { return mSingleTensionLS.Camax; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective embed depth for anchor")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hefPrime
        {
            get { return mSingleTensionLS.hefPrime; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Projected failure area for single anchor")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anco
        {
            get { return mSingleTensionLS.Anco; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [DisplayName("ψed,N")]
        [Description("Modification factor for edge effects")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psied
        {
            get { return mSingleTensionLS.Psied; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [DisplayName("ψc,N")]
        [Description("Modification factor for cracked concrete")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psic
        {
            get { return mSingleTensionLS.Psic; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Basic concrete breakout for single anchor in tension")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Nb
        {
            get { return mSingleTensionLS.Nb; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Nominal concrete breakout capacity for single anchor")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ncb
        {
            // Tension check capacity before the kcp factor.
            get { return mSingleTensionLS.NominalCapacity; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete pryout strength for single anchor in shear")]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕVcp")]
        public double PhiVcp
        {
            // The base-class Strength, shown under the report name.
            get { return Strength; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Shear demand for single anchor")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Vu
        {
            get
            {
                // Demand re-signed with the sign of the total load; it is 0 when the check does
                // not apply.
                return mIsPositive ? Demand : -Demand;
            }
        }
        #endregion

    };
}

/*
 * Checks concrete pryout of an anchor group under shear by building a hypothetical pure-tension
 * group breakout check on the same bolts and multiplying its nominal capacity by kcp. The
 * constructor records the shear direction and load sign, calls SetUpTensionLS to build a
 * GroupTensionBreakoutLS, and takes its Applies flag. Only when that check applies does it take
 * the controlling bolts, compute the demand on them and call SetCapacity, which relies on
 * mGroupTensionLS already existing. Most report properties read straight through to the tension
 * check, so the report shows the breakout values behind the pryout capacity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using IXRARIX.VAConnect.BasePlate;
namespace IXRARIX.VAConnect
{
    /// <summary>
    /// These strings name properties such as Vu, kcp, Ncbg and PhiVcpg, so renaming one of those
    /// properties needs the matching string changed too.
    /// </summary>
    [Summary(new []{"LoadKey", "Vu", "kcp", "Ncbg", "Phi", "PhiVcpg", "UnityValue"})]
    [DisplayName("Group Shear Pryout")]
    public class GroupShearPryoutLS : AnchorageLS
    {
        // Set by SetCapacity from the embed depth; it keeps the default 0 when the check does not
        // apply, because SetCapacity is then never called.
        private double mkcp;
        // Stays a single space unless SetCapacity runs, which only happens when the check applies.
        private string mPhiCondition = " ";
        // Hypothetical tension breakout check built by SetUpTensionLS; it supplies Applies, the
        // controlling bolts, Ncbg and most of the report values.
        private GroupTensionBreakoutLS mGroupTensionLS;

        protected override string mLocalReportPath
        {
            get
            {
                // Applies is fixed in the constructor, so the report choice follows the tension
                // check's Applies flag.
                return Applies ? "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.GroupShearPryoutLS.rdlc"
                    : "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Shear.GroupShearPryoutNA.rdlc";
            }
        }

        // direction selects the shear component of the load, and bolts is the set checked
        // together; it must be non-empty.
        public GroupShearPryoutLS(AnchorProblemParameters designInfo, Cartesian direction, IEnumerable<AnchorGeometryBolt> bolts)
            : base (designInfo)
        {
            Debugging.AssertObject(designInfo, "anchor parameters sent to GroupShearPryoutLS");
            Debugging.AssertObject(designInfo.AnchorDesign, "AnchorDesign sent to GroupShearPryoutLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to GroupShearPryoutLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to GroupShearPryoutLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to GroupShearPryoutLS");
            AnchorConcreteClass oConcrete = designInfo.Concrete;
            Debugging.AssertObject(oConcrete, "Concrete sent to GroupShearPryoutLS");
            Debugging.AssertObject(bolts, "group sent to GroupShearPryoutLS");
            Debugging.AssertCondition(bolts.Any(), "should be more than one bolt in GroupShearPryoutLS");
            CodeText = "Shear Pryout Group (17.7.3.1b)";
            // The sign comes from the total load force in direction, not from the controlling
            // bolts, and is used only to re-sign Vu.
            mIsPositive = designInfo.Load.Force(direction) >= 0.0;
            mDirection = direction;

            // This must run before Applies, the controlling bolts or the capacity are read, since
            // each of them comes from mGroupTensionLS.
            SetUpTensionLS(designInfo, oConcrete, direction, bolts);
            Applies = mGroupTensionLS.Applies;

            if (Applies)
            {
                // Demand is taken on the bolts the tension check found controlling, so pryout and
                // breakout use the same bolts.
                mControllingBolts = mGroupTensionLS.ControllingBolts.ToList();
                double load = designInfo.Load.Force(mControllingBolts, direction, designInfo.Geometry.NumberOfBolts(direction));
                // Only the magnitude is kept; for example, a force of -12 gives Demand 12 here and
                // Vu -12 later.
                Demand = Math.Abs(load);
                SetCapacity(designInfo, oConcrete, direction);
            }
            else
            {
                // When the check does not apply, it uses zero demand with a Phi and nominal
                // capacity of 1, so no zero capacity is left.
                Demand = 0.0;
                Phi = 1.0;
                NominalCapacity = 1.0;
            }
        }

        // Builds the hypothetical problem: the given bolts inside the pedestal boundary at the
        // concrete thickness, a pure tension load, and the original concrete with only its tension
        // reinforcing possibly changed.
        private void SetUpTensionLS(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete, 
            Cartesian direction, IEnumerable<AnchorGeometryBolt> bolts)
        {
            AnchorBoltClass oBolt = designInfo.Bolt;
            List<AnchorGeometryBolt> limitBolts = new List<AnchorGeometryBolt>();
            foreach (AnchorGeometryBolt currentBolt in bolts)
            {
                // The hypothetical geometry gets new bolt objects built from the caller's bolts,
                // not the caller's instances themselves.
                limitBolts.Add(new AnchorGeometryBolt(currentBolt));
            }
            IPolygon3D limitShape = designInfo.Geometry.pedestalBoundary;
            double limitThickness = oConcrete.thickness;
            AnchorGeometryClass hypoGeom = new AnchorGeometryClass(limitBolts, new List<AnchorGeometryBolt>(), new List<AnchorGeometryBolt>(), limitShape, limitThickness, true);
            AnchorLoadClass hypoLoad = new AnchorLoadClass(false);
            // Tension equals the bolt count, with both shears at zero; for example, four bolts
            // give nZ = 4.0. The labels and LoadKey 0 are fixed values not tied to a real load
            // combination.
            hypoLoad.nZ = 1.0 * limitBolts.Count;
            hypoLoad.vX = 0.0;
            hypoLoad.vY = 0.0;
            hypoLoad.LoadCombination = "place holder";
            hypoLoad.LoadKey = 0;
            hypoLoad.LoadSet = "place holder";
            TensionReinforcing limitTensionReinforcing = oConcrete.TensionReinforcing;
            // Bars sized to prevent breakout become basic reinforcing for the hypothetical check;
            // every other setting passes through unchanged.
            if (oConcrete.TensionReinforcing == TensionReinforcing.BarsSizedToPreventBreakout)
            {
                limitTensionReinforcing = TensionReinforcing.BasicReinforcing;
            }
            // Only the tension reinforcing can differ from the original; fc, thickness, shear
            // reinforcing and the uncracked flag are kept.
            AnchorConcreteClass limitConcrete = new AnchorConcreteClass(oConcrete.fc, oConcrete.thickness, oConcrete.ShearReinforcing,
                                                                        limitTensionReinforcing, oConcrete.isUncracked);
            // Anchor parameters
            AnchorProblemParameters tensionParam = new AnchorProblemParameters(designInfo.AnchorDesign, hypoLoad,
                                                                               oBolt, hypoGeom, limitConcrete);

            mGroupTensionLS = new GroupTensionBreakoutLS(tensionParam);
        }

        // Phi and its description use the original concrete, not the adjusted one, with the flag
        // false. Capacity is Ncbg times kcp; for example, Ncbg 20 and kcp 2.0 give 40 before Phi.
        private void SetCapacity(AnchorProblemParameters designInfo, AnchorConcreteClass oConcrete, Cartesian direction)
        {
            //Find Phi
            Phi = designInfo.AnchorDesign.GetPhiFactor(oConcrete, false);
            mPhiCondition = designInfo.AnchorDesign.PhiCondition(oConcrete, false);
            mkcp = designInfo.AnchorDesign.Kcp(designInfo.Bolt.embedDepth);

            //Find Vcp
            NominalCapacity = mGroupTensionLS.NominalCapacity * mkcp;
        }

        /// <summary>
        /// is the bolt in question close to at least three edges (17.7.2.3.1)
        /// </summary>
        public bool ThreeEdgeCheck
        {
            get { return mGroupTensionLS.ThreeEdgeCheck; }
        }

        public string ThreeEdgeString
        {
            get
            {
                // Report sentence chosen from the tension check's three-edge result.
                return ThreeEdgeCheck ? "Anchors are close to at least three edges." : "Anchors are not close to at least three edges";
            }
        }
        
        public string PhiCondition
        {
            get { return mPhiCondition; }
        }

        /// <summary>
        /// Set to true if the projected area could not take in to account the edge modifications
        /// </summary>
        public bool UsedAlternateNbEqn
        {
            get { return mGroupTensionLS.UsedAlternateNbEqn; }
        }

        #region code visible properties

        public string hefcomparison
        {
            // The label depends on the exact kcp value: 1 gives the below-2.5 in text, and any
            // other value, including 0 when the check does not apply, gives the other text.
            get { return DoubleUtility.Equals(mkcp, 1) ? "(hef < 2.5 in)" : "(hef ≥ 2.5 in)"; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Failure area on pedestal")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anc
        {
            get { return mGroupTensionLS.Anc; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Max spacing between bolts")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double MaxSpacing
        {
            get { return mGroupTensionLS.MaxSpacing; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Minimum distance to edge")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Camin
        {
            // Reports the tension check's Ca1 under the name Camin.
            get { return mGroupTensionLS.Ca1; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Embed depth for anchor")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef
        {
            get { return mGroupTensionLS.hef; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hef3
        {
            // Taken from the tension check, not computed here.
            get { return mGroupTensionLS.hef3; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Maximum distance to close edges")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Camax
        {
            get { return mGroupTensionLS.Camax; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Effective embed depth for anchor")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double hefPrime
        {
            get { return mGroupTensionLS.hefPrime; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Projected failure area for single anchor")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        public double Anco
        {
            get { return mGroupTensionLS.Anco; }
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        public int BoltCount
        {
            get { return mGroupTensionLS.BoltCount; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete compressive strength")]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fc
        {
            get { return mGroupTensionLS.Fc; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double kc
        {
            get { return mGroupTensionLS.kc; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double kcp
        {
            // The only code value here that is not read from the tension check.
            get { return mkcp; }
        }

        [Units(ETUnit.UNITLESS_UNIT)]
        [Description("Closest bolt to edge")]
        public string CaminBolt
        {
            // Name of the bolt with the Ca1 distance, as reported by the tension check.
            get { return mGroupTensionLS.Ca1Bolt; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Load eccentricity")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double eN
        {
            get { return mGroupTensionLS.eN; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Description("Modification factor for eccentricity")]
        [DisplayName("ψec,N")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psiec
        {
            get { return mGroupTensionLS.Psiec; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Description("Modification factor for edge effects")]
        [DisplayName("ψed,N")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psied
        {
            get { return mGroupTensionLS.Psied; }
        }

        [Format(ETUnitFormat.FIXED_UNIT, 1)]
        [Description("Modification factor for cracked concrete")]
        [DisplayName("ψc,N")]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Psic
        {
            get { return mGroupTensionLS.Psic; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Basic concrete breakout for single anchor in tension")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Nb
        {
            get { return mGroupTensionLS.Nb; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Nominal concrete breakout capacity for anchor group")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ncbg
        {
            // The tension check's nominal capacity, before the kcp factor is applied.
            get { return mGroupTensionLS.NominalCapacity; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete pryout strength for anchor group in shear")]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕVcpg")]
        public double PhiVcpg
        {
            // Strength comes from the base class; this property exposes it under the report name.
            get { return Strength; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Shear demand for anchor group")]
        [Units(ETUnit.FORCE_UNIT)]
        public double Vu
        {
            get
            {
                // Puts the sign of the total load in direction back onto the absolute demand; it
                // is 0 when the check does not apply.
                return mIsPositive ? Demand : -Demand;
            }
        }
        #endregion
    }
}

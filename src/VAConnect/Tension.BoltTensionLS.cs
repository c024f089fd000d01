/*
 * Works out the steel tension strength of the anchor bolts that carry tension. The constructor
 * reads the bolt, geometry, load and design objects from the problem parameters and asserts that
 * each is present. It stores the values it needs in readonly fields and sets Demand, Phi and
 * NominalCapacity for the base class. Nothing changes after construction. The attributed
 * properties only expose the stored values, with units and formats, for the summary and the
 * report.
 */
using System;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    [DisplayName("Bolt Tension")]
    [Summary("LoadKey", "Tu", "BoltCount", "futa", "Ase", "Phi", "PhiNsa", "UnityValue")]
    public class BoltTensionLS : AnchorageLS
    {
        private readonly int mBoltCount;

        private readonly String mBoltType;

        private readonly double mDia;

        private readonly double mFuta;

        private readonly double mFu;

        private readonly double mFy;

        private readonly double mAse;

        private readonly string mPhiCondition;

        protected override string mLocalReportPath
        { get { return "IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Tension.BoltTensionLS.rdlc"; } }

        /// <summary>
        /// All work happens here, in a fixed order: validate the inputs, copy values from the
        /// parameter objects, then compute capacity from the fields set just before.
        /// </summary>
        public BoltTensionLS(AnchorProblemParameters designInfo) : base(designInfo)
        {
            Debugging.AssertObject(designInfo,"anchor parameters sent to BoltTensionLS");
            Debugging.AssertObject(designInfo.AnchorDesign, 
                "AnchorDesign sent to BoltTensionLS");
            Debugging.AssertObject(designInfo.Bolt, "Bolt sent to BoltTensionLS");
            Debugging.AssertObject(designInfo.Geometry, "Geometry sent to BoltTensionLS");
            Debugging.AssertObject(designInfo.Load, "Load sent to BoltTensionLS");
            AnchorGeometryClass oGeometry = designInfo.Geometry;
            AnchorACIDesignClass spec = designInfo.AnchorDesign;
            AnchorLoadClass oLoad = designInfo.Load;
            AnchorBoltClass oBolt = designInfo.Bolt;
            CodeText = "Bolt Tension (17.6.1)";
            // The controlling set is every tension bar in the geometry. BoltCount is the size of
            // this set, so the capacity covers the whole tension group.
            mControllingBolts = oGeometry.tensionBars;
            mBoltType = oBolt.anchorTypeName;
            mDia = oBolt.GetDiameter();
            Demand = oLoad.nZ;
            mBoltCount = mControllingBolts.Count();
            // A group with no tension bars would give zero capacity, so it is stopped here.
            Debugging.AssertCondition(mBoltCount>0, "BoltTensionLS requires at least one bolt");
            mFu = oBolt.fu;
            mFy = oBolt.fy;
            // The spec derives futa from both fu and fy; only the result is used in the capacity.
            // fu and fy are kept just for display.
            mFuta = spec.GetBoltStrength(mFu,mFy);
            Debugging.AssertCondition(mFuta>0, "steel stress needs to be greater than zero.");
            mAse = oBolt.GetArea();
            Debugging.AssertCondition(mAse > 0, "anchor area must be greater than zero.");
            Phi = spec.GetPhiFactor(oBolt, true);
            // The label comes only from the bolt's ductileSteel flag. Phi itself comes from the
            // spec for this bolt.
            mPhiCondition = oBolt.ductileSteel ? "Ductile Anchor" : "Brittle Anchor";
            // For example, 4 bolts × Ase 0.334 × futa 58 = 77.488. Demand is the full nZ load, so
            // this capacity is compared against the whole group load.
            NominalCapacity = mBoltCount * mAse * mFuta;
        }
        #region Properties

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Steel ultimate strength")]
        public double fu
        { get { return mFu; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        [Description("Steel yield strength")]
        public double fy
        { get { return mFy; } }
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double UpperBound
        {
            get
            {
                // This is a fixed value in stress units that does not depend on the bolt. It is
                // exposed only for the report.
                const int value = 125;
                return value;
            }
        }
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Tensile strength of anchor steel")]
        public double futa
        { get { return mFuta; } }
        public String PhiCondition
        { get { return mPhiCondition; } }
        public String BoltType
        { get { return mBoltType; } }
        [Description("Bolt diameter")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Dia
        { get { return mDia; } }
        [Description("Effective cross sectional area of anchor")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ase
        { get { return mAse; } }
        [Description("Number of anchors in tension")]
        public int BoltCount
        { get { return mBoltCount; } }
        /// <summary>
        /// Strength comes from the base class, which works from the Phi and NominalCapacity set in
        /// the constructor.
        /// </summary>
        [DisplayName("ϕNsag")]
        [Description("Tension strength of the steel bolt group")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double PhiNsa
        { get { return Strength; } }
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Tu
        { get { return Demand; } }
        #endregion
    }
}

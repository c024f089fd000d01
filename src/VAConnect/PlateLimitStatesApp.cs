/*
 * Turns demands and capacities into unity checks for a connection plate, one class per limit
 * state, each deriving from BaseLS. Each constructor stores its inputs and computes everything
 * once. It then sets base-class state: Applies, and either Demand with NominalCapacity and Phi, or
 * a directly computed unity value. After that the objects are read-only. Properties carry unit and
 * format attributes and expose the intermediate values. Each class picks a "does not apply" report
 * when Applies is false and a limit-state-specific report otherwise. Titles are composed by static
 * BuildTitle overloads, so callers can build the same title without constructing an object.
 */
using System;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using System.ComponentModel;

namespace IXRARIX.VAConnect
{
    #region Plate Limit States
    /// <summary>
    /// Combines up to three plate actions into one unity value: two forces and a moment, each with
    /// its own design capacity. Unlike the other limit states here, it does not set Demand and
    /// NominalCapacity; it computes UnityValue directly and overrides it.
    /// </summary>
    [Summary("LoadKey", "Rux", "Ruy", "Mu", "PhiRnxStr", "PhiRnyStr", "PhiMnStr", "UnityValue")]
    [DisplayName("Interaction")]
    public class PlateInteractionLS : BaseLS
    {
        #region Fields

        private readonly double mEccentricity;
        private readonly double mRuy;
        private readonly double mRux;
        private readonly double mMu;

        private readonly double mPhiRnx;
        /// <summary>
        /// Each applicability flag records whether the matching capacity exists. A false flag hides
        /// that capacity in the report and neutralises its term in the interaction sums.
        /// </summary>
        private readonly bool mIsPhiRnxApplicable;

        private readonly double mPhiRny;
        private readonly bool mIsPhiRnyApplicable;

        private readonly double mPhiMn;
        private readonly bool mIsPhiMnApplicable;

        private readonly double mAxialRatio;
        private readonly string mEqn;

        private readonly string mInteractionType;
        private readonly double mUnityValue;
        private readonly bool mHasRealDemand;

        private readonly string mElement;

        #endregion

        #region Properties

        /// <summary>
        /// Applies is decided in the constructor, so the report choice is fixed once the object
        /// exists.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                if (Applies == false)
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateInteractionLS.rdlc";
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [DisplayName("e")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Eccentricity => mEccentricity;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ruy => mRuy;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Rux => mRux;

        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Mu => mMu;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double PhiRny => mPhiRny;

        public bool IsPhiRnyApplicable => mIsPhiRnyApplicable;

        [DisplayName("PhiRny")]
        public string PhiRnyStr
        {
            get
            {
                // The string form, not the raw double, is what the Summary attribute lists. An
                // inapplicable capacity, stored internally as double.MaxValue, therefore shows as
                // "-NA-" rather than as a huge number.
                if (IsPhiRnyApplicable == false)
                    return "-NA-";
                return Unit.report(ETUnit.FORCE_UNIT, PhiRny, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }


        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double PhiRnx => mPhiRnx;

        public bool IsPhiRnxApplicable => mIsPhiRnxApplicable;

        [DisplayName("PhiRnx")]
        public string PhiRnxStr
        {
            get
            {
                if (IsPhiRnxApplicable == false)
                    return "-NA-";
                return Unit.report(ETUnit.FORCE_UNIT, PhiRnx, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }


        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double PhiMn => mPhiMn;

        public bool IsPhiMnApplicable => mIsPhiMnApplicable;

        [DisplayName("PhiMn")]
        public string PhiMnStr
        {
            get
            {
                if (IsPhiMnApplicable == false)
                    return "-NA-";
                return Unit.report(ETUnit.MOMENT_UNIT, PhiMn, 0, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
            }
        }

        public double AxialRatio => mAxialRatio;
        public string Eqn => mEqn;

        [DisplayName("Interaction Type")]
        public string InteractionType => mInteractionType;

        [DisplayName("Unity")]
        public override double UnityValue => mUnityValue;

        public override bool HasRealDemand => mHasRealDemand;

        public string Element => mElement;
        #endregion

        #region Title

        public override string Title
        {
            get { return BuildTitle(InteractionType, Element); }
        }

        public static string BuildTitle(String type)
        {
            return type + " Interaction";
        }


        /// <summary>
        /// For example, type "Shear" and element "P1" give "Shear Interaction - P1".
        /// </summary>
        public static string BuildTitle(String type, string element)
        {
            return BuildTitle(type) + " - " + element;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Demands arrive with any sign and are reduced to magnitudes, so the interaction sums only
        /// ever add non-negative ratios.
        /// </summary>
        public PlateInteractionLS(string element, double ruy, double rux, double mu, double phiRny, double phiRnx, double phiMn, 
            bool isPhiRnyApplicable, bool isPhiRnxApplicable, bool isPhiMnApplicable, string interactionType, 
            string set, string combo, int key) : base(set, combo, key)
        {
            mElement = element;
            mInteractionType = interactionType;
            this.mRux = Math.Abs(rux);
            this.mRuy = Math.Abs(ruy);
            this.mMu = Math.Abs(mu);

            this.mIsPhiRnxApplicable = isPhiRnxApplicable;
            this.mIsPhiRnyApplicable = isPhiRnyApplicable;
            this.mIsPhiMnApplicable = isPhiMnApplicable;

            // Interaction needs at least two of the three capacities; with one or none, Applies is
            // false and the unity value is forced to 0.
            Applies = (IsPhiRnxApplicable && IsPhiRnyApplicable) || (IsPhiRnxApplicable && IsPhiMnApplicable) || (IsPhiRnyApplicable && IsPhiMnApplicable);

            // An inapplicable capacity becomes double.MaxValue, so dividing a finite demand by it
            // gives effectively 0. The missing term then drops out of A, B and the axial ratio
            // without special cases.
            mPhiRnx = isPhiRnxApplicable ? phiRnx : double.MaxValue;
            mPhiRny = isPhiRnyApplicable ? phiRny : double.MaxValue;
            mPhiMn = isPhiMnApplicable ? phiMn : double.MaxValue;

            // A adds 8/9 of the moment ratio to the full Rux ratio before squaring. B halves the
            // Rux ratio and adds the full moment ratio. Both then add the squared Ruy ratio.
            double A = Math.Pow(Rux / PhiRnx + .888888888888888888888888888888888888889 * (Mu / PhiMn), 2) + Math.Pow(Ruy / PhiRny, 2);
            double B = Math.Pow(Rux / (2 * PhiRnx) + Mu / PhiMn, 2) + Math.Pow(Ruy / PhiRny, 2);
            this.mAxialRatio = Rux / PhiRnx;
            // The Rux ratio alone chooses the formula. Take Rux=10, PhiRnx=100, Mu=20, PhiMn=100,
            // Ruy=30, PhiRny=100. The ratio is 0.1, so B is used: (0.05+0.2)²+0.3² = 0.1525,
            // labelled "12-2". With Rux=50 the ratio is 0.5, so A is used: (0.5+0.1778)²+0.09 ≈
            // 0.549, labelled "12-3". An inapplicable PhiRnx always lands in the B branch.
            this.mEqn = this.mAxialRatio < 0.2 ? "12-2" : "12-3";
            mUnityValue = Applies ? (this.mAxialRatio < 0.2 ? B : A) : 0;
            // Stays false whatever the inputs are.
            this.mHasRealDemand = false;

            this.CodeText = "Plate Interaction";
        }

        #endregion
    }


    /// <summary>
    /// Computes a plate's flexural capacity from its yield stress, depth, thickness and unbraced
    /// length Lb. The demand moment is the vertical force times the eccentricity, and the capacity
    /// is multiplied by the plate count.
    /// </summary>
    [Summary("LoadKey", "LimitValue", "PlateCount", "Cb", "Mu", "PhiTimesCapacity", "Eqn", "UnityValue")]
    [DisplayName("Plate Flexural Yielding/Buckling")]
    public class PlateFlexuralCapacityLS : BaseLS
    {
        #region Fields

        private readonly double mFy;
        private readonly double mThickness;
        private readonly int mPlateCount;
        private readonly double mMn;

        private readonly double mDepthY;
        private readonly double mLb;
        private readonly double mEcc;
        private readonly double mBeamDepth;

        private readonly double mRuy;

        private const double E = 29000;
        private readonly double mCb;

        private readonly string mEqn;
        private readonly double mLimitValue;
        private readonly double mLimitCheck1;
        private readonly double mLimitCheck2;

        private readonly string mElement;

        #endregion

        #region Properties

        protected override string mLocalReportPath
        {
            get
            {
                if (Applies == false)
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateFlexuralCapacityLS.rdlc";
            }
        }

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fy => mFy;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Thickness => mThickness;

        [DisplayName("Plate Count")]
        public int PlateCount => mPlateCount;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.MOMENT_UNIT)]
        public double Mn => mMn;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double PlateDepth => mDepthY;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Lb => mLb;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Ecc => mEcc;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double BeamDepth => mBeamDepth;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double CopeDepth { get; }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public double Ruy => mRuy;

        /// <summary>
        /// Mu and PhiTimesCapacity are views of the base Demand and Strength, so they always match
        /// the values the unity check uses.
        /// </summary>
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Mu => Demand;

        [DisplayName("ϕMn")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.MOMENT_UNIT)]
        public double PhiTimesCapacity => Strength;

        public double Cb => mCb;

        public string Eqn => mEqn;

        [DisplayName("Lb*d/t^2")]
        public double LimitValue => mLimitValue;

        public double LimitCheck1 => mLimitCheck1;

        public double LimitCheck2 => mLimitCheck2;
        public string Element => mElement;
        #endregion

        #region Title

        public override string Title
        {
            get { return BuildTitle(Element); }
        }

        public static string BuildTitle()
        {
            return "Flexural Yielding/Buckling";
        }


        public static string BuildTitle(string element)
        {
            return BuildTitle() + " - " + element;
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Assumes a single plate and derives Lb from the bolt layout through LB.
        /// </summary>
        public PlateFlexuralCapacityLS
        (
            string element,
            SteelPlate plate,
            BoltGroup bolts,
            double eccentricty,
            double beamDepth,
            double demandY,
            string loadset,
            string loadcombo,
            int loadkey
        ) : this(element, plate, 1, LB(plate, bolts), eccentricty, beamDepth, demandY, loadset, loadcombo, loadkey)
        {
        }

        public PlateFlexuralCapacityLS
        (
            string element,
            SteelPlate plate,
            int plateCount,
            BoltGroup bolts,
            double eccentricty,
            double beamDepth,
            double demandY,
            string loadset,
            string loadcombo,
            int loadkey
        ) : this(element, plate, plateCount, LB(plate, bolts), eccentricty, beamDepth, demandY, loadset, loadcombo, loadkey)
        {
        }

        /// <summary>
        /// All overloads end here. This is the only constructor that takes Lb directly, for callers
        /// whose unbraced length does not come from bolt positions.
        /// </summary>
        public PlateFlexuralCapacityLS
        (
            string element,
            SteelPlate plate,
            int plateCount,
            double lb,
            double eccentricty,
            double beamDepth,
            double demandY,
            string loadset,
            string loadcombo,
            int loadkey
        ) : base(loadset, loadcombo, loadkey)
        {
            this.mElement = element;
            Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");

            this.mEcc = eccentricty;
            this.mFy = plate.Fy;
            this.mDepthY = plate.LengthY;
            this.mBeamDepth = beamDepth;
            this.mRuy = Math.Abs(demandY);
            // The moment demand is the vertical force times the eccentricity, as a magnitude. A
            // zero force or zero eccentricity gives Demand 0, which makes the limit state not
            // apply.
            Demand = Math.Abs(demandY * eccentricty);
            Applies = Demand > 0;
            this.mThickness = plate.Thickness;
            this.mPlateCount = plateCount;

            Debugging.AssertObject(plate, "plate sent to PlateFlexuralCapacityLS");
            Debugging.AssertCondition(Fy > 0, "Fy must be positive");
            Debugging.AssertCondition(PlateDepth > 0, "Depth must be positive");
            Debugging.AssertCondition(Thickness > 0, "Thickness must be positive");
            Debugging.AssertCondition(BeamDepth > 0, "Beam depth must be positive");
            Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");

            this.mLb = lb;

            // Cb is fixed rather than computed from a moment diagram. It scales both the Limit3
            // value and the middle-range capacity m.
            mCb = 1.84;

            // For a rectangle t×d, t·d²/4 is the plastic modulus and t·d²/6 the elastic one. Note
            // that here the plastic modulus is named Zx and the elastic one Zy.
            double Zx = (Thickness * Math.Pow(PlateDepth, 2)) / 4;
            double Zy = (Thickness * Math.Pow(PlateDepth, 2)) / 6;

            // Limit3 is an allowable stress that falls in inverse proportion to the slenderness
            // Lb·d/t², the same quantity stored in LimitValue.
            var Limit3 = (55100 * mCb) / ((Lb * PlateDepth) / (Math.Pow(Thickness, 2)));

            double MpyL = Fy * Zy;
            // For a rectangle Fy·Zx equals exactly 1.5·Fy·Zy, so MpyM is 1.5 times MpyL. It caps
            // both m and n, so no branch can exceed it.
            double MpyM = Math.Min(Fy * Zx, 1.5 * Fy * Zy);

            // -- F11-2
            var m = Math.Min(Cb * (1.52 - 0.274 * (Lb * PlateDepth) / Math.Pow(Thickness, 2) * Fy / E) * MpyL, MpyM);

            // -- F11-3
            var n = Math.Min(Limit3 * Zy, MpyM);

            // LimitValue is compared against 2320/Fy and 55100/Fy to pick one of three ranges.
            // Both thresholds fall as Fy rises.
            this.mLimitValue = Lb * PlateDepth / Math.Pow(Thickness, 2);
            this.mLimitCheck1 = 2320 / Fy;
            this.mLimitCheck2 = 55100 / Fy;

            // LimitValue up to the first threshold selects MpyM with label "F11-1". Up to the
            // second it selects m with label "F11-3". Beyond that it selects n with label "F11-4".
            this.mEqn = this.LimitValue <= this.mLimitCheck1 ? "F11-1" :
                this.LimitValue <= this.mLimitCheck2 ? "F11-3" : "F11-4";
            // Example: Fy=36, t=0.5, d=12, Lb=3 give LimitValue 144. That lies between 64.4 and
            // 1530.6, so m is used. Zy=12 and MpyL=432, and the uncapped m ≈ 1.84·1.471·432 ≈
            // 1169. This is capped to MpyM=648, so Mn=648.
            this.mMn = this.LimitValue <= this.mLimitCheck1 ? MpyM : (this.LimitValue <= this.mLimitCheck2 ? m : n);

            // Mn is per plate, and the count multiplies it here. PlateCount greater than 1
            // therefore scales the whole capacity, while Demand stays the single applied moment.
            NominalCapacity = this.Mn * this.PlateCount;
            Phi = 0.9;
        }

        /// <summary>
        /// Lb is the X distance from the plate's leftmost corner to the leftmost bolt. An empty
        /// bolt collection makes Min throw InvalidOperationException.
        /// </summary>
        private static double LB(SteelPlate plate, BoltGroup bolts)
        {
            return (bolts.Bolts.Min(b => b.Location.X) - plate.Boundary.CornerPoints.Select(s => s.X).Min());
        }

        #endregion
    }

    /// <summary>
    /// Checks gross shear yielding of one or more plates along the load direction. It keeps a
    /// reference to the plate and reads Fy, thickness and length from it on every access.
    /// </summary>
    [Summary("LoadKey", "Length", "Thickness", "PlateCount", "Fy", "Ru", "PhiTimesCapacity", "UnityValue")]
    [DisplayName("Plate Shear Yield")]
    public class PlateShearYieldLS : BaseLS
    {
        #region Fields

        private readonly SteelPlate mPlate;
        private readonly int mPlateCount;
        private readonly Cartesian mLoadDirection;
        private readonly string mElement;
        #endregion

        #region Properties
        public string Element => mElement;
        #endregion

        #region Title

        public override string Title
        {
            get { return BuildTitle(Element); }
        }

        public static string BuildTitle()
        {
            return "Shear Yield";
        }


        public static string BuildTitle(string element)
        {
            return BuildTitle() + " - " + element;
        }

        #endregion

        #region Properties

        protected override string mLocalReportPath
        {
            get
            {
                if (Applies == false)
                    return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.PlateShearYieldLS.rdlc";
            }
        }

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fy => mPlate.Fy;

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Thickness => mPlate.Thickness;

        [DisplayName("Plate Count")]
        public int PlateCount => mPlateCount;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Length
        {
            get
            {
                // Only X and Y are meaningful; any direction other than Y uses LengthX. That is
                // why the constructor rejects Z.
                return (mLoadDirection == Cartesian.Y) ? mPlate.LengthY : mPlate.LengthX;
            }
        }

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("ϕRn")]
        public double PhiTimesCapacity => Strength;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Fn => NominalCapacity;

        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public double Ru => Demand;
        #endregion

        #region Constructor

        /// <summary>
        /// A single-plate shortcut for the main constructor.
        /// </summary>
        public PlateShearYieldLS
        (
            string element,
            SteelPlate _plate,
            double demand,
            Cartesian loadDirection,
            string loadset,
            string loadcombo,
            int loadkey) : this(element, _plate, 1, demand, loadDirection, loadset, loadcombo, loadkey)
        {
        }

        public PlateShearYieldLS
        (
            string element,
            SteelPlate _plate,
            int plateCount,
            double demand,
            Cartesian loadDirection,
            string loadset,
            string loadcombo,
            int loadkey) : base(loadset, loadcombo, loadkey)
        {
            Debugging.AssertCondition(loadDirection != Cartesian.Z, "load direction not valid");
            Debugging.AssertCondition(plateCount > 0, "The plate count must be greater than 0");

            mPlate = _plate;
            mPlateCount = plateCount;
            Demand = Math.Abs(demand);
            this.mElement = element;
            Applies = Demand > 0;
            mLoadDirection = loadDirection;

            // SetCapacity reads Length and PlateCount, so it must run after mPlate, mPlateCount
            // and mLoadDirection are assigned.
            SetCapacity();
        }

        private void SetCapacity()
        {
            // Example: Fy=36, Length=12, Thickness=0.5, two plates gives 0.6·36·12·0.5·2 = 259.2.
            // Phi is 1, so this nominal value is used at full strength.
            NominalCapacity = 0.6 * mPlate.Fy * Length * mPlate.Thickness * PlateCount; // Eq J4-3 section J4

            Phi = 1;

            CodeText = "Plate Shear Yielding";
        }

        #endregion
    }

    #endregion
}

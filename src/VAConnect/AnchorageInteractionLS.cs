/*
 * Computes the ACI 17.8 tension–shear interaction check for an anchor bolt group from separate
 * tension, shear-x and shear-y designs. The constructor back-calculates ϕTn, ϕVnx and ϕVny from
 * each design's controlling limit state and this connection's loads, then calls SetCapacity.
 * InteractionX and InteractionY pick a combination from the demand-to-strength ratios. XEquation
 * and YEquation name the matching equation, and SetCapacity uses that name to apply the 1.2
 * divisor. The larger directional value becomes Demand against a capacity of 1.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect {
    [Summary("LoadKey", "Vx", "PhiVnx", "Vy", "PhiVny", "T", "PhiTn", "InteractionX", "InteractionY", "UnityValue")]
    [DisplayName("Anchorage Interaction")]
    public class AnchorageInteractionLS : AnchorageLS {
        /// <summary>
        /// Loads are read each time Vx, Vy, T and the ratio properties are evaluated, so those
        /// values track this object rather than a snapshot.
        /// </summary>
        private readonly AnchorLoadClass mLoads;

        /// <summary>
        /// Stays at double.MaxValue when there is no tension design, so T/ϕTn comes out effectively
        /// zero and tension drops out of the interaction.
        /// </summary>
        private readonly double mPhiTn;

        private readonly double mPhiVnx;

        private readonly double mPhiVny;

        /// <summary>
        /// Governing interaction value, the larger of the x and y terms, assigned to Demand by
        /// SetCapacity.
        /// </summary>
        private double mInteraction;

        protected override string mLocalReportPath => @"IXRARIX.VAConnect.Design.Concrete.ACIAnchorage.LimitStates.Interaction.AnchorageInteractionLS.rdlc";

        public AnchorageInteractionLS(AnchorageTensionDesign Tdesign,
            AnchorageShearDesign Vxdesgin,
            AnchorageShearDesign Vydesgin,
            AnchorLoadClass loads) : base(loads) {
            Debugging.AssertObject(loads, "loads sent to AnchorageInteractionLS shouldn't be null");
            CodeText = @"Interaction Value per ACI 17.8";
            mLoads = loads;
            mPhiTn = double.MaxValue;
            if (Tdesign != null) {
                // If we have a tension design, then lets get phiTn by back calculating from the large limit state demand divided by unity.
                var tls = Tdesign.ControllingLimitState;
                Debugging.AssertObject(tls, "controlling limit state should not be null if design class is not null");
                Debugging.AssertCondition(tls.Demand > 0, "controlling limit state should have a demand");
                Debugging.AssertCondition(tls.Strength > 0, "controlling limit state should have a strength greater than zero");
                Debugging.AssertCondition(mLoads.nZ > 0, "connection should have a tension load if the design class is not null");
                // The controlling state's strength-to-demand ratio is scaled by this connection's
                // tension: Strength 20, Demand 10 and nZ 8 give ϕTn = 20 × 8 / 10 = 16.
                mPhiTn = tls.Strength * mLoads.nZ / tls.Demand;
            }
            else {
                Debugging.AssertCondition(DoubleUtility.IsZero(mLoads.nZ), "if the design was null there should be no tension load");
            }
            mPhiVnx = double.MaxValue;
            if (Vxdesgin != null) {
                // If we have a shear x design, then lets get phiVnx by back calculating from the large limit state demand divided by unity.
                var xls = Vxdesgin.ControllingLimitState;
                // Shear may be negative, so its magnitude is used to keep ϕVnx positive; the ratio
                // property also uses the magnitude.
                var shearLoad = Math.Abs(mLoads.vX);
                Debugging.AssertObject(xls, "controlling limit state should not be null if design class is not null");
                Debugging.AssertCondition(xls.Demand > 0, "controlling limit state should have a demand");
                Debugging.AssertCondition(xls.Strength > 0, "controlling limit state should have a strength greater than zero");
                Debugging.AssertCondition(shearLoad > 0, "connection should have a shear load in this direction if the design class is not null");
                mPhiVnx = xls.Strength * shearLoad / xls.Demand;
            }
            else {
                Debugging.AssertCondition(DoubleUtility.IsZero(mLoads.vX), "if the design was null there should be no shear x load");
            }
            mPhiVny = double.MaxValue;
            if (Vydesgin != null) {
                var yls = Vydesgin.ControllingLimitState;
                var shearLoad = Math.Abs(mLoads.vY);
                Debugging.AssertObject(yls, "controlling limit state should not be null if design class is not null");
                Debugging.AssertCondition(yls.Demand > 0, "controlling limit state should have a demand");
                Debugging.AssertCondition(yls.Strength > 0, "controlling limit state should have a strength greater than zero");
                Debugging.AssertCondition(shearLoad > 0, "connection should have a shear load in this direction if the design class is not null");
                mPhiVny = yls.Strength * shearLoad / yls.Demand;
            }
            else {
                Debugging.AssertCondition(DoubleUtility.IsZero(mLoads.vY), "if the design was null there should be no shear y load");
            }
            // Must run after all three strengths are assigned, because the interaction and
            // equation properties it reads depend on them.
            SetCapacity();
        }

        private void SetCapacity() {
            // When both shear and tension ratios exceed 0.2, the summed value is divided by 1.2.
            // For Vx/ϕVnx 0.5 and T/ϕTn 0.7, InteractionX is 1.2 and vxTerm is 1.0.
            var vxTerm = XEquation == "17.8.3" ? InteractionX / 1.2 : InteractionX;
            var vyTerm = YEquation == "17.8.3" ? InteractionY / 1.2 : InteractionY;
            mInteraction = Math.Max(vxTerm, vyTerm);
            // With capacity and phi both 1, the interaction value itself is the demand compared
            // against unity.
            NominalCapacity = 1;
            Demand = mInteraction;
            Phi = 1;
        }

        [DisplayName("ϕVnx")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear X strength of the steel bolt group")]
        public double PhiVnx => mPhiVnx;

        [DisplayName("ϕVny")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear Y strength of the steel bolt group")]
        public double PhiVny => mPhiVny;

        [DisplayName("ϕTn")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Axial tensile strength of the steel bolt group")]
        public double PhiTn => mPhiTn;

        [DisplayName("Vux")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear X demand on the steel bolt group")]
        public double Vx => mLoads.vX;

        [DisplayName("Vuy")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear Y demand on the steel bolt group")]
        public double Vy => mLoads.vY;

        [DisplayName("Tu")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Axial tensile demand on the steel bolt group")]
        public double T => mLoads.nZ;

        [DisplayName("VxOverPhiVnx")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear X demand divided by capacity")]
        public double VxOverPhiVnx => PhiVnx > 0 ? Math.Abs(mLoads.vX) / PhiVnx : double.MaxValue;

        [DisplayName("VyOverPhiVny")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Shear Y demand divided by capacity")]
        public double VyOverPhiVny => PhiVny > 0 ? Math.Abs(mLoads.vY) / PhiVny : double.MaxValue;

        [DisplayName("TOverPhiTn")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Axial demand divided by capacity")]
        public double TOverPhiTn => PhiTn > 0 ? mLoads.nZ / PhiTn : double.MaxValue;

        public string XEquation {
            get {
                // These branches mirror InteractionX. SetCapacity matches on the literal "17.8.3",
                // so any change to the thresholds or strings must be made in both places.
                if (VxOverPhiVnx > 0.2) {
                    return TOverPhiTn > 0.2 ? @"17.8.3" : @"17.8.2b";
                }
                else {
                    return @"17.8.2a";
                }
            }
        }

        public string YEquation {
            get {
                if (VyOverPhiVny > 0.2) {
                    return TOverPhiTn > 0.2 ? @"17.8.3" : @"17.8.2b";
                }
                else {
                    return @"17.8.2a";
                }
            }
        }

        [DisplayName("Interaction X")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Interaction value for x-direction loading")]
        public double InteractionX {
            get {
                // Both ratios above 0.2 add together. A shear ratio above 0.2 paired with a
                // tension ratio at or below 0.2 uses shear alone.
                if (VxOverPhiVnx > 0.2) {
                    return TOverPhiTn > 0.2 ? VxOverPhiVnx + TOverPhiTn : VxOverPhiVnx;
                }
                else {
                    // If the shear ratio is at or below 0.2, shear is ignored and the tension
                    // ratio alone is returned, even when that ratio is also small.
                    return TOverPhiTn;
                }
            }
        }

        [DisplayName("Interaction Y")]
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT, deltaNice: -1)]
        [Description(@"Interaction value for x-direction loading")]
        public double InteractionY {
            get {
                // Same selection as InteractionX, using the y shear ratio, and it must stay in
                // step with YEquation.
                if (VyOverPhiVny > 0.2) {
                    return TOverPhiTn > 0.2 ? VyOverPhiVny + TOverPhiTn : VyOverPhiVny;
                }
                else {
                    return TOverPhiTn;
                }
            }
        }
    }
}

/*
 * Computes the separate factors and basic strengths that anchor-in-concrete checks combine: phi
 * factors, modification factors for edge distance, cracking, member thickness and eccentricity,
 * projected breakout areas, and basic breakout and side-face strengths. The only state is a pair
 * of fixed phi tables built in the constructor. Every other method works purely on its arguments
 * and the concrete or bolt object passed in. The two public GetPhiFactor overloads pick a
 * limit-state key and a table flag, then hand both to the private lookup. Callers combine the
 * returned values themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.VAConnect.BasePlate;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
    public class AnchorACIDesignClass
    {
        /// <summary>
        /// Condition B is chosen when the matching reinforcing setting is NoReinforcing, and
        /// condition A for any other setting.
        /// </summary>
        private enum SupplementaryReinf { ConditionA, ConditionB };
        /// <summary>
        /// Both phi tables hold every one of these keys, so a table lookup never misses.
        /// </summary>
        private enum LimitStateType { SteelTension, SteelShear, ConcreteShear, ConcreteTension }

        /// <summary>
        /// Read when the private GetPhiFactor receives true: concrete in condition A, and ductile
        /// bolt steel.
        /// </summary>
        private Dictionary<LimitStateType, double> mChapter17PhiDuctile;
        /// <summary>
        /// Read when the private GetPhiFactor receives false: concrete in condition B, and
        /// non-ductile bolt steel.
        /// </summary>
        private Dictionary<LimitStateType, double> mChapter17PhiBrittle;

        public AnchorACIDesignClass()
        {
            mChapter17PhiDuctile = new Dictionary<LimitStateType, double>()
            { 
                { LimitStateType.SteelTension, 0.75 }
                , { LimitStateType.SteelShear, 0.65 }
                , { LimitStateType.ConcreteShear, 0.75 }
                , { LimitStateType.ConcreteTension, 0.75 }
            };

            mChapter17PhiBrittle = new Dictionary<LimitStateType, double>()
            { 
                  { LimitStateType.SteelTension, 0.65 }
                , { LimitStateType.SteelShear, 0.6 }
                , { LimitStateType.ConcreteShear, 0.7 }
                , { LimitStateType.ConcreteTension, 0.7 }
            };
        }

        //  0.75 for high seismic with a seismic load case, 1.0 otherwise
        public double SeismicTensionFactor(bool highSeismic, bool containsSeismic)
        {
            return (highSeismic && containsSeismic) ? 0.75 : 1.0;
        }

        public double GetPhiFactor(AnchorConcreteClass concrete, bool isTensionLS)
        {
            // Condition A yields true here and reads the first table, giving 0.75 for tension and
            // for shear. Condition B reads the second table and gives 0.7.
            bool isBrittle = Condition(concrete, isTensionLS) == SupplementaryReinf.ConditionA;
            LimitStateType type = isTensionLS ?  LimitStateType.ConcreteTension : LimitStateType.ConcreteShear;

            return GetPhiFactor(type, isBrittle);
        }

        public double GetPhiFactor(AnchorBoltClass bolt, bool isTensionLS)
        {
            // The AnchorBoltClass constructor leaves this false, so an unchanged bolt gets 0.65 in
            // tension and 0.6 in shear.
            bool ductile = bolt.ductileSteel;
            LimitStateType type = isTensionLS ? LimitStateType.SteelTension : LimitStateType.SteelShear;

            return GetPhiFactor(type, ductile);
        }

        private double GetPhiFactor(LimitStateType type, bool ductile)
        {
            return ductile ? mChapter17PhiDuctile[type] : mChapter17PhiBrittle[type];
        }

        private SupplementaryReinf Condition(AnchorConcreteClass concrete, bool isTensionLimitState)
        {
            if (isTensionLimitState)
            {
                return (concrete.TensionReinforcing == TensionReinforcing.NoReinforcing) ? SupplementaryReinf.ConditionB : SupplementaryReinf.ConditionA;
            }
            else
            {
                return (concrete.ShearReinforcing == ShearReinforcing.NoReinforcing) ? SupplementaryReinf.ConditionB : SupplementaryReinf.ConditionA;
            }
        }

        public string PhiCondition(AnchorConcreteClass concrete, bool isTensionLimitState)
        {
            if (this.Condition(concrete, isTensionLimitState) == SupplementaryReinf.ConditionB)
            {
                return "Condition B";
            }
            return "Condition A";
        }

        public double GetBoltStrength(double fu, double fy) 
        { 
            // With the bolt defaults fu 58 and fy 36, the candidates are 58, 125 and 68.4, so the
            // result is 58. For fu 150 and fy 130, the fixed 125 governs.
            return DoubleUtility.Min( new double[] { fu, 125, 1.9 * fy } );
        }

        public bool IsTensionGroup(int barCount, double maxSpacing, double hef)
        {
            // A single anchor is never a group. With hef 8 the spacing limit is 24, so a spacing
            // of 23 forms a group and 24 does not.
            return barCount > 1 && maxSpacing < 3 * hef;
        }

        public double EdgeEffectTensionFactor(double ca_min, double hef_prime)
        {
            Debugging.AssertCondition(hef_prime > 0, "hef_prime must be greater than zero in EdgeEffectTensionFactor");
            double factor = 1.0;
            // At or beyond 1.5 hef' the factor stays 1.0; closer to the edge it falls linearly
            // toward 0.7. Example: ca_min 6 and hef' 8 give 0.7 + 0.3 × 6 / 12 = 0.85.
            if (ca_min < 1.5 * hef_prime)
            {
                factor = 0.7 + 0.3 * ca_min / (1.5 * hef_prime);
            }
            return factor;
        }

        public double TensionCrackingFactor(AnchorConcreteClass conc)
        {
            return conc.isUncracked ? 1.25 : 1;
        }

        public double Anco(double hef_prime)
        {
            // Projected area of a single anchor's breakout, a square 3 hef' on a side; hef' 8
            // gives 576.
            return 9 * Math.Pow(hef_prime, 2.0);
        }

        public double Nb(double hef_prime, AnchorType type, double kc, double fpc, out bool usedAlternateEqn)
        {
            // The strength is scaled by 1000 inside the root, and the product is divided by 1000
            // afterwards. Example: kc 24, fpc 4 and hef' 12 give 24 × 63.25 × 41.57 / 1000 ≈
            // 63.10.
            double ret = (kc * Math.Sqrt(fpc * 1000) * Math.Pow(hef_prime, 1.5)) / 1000;
            usedAlternateEqn = false;
            // Only headed bolts and studs with hef' from 11 to 25 inclusive try the alternate
            // form, and it replaces the base value only when it is larger. For the example above
            // it gives 16 × 63.25 × 62.90 / 1000 ≈ 63.65, so it is used and the out flag is set.
            if (type == AnchorType.HeadedBolt || type == AnchorType.HeadedStud)
            {
                if (hef_prime >= 11 && hef_prime <= 25)
                {
                    double alt = 16 * Math.Sqrt(fpc * 1000) * Math.Pow(hef_prime, (5.0 / 3.0)) / 1000;
                    if (alt > ret)
                    {
                        ret = alt;
                        usedAlternateEqn = true;
                    }
                }
            }
            return ret;
        }

        public double Nsb(double ca1, double abrg, double fc)
        {
            Debugging.AssertCondition(ca1 * abrg * fc > 0, "Ca1, Abrg and Fc shouldn't be zero in Nsb calc");
            return 160 * ca1 * Math.Sqrt(abrg) * Math.Sqrt(fc * 1000) / 1000;
        }

        public double le(double hef, double da)
        {
            // Bearing length is capped at eight diameters: hef 8 with da 0.75 gives 6.
            return Math.Min(hef, 8 * da);
        }

        public double Vb(double da, double ca1, double fc, double le, bool useAltVbEqn)
        {
            // The two forms differ only in the leading coefficient: 8 when the alternate equation
            // qualifies, 7 otherwise. The result scales with ca1 to the power 1.5.
            return (useAltVbEqn ? 8 * Math.Pow(le / da, 0.2) * Math.Sqrt(da) : 7 * Math.Pow(le / da, 0.2) * Math.Sqrt(da)) * Math.Sqrt(fc * 1000) * Math.Pow(ca1, 1.5) / 1000;
        }

        public double VbLimit(double ca1, double fc)
        {
            // Uses the same scaling as Vb with a fixed coefficient of 9. Any comparison with Vb is
            // left to the caller.
            return 9 * Math.Sqrt(fc * 1000) * Math.Pow(ca1, 1.5) / 1000;
        }

        public bool QualifiesForAlternateVbEqn(
            bool weldedToPlate,
            AnchorType type,
            double plateT,
            double da,
            double hef,
            bool calcedFromBackRow,
            bool reinfAtCorners,
            double spacing,
            double ca2 )
        {
            // Threaded rods, and any other type not listed, never qualify.
            if (type == AnchorType.HeadedBolt || type == AnchorType.HeadedStud || type == AnchorType.HookedBolt)
            {
                // The plate must be at least 0.375 thick and at least half the diameter, so for da
                // 1.0 the minimum is 0.5. Spacing is checked against a fixed 2.5.
                if (weldedToPlate && plateT >= Math.Max(0.375, 0.5 * da) && calcedFromBackRow &&
                    spacing >= 2.5)
                {
                    // Once everything above holds, either a side distance above 1.5 hef or
                    // reinforcing at the corners is enough.
                    return ca2 > 1.5 * hef || reinfAtCorners;
                }
            }
            return false;
        }

        public double EdgeShearFactor(double ca1, double ca2)
        {
            double ret = 1.0;
            // The ca1 > 0 test avoids dividing by zero. Example: ca1 10 and ca2 6 give 0.7 + 0.3 ×
            // 6 / 15 = 0.82.
            if (ca2 < 1.5 * ca1 && ca1 > 0)
            {
                ret = 0.7 + 0.3 * ca2 / (1.5 * ca1);
            }
            return ret;
        }

        public double CrackedConcShearFactor(ShearReinforcing reinf, bool isUnCracked)
        {
            // Uncracked concrete takes 1.4 whatever the reinforcing (ACI 318-19 17.7.2.5.1).
            if (isUnCracked)
                return 1.4;
            double factor = 1.0;

            // Reached only for cracked concrete. Any value outside the five listed members throws
            // instead of keeping 1.0.
            switch (reinf)
            {
                case ShearReinforcing.No4BarOrGreaterAndStirrups:
                    factor = 1.4;
                    break;
                case ShearReinforcing.No4BarOrGreater:
                    factor = 1.2;
                    break;
                case ShearReinforcing.NoReinforcing:
                case ShearReinforcing.BasicReinforcing:
                case ShearReinforcing.BarsSizedToPreventBreakout:
                    break;
                default:
                    throw new IXRARIXException("Bad ShearReinforcing type in CrackedConcShearFactor");
            }

            return factor;
        }

        public double Avco(double ca1)
        {
            // ca1 10 gives 450.
            return 4.5 * ca1 * ca1;
        }

        public double ConcreteThicknessFactor(double ca1, double ha)
        {
            double factor = 0.0;
            // Members thinner than 1.5 ca1 raise the factor above 1: ca1 10 and ha 12 give sqrt(15
            // / 12) ≈ 1.118.
            if (ha < 1.5 * ca1)
                factor = Math.Sqrt(1.5 * ca1 / ha);
            else
                factor = 1.0;
            return factor;
        }

        public double EccentricShearFactor(double eprimeV, double ca1)
        {
            if ( ca1 > 0 ) 
            {
                // Example: eprimeV 3 and ca1 10 give 1 / (1 + 6 / 30) ≈ 0.833. A negative
                // eccentricity would push the result above 1, which the clamp below removes.
                double shearFactor = 1 / (1 + 2 * eprimeV / (3 * ca1));
                if (shearFactor > 1.0)
                {
                    shearFactor = 1.0;
                }
                return shearFactor;
            }
            // A zero or negative ca1 skips the division and leaves the factor at 1.0.
            return 1.0;
        }

        public double Kcp(double hef)
        {
            // Embedments below 2.5 take 1.0; all others take 2.0.
            return (hef < 2.5) ? 1.0 : 2.0;
        }
    }
}

/*
 * Computes the nominal flexural capacity at the coped section of a beam coped on one flange only,
 * based on how slender the remaining web is. The constructor does all the work, once: it gets net
 * section moduli from NetSection, turns the cope length into the plate-buckling factors k, f and
 * k1, and compares web slenderness Ho/tw against LamdaP and 2·LamdaP. That comparison picks full
 * plastic moment, a linear inelastic transition, or elastic buckling stress times Snet. Ho, Depth,
 * Fy and Phi come from the base class, and NominalCapacity is set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
namespace IXRARIX.VAConnect
{
    public class SingleCopedFlexStemCompLS :
        CopedFlexuralCapacityBaseLS
    {
        /// <summary>
        /// Elastic modulus used only in LamdaP; it must be in the same stress units as Fy.
        /// </summary>
        private const double E = 29000;

        private readonly double _Znet;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        public double Znet { get { return _Znet; } }

        private readonly double _Snet;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        public double Snet { get { return _Snet; } }

        private readonly double _CopeLength;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double CopeLength { get { return _CopeLength; } }
        
        private readonly double _K;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double K { get { return _K; } }

        private readonly double _F;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double F { get { return _F; } }

        private readonly double _K1;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double K1 { get { return _K1; } }

        private readonly double _Lamda;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Lamda { get { return _Lamda; } }

        private readonly double _LamdaP;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double LamdaP { get { return _LamdaP; } }

        private readonly double _TwoLamdaP;
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double TwoLamdaP { get { return _TwoLamdaP; } }

        private readonly double _Fcr;
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fcr { get { return _Fcr; } }

        /// <summary>
        /// Label of the governing equation, set with the same slenderness test that picks
        /// NominalCapacity, so the two always agree.
        /// </summary>
        private readonly string _Eqn;
        public string Eqn  {  get { return _Eqn; } }

        protected override string mLocalReportPath
        {
            get
            {
                // When the limit state does not apply, the generic not-applicable report
                // definition is used instead of this one.
                if (!Applies) return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.SingleCopedFlexStemCompLS.rdlc";
            }
        }

        private readonly string _Details;
        public override string Details { get { return _Details; } }

        public SingleCopedFlexStemCompLS(
            string element,
            CopedBeam beam,
            double demandY,
            string loadset,
            string loadcombo,
            int loadkey
            )
            : base(element, beam, demandY, loadset, loadcombo, loadkey)
        {
            // Only one of the top and bottom copes may be present, in length and in depth, so
            // taking the maximum and subtracting both depths below gives the single cope.
            Debugging.AssertCondition(beam.Ct.IsZero() || beam.Cb.IsZero(), "Beam cannot have double cope");
            Debugging.AssertCondition(beam.Dct.IsZero() || beam.Dcb.IsZero(), "Beam cannot have double cope");

            (double Znet, double Snet) = NetSection(beam);
            // Znet is the sum-of-area-moments result and Snet is Ix over the distance to the web
            // tip; both are computed on the depth left after the cope.
            _Znet = Znet;
            _Snet = Snet;

            // With one of Ct and Cb zero, the maximum is simply the length of the cope that
            // exists.
            _CopeLength = new List<double>() { beam.Ct, beam.Cb }.Max();
            // Example: cope length 4 and Ho 8 give a ratio of 0.5, so K = 2.2·(8/4)^1.65 ≈
            // 2.2·3.14 ≈ 6.90; ratios above 1 use the linear form 2.2·Ho/c instead.
            _K = CopeLength / Ho <= 1 ? 2.2 * Math.Pow(Ho / CopeLength, 1.65) : 2.2 * Ho / CopeLength; //Table 9-5
            // f grows as 2c/d up to c = d, then as 1 + c/d capped at 3; with cope length 4 and
            // depth 12 it is 0.667.
            _F = CopeLength / Depth <= 1 ? 2 * CopeLength / Depth : new List<double>() { 1 + CopeLength / Depth, 3 }.Min(); //Table 9-5
            // k1 = f·k but never below 1.61; the example above gives max(0.667·6.90, 1.61) ≈ 4.60.
            _K1 = new List<double>()
                { F *K, 1.61 }.Max();
                
            _Lamda = Ho / beam.WebThickness;
            _LamdaP = .475 * Math.Sqrt(K1 * E / Fy); //F9-4
            _TwoLamdaP = 2 * LamdaP;
            // Elastic buckling stress, which falls with the square of web slenderness.
            _Fcr = 26187 * K1 / Math.Pow(Lamda, 2); //eqn 9-12

            double My = Fy * Snet;
            double Mp = Fy * Znet;
            // Linear interpolation that equals Mp at Lamda = LamdaP and My at Lamda = 2·LamdaP, so
            // capacity is continuous across both limits.
            double inelastic = Mp - (Mp - My) * ((Lamda / LamdaP) - 1);

            double Elastic = Fcr * Snet;

            _Eqn = Lamda <= LamdaP ? "9-10" : Lamda <= TwoLamdaP ? "9-11" : "9-12";

            NominalCapacity = Lamda <= LamdaP ? Mp :
                    Lamda <= TwoLamdaP ? inelastic :
                    Elastic;

            // Built last because it reads every value computed above, including Eqn.
            _Details = GetDetails();
        }

        private string GetDetails()
        {
            // Formats one labelled value through the unit system so the details show display
            // units.
            string report(string name, ETUnit unit, double value) => name + " = " +
                Unit.report(unit, value);

            var parts = MoreLinq.Enumerate(new string[]{
                report("Znet", ETUnit.SECTION_MODULUS_UNIT, Znet),
                
                report("Snet", ETUnit.SECTION_MODULUS_UNIT, Snet),
                report("k", ETUnit.UNITLESS_UNIT, K),
                report("f", ETUnit.UNITLESS_UNIT, F),
                report("k1", ETUnit.UNITLESS_UNIT, K1),
                report("Lamda", ETUnit.UNITLESS_UNIT, Lamda),
                report("LamdaP", ETUnit.UNITLESS_UNIT, LamdaP),
                report("2*LamdaP", ETUnit.UNITLESS_UNIT, 2*LamdaP),
                "Controlling Mn Equation " + Eqn,
                $"{'\u03D5'} = {Phi}"
            });

            // Each entry becomes one line of the details text.
            return string.Join(Environment.NewLine, parts);
        }

        /// <summary>
        /// Models the coped section as a tee of one flange plus the web, with every distance
        /// measured from the outer face of the flange.
        /// </summary>
        private (double Znet, double Snet) NetSection(CopedBeam beam)
        {
            //Section Classification
            double bf = beam.FlangeWidth;
            double tf = beam.FlangeThickness;
            double tw = beam.WebThickness;
            // Depth left after removing whichever cope depth is present.
            double d = beam.Depth - beam.Dct - beam.Dcb;

            //Area
            double Af = bf * tf;
            double Aw = (d - tf) * tw;

            //Centroidal axis
            bool flangeDominates = Af > Aw;
            // Shift of the equal-area axis from the flange-to-web junction: half the area excess
            // spread over the width of the larger part, positive into the flange. Example: bf 6,
            // tf 0.5, tw 0.3, d 10 give Af 3 and Aw 2.85, so the shift is 0.15/2/6 = 0.0125.
            var yoffset = flangeDominates ? (Af - Aw) / 2 / bf : -(Aw - Af) / 2 / tw;

            //Elastic Section Modulii - from the fully elastic section
            double Znet = Aw * (0.5 * (d - tf) + yoffset) + Math.Pow(yoffset, 2) * (flangeDominates ? bf : tw) + Af * (0.5 * tf - yoffset);

            // Elastic centroid, using tf/2 as the flange centroid and (d + tf)/2 as the web
            // centroid.
            double xc = ((Aw * (0.5 * (d + tf))) + (Af * 0.5 * tf)) / (Aw + Af);
            // Own inertia of each rectangle plus its area times the squared distance from its
            // centroid to xc.
            double Ix = bf * Math.Pow(tf, 3) / 12 + Af * Math.Pow(xc - 0.5 * tf, 2) + tw * Math.Pow(d - tf, 3) / 12 + Aw * Math.Pow(0.5 * (d - tf) - xc + tf, 2);
            // Divides by the distance from the centroid to the free end of the web, the fibre
            // farthest from the flange.
            double Snet = Ix / (d- xc);

            return (Znet, Snet);
        }

    }
}

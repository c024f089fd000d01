/*
 * Computes the nominal flexural capacity at the coped section of a single-coped beam by treating
 * what is left as a tee and checking three moment limits: a capped plastic moment,
 * lateral-torsional buckling over the cope length, and flange local buckling. TeeSectionProperties
 * supplies the moduli, inertias and radius of gyration; the constructor stores them, forms My and
 * Mp, and then calls LateralTB and FlangeLB. Those two methods also set the Lb/Lp/Lr and Lamda
 * limit properties as side effects, so they must run after My and Mp exist and before GetDetails.
 * A limit state that does not reach its inelastic range returns null. SpecCapacityComparer then
 * takes Mp and the two results and supplies the controlling capacity and its equation label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;

namespace IXRARIX.VAConnect
{
    public class SingleCopedFlexStemTensLS :
        CopedFlexuralCapacityBaseLS
    {
        /// <summary>
        /// Elastic modulus; it must be in the same stress units as Fy for Lp, Lr and the flange
        /// slenderness limits.
        /// </summary>
        private const double E = 29000;

        private readonly double _Zx;
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Zx { get { return _Zx; } }

        private readonly double _Sx;
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Sx { get { return _Sx; } }

        private readonly double _Iy;
        [Units(ETUnit.INERTIA_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Iy { get { return _Iy; } }

        private readonly double _Ry;
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ry { get { return _Ry; } }

        private readonly double _J;
        [Units(ETUnit.INERTIA_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double J { get { return _J; } }

        private readonly double _Sxc;
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Sxc { get { return _Sxc; } }

        private readonly double _My;
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double My { get { return _My; } }

        private readonly double _Mp;
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Mp { get { return _Mp; } }

        /// <summary>
        /// Lb, Lp and Lr have private setters because LateralTB assigns them while it works, not in
        /// the constructor body.
        /// </summary>
        private double _Lb;
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Lb { get { return _Lb; } private set { _Lb = value; } }


        private double _Lp;
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Lp { get { return _Lp; } private set { _Lp = value; } }

        private double _Lr;
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Lr { get { return _Lr; } private set { _Lr = value; } }
        private readonly double _MnLTB;
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double MnLTB { get { return _MnLTB; } }

        private readonly string _EqnLTB;
        public string EqnLTB { get { return _EqnLTB; } }
        /// <summary>
        /// Shows N/A exactly when LateralTB returned null, which is when MnLTB is only the Mp
        /// fallback.
        /// </summary>
        public string MnLTBstr { get {
                if (Lb > Lp) { return Unit.show(ETUnit.MOMENT_UNIT, MnLTB); }
                else { return "N/A"; }
            } }

        private double _Lamda;
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Lamda { get { return _Lamda; } private set { _Lamda = value; } }

        /// <summary>
        /// Written by FlangeLB in the same way as the lateral-torsional limits.
        /// </summary>
        private double _LamdaPF;
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double LamdaPF { get { return _LamdaPF; } private set { _LamdaPF = value; } }

        private double _LamdaRF;
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double LamdaRF { get { return _LamdaRF; } private set { _LamdaRF = value; } }
        private readonly double _MnFLB;
        [Units(ETUnit.MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double MnFLB { get { return _MnFLB; } }

        private readonly string _EqnFLB;
        public string EqnFLB { get { return _EqnFLB; } }

        public string MnFLBstr {
            get {
                // At Lamda equal to LamdaPF, FlangeLB still returns a result, but the
                // interpolation gives Mp there, so showing N/A hides no reduction.
                if (Lamda > LamdaPF) { return Unit.show(ETUnit.MOMENT_UNIT, MnFLB); }
                else { return "N/A"; }
            } }

        private readonly string _Eqn;
        public string Eqn => _Eqn;

        protected override string mLocalReportPath
        {
            get
            {
                if (!Applies) return "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                return "IXRARIX.VAConnect.Design.Steel.LimitStates.SingleCopedFlexStemTensLS.rdlc";
            }
        }

        private readonly string _Details;
        public override string Details { get { return _Details; } }

        public SingleCopedFlexStemTensLS(
            string element,
            CopedBeam beam,
            double demandY,
            string loadset,
            string loadcombo,
            int loadkey
            )
            : base(element, beam, demandY, loadset, loadcombo, loadkey)
        {
            Debugging.AssertCondition(beam.Ct.IsZero() || beam.Cb.IsZero(), "Beam cannot have double cope");
            Debugging.AssertCondition(beam.Dct.IsZero() || beam.Dcb.IsZero(), "Beam cannot have double cope");

            (double X, double I, double Iy, double rT, double Igx) = TeeSectionProperties(beam);
            _Zx = X;
            _Sx = I;
            _Iy = Iy;
            _Ry = rT;
            // Sxc is Ix over the distance to the outer face of the flange, the section modulus
            // FlangeLB uses.
            _Sxc = Igx;
            // Torsional constant of the tee, built from Ho, the flange dimensions and the web
            // thickness.
            _J = IXRARIX.Data.Shapes.Parametric.ParametricCalculators.TeeCalculator.J(Ho, beam.FlangeWidth, beam.FlangeThickness, beam.FlangeThickness, beam.WebThickness, beam.WebThickness, 0);

            _My = Fy * Sx; //Eqn F9-2
            // Plastic moment capped at 1.6·My, so a tee whose Fy·Zx is large next to its elastic
            // modulus cannot take more than 1.6·Fy·Sx.
            _Mp = new List<double>() { Fy * Zx, 1.6 * My }.Min(); //Eqn F9-1

            var mp = new SpecCapacity(Mp, ETUnit.MOMENT_UNIT, "Eqn F9-1");
            var ltb = LateralTB(beam);
            // Both calls depend on Mp and My set just above.
            var flb = FlangeLB(beam);

            // A null result means that limit state does not reduce the capacity, so Mp stands in
            // and the label stays blank.
            _MnLTB = ltb?.Capacity ?? Mp;
            _EqnLTB = ltb?.Reference ?? " ";

            _MnFLB = flb?.Capacity ?? Mp;
            _EqnFLB = flb?.Reference ?? " ";

            // ltb and flb may be null here; the chosen result supplies both NominalCapacity and
            // Eqn.
            var controlling = SpecCapacityComparer.Controlling(mp, ltb, flb);
            _Eqn = controlling.Reference;

            NominalCapacity = controlling.Capacity;
            _Details = GetDetails();
        }

        private SpecCapacity LateralTB(CopedBeam beam)
        {
            // The unbraced length is the cope length, the larger of Ct and Cb, since only one is
            // nonzero.
            Lb = Math.Max(beam.Ct, beam.Cb);
            Lp = 1.76 * Ry * Math.Sqrt(E / Fy); //Eqn F9-4
            Lr = 1.95 *
                (E / Fy) *
                Math.Sqrt(Iy * J) /
                Sx *
                Math.Sqrt(2.36 * (Fy / E) * Ho * Sx / J + 1); //Eqn F9-5

            // Capacity is not reduced up to Lp, signalled by null rather than an Mp result.
            if (Lb <= Lp) return null;

            // Used only by the elastic branch below.
            double c = 2.3 * (Ho / Lb) * Math.Sqrt(Iy / J); //Eqn F9-9
            if (Lb <= Lr)
            {
                // Linear drop from Mp at Lb = Lp to My at Lb = Lr; a cope length halfway between
                // gives the mean of Mp and My.
                double result = Mp - (Mp - My) * ((Lb - Lp) / (Lr - Lp)); //Eqn F9-6
                return new SpecCapacity(result, ETUnit.MOMENT_UNIT, "Eqn F9-6");
            }
            else
            {
                double result = (56550 / Lb) * Math.Sqrt(Iy * J) * (c + Math.Sqrt(1 + c * c)); //Eqn F9-10
                return new SpecCapacity(result, ETUnit.MOMENT_UNIT, "Eqn F9-10");
            }
        }


        private SpecCapacity FlangeLB(CopedBeam beam)
        {
            // Flange slenderness is half the flange width over its thickness.
            Lamda = beam.FlangeWidth / 2 / beam.FlangeThickness;
            // Example: with Fy 50 and E 29000, sqrt(E/Fy) ≈ 24.08, so LamdaPF ≈ 9.15 and LamdaRF ≈
            // 24.08.
            LamdaPF = .38 * Math.Sqrt(E / Fy); //Eqn F9-12
            LamdaRF = 1.0 * Math.Sqrt(E / Fy); //Eqn F9-13
            if (Lamda < LamdaPF) return null;

            if (Lamda <= LamdaRF)
            {
                // Interpolates from Mp at LamdaPF down to 0.7·Fy·Sxc at LamdaRF, and never exceeds
                // 1.6·My.
                double result = new List<double>(){Mp - (Mp - .7 * Fy * Sxc) * ((Lamda - LamdaPF) / (LamdaRF - LamdaPF)),
                1.6 * My //F9-18
            }.Min(); //Eqn F9-14
                return new SpecCapacity(result, ETUnit.MOMENT_UNIT, "F9-14");
            }
            else
            {
                // Beyond LamdaRF capacity falls with the square of flange slenderness.
                var result = 20300 * Sxc / Math.Pow(Lamda, 2); //Eqn F9-15
                return new SpecCapacity(result, ETUnit.MOMENT_UNIT, "F9-15");
            }
        }

        private string GetDetails()
        {
            // Formats one labelled value through the unit system so the details show display
            // units.
            string report(string name, ETUnit unit, double value) => name + " = " +
                Unit.report(unit, value);

            var parts = MoreLinq.Enumerate(new string[]{
                report("Zx", ETUnit.SECTION_MODULUS_UNIT, Zx),
                
                report("Sx", ETUnit.SECTION_MODULUS_UNIT, Sx),
                report("Lb", ETUnit.LENGTH_SMALL_UNIT, Lb),
                report("Lp", ETUnit.LENGTH_SMALL_UNIT, Lp),
                report("Lr", ETUnit.LENGTH_SMALL_UNIT, Lr),
                report("Lamda", ETUnit.UNITLESS_UNIT, Lamda),
                report("LamdaPf", ETUnit.UNITLESS_UNIT, LamdaPF),
                report("LamdaRf", ETUnit.UNITLESS_UNIT, LamdaRF),
                "Controlling Mn Equation " + Eqn,
                $"{'\u03D5'} = {Phi}"
            });

            // Each entry becomes one line of the details text.
            return string.Join(Environment.NewLine, parts);
        }

        /// <summary>
        /// Measures every distance from the outer face of the flange, with the web running to the
        /// depth left after the cope.
        /// </summary>
        private (double X, double I,double Iy, double rT, double Igx) TeeSectionProperties(CopedBeam beam)
        {
            //Section Classification
            double bf = beam.FlangeWidth;
            double tf = beam.FlangeThickness;
            double tw = beam.WebThickness;
            double d = beam.Depth - beam.Dct - beam.Dcb;

            //Area
            double Af = bf * tf;
            double Aw = (d - tf) * tw;
            double A = Af + Aw;

            //Centroidal axis
            bool flangeDominates = Af > Aw;
            // Shift of the equal-area axis from the flange-to-web junction: half the area excess
            // over the width of the larger part, positive into the flange.
            var yoffset = flangeDominates ?  (Af - Aw) / 2 / bf : -(Aw - Af) / 2 / tw;

            //Elastic Section Modulii - from the fully elastic section
            double Sx = Aw*(0.5 * (d - tf) +yoffset)+Math.Pow(yoffset,2)*(flangeDominates?bf:tw) + Af*(0.5*tf-yoffset);

            // Elastic centroid from the flange face, with the flange centroid at tf/2 and the web
            // centroid at (d + tf)/2.
            double xc = ((Aw * (0.5 * (d + tf))) + (Af * 0.5 * tf)) / (Aw + Af);
            double Ix = bf * Math.Pow(tf, 3) / 12 + Af * Math.Pow(xc - 0.5 * tf, 2) + tw * Math.Pow(d - tf, 3) / 12 + Aw * Math.Pow(0.5 * (d - tf) - xc + tf, 2);
            // Section modulus to the free end of the web, the fibre farthest from the flange.
            double X = Ix / (d - xc);

            // Weak-axis inertia, with both rectangles centred on the web line.
            double Iy = tf * Math.Pow(bf, 3) / 12 + (d - tf) * Math.Pow(tw, 3) / 12;
            double rT = Math.Sqrt(Iy / A);

            // Section modulus to the outer face of the flange, since xc is measured from that
            // face.
            double Igx = Ix / xc;

            return (Sx, X, Iy,rT, Igx);
        }
    }
}

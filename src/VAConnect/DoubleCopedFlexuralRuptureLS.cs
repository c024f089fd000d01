/*
 * Computes the plastic section modulus of a double-coped beam web and passes it, with Fu, the
 * eccentricity and the demand, to the flexural rupture base. The bolted constructor deducts the
 * bolt holes and locates a plastic neutral axis; the welded one uses the gross web between the
 * copes.
 */
using IXRARIX.Core.Utility;
using System;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public class DoubleCopedFlexuralRuptureLS : FlexuralRuptureBaseLS
    {
        public DoubleCopedFlexuralRuptureLS(string element, CopedBeam beam, BoltGroup boltGroup, double shearTabLengthY, double eccentricity,
            double demandY, string loadset, string loadcombo, int loadkey)
            : base(element, eccentricity, demandY, PlasticSectionModulus(beam, boltGroup, shearTabLengthY), beam.Fu, loadset, loadcombo, loadkey)
        {
        }

        /// <summary>
        /// Welded connection: the coped section has no bolt holes.
        /// </summary>
        public DoubleCopedFlexuralRuptureLS(string element, CopedBeam beam, double eccentricity, double demandY, string loadset, string loadcombo, int loadkey)
            : base(element, eccentricity, demandY, PlasticSectionModulusNoHoles(beam), beam.Fu, loadset, loadcombo, loadkey)
        {
        }

        private static double PlasticSectionModulus(CopedBeam beam, BoltGroup boltGroup, double shearTabLengthY)
        {
            // The true flag passed here selects which standard hole diameter is used; spacing
            // checks elsewhere pass false.
            double boltDia = Spec.CalcStandardHoleDiameter(boltGroup.Typical.Size, true);
            double t = beam.WebThickness;
            double D = beam.Depth - beam.Dct - beam.Dcb;
            double A = D * t;
            double Ao = A - boltDia * boltGroup.CountY * t;
            // Distance from the top cope line down to the top bolt, e.g. tab 8.5, Depth 18, Dct 2,
            // top bolt Y 7.25 gives 4.25 + 9 − 2 − 7.25 = 4.0.
            double c = 0.5 * shearTabLengthY + 0.5 * beam.Depth - beam.Dct - boltGroup.Bolts.Max(b => b.Location.Y);

            // Find the number of gross spaces, including bolt diameter and spacing, from top: 1, 2, 3, etc.
            int cStep = 1;
            double cArea = (c - 0.5 * boltDia) * t;

            // Steps down one hole at a time until the net area above reaches half of Ao, so cStep
            // ends one past the count of holes above the neutral axis.
            while (0.5 * Ao >= cArea)
            {
                cArea = (c + cStep * boltGroup.SpacingY - (cStep + 0.5) * boltDia) * t;
                cStep += 1;
            }

            double cNA = (D - boltGroup.CountY * boltDia + 2 * (cStep - 1) * boltDia) / 2;
            double d = 0;
            // Each hole's area times its distance from cNA is removed from the gross modulus.
            for (int i = 0; i < boltGroup.CountY; ++i)
                d += Math.Abs(c + i * boltGroup.SpacingY - cNA) * t * boltDia;

            double Zn = A * (D / 2 - cNA) + t * Math.Pow(cNA, 2) - d;
            return Zn;
        }

        private static double PlasticSectionModulusNoHoles(CopedBeam beam)
        {
            double t = beam.WebThickness;
            double D = beam.Depth - beam.Dct - beam.Dcb;
            // Gross plastic modulus t·D²/4, e.g. t 0.3 and D 14.5 give about 15.77.
            return t * D * D / 4;
        }
    }
}

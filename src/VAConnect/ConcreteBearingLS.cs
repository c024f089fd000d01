/*
 * Checks concrete bearing by comparing the demand stress fpu with a nominal bearing stress. The
 * nominal stress is 0.85·f'c·√(A2/A1), with the ratio capped at 2. One constructor takes the
 * loaded and support polygons and derives A2 geometrically. The other takes A1 and A2 as numbers.
 * Both constructors must set the areas before SetFpn runs. A2 is found by bisecting on a scale
 * factor of the loaded polygon, centred on its own centroid, until the scaled polygon just fits
 * inside the support polygon.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    [Summary(nameof(LoadKey), nameof(fpu), nameof(Fc), nameof(LoadedArea), nameof(SupportArea), nameof(Phi), nameof(PhiFpn), nameof(UnityValue))]
    [DisplayName("Concrete Bearing")]
    public class ConcreteBearingLS : BaseLS
    {
        #region Fields

        /// <summary>
        /// Not readonly because SetAreas assigns these fields outside the constructor body.
        /// </summary>
        private double mA1;
        private double mA2;
        private readonly double mFc;

        #endregion

        #region Properties

        protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Concrete.ConcreteBearingLS.rdlc";

        #endregion

        #region Constructors

        public ConcreteBearingLS(double fc, IPolygon3D loadedArea, IPolygon3D supportArea,
            double fpu, string loadset, string loadcombo, int loadKey) : base(loadset, loadcombo, loadKey)
        {
            Debugging.AssertCondition(fc > 0, "concrete strength must be greater than zero" + " in " + nameof(ConcreteBearingLS));
            Debugging.AssertObject(loadedArea, nameof(loadedArea) + " in " + nameof(ConcreteBearingLS));
            Debugging.AssertObject(supportArea, nameof(supportArea) + " in " + nameof(ConcreteBearingLS));
            Debugging.AssertCondition(fpu >= 0, "Demand must be greater than or equal zero" + " in " + nameof(ConcreteBearingLS));

            CodeText = "Concrete Bearing (318-19 22.8.3.2)";
            Phi = 0.65;
            mFc = fc;
            Demand = fpu;

            // Must come before SetFpn, which reads mA1 and mA2.
            SetAreas(loadedArea, supportArea);

            SetFpn();
        }

        public ConcreteBearingLS(double fc, double a1, double a2,
            double fpu, string loadset, string loadcombo, int loadKey) : base(loadset, loadcombo, loadKey)
        {
            Debugging.AssertCondition(fc > 0, "concrete strength must be greater than zero" + " in " + nameof(ConcreteBearingLS));
            Debugging.AssertCondition(a1 > 0, "loadedArea in " + nameof(ConcreteBearingLS) + " should be greater than zero");
            Debugging.AssertCondition(a2 > 0, "supportArea in " + nameof(ConcreteBearingLS) + " should be greater than zero");
            Debugging.AssertCondition(fpu >= 0, "Demand must be greater than or equal zero" + " in " + nameof(ConcreteBearingLS));

            CodeText = "Concrete Bearing (318-19 22.8.3.2)";
            Phi = 0.65;
            mFc = fc;
            Demand = fpu;
            mA1 = a1;
            mA2 = a2;

            SetFpn();
        }

        #endregion

        void SetAreas(IPolygon3D loadedArea, IPolygon3D supportArea)
        {
            mA1 = loadedArea.Area;
            // When the loaded area sits at the same location as the support, A2 equals A1. The
            // ratio is then 1 and the geometric search is skipped.
            mA2 = loadedArea.IsSameLocation(supportArea) ? mA1 : LargestBoundedArea(loadedArea, supportArea);
        }

        void SetFpn()
        {
            // Guards the division by mA1 in the ratio below.
            Debugging.AssertCondition(!LoadedArea.IsZero(), "A1 cannot be zero" + " in " + "ConcreteBearingCapacity");

            // Example with f'c = 4 and A1 = 100. If A2 = 225, the ratio is 1.5 and the nominal
            // stress is 0.85·4·1.5 = 5.1. If A2 = 400, the ratio reaches 2 and the cap gives
            // 0.85·4·2 = 6.8.
            var ratio = Math.Sqrt(mA2 / mA1); // eq. 22.8.3.2b, (A2/A1)^0.5 
            NominalCapacity = ratio < 2 ? (0.85 * mFc * ratio)
                : (0.85 * mFc * 2);
        }

        public static double LargestBoundedArea(IPolygon3D loadedArea, IPolygon3D supportArea)
        {
            var largerPoly = new Polygon3D(supportArea);
            var smallerPoly = new Polygon3D(loadedArea);

            // The support polygon must be moved first. Moving the loaded polygon first would set
            // its centroid to zero, and the support polygon would then not be shifted. Both
            // polygons end up positioned with the loaded polygon centred at the origin, so scaling
            // about the origin stays concentric.
            largerPoly.MoveBy(-smallerPoly.Centroid.X, -smallerPoly.Centroid.Y, -smallerPoly.Centroid.Z);
            smallerPoly.MoveBy(-smallerPoly.Centroid.X, -smallerPoly.Centroid.Y, -smallerPoly.Centroid.Z);

            Debugging.AssertCondition
                (largerPoly.IsPolygonContained(smallerPoly, allowIntersection: true), "base plate not on pedestal");

            var sw = Stopwatch.StartNew();
            var area2 = IntHalfSolve(smallerPoly, largerPoly);
            sw.Stop();

            return area2;
        }

        /// <summary>
        /// Bisects the scale factor c between a lower bound a, assumed to fit, and an upper bound
        /// b, assumed not to fit, starting with a = 1 and b = 5. Area grows with the square of the
        /// factor, so √(A2/A1) equals the factor found. Any fit past factor 2, that is A2 ≥ 4·A1,
        /// already reaches the bearing cap.
        /// </summary>
        static double IntHalfSolve(Polygon3D basePlate, Polygon3D concrete)
        {
            var a = 1.0;
            Scale(basePlate, a);
            var b = 5.0;
            Scale(basePlate, b);
            var c = (a + b) / 2;
            var testpoly = Scale(basePlate, c);
            var interval = b - a;
            do
            {
                // A test polygon that does not fit becomes the new upper bound. One that fits
                // becomes the new lower bound. Starting from a = 1, b = 5 and c = 3: if factor 3
                // does not fit, then b = 3 and c = 2; if it fits, then a = 3 and c = 4.
                if (!concrete.IsPolygonContained(testpoly, true))
                {
                    b = c;
                    c = (a + c) / 2;
                    interval = c - a;
                }
                else
                {
                    a = c;
                    c = (c + b) / 2;
                    interval = b - c;
                }

                testpoly = Scale(basePlate, c);
            } while (Math.Abs(interval) > DoubleUtility.Tolerance);

            // Returns the area at the last midpoint, which lies within the tolerance of the bound
            // that fits.
            return testpoly.Area;
        }

        /// <summary>
        /// Multiplies every corner coordinate, including Z, by the factor about the origin. The
        /// scaling is therefore concentric only because the polygon was centred on the origin
        /// beforehand.
        /// </summary>
        static Polygon3D Scale(Polygon3D poly, double factor)
        {
            var result = new Polygon3D(poly);
            foreach (var p in result.CornerPoints)
            {
                p.X *= factor;
                p.Y *= factor;
                p.Z *= factor;
            }

            return new Polygon3D(result);
        }

        #region Properties

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        [Description("Concrete compressive strength")]
        [DisplayName("f'c")]
        public double Fc => mFc;

        [DisplayName("A1")]
        [Description("Loaded Area")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double LoadedArea => mA1;

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("A2")]
        [Description("The largest area contained on the support that is geometrically similar to and concentric with the loaded area.")]
        public double SupportArea => mA2;

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("ϕfpn")]
        [Description("Concrete bearing capacity")]
        public double PhiFpn => Strength;

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        [Description("Concrete bearing demand")]
        public double fpu => Demand;

        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Wood.NDS2018Spec
{
    /// <summary>
    /// An adjusted design value with the factors that adjusted it.
    /// </summary>
    public sealed class AdjustedStress
    {
        public AdjustedStress(double stress, IEnumerable<Detail> details)
        {
            Stress = stress;
            Details = details.ToDetailCollection();
        }

        public double Stress { get; }
        public IReadOnlyCollection<Detail> Details { get; }
    }

    /// <summary>
    /// Adjusted (allowable stress design) values of NDS 2018 Tables 4.3.1, 5.3.1 and 8.3.1. The
    /// load duration factor CD comes from the caller, which reports it; every other factor is
    /// listed among the details. A factor the parameters override is taken as given.
    /// </summary>
    public static class ASD
    {
        /// <summary>
        /// F't = Ft·CD·CM·Ct·CF·Ci.
        /// </summary>
        public static AdjustedStress AllowableTensionStress(WoodShape shape, IWoodParameters parameters, double cd)
        {
            var material = shape.Material;
            var factors = new[]
            {
                new WoodFactor("CM (Ft)", parameters.CMOverride ?? WetServiceTension(material, parameters.MoistureCondition)),
                new WoodFactor("Ct (Ft)", parameters.CtempOverride ?? TemperatureTension(parameters.Temperature)),
                new WoodFactor("CF (Ft)", parameters.CFOverride ?? SizeTension(material, System.Math.Max(shape.Rectangle.Depth, shape.Rectangle.Width))),
                new WoodFactor("Ci (Ft)", parameters.CincisingOverride ?? Incising(shape)),
            };
            return Adjust("Ft", shape.Ft, cd, factors);
        }

        /// <summary>
        /// F'v = Fv·CD·CM·Ct·Ci, and ·Cvr for glued laminated timber.
        /// </summary>
        public static AdjustedStress AllowableShearStress(WoodShape shape, IWoodParameters parameters, double fv, double cd)
        {
            var material = shape.Material;
            var factors = new List<WoodFactor>
            {
                new WoodFactor("CM (Fv)", parameters.CMOverride ?? WetServiceShear(material, parameters.MoistureCondition)),
                new WoodFactor("Ct (Fv)", parameters.CtempOverride ?? TemperatureShear(parameters.Temperature, parameters.MoistureCondition)),
                new WoodFactor("Ci (Fv)", parameters.CincisingOverride ?? Incising(shape)),
            };
            if (material is IGlulam)
            {
                factors.Add(new WoodFactor("Cvr", parameters.CvrOverride ?? 1.0));
            }
            return Adjust("Fv", fv, cd, factors);
        }

        private static AdjustedStress Adjust(string name, double reference, double cd, IReadOnlyList<WoodFactor> factors) =>
                new AdjustedStress(reference * cd * factors.Aggregate(1.0, (product, f) => product * f.Value),
                                   new Detail[] { new PhysicalDetail(name, ETUnit.STRESS_UNIT, reference) }.Concat(factors));

        #region Factors

        /// <summary>
        /// CM for tension: 1.0 for sawn lumber and timbers (Supplement Tables 4A to 4D), 0.8 for
        /// glued laminated timber (Table 5A); structural composite lumber is taken as used dry.
        /// </summary>
        private static double WetServiceTension(Material material, WoodMoisture moisture) =>
                moisture == WoodMoisture.Wet && material is IGlulam ? 0.8 : 1.0;

        /// <summary>
        /// CM for shear: 0.97 for dimension lumber (Tables 4A to 4C), 1.0 for timbers and poles
        /// (Table 4D, NDS 6.3.3), 0.875 for glued laminated timber (Table 5A).
        /// </summary>
        private static double WetServiceShear(Material material, WoodMoisture moisture)
        {
            if (moisture != WoodMoisture.Wet) { return 1.0; }
            if (material is ILumber) { return 0.97; }
            if (material is IGlulam) { return 0.875; }
            return 1.0;
        }

        /// <summary>
        /// NDS Table 2.3.3 for Ft: 0.9 above 100°F, wet or dry.
        /// </summary>
        private static double TemperatureTension(WoodTemp temperature) => temperature == WoodTemp.Cool ? 1.0 : 0.9;

        /// <summary>
        /// NDS Table 2.3.3 for Fv: dry 0.8 and 0.7, wet 0.7 and 0.5, above 100°F and above 125°F.
        /// </summary>
        private static double TemperatureShear(WoodTemp temperature, WoodMoisture moisture)
        {
            bool dry = moisture == WoodMoisture.Dry;
            switch (temperature)
            {
                case WoodTemp.Warm:
                    return dry ? 0.8 : 0.7;
                case WoodTemp.Hot:
                    return dry ? 0.7 : 0.5;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// CF for tension of visually graded dimension lumber, by grade and dressed width (Table
        /// 4A). Southern Pine values are tabulated by size, so only widths over 12" take 0.9
        /// (Table 4B). Other products take 1.0.
        /// </summary>
        private static double SizeTension(Material material, double width)
        {
            if (!(material is ILumber lumber)) { return 1.0; }
            if (material is IWood wood && wood.IsSouthernPine) { return width > 11.25 ? 0.9 : 1.0; }
            string grade = new string(lumber.Grade.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            switch (grade)
            {
                case "stud":
                    if (width <= 3.5) { return 1.1; }
                    if (width <= 5.5) { return 1.0; }
                    // Studs 8" and wider take the No.3 size factors.
                    break;
                case "construction":
                case "standard":
                    return 1.0;
                case "utility":
                    return width <= 2.5 ? 0.4 : 1.0;
            }
            if (width <= 3.5) { return 1.5; }
            if (width <= 4.5) { return 1.4; }
            if (width <= 5.5) { return 1.3; }
            if (width <= 7.25) { return 1.2; }
            if (width <= 9.25) { return 1.1; }
            if (width <= 11.25) { return 1.0; }
            return 0.9;
        }

        /// <summary>
        /// Ci of NDS Table 4.3.8 for incised dimension lumber: 0.80 for Ft and Fv.
        /// </summary>
        private static double Incising(WoodShape shape) => shape.IsIncised && shape.Material is ILumber ? 0.8 : 1.0;

        #endregion
    }
}

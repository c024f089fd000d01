/*
 * Checks and sizes reinforcement for concrete column shapes: clear spacing of longitudinal bars
 * against a minimum and a maximum, the steel and core geometry of a spiral, a biaxial moment
 * unity, and the longitudinal steel left beyond a fraction of a section dimension. The spacing
 * checks return a CheckUnity of 10 on failure and 0 on pass, with the actual and limit values
 * attached as details. InteractionCheckResult adds the interaction demand to a plain check result.
 */
using System;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using IXRARIX.Design.Members.Results;

namespace IXRARIX.Design.Members.Concrete.Column
{
    #region Column Shape Utility

    public static class ConcreteColumnUtility
    {
        public static CheckUnity MinLongitudinalBarsSpacing(ConcreteColumnShape shape, SpliceType spliceType, Double minClrSpacing)
        {
            var smallestSpacing = shape.SmallestBarSpacing();
            // A tangential splice takes two bar diameters off the center spacing, any other splice
            // takes one: a spacing of 100 with 20 bars gives 60 clear, or 80.
            var clearSpacing = (spliceType == SpliceType.Tangential ? smallestSpacing - 2 * Rebar.RebarDiameter(shape.Reinforcement.BarSize) : smallestSpacing - Rebar.RebarDiameter(shape.Reinforcement.BarSize));
            // The unity is a pass or fail flag, not a ratio, and the warning is attached only on
            // failure.
            return new CheckUnity(clearSpacing < minClrSpacing ? 10 : 0, "Ref.")
                .WithDetail("s,clear actual", clearSpacing, ETUnit.LENGTH_SMALL_UNIT)
                .WithDetail("s,clear min", minClrSpacing, ETUnit.LENGTH_SMALL_UNIT)
                .MapIf((clearSpacing < minClrSpacing), c => c.WithWarning("Longitudinal bars do not fit in the cross-section based on the pattern and splice type."));
        }
        public static CheckUnity MaxLongitudinalBarsSpacing(ConcreteColumnShape shape, Double maxClrSpacing)
        {
            // Only one bar diameter is taken off here, whatever the splice type, and a failure
            // carries no warning.
            var clearSpacing = (shape.LargestBarSpacing() - Rebar.RebarDiameter(shape.Reinforcement.BarSize));
            return new CheckUnity(clearSpacing > maxClrSpacing ? 10 : 0, "Ref.")
                .WithDetail("s,clear actual", clearSpacing, ETUnit.LENGTH_SMALL_UNIT)
                .WithDetail("s,clear max", maxClrSpacing, ETUnit.LENGTH_SMALL_UNIT);
        }

        public static Double VolumeOfSpiralPerLoop(ConcreteColumnShape shape)
        {
            var dcSpiral = DcSpiral(shape.Depth, shape.Cover);
            var sizeSpiral = shape.Reinforcement.ConfinementSize;
            // The spiral bar area times the length of one turn, measured at the spiral centerline.
            // For depth 500 and cover 40 the core is 420, and a 10 bar puts the centerline at 410,
            // giving area × 410π.
            return Rebar.RebarArea(sizeSpiral) * Math.PI * (dcSpiral - Rebar.RebarDiameter(sizeSpiral));
        }

        public static Double AchSpiral(Double shapeDiameter, Double cover)
        {
            var DchSpiral = DcSpiral(shapeDiameter, cover);
            // Area of a circle, πD²/4, over the core diameter: the shape diameter less cover on
            // both sides.
            return 1.0 / 4 * Math.PI * Math.Pow(DchSpiral, 2);
        }

        private static Double DcSpiral(Double shapeDiameter, Double cover)
        {
            return shapeDiameter - 2 * cover;
        }

        public static ValueTuple<Double, String> ParmeContourUnity(ConcreteColumnShape shape,
            Double Muz, Double Muy, Double Mzuni, Double Myuni, Double beta)
        {
            if (shape.IsRectangleShape)
            {
                // Parme exponent log(0.5)/log(β): β = 0.5 gives 1, a straight sum, and β = 0.65
                // gives about 1.61.
                Double exponent = Math.Log10(0.5) / Math.Log10(beta);
                // If either uniaxial capacity is zero or less, the unity is forced to 10.
                var ratioZ = (Mzuni > 0 && Myuni > 0) ? (Math.Pow(Math.Abs(Muz) / Mzuni, exponent) + Math.Pow(Math.Abs(Muy) / Myuni, exponent)) : 10;
                return (ratioZ, "Biaxial (Parme)");
            }
            else
            {
                // Other shapes divide the resultant of both moments by the z capacity alone.
                return (Mzuni > 0 ? Math.Sqrt(Muz * Muz + Muy * Muy) / Mzuni : 10, "Biaxial (Resultant)");
            }
        }
        #region Layer by Layer Capacity Reduction methods

        public static Double LongitudinalBarArea(ConcreteColumnShape shape, Double beyondRatio, Boolean majorAxisDirection, Int32? circleCountOverride = null)
        {
            // A ratio at or below 0 keeps all the steel, and one at or above 1 keeps none.
            if (beyondRatio <= 0)
                return shape.Reinforcement.LongitudinalAs();
            if (beyondRatio >= 1)
                return 0;

            var shapeDimension = majorAxisDirection ? shape.Width : shape.Depth;

            // A round pattern spreads the total area evenly over the override count. Without an
            // override, the divisor is the number of bar locations.
            var barArea = (!shape.Reinforcement.IsRectanglePattern())
                ? (shape.Reinforcement.LongitudinalAs() / (circleCountOverride ?? shape.Reinforcement.TotalBarCount))
                : Rebar.RebarArea(shape.Reinforcement.BarSize);

            // Counts bars whose coordinate lies below (0.5 − ratio) × dimension: Z against Width
            // for the major axis, Y against Depth otherwise. With ratio 0.2 and width 400, bars
            // with Z < 120 count.
            var locations = shape.BarLocations(circleCountOverride)
                .Where(bar => (majorAxisDirection && bar.Z < (0.5 - beyondRatio) * shapeDimension)
                           || (!majorAxisDirection && bar.Y < (0.5 - beyondRatio) * shapeDimension))
                .Count();

            return locations * barArea;
        }

        #endregion

    }
    #endregion

    #region Interaction Check Result

    /// <summary>
    /// Check result that also holds the interaction demand it was checked against; the demand is
    /// set once in the constructor.
    /// </summary>
    public class InteractionCheckResult : CheckResult
    {
        private readonly InteractionDemand mDemand;
        public InteractionDemand Demand { get { return mDemand; } }

        public InteractionCheckResult(CheckType type, CheckPoint point, CheckUnity unity, InteractionDemand demand)
            : base(type, point, unity)
        {
            Debugging.AssertObject(demand, "demand sent to InteractionCheckResult");
            mDemand = demand;
        }
    }
    #endregion
}

using System;
using IXRARIX.Core.Units;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Unit style")]
    public class FragmentsTests
    {
        /// <summary>
        /// ASCE 7-16 §12.8.2.1, worked by hand: a 10-story moment frame, Ta = 0.1·N = 1.0 s
        /// (Eq. 12.8-8); a 60 ft shear-wall building with Cw = 0.5, Ta = 0.0019·60/√0.5 = 0.161 s
        /// (Eq. 12.8-9). Each method names its equation and shows its inputs in the grid's units:
        /// hn, kept in inches, in feet.
        /// </summary>
        [Fact]
        public void ApproximatePeriodsShowTheirEquationAndInputs()
        {
            string old = Unit.UnitStyle;
            Unit.UnitStyle = "US Customary";
            try
            {
                var frame = new MomentFramePeriodMethod(0.1 * 10, 10);
                Assert.Contains("12.8-8", frame.Mode);
                Assert.Equal("1 sec", frame.DisplayValue(nameof(Period.Ta), true));
                Assert.Equal("10", frame.DisplayValue(nameof(MomentFramePeriodMethod.N), true));

                var wall = new ShearWallPeriodMethod(0.0019 * 60 / Math.Sqrt(0.5), 0.5, 60 * 12);
                Assert.Contains("12.8-9", wall.Mode);
                Assert.Equal("0.161 sec", wall.DisplayValue(nameof(Period.Ta), true));
                Assert.Equal("60 ft", wall.DisplayValue(nameof(ShearWallPeriodMethod.Hn), true));

                var general = new ApproximatePeriodMethod(0.02 * Math.Pow(60, 0.75), 0.02, 60 * 12, 0.75);
                Assert.Contains("12.8-7", general.Mode);
                Assert.Equal("0.431 sec", general.DisplayValue(nameof(Period.Ta), true));
            }
            finally
            {
                Unit.UnitStyle = old;
            }
        }

        /// <summary>
        /// ACI column detailing, worked by hand. A 16 in square column, 1.5 in cover, #3 ties and
        /// eight #8 bars sits its bars 1.5 + 0.375 + 0.5 = 2.375 in in, 5.625 in apart: 4.625 in
        /// clear with a radial lap, 3.625 in with a tangential one, against 4 in required. A
        /// 20 in round column with a #4 spiral: 0.20·π·(17 − 0.5) = 10.37 in³ a turn. Parme with
        /// β = 0.65 at half of each uniaxial capacity gives 2·0.5^1.609 = 0.656; a round column
        /// takes the resultant, √(30² + 40²)/100 = 0.5. A moment's sign does not change its
        /// contour. Three of the round column's eight bars (radius 7.5 in) lie within 6 in of its
        /// edge, each a #8 of 0.79 in².
        /// </summary>
        [Fact]
        public void ConcreteColumnDetailingRules()
        {
            var square = new ConcreteColumnShape(true, 16, 16, 1.5, new RectangularPattern(RebarSize.No8, 1, 1, RebarSize.No3, 12));
            Assert.Equal(0, ConcreteColumnUtility.MinLongitudinalBarsSpacing(square, SpliceType.Radial, 4).Ratio);
            var tangential = ConcreteColumnUtility.MinLongitudinalBarsSpacing(square, SpliceType.Tangential, 4);
            Assert.Equal(10, tangential.Ratio);
            Assert.NotNull(tangential.Warning);
            Assert.Equal(10, ConcreteColumnUtility.MaxLongitudinalBarsSpacing(square, 4).Ratio);
            Assert.Equal(8 * 0.79, ConcreteColumnUtility.LongitudinalBarArea(square, 0, true), 9);
            Assert.Equal(3 * 0.79, ConcreteColumnUtility.LongitudinalBarArea(square, 0.2, true), 9);

            var round = new ConcreteColumnShape(false, 20, 20, 1.5, new RoundPattern(RebarSize.No8, 8, RebarSize.No4, 2));
            Assert.Equal(0.20 * Math.PI * 16.5, ConcreteColumnUtility.VolumeOfSpiralPerLoop(round), 9);
            Assert.Equal(3 * 0.79, ConcreteColumnUtility.LongitudinalBarArea(round, 0.2, true), 9);

            Assert.Equal(0.656, ConcreteColumnUtility.ParmeContourUnity(square, 50, 50, 100, 100, 0.65).Item1, 3);
            Assert.Equal(0.656, ConcreteColumnUtility.ParmeContourUnity(square, -50, 50, 100, 100, 0.65).Item1, 3);
            Assert.Equal(0.5, ConcreteColumnUtility.ParmeContourUnity(round, 30, 40, 100, 100, 0.65).Item1, 9);
        }
    }
}

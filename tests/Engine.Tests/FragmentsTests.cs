using System;
using IXRARIX.Core.Units;
using IXRARIX.Data.Load.ASCE7;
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
    }
}

/*
 * Checks how the process-wide unit style shows, reports and parses values in US Customary and
 * Metric, how parse rejects out-of-range or non-numeric text through LastParseError, and how
 * ReflectionUtility.DisplayValue formats a limit state's properties. The style is shared state, so
 * the theory saves it, switches it and restores it in a finally block.
 */
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The unit style is global, so these tests run alone.
    /// </summary>
    [CollectionDefinition("Unit style", DisableParallelization = true)]
    public class UnitStyleCollection { }

    /// <summary>
    /// Joining a collection that has parallel runs turned off keeps other tests from seeing a
    /// changed style.
    /// </summary>
    [Collection("Unit style")]
    public class UnitsTests
    {
        [Theory]
        [InlineData("US Customary", "2.5 in", "2.500", "120 kip-ft", "44.48 kip")]
        [InlineData("Metric", "63.5 mm", "63.500", "162.698 kN-m", "197.87 kN")]
        public void ValuesAreShownReportedAndParsedBackInEachStyle(string style, string length, string fixedLength, string moment, string force)
        {
            Assert.Contains(style, Unit.UnitStyleNames);
            // Restoring the style in the finally block lets later tests see the original style
            // even when an assertion fails.
            string old = Unit.UnitStyle;
            Unit.UnitStyle = style;
            try
            {
                // The value is in inches: 2.5 in shows as 2.5 × 25.4 = 63.5 mm in Metric.
                Assert.Equal(length, Unit.show(ETUnit.LENGTH_SMALL_UNIT, 2.5));
                Assert.Equal(fixedLength, Unit.show(ETUnit.LENGTH_SMALL_UNIT, 2.5, ETUnitFormat.FIXED_UNIT, 3, ETShowUnit.NO_UNIT));
                // 1440 kip-in reports as 1440/12 = 120 kip-ft, or 1440 × 0.112985 = 162.698 kN-m.
                Assert.Equal(moment, Unit.report(ETUnit.MOMENT_UNIT, 1440));
                Assert.Equal(force, Unit.report(ETUnit.FORCE_UNIT, 44.4822, -1));
                Assert.Equal(2.5, Unit.parse(ETUnit.LENGTH_SMALL_UNIT, length, ETUnitRange.POSITIVE_VALUE), 9);
                Assert.Equal(0, Unit.LastParseError);
                // The reported moment is rounded, so parsing back its number alone is compared to
                // one decimal place.
                Assert.Equal(1440, Unit.parse(ETUnit.MOMENT_UNIT, moment.Split(' ')[0], ETUnitRange.ANY_VALUE), 1);
                Assert.Empty(Unit.InitializeUnitsStystem());
            }
            finally
            {
                Unit.UnitStyle = old;
            }
        }

        [Fact]
        public void TypedValuesOutOfRangeOrNotNumbersAreRejected()
        {
            // LastParseError holds the result of the latest parse only, so it is read right after
            // each call; 0 passes NOT_NEGATIVE but -1 fails POSITIVE.
            Unit.parse(ETUnit.LENGTH_SMALL_UNIT, "-1", ETUnitRange.POSITIVE_VALUE);
            Assert.NotEqual(0, Unit.LastParseError);
            Unit.parse(ETUnit.LENGTH_SMALL_UNIT, "0", ETUnitRange.NOT_NEGATIVE_VALUE);
            Assert.Equal(0, Unit.LastParseError);
            Unit.parse(ETUnit.LENGTH_SMALL_UNIT, "101", ETUnitRange.SPECIFIED_RANGE, 1, 100);
            Assert.NotEqual(0, Unit.LastParseError);
            Unit.parse(ETUnit.FORCE_UNIT, "twelve", ETUnitRange.ANY_VALUE);
            Assert.NotEqual(0, Unit.LastParseError);
        }

        [Fact]
        public void DisplayValueFormatsAPropertyThroughItsAttributes()
        {
            var ls = new PlateTensionYieldLS("Plate", 36, 0.5, 2, 10, 100, "Set", "1.2D+1.6L", 0);
            var type = ls.GetType();
            Assert.Equal("36 ksi", ReflectionUtility.DisplayValue(nameof(ls.Fy), type, ls, true));
            // With the flag false the number comes without its unit; Phi shows no unit even with
            // it true.
            Assert.Equal("324", ReflectionUtility.DisplayValue(nameof(ls.PhiTimesCapacity), type, ls, false));
            Assert.Equal("0.90", ReflectionUtility.DisplayValue(nameof(ls.Phi), type, ls, true));
            // An unknown property name gives the text "error" rather than throwing.
            Assert.Equal("error", ReflectionUtility.DisplayValue("NoSuchProperty", type, ls, true));
        }
    }
}

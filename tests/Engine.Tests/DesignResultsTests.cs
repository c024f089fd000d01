/*
 * Unit tests that build design-result objects directly, with no controller or project. A
 * CheckUnity scales a SpecCapacity's nominal value by phi and rates a demand against the result.
 * The comparers pick the worst check and the smallest capacity that applies. LoadDuration.Cd gives
 * the duration factor for a single load source and for a combination. NDS.CalcHankinson gives the
 * dowel bearing strengths for a species.
 */
using System.Collections.Generic;
using IXRARIX.Core.Units;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Load;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Model;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using Xunit;

namespace IXRARIX.Tests
{
    public class DesignResultsTests
    {
        [Fact]
        public void CheckUnityFactorsTheNominalCapacityAndRatesTheDemandAgainstIt()
        {
            var rn = new SpecCapacity(80, ETUnit.FORCE_UNIT, "J3-1").WithDetail("Ab", ETUnit.AREA_SMALL_UNIT, 0.442);
            // With a demand of 30 and phi 0.75 on the nominal 80, the capacity is 0.75(80) = 60
            // and the ratio is 30/60 = 0.5.
            var check = new CheckUnity(30, 0.75, rn);

            Assert.Equal(60, check.Capacity, 9);
            Assert.Equal(0.5, check.Ratio, 9);
            Assert.Equal("J3-1", check.SpecReference);
            Assert.Single(check.Details);

            // A capacity zeroed by failed detailing fails any demand; a check that does not apply
            // has neither.
            Assert.Equal(double.PositiveInfinity, new CheckUnity(check.Demand, 0, check.Unit, check.SpecReference).Ratio);
            var notApplied = new CheckUnity(0, ETUnit.FORCE_UNIT, "NDS Appendix E.2", "does not apply");
            Assert.Equal(0, notApplied.Ratio);
            Assert.NotNull(notApplied.Error);

            // The ratios are 10/(0.9 x 80) = 0.139, 0.5 and 20/(1.0 x 80) = 0.25, so the middle
            // check, with the highest ratio, is the worst.
            Assert.Same(check, CheckUnityComparer.Worst(new CheckUnity(10, 0.9, rn), check, new CheckUnity(20, 1.0, rn)));
        }

        [Fact]
        public void TheSmallestCapacityControlsAndOneThatDoesNotApplyIsSkipped()
        {
            var mp = new SpecCapacity(900, ETUnit.MOMENT_UNIT, "Eqn F9-1");
            var flb = new SpecCapacity(750, ETUnit.MOMENT_UNIT, "F9-14");

            // The null capacity is passed over, and 750 < 900 makes flange local buckling control.
            Assert.Same(flb, SpecCapacityComparer.Controlling(mp, null, flb));
            Assert.Same(mp, SpecCapacityComparer.Controlling(mp, null, null));
            // The extension form on a sequence picks the same smallest capacity.
            Assert.Same(flb, new[] { mp, flb }.Controlling());
        }

        [Theory]
        [InlineData(LoadSource.Dead_Loads, 0.9)]
        [InlineData(LoadSource.Live_Loads, 1.0)]
        [InlineData(LoadSource.Roof_Live_Loads, 1.25)]
        [InlineData(LoadSource.Snow_Loads, 1.15)]
        [InlineData(LoadSource.Rain_Loads, 1.25)]
        [InlineData(LoadSource.Other_Loads, 0.9)]
        [InlineData(LoadSource.Internal_Wind_Pressure_Flexible, 1.6)]
        [InlineData(LoadSource.Wind_Loads, 1.6)]
        [InlineData(LoadSource.Wind_Speed, 1.6)]
        [InlineData(LoadSource.Minimum_Ev_Seismic_Design_Load, 1.6)]
        [InlineData(LoadSource.Seismic_Loads, 1.6)]
        [InlineData(LoadSource.Unspecified_Seismic, 1.6)]
        public void LoadDurationFactorOfEachSourceAndOfTheShortestInACombination(LoadSource source, double cd)
        {
            Assert.Equal(cd, LoadDuration.Cd(new[] { new CombinationCase(1, source, 1.0) }));

            // Adding dead load at 0.9 leaves Cd at the other source's factor, since every factor
            // listed is at least 0.9. Dead with wind, for example, still gives 1.6.
            var withDead = new List<CombinationCase> { new CombinationCase(2, LoadSource.Dead_Loads, 1.2), new CombinationCase(2, source, 1.6) };
            Assert.Equal(cd, LoadDuration.Cd(withDead));
        }

        [Fact]
        public void TheSpeciesSpecificGravitySetsTheDowelBearingStrength()
        {
            // Douglas Fir-Larch has G = 0.50 (NDS Table 12.3.3A): Fe∥ = 11.2·G and
            // Fe⊥ = 6.1·G^1.45/√D ksi for D ≥ 1/4" (NDS Table 12.3.3).
            var fe = NDS.CalcHankinson(0.75, Lumber.Default, System.Math.PI / 2);
            // Fe parallel is 11.2(0.50) = 5.6 ksi.
            Assert.Equal(5.6, fe.FeParallel, 9);
            Assert.Equal(6.1 * System.Math.Pow(0.5, 1.45) / System.Math.Sqrt(0.75), fe.FePerpendicular, 9);
            // At an angle of pi/2 the Hankinson value equals Fe perpendicular.
            Assert.Equal(fe.FePerpendicular, fe.FeTheta, 9);
        }
    }
}

using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Wood.BoltedShear;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class WoodDesignTests
    {
        /// <summary>Sets the service case's load of the first load set, as the loads grid does.</summary>
        private static void Load(VAC vac, LoadSource source, double fx)
        {
            var sc = vac.Project.LoadManager.ServiceCases.First(c => c.LoadSource == source);
            var load = sc.ConnectionLoads.First().Clone();
            load.Fx = fx;
            Assert.True(vac.ModifyConnectionLoad(sc.ConnectionLoads.First(), load, sc));
        }

        private static T Designed<T>(VAC vac, System.Func<T, object> result) where T : class
        {
            var p = (T)(object)vac.Project;
            for (int i = 0; i < 200 && result(p) == null; i++)
                Thread.Sleep(50);
            Assert.NotNull(result(p));
            return p;
        }

        [Fact]
        public void BoltedShearControllingYieldModeWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.WoodBoltedShear));
            // One 3/4" bolt (Fyb = 45 ksi), single shear: 2x side (ls = 1.5") on a 4x main (lm = 3.5"),
            // both Douglas Fir-Larch No.2 and both along the load.
            var b = ((WBSProject)vac.Project).Model.ToBuilder();
            b.Main.Theta = 0;
            b.Side.IEndDistance = 8.0;
            Assert.True(vac.ModifyModel(b.ToImmutable()));
            Load(vac, LoadSource.Dead_Loads, 1.0);
            Load(vac, LoadSource.Snow_Loads, 1.5);
            var set = Designed<WBSProject>(vac, p => p.DesignSet).DesignSet;

            // G = 0.50: Fem = Fes = 11.2·G = 5.6 ksi, Re = 1, Rt = 3.5/1.5 = 2.333.
            // Mode IIIs: k3 = -1 + √(2(1+Re)/Re + 2·Fyb(2+Re)D²/(3·Fem·ls²)) = -1 + √(4 + 4.018) = 1.8316,
            // Z = k3·D·ls·Fem/((2+Re)·3.2) = 1.8316·0.75·1.5·5.6/9.6 = 1.2020 k, the least of the six
            // (Im 3.675, Is 1.575, II 1.370, IIIm 1.802, IV 1.611).
            // D + S (2.5 k) controls: CD = 1.15 (snow), CM = Ct = Cg = CΔ = 1: Z' = 1.15·1.2020 = 1.3823 k.
            var worst = set.ControllingDesign;
            Assert.Equal(1.15, worst.WoodLoadDurationFactor.CFactor);
            Assert.Equal(1.0, worst.WoodGroupFactor.CFactor * worst.WoodGeometryFactor.CFactor);
            var yield = worst.LimitStates.OfType<WoodYieldLS>().OrderBy(y => y.Zprime).First();
            Assert.IsType<WBSModeIII_Side>(yield);
            Assert.Equal(1.2020, yield.Z, 3);
            Assert.Equal(1.3823, yield.Strength, 3);
            Assert.Equal(2.5, yield.Demand, 9);
            // Side row tear-out (Appendix E): Fv' · ls · end = 0.180·1.15 · 1.5 · 8 = 2.484 k.
            Assert.Equal(2.484, worst.RowTearoutSide.Strength, 3);
            Assert.Equal(WoodBaseDetailing.Status.OK, set.Detailing.DetailingStatus);
        }
    }
}

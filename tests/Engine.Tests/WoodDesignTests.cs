using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Wood.BoltedShear;
using FW = IXRARIX.VAConnect.Wood.FastenerWithdrawal;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class WoodDesignTests : System.IDisposable
    {
        /// <summary>The changed project is closed unsaved, so the next test's NewProject asks nothing.</summary>
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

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

        /// <summary>
        /// The job test's joint (one 3/4" bolt, 2x side on a 4x main, both along the load) changed by
        /// <paramref name="change"/>, under 1 k dead: the design of that one combination.
        /// </summary>
        private static WBSDesign BoltedUnderDead(System.Action<ModelBuilder> change)
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.WoodBoltedShear));
            var b = ((WBSProject)vac.Project).Model.ToBuilder();
            b.Main.Theta = 0;
            b.Side.IEndDistance = 8.0;
            change(b);
            Assert.True(vac.ModifyModel(b.ToImmutable()));
            Load(vac, LoadSource.Dead_Loads, 1.0);
            return Designed<WBSProject>(vac, p => p.DesignSet).DesignSet.ControllingDesign;
        }

        [Theory]
        // Fem = Fes = 5.6 ksi, lm = 3.5", D = 0.75", Fyb = 45 ksi.
        // ls = 0.5": Mode Is = D·ls·Fes/4 = 0.75·0.5·5.6/4 = 0.525 k (IIIs 1.167, II 1.402).
        [InlineData(0.5, typeof(WBSModeI_Side), 0.525)]
        // ls = 3.5" (Rt = 1): Mode IV = D²/3.2·√(2·Fem·Fyb/(3(1+Re))) = 0.5625/3.2·√84 = 1.611 k
        // (IIIm = IIIs 1.802, II 1.691, I 3.675).
        [InlineData(3.5, typeof(WBSModeIV), 1.611)]
        public void AThinSideMemberYieldsInBearingAndAThickOneInTheBolt(double ls, System.Type mode, double z)
        {
            var design = BoltedUnderDead(b => b.Side.Thickness = ls);
            var yield = design.LimitStates.OfType<WoodYieldLS>().OrderBy(y => y.Z).First();
            Assert.IsType(mode, yield);
            Assert.Equal(z, yield.Z, 3);
        }

        [Fact]
        public void InDoubleShearEachSideMemberTakesHalfTheLoadAndBearsOnTwoPlanes()
        {
            var design = BoltedUnderDead(b => b.BoltGroup.Typical.IsDoubleShear = true);
            // Modes II and IIIm do not apply; IIIs = 2·k3·D·ls·Fem/((2+Re)·3.2) = 2·1.2020 = 2.404 k
            // governs (Is 3.150, IV 3.222, Im 3.675). The side member's row tear-out sees 1 k / 2.
            Assert.False(design.WBSModeII.Applies || design.WBSModeIIIm.Applies);
            var yield = design.LimitStates.OfType<WoodYieldLS>().Where(y => y.Applies).OrderBy(y => y.Z).First();
            Assert.IsType<WBSModeIII_Side>(yield);
            Assert.Equal(2.404, yield.Z, 3);
            Assert.Equal(0.5, design.RowTearoutSide.Demand, 9);
            Assert.Equal(1.0, design.RowTearoutMain.Demand, 9);
        }

        [Theory]
        // Tension end distance of the side member (softwood, parallel): 7D = 5.25" for CΔ = 1,
        // 3.5D = 2.625" least; between them CΔ = a/7D = 4/5.25; below the least the bolt is not allowed.
        [InlineData(8.0, 1.0)]
        [InlineData(4.0, 0.7619)]
        [InlineData(2.0, 0.0)]
        public void TheGeometryFactorFollowsTheEndDistance(double end, double cDelta)
        {
            var design = BoltedUnderDead(b => b.Side.IEndDistance = end);
            Assert.Equal(cDelta, design.WoodGeometryFactor.CFactor, 4);
            Assert.Equal(0.9 * cDelta * 1.2020, design.WBSModeIIIs.Strength, 3);
        }

        [Fact]
        public void TwoBoltsInARowShareTheLoadByTheGroupActionFactor()
        {
            // NDS 11.3.6, n = 2, s = 4": γ = 180000·D^1.5 = 116,913 lb/in, EmAm = 1.6e6·3.5·7.25,
            // EsAs = 1.6e6·1.5·9.25: u = 1 + γ·s/2·(1/EmAm + 1/EsAs) = 1.01629, m = u - √(u²-1) = 0.83505,
            // REA = 0.54680: Cg = m(1-m^2n)/(n[(1+REA·m^n)(1+m)-1+m^2n])·(1+REA)/(1-m) = 0.9953.
            var design = BoltedUnderDead(b => { b.BoltGroup.ColumnCount = 2; b.BoltGroup.ColumnSpacing = 4.0; });
            Assert.Equal(0.9953, design.WoodGroupFactor.CFactor, 4);
            Assert.Equal(2 * 0.9 * 0.9953 * 1.2020, design.WBSModeIIIs.Strength, 3);
        }

        [Fact]
        public void FastenerWithdrawalAndPullThroughWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.WoodFastenerWithdrawal));
            // A smooth nail D = 0.131", head 0.281", 2.5" long through a 5/8" side into a 3.5" main
            // member, both Douglas Fir-Larch (G = 0.50), in side grain.
            var b = ((FW.FWProject)vac.Project).Model.ToBuilder();
            b.Main.Thickness = 3.5;
            b.Side.Thickness = 0.625;
            b.Fastener.Length = 2.5;
            Assert.True(vac.ModifyModel(b.ToImmutable()));
            Load(vac, LoadSource.Dead_Loads, 0.020);
            Load(vac, LoadSource.Snow_Loads, 0.030);
            var set = Designed<FW.FWProject>(vac, p => p.DesignSet).DesignSet;

            // §12.2.3: W = 1380·G^2.5·D = 1380·0.1768·0.131 = 31.96 lb/in over pt = 2.5 - 0.625 = 1.875":
            // 59.9 lb. §12.2.5 pull-through: WH = 690·π·DH·G²·tns = 690·π·0.281·0.25·0.625 = 95.2 lb.
            // D + S (50 lb) controls with CD = 1.15: W' = 68.9 lb, WH' = 109.5 lb.
            var worst = set.ControllingDesign;
            Assert.Equal(1.15, worst.WoodLoadDurationFactor.CFactor);
            Assert.Equal(0.0599, worst.FWWithdrawal.W, 4);
            Assert.Equal(0.0689, worst.FWWithdrawal.Strength, 4);
            Assert.Equal(0.0952, worst.FWPullThrough.WH, 4);
            Assert.Equal(0.1095, worst.FWPullThrough.Strength, 4);
            Assert.Equal(0.050, worst.FWWithdrawal.Demand, 9);
            Assert.Equal(0.9, set.Results.Single(d => d.FWWithdrawal.Demand == 0.020).WoodLoadDurationFactor.CFactor);
        }

        private static FW.FWProject FastenerUnderDead(VAC vac, System.Action<FW.ModelBuilder> change)
        {
            Assert.True(vac.NewProject(Connection.WoodFastenerWithdrawal));
            var b = ((FW.FWProject)vac.Project).Model.ToBuilder();
            change(b);
            Assert.True(vac.ModifyModel(b.ToImmutable()));
            Load(vac, LoadSource.Dead_Loads, 0.1);
            return Designed<FW.FWProject>(vac, p => p.DesignSet);
        }

        [Fact]
        public void ALagScrewWithdrawsOverItsThreadPenetration()
        {
            var vac = Headless.Start();
            var p = FastenerUnderDead(vac, b =>
            {
                b.Fastener.Length = 4.0;
                b.Fastener.Type = IXRARIX.VAConnect.Design.Wood.WithdrawalType.LagScrew; // thread 2.0", tip 0.4"
                b.Fastener.Diameter = 0.5;
                b.Fastener.HeadDiameter = 0.75;
            });
            // §12.2.1: W = 1800·G^1.5·D^0.75 = 1800·0.3536·0.5946 = 378.4 lb/in over the thread in the
            // main member less the tip, 2.0 - 0.4 = 1.6": 605.4 lb; CD = 0.9: 544.9 lb.
            var d = p.DesignSet.ControllingDesign;
            Assert.Equal(0.6054, d.FWWithdrawal.W, 4);
            Assert.Equal(0.5449, d.FWWithdrawal.Strength, 4);

            // A lag screw may have no tip: the whole 2.0" thread holds, 756.8 lb.
            var b = p.Model.ToBuilder();
            b.Fastener.TipLength = 0;
            Assert.True(vac.ModifyModel(b.ToImmutable()));
            Assert.Equal(0.7568, Designed<FW.FWProject>(vac, q => q.DesignSet).DesignSet.ControllingDesign.FWWithdrawal.W, 4);
        }

        [Fact]
        public void AToeNailOrALagScrewInEndGrainHoldsLessInWithdrawal()
        {
            // The job test's nail (W = 59.9 lb) toe-nailed, Ctn switched on in the settings:
            // §12.5.4.1 Ctn = 0.67 (CM gives way to it): W' = 0.9·0.67·59.9 = 36.1 lb.
            var vac = Headless.Start();
            FastenerUnderDead(vac, b => { });
            var settings = (FW.FastenerWithdrawalSettings.FWBuilder)vac.Project.Settings.ToBuilder();
            settings.Parameters.CtnOption = IXRARIX.Design.Members.Wood.CFactorOption.Calculate;
            Assert.True(vac.ModifySettings(settings.ToImmutable()));
            var d = Designed<FW.FWProject>(vac, p => p.DesignSet).DesignSet.ControllingDesign;
            Assert.Equal(0.67, d.WoodToeNailFactor.CFactor);
            Assert.Equal(0.0361, d.FWWithdrawal.Strength, 4);

            // The lag screw of the test above driven into end grain: §12.5.2 Ceg = 0.75:
            // W' = 0.9·0.75·605.4 = 408.7 lb.
            d = FastenerUnderDead(Headless.Start(), b =>
            {
                b.Main.FastenerInSideGrain = false;
                b.Fastener.Length = 4.0;
                b.Fastener.Type = IXRARIX.VAConnect.Design.Wood.WithdrawalType.LagScrew;
                b.Fastener.Diameter = 0.5;
                b.Fastener.HeadDiameter = 0.75;
            }).DesignSet.ControllingDesign;
            Assert.Equal(0.75, d.WoodEndGrainFactor.CFactor);
            Assert.Equal(0.4087, d.FWWithdrawal.Strength, 4);
        }

        [Fact]
        public void AFastenerThatStopsInTheSideMemberFailsTheDetailingAndHoldsNothing()
        {
            var p = FastenerUnderDead(Headless.Start(), b => b.Fastener.Length = 0.5);
            Assert.Equal(WoodBaseDetailing.Status.Fail, p.DesignSet.Detailing.DetailingStatus);
            Assert.Equal(0.0, p.DesignSet.ControllingDesign.FWWithdrawal.Strength);
        }

        [Fact]
        public void AModelItsValidationRefusesLeavesTheProjectAsItWas()
        {
            var vac = Headless.Start();
            var p = FastenerUnderDead(vac, b => { });
            var b = p.Model.ToBuilder();
            b.Fastener.HeadDiameter = 0.1; // not wider than the 0.131" shank
            Assert.False(vac.ModifyModel(b.ToImmutable()));
            Assert.Equal(0.281, ((FW.FWProject)vac.Project).Model.Fastener.HeadDiameter);
        }
    }
}

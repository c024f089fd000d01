using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BasePlate;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class BasePlateDesignTests
    {
        private const string Xml = @"<BasePlateProject>
  <Connection>
    <Column><ConnectionShape><ShapeType>IBEAM</ShapeType><Depth>10</Depth><FlangeWidth>10</FlangeWidth><WebThickness>0.5</WebThickness><FlangeThickness>0.75</FlangeThickness></ConnectionShape></Column>
    <VFPedestal><Fc>4</Fc><Thickness>24</Thickness></VFPedestal>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ColumnReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><Fz>-300</Fz></Loads></ColumnReactions>
      <ColumnReactions><FactoredCaseName>1.2D+1.0W</FactoredCaseName><Loads><Fz>-100</Fz><Mx>200</Mx></Loads></ColumnReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</BasePlateProject>";

        private static string WriteTemp(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), $"bp-{Guid.NewGuid():N}.xml");
            File.WriteAllText(path, xml);
            return path;
        }

        private static BasePlateProject Import(string xml)
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BasePlate));
            string path = WriteTemp(xml);
            Assert.True(vac.ImportFromXML(path));
            File.Delete(path);
            return (BasePlateProject)vac.Project;
        }

        /// <summary>A new base plate project with its default model and one dead load.</summary>
        private static BasePlateProject NewWithDeadLoad(ConnectionLoad load)
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BasePlate));
            var loads = vac.Project.LoadManager;
            var dead = loads.ServiceCases.First(s => s.LoadSource == LoadSource.Dead_Loads);
            load.LoadSet = loads.LoadSets.Single();
            Assert.True(vac.ModifyConnectionLoad(dead.ConnectionLoads.Single(), load, dead));
            return (BasePlateProject)vac.Project;
        }

        [Fact]
        public void ImportedColumnReactionsAreDesignedByDesignGuideOne()
        {
            BasePlateProject p = Import(Xml);
            Assert.False(p.BPSettings.FEA);
            // Plate 16 x 16 x 0.5, Fy 36 (column + 6); pedestal 28 x 28, f'c 4 (plate + 12), no grout.
            var designs = p.BasePlateDesign.ToList();
            Assert.Equal(2, designs.Count);

            // Concentric Pu = 300: fp = 300 / 256 = 1.1719 ksi. A2 = 28² = 784, √(A2/A1) = 1.75 < 2,
            // so fp,max = 0.85·4·1.75 = 5.95 ksi (AISC J8-2); φc = 0.65: unity 1.1719 / 3.8675 = 0.3030.
            var bearing = designs[0].ConcreteBearing;
            Assert.Equal(1.171875, bearing.Demand, 6);
            Assert.Equal(5.95, bearing.NominalCapacity, 6);
            Assert.Equal(0.303006, bearing.UnityValue, 5);
            // DG1: m = (16 − 0.95·10)/2 = 3.25, n = (16 − 0.8·10)/2 = 4, n' = √(10·10)/4 = 2.5,
            // X = 300/990.08 = 0.303, λ = 0.600, λn' = 1.5, so l = 4. Mu = fp·l²/2 = 9.375 k-in/in;
            // φMn = 0.9·36·0.5²/4 = 2.025: unity 4.630 (the 1/2" plate fails, so the project is not good).
            var bending = designs[0].PlateBending;
            Assert.Equal(9.375, bending.Demand, 6);
            Assert.Equal(4.62963, bending.UnityValue, 4);
            Assert.Same(bending, p.ApplicableFlatLimitStates().OrderByDescending(l => l.UnityValue).First());

            // Pu = 100, Mx = 200: e = 2 < e,crit = 8 − 100/(2·0.65·5.95·16) = 7.19 (small moment),
            // Y = 16 − 2·2 = 12, fp = 100/(12·16) = 0.5208 ksi, Mu = 0.5208·4²/2 = 4.167: unity 2.058.
            Assert.Equal(0.520833, designs[1].ConcreteBearing.Demand, 5);
            Assert.Equal(2.05761, designs[1].PlateBending.UnityValue, 4);

            // No anchor carries a force under compression, so only anchorage detailing is checked.
            Assert.Empty(p.AnchorageDesign);
            Assert.NotNull(p.AnchorageDesign.AnchorageDetailing);
        }

        [Fact]
        public void ANewProjectDesignsEachLoadClassOnceALoadIsAdded()
        {
            // Default model: 18 x 15 x 0.5 plate (Fy 36) on a 9 x 9 column, 24 x 24 pedestal (f'c 3,
            // cracked), eight 3/4" anchors. ASCE 7-16 LRFD gives 1.4D and 1.2D+1.6L.
            BasePlateProject p = NewWithDeadLoad(new ConnectionLoad { Fz = -100 });
            var d14 = p.BasePlateDesign.First();
            // Concentric: Pu = 140, fp = 140/270 = 0.5185. A2 = 24 x 20 = 480 (similar to the
            // plate), fp,max = 0.85·3·√(480/270) = 3.40, unity 0.5185/(0.65·3.40) = 0.2346.
            Assert.Equal(0.234624, d14.ConcreteBearing.UnityValue, 5);
            // m = (15 − 0.95·9)/2 = 3.225, n = (18 − 0.8·9)/2 = 5.4 controls: Mu = 0.5185·5.4²/2 = 7.56.
            Assert.Equal(7.56, d14.PlateBending.Demand, 6);
            Assert.Empty(p.AnchorageDesign);

            // A large moment (e = 1200/140 = 8.6 > e,crit) bears at fp,max and pulls the anchors.
            p = NewWithDeadLoad(new ConnectionLoad { Fz = -100, Mx = 1200 });
            Assert.Equal(1.0, p.BasePlateDesign.First().ConcreteBearing.UnityValue, 6);
            Assert.True(p.AnchorageDesign.First().TensionDesign.BoltTension.Demand > 0);

            // Concentric tension with shear: no bearing; the eight anchors share Nu = 1.4·50 = 70
            // against φNsa = 0.75·8·0.334·58 = 116.2 (ACI 17.6.1.2), and Vu = 14.
            p = NewWithDeadLoad(new ConnectionLoad { Fz = 50, Fx = 10 });
            Assert.Equal(0, p.BasePlateDesign.First().ConcreteBearing.Demand);
            var tension = p.AnchorageDesign.First().TensionDesign.BoltTension;
            Assert.Equal(70, tension.Demand, 6);
            Assert.Equal(0.602244, tension.UnityValue, 5);

            // Tension with a moment is outside the design guide: no design, and its message.
            p = NewWithDeadLoad(new ConnectionLoad { Fz = 50, Mx = 100 });
            Assert.Null(p.BasePlateDesign);
            var analysis = AnalysisThread.Instance.Start(new EventTaskProgress(), p.AnalysisInput, CancellationToken.None).Result;
            Assert.StartsWith("AISC Design Guide #1 does not allow for axial tension and bending.", analysis.TaskInfo.Error.Heading);
        }

        [Theory]
        // Default 24 x 24 pedestal: A2 = 24 x 20 = 480 similar to the 18 x 15 plate, √(480/270)
        // = 1.333: 0.85·3·1.333 = 3.40 (ACI 318-19 22.8.3.2, AISC J8-2).
        [InlineData(false, 24, 3.4)]
        // Grout: the bearing boundary is the plate, A2 = A1: 0.85·3 = 2.55 (J8-1).
        [InlineData(true, 24, 2.55)]
        // A 60 x 60 pedestal: √(A2/A1) = 3.33 is capped at 2: 1.7·3 = 5.1.
        [InlineData(false, 60, 5.1)]
        public void BearingStrengthTakesTheA2OverA1IncreaseUpToTwice(bool grout, double pedestal, double fpn)
        {
            BasePlateProject p = NewWithDeadLoad(new ConnectionLoad { Fz = -100 });
            var model = new ModelBuilder(p.Model);
            model.Pedestal.HasGrout = grout;
            model.Pedestal.X = model.Pedestal.Y = pedestal;
            model.Plate.CenterX = model.Plate.CenterY = pedestal / 2;
            Assert.True(VAC.Controller.ModifyModel(model.ToImmutable()));
            Assert.Equal(fpn, ((BasePlateProject)VAC.Controller.Project).BasePlateDesign.First().ConcreteBearing.NominalCapacity, 6);
        }

        [Fact]
        public void TheGroupBreakoutAreaIsCutByThePedestalWithHefReducedNearItsEdges()
        {
            // Anchors at x = 4.5, 12, 19.5 and y = 6, 12, 18 on the 24 x 24 pedestal, hef = 12:
            // every edge is within 1.5·hef, so h'ef = max(ca,max/1.5, s/3) = max(6/1.5, 15/3) = 5
            // (ACI 318-19 17.6.2.1.2). ANc = (0 to 24)² = 576, ANco = 9·5² = 225;
            // ψed = 0.7 + 0.3·4.5/7.5 = 0.88; Nb = 24·√3000·5^1.5 = 14.697 k; cracked ψc,N = 1:
            // Ncbg = 576/225·0.88·14.697 = 33.109 k, and Nu = 1.4·50 = 70 gives 70/(0.70·33.109) = 3.020.
            BasePlateProject p = NewWithDeadLoad(new ConnectionLoad { Fz = 50 });
            var breakout = p.AnchorageDesign.First().TensionDesign.GroupTensionBreakout;
            Assert.Equal(5, breakout.hefPrime, 9);
            Assert.Equal(576, breakout.Anc, 6);
            Assert.Equal(225, breakout.Anco, 9);
            Assert.Equal(33.1093, breakout.NominalCapacity, 3);
            Assert.Equal(3.0203, breakout.UnityValue, 3);
        }

        [Fact]
        public void UncrackedConcreteTakesACIsCrackingFactors()
        {
            BasePlateProject p = NewWithDeadLoad(new ConnectionLoad { Fz = 50, Fx = 10 });
            var cracked = p.AnchorageDesign.First();
            var model = new ModelBuilder(p.Model);
            model.Pedestal.IsCracked = false;
            Assert.True(VAC.Controller.ModifyModel(model.ToImmutable()));
            var uncracked = ((BasePlateProject)VAC.Controller.Project).AnchorageDesign.First();

            // ψc,N = 1.25 (ACI 318-19 17.6.2.5.2), ψc,P = 1.4 (17.6.3.3), ψc,V = 1.4 (17.7.2.5.1).
            Assert.Equal(1.25, uncracked.TensionDesign.GroupTensionBreakout.NominalCapacity / cracked.TensionDesign.GroupTensionBreakout.NominalCapacity, 6);
            Assert.Equal(1.4, uncracked.TensionDesign.PullOut.NominalCapacity / cracked.TensionDesign.PullOut.NominalCapacity, 6);
            Assert.Equal(1.4, uncracked.ShearDesignX.GroupShearBreakout.NominalCapacity / cracked.ShearDesignX.GroupShearBreakout.NominalCapacity, 6);
        }

        [Theory]
        [InlineData("<ShapeType>IBEAM</ShapeType>", "<ShapeType>ANGLE</ShapeType>")]
        [InlineData("<ConnectionShape>", "<Shape>")]
        public void ABadFileOrAPedestalSmallerThanThePlateLeavesTheProjectAsItWas(string good, string bad)
        {
            BasePlateProject before = NewWithDeadLoad(new ConnectionLoad { Fz = -100 });
            string path = WriteTemp(Xml.Replace(good, bad).Replace("</ConnectionShape>", bad == "<Shape>" ? "</Shape>" : "</ConnectionShape>"));
            Assert.False(VAC.Controller.ImportFromXML(path));
            File.Delete(path);

            var model = new ModelBuilder(before.Model);
            model.Pedestal.X = model.Pedestal.Y = 16;
            Assert.False(VAC.Controller.ModifyModel(model.ToImmutable()));

            BasePlateProject after = (BasePlateProject)VAC.Controller.Project;
            Assert.Equal(24, after.Model.Pedestal.LengthX);
            Assert.Equal(-100, after.LoadManager.ServiceCases.First(s => s.LoadSource == LoadSource.Dead_Loads).ConnectionLoads.Single().Fz);
            Assert.NotNull(after.BasePlateDesign);
        }
    }
}

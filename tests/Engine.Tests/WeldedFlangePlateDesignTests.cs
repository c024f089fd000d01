using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.WeldedFlangePlate;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class WeldedFlangePlateDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        // W18X35 (d 17.7, bf 6, tf 0.425, tw 0.3) A992 to a 3/4 in. A992 support.
        private const string Shape = @"<ConnectionShape><Depth>17.7</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>
        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape>";
        private const string Job = @"<WeldedFlangePlateProject>
  <Connection>
    <Name>WFP-1</Name>
    <Beam>
      " + Shape + @"
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Beam>
    <Support>
      <SupportMemberAxisConnection>Strong</SupportMemberAxisConnection>
      <ConnectionShape><StrongConnectionT>0.75</StrongConnectionT></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Support>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <WeldedFlangePlateReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>0</FAxial><FShear>20</FShear><FMoment>1200</FMoment></Loads></WeldedFlangePlateReactions>
      <WeldedFlangePlateReactions><FactoredCaseName>1.2D+1.0W</FactoredCaseName><Loads><FAxial>20</FAxial><FShear>10</FShear><FMoment>-600</FMoment></Loads></WeldedFlangePlateReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <WeldedFlangePlateReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>15</FShear><FMoment>400</FMoment></Loads></WeldedFlangePlateReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</WeldedFlangePlateProject>";

        private static WeldedFlangePlateProject Designed(VAC vac) => Headless.Designed<WeldedFlangePlateProject>(vac, p => p.Checks);

        private static WeldedFlangePlateProject Imported(VAC vac)
        {
            Assert.True(vac.NewProject(Connection.WeldedFlangePlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            return Designed(vac);
        }

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheTopPlateSupportWeldControlsAsWorkedByHand()
        {
            var p = Imported(Headless.Start());
            // Plates from the beam: width bf -/+ 2(5/16 flange weld) = 5.375 top, 6.625 bottom;
            // t = max(tf, weld) = max(0.425, 0.3125) = 0.425.
            Assert.Equal(5.375, p.Model.TopPlate.Width, 9);
            Assert.Equal(6.625, p.Model.BottomPlate.Width, 9);
            Assert.Equal(0.425, p.Model.TopPlate.Thickness, 9);
            Assert.Equal("WFP-1", p.Model.Tab.Name);
            Assert.Equal(0.425, p.Model.BottomPlate.Thickness, 9);
            Assert.Equal(3, p.Checks.Results.Count);
            Assert.All(p.Checks.Results, r => Assert.Equal(26, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue) || double.IsNaN(ls.UnityValue));

            // Set 1, 1.2D+1.6L: Mu = M + V e = 1200 + 20(2) = 1240 k-in (e = tab a = 2, one bolt
            // column); flange force Mu/d = 1240/17.7 = 70.06 k, compression in the top plate.
            // Plate to support: 3/16 fillets both sides over the plate width 5.375, theta 90 deg (J2-4, J2-5):
            // Rn = 0.6(70)(1.5)(0.7071)(0.1875)(5.375)(2) = 89.79 k; phiRn = 0.75(89.79) = 67.34 k;
            // unity 70.06/67.34 = 1.040 (the tab's shear rupture is 20/27.73 = 0.721).
            var set1 = p.Checks.ControllingDesign;
            Assert.Equal(("Set 1", "1.2D+1.6L"), (set1.LoadSet, set1.LoadCombination.Split(": ").Last()));
            Assert.Same(set1[Check.LS.Top_SupportWeld], set1.ControllingLimitState);
            var weld = set1[Check.LS.Top_SupportWeld];
            Assert.Equal(1240 / 17.7, weld.Demand, 9);
            Assert.Equal(0.75, weld.Phi);
            Assert.Equal(89.79, weld.NominalCapacity, 2);
            Assert.Equal(67.34, weld.Strength, 2);
            Assert.Equal(1.040, weld.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.WeldedFlangePlate));
            var cases = vac.Project.LoadManager.ServiceCases;
            // Each case holds a zero load for the load set; the load table edits it.
            foreach (var (source, fy, mz) in new[] { (LoadSource.Dead_Loads, 10.0, 300.0), (LoadSource.Live_Loads, 20.0, 600.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy, Mz = mz }, sc));
            }
            var p = Designed(vac);
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.Checks.Results.Count);

            // Default: W18 (d 18, bf 7.5) with offset 1; top plate 1 x 6 x 10.5 A36 welded on three
            // sides with 5/16 E70 fillets. 1.2D + 1.6L: V = 44, M = 1320; Mu = 1320 + 44(2) = 1408,
            // flange force 1408/18 = 78.22 k.
            // Weld group (J2-5): unit 0.6(70)(0.7071)(0.3125) = 9.281 k/in; Rnwl = 9.281(2)(10.5 - 1) = 176.33,
            // Rnwt = 9.281(6) = 55.68; Rn = max(176.33 + 55.68, 0.85(176.33) + 1.5(55.68)) = max(232.02, 233.41).
            var weld = p.Checks.ControllingLimitState(Check.LS.Top_BeamWeld);
            Assert.Equal(1408 / 18.0, weld.Demand, 9);
            Assert.Equal(233.41, weld.NominalCapacity, 2);
            Assert.Equal(175.06, weld.Strength, 2);
            Assert.Equal(0.447, weld.UnityValue, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.WeldedFlangePlate));
            var p = (WeldedFlangePlateProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            int loads = p.LoadManager.DesignLoads.Count;
            foreach (var (from, to, message) in new[]
            {
                (Shape, "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Beam>", "<Name>A992</Name></Material>\n    </Beam>", "The XML contained an invalid material."),
                // Two 5/16 flange welds take 0.625 of the top plate's width: a 0.5 flange leaves none.
                ("<FlangeWidth>6</FlangeWidth>", "<FlangeWidth>0.5</FlangeWidth>", "Beam flange is too narrow to fit a flange plate."),
            })
            {
                Assert.Contains(from, Job);
                var error = p.ImportFromXML(Headless.Write(Job.Replace(from, to))).ErrorMsg;
                Assert.StartsWith(message, error);
                Assert.Same(model, p.Model);
                Assert.Equal(cases, p.LoadManager.ServiceCases.Count);
                Assert.Equal(loads, p.LoadManager.DesignLoads.Count);
            }
        }

        [Fact]
        public void FlangeForceSplitsTheAxialLoadAndTheEndWeldRaisesTheTopPlateRuptureAndWeldGroup()
        {
            var vac = Headless.Start();
            var p = Imported(vac);
            // Set 1, 1.2D+1.0W: P = 20, V = 10, M = -600; Mu = -600 + 10(2) = -580.
            // Top: P/2 - Mu/d = 10 + 580/17.7 = 42.77 k tension; bottom: 10 - 32.77 = 22.77 k compression.
            var wind = p.Checks.Results.Single(r => r.LoadCombination.EndsWith("1.2D+1.0W"));
            Assert.Equal(10 + 580 / 17.7, wind[Check.LS.Top_TensionYield].Demand, 9);
            Assert.True(wind[Check.LS.Top_TensionYield].Applies);
            Assert.False(wind[Check.LS.Top_CompressionBuckling].Applies);
            Assert.Equal(580 / 17.7 - 10, wind[Check.LS.Bottom_CompressionBuckling].Demand, 9);
            Assert.False(wind[Check.LS.Bottom_TensionYield].Applies);

            // Tension yield (J4-1): phiRn = 0.9(36)(5.375)(0.425) = 74.01 k.
            Assert.Equal(74.01, wind[Check.LS.Top_TensionYield].Strength, 2);
            // Rupture with side welds only (Table D3.1 case 4): l = 9 - 0.5 = 8.5, w = 5.375, x = t/2:
            // U = 3(8.5^2)/(3(8.5^2) + 5.375^2)(1 - 0.2125/8.5) = 0.8824(0.975) = 0.8603;
            // phiRn = 0.75(58)(0.8603)(2.284) = 85.49 k.
            Assert.Equal(85.49, wind[Check.LS.Top_TensionRupture].Strength, 2);
            // Weld group, two 3/16 side welds: Rn = 0.6(70)(0.7071)(0.1875)(2)(8.5) = 94.66 k (J2-5a).
            Assert.Equal(94.66, wind[Check.LS.Top_BeamWeld].NominalCapacity, 2);

            var mb = p.Model.ToBuilder();
            mb.TopPlate.WeldEnd = true;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            wind = Designed(vac).Checks.Results.Single(r => r.LoadCombination.EndsWith("1.2D+1.0W"));
            // Welded across the end (case 1): U = 1, phiRn = 0.75(58)(2.284) = 99.37 k.
            Assert.Equal(99.37, wind[Check.LS.Top_TensionRupture].Strength, 2);
            // Rnwt = 5.568(5.375) = 29.93: Rn = max(94.66 + 29.93, 0.85(94.66) + 1.5(29.93)) = 125.36 k (J2-5b).
            Assert.Equal(125.36, wind[Check.LS.Top_BeamWeld].NominalCapacity, 2);
        }
    }
}

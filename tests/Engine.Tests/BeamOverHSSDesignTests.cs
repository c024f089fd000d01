using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BeamOverHSS;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class BeamOverHSSDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<BeamOverHSSProject>
  <Connection>
    <Name>BOH-1</Name>
    <Beam>
      <ConnectionShape><Depth>17.7</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>
        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Beam>
    <Column>
      <ConnectionShape><Depth>8</Depth><Width>8</Width><Thickness>0.233</Thickness><ShapeName>HSS8X8X1/4</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A500 Gr C</Name></Material>
    </Column>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>-60</FAxial><FMoment>0</FMoment></Loads></ConnectionReactions>
      <ConnectionReactions><FactoredCaseName>0.9D+1.0W</FactoredCaseName><Loads><FAxial>10</FAxial><FMoment>50</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.0W</FactoredCaseName><Loads><FAxial>-20</FAxial><FMoment>200</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</BeamOverHSSProject>";

        internal static BOHProject Designed(VAC vac) => Headless.Designed<BOHProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheWebBucklingControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BeamOverHSS));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // The HSS comes from the Column element; the cap plate is sized from it: (8 + 6) x (8 + 1),
            // and the bolts at 8 + 3 = 11 by min(3.5, 8 - 1.125, 6 - 1.125) = 3.5.
            var m = p.Model;
            Assert.Equal((8.0, 0.233, 50.0, 62.0), (m.HSS.Width, m.HSS.Thickness, m.HSS.Fy, m.HSS.Fu));
            Assert.Equal(("BOH-1", 14.0, 9.0), (m.CapPlate.Name, m.CapPlate.LengthX, m.CapPlate.LengthY));
            Assert.Equal((11.0, 3.5), (m.BoltGroup.SpacingX, m.BoltGroup.SpacingY));
            Assert.Equal(17.7 - 2 * 0.827, m.WShape.TDimension, 9);
            Assert.Equal(3, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(7, r.LimitStates.Count));
            Assert.Equal(BOHDetailing.Status.Warning, p.DesignSet.Detailing.DetailingStatus);

            // Set 2: Ru = -20, Mu = 200. The compressed side bears on the HSS wall (arm 8/2 = 4),
            // the tension side pulls on its bolts (arm 11/2 = 5.5):
            // VuL = (5.5(-20) - 200)/(4 + 5.5) = -32.632 k, VuR = -20 + 32.632 = 12.632 k.
            // Web compression buckling (J10-8): Rn = 24(0.3^3)sqrt(29000(50))/16.046 = 48.629 k,
            // phiRn = 0.9(48.629) = 43.766 k: unity 32.632/43.766 = 0.746.
            var set2 = p.DesignSet.Results.Single(r => r.BeamWebBuckling.LoadSet == "Set 2");
            Assert.Same(set2, p.DesignSet.ControllingDesign);
            Assert.Same(set2.BeamWebBuckling, set2.ControllingLimitState);
            Assert.Equal(32.632, set2.BeamWebBuckling.Demand, 3);
            Assert.Equal(48.629, set2.BeamWebBuckling.NominalCapacity, 3);
            Assert.Equal(0.746, set2.BeamWebBuckling.UnityValue, 3);
            // The weld takes the tension side, Lw = min(2(0.75 + 3), 0.75 + 3 + 4.5, 2(3.5), 8) = 7:
            // phiRn = 0.75(0.6)(70)(1.5)(0.707)(0.125)(7) = 29.234 k (J2-4), unity 12.632/29.234 = 0.432.
            Assert.Equal(12.632, set2.WeldHSSToCap.Demand, 3);
            Assert.Equal(29.234, set2.WeldHSSToCap.Strength, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BeamOverHSS));
            var cases = vac.Project.LoadManager.ServiceCases;
            foreach (var (source, fy) in new[] { (LoadSource.Dead_Loads, -10.0), (LoadSource.Live_Loads, -20.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy }, sc));
            }
            var p = Designed(vac);

            // 1.2D + 1.6L = 1.2(-10) + 1.6(-20) = -44 k, 22 k on each HSS wall. Default W18 beam
            // (tw 0.315, T 16.046): buckling phiRn = 0.9(24)(0.315^3)sqrt(29000(50))/16.046 = 50.664 k,
            // unity 22/50.664 = 0.434.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingLimitState(BOHDesign.LS.BeamWebBuckling);
            Assert.Equal(22.0, worst.Demand, 6);
            Assert.Equal(50.664, worst.Strength, 3);
            Assert.Equal(0.434, p.ApplicableFlatLimitStates().Max(ls => ls.UnityValue), 3);
            // Default HSS 8x8, t 0.233, Fy 46: N = 2(0.402) + 0.315 + 5(0.525) = 3.744,
            // Rn = 46(0.233)(5(0.5) + 3.744) = 66.923 k (DG 24, K1-11 per wall).
            Assert.Equal(66.923, p.DesignSet.ControllingLimitState(BOHDesign.LS.HSSWallYield).NominalCapacity, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BeamOverHSS));
            var p = (BOHProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape><Depth>8</Depth><Width>8</Width><Thickness>0.233</Thickness><ShapeName>HSS8X8X1/4</ShapeName></ConnectionShape>", "",
                    "The XML file did not contain a definition for the member cross-section."),
                ("<Fy>50</Fy><Name>A500 Gr C</Name>", "<Name>A500 Gr C</Name>", "The XML contained an invalid material."),
            })
            {
                Assert.Contains(from, Job);
                var error = p.ImportFromXML(Headless.Write(Job.Replace(from, to))).ErrorMsg;
                Assert.StartsWith(message, error);
                Assert.Same(model, p.Model);
                Assert.Equal(cases, p.LoadManager.ServiceCases.Count);
            }
        }

        [Fact]
        public void BeamWebYieldingAndCripplingTakeTheBearingLengthAndTheDistanceToTheBeamEnd()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BeamOverHSS));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // Set 1, 1.2D+1.6L: Ru = -60, both sides bear on the HSS walls, 30 k each.
            // Compression spreads through the cap plate from the wall: lb = t + 5tp = 0.233 + 2.5 = 2.733.
            // J10-2: Rn = 50(0.3)(5(0.827) + 2.733) = 103.02 k.
            // J10-4: Rn = 0.8(0.3^2)(1 + 3(2.733/17.7)(0.3/0.425)^1.5)sqrt(29000(50)(0.425)/0.3) = 131.54 k.
            var gravity = p.DesignSet.Results[0];
            Assert.Equal(30.0, gravity.BeamWebYield.Demand, 9);
            Assert.Equal(103.02, gravity.BeamWebYield.NominalCapacity, 2);
            Assert.Equal(131.54, gravity.BeamWebCrippling.NominalCapacity, 2);
            // 0.9D+1.0W: Ru = 10, Mu = 50, both sides in tension at the bolt lines:
            // VuR = 10 - (5.5(10) - 50)/11 = 9.545 k pulls through a bolt, lb = 0.75:
            // Rn = 50(0.3)(4.135 + 0.75) = 73.275 k; crippling takes compression only.
            var uplift = p.DesignSet.Results[1];
            Assert.Equal(9.545, uplift.BeamWebYield.Demand, 3);
            Assert.Equal(73.275, uplift.BeamWebYield.NominalCapacity, 3);
            Assert.False(uplift.BeamWebCrippling.Applies);

            // The column 8 in. from the left end of the beam: the left wall bears 8 - 4 = 4 in.
            // from the end (< d: J10-3, < d/2 with lb/d <= 0.2: J10-5a), the right one 12 in. (J10-3, J10-4).
            var mb = p.Model.ToBuilder();
            mb.WShape.DistToEndOfBeam = 8;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            gravity = Designed(vac).DesignSet.Results[0];
            // J10-3: 50(0.3)(2.5(0.827) + 2.733) = 72.01 k on both sides.
            Assert.Equal(72.01, gravity.BeamWebYield.NominalCapacity, 2);
            // J10-5a: 0.4(0.3^2)(1.27472)(1433.24) = 65.77 k at the left, 131.54 k at the right.
            Assert.Equal(65.77, gravity.BeamWebCrippling.NominalCapacity, 2);
            Assert.StartsWith("AISC 360-22 Eqn J10-5a", gravity.BeamWebCrippling.CodeText);
            Assert.Contains("Controlled by the left side of the connection.", gravity.BeamWebCrippling.LSDetails);
        }

        [Fact]
        public void HSSWallYieldingIsCappedAtTheWallAndAThickCapPlateLeavesThePryingToTheBeamFlange()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BeamOverHSS));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // Set 1, 1.2D+1.6L: N = min(2(0.402) + 0.3 + 5(0.425), 6) = 3.229;
            // Rn = 50(0.233)(5(0.5) + 3.229) = 66.74 k (<= B Fy t = 93.2 k).
            // Crippling (K1-12 per wall): 0.8(0.233^2)(1 + 6(3.229/8)(0.233/0.5)^1.5)sqrt(29000(50)(0.5)/0.233) = 135.63 k.
            var gravity = p.DesignSet.Results[0];
            Assert.Equal(66.74, gravity.HSSWallYield.NominalCapacity, 2);
            Assert.Equal(135.63, gravity.HSSWallCrippling.NominalCapacity, 2);
            // Uplift (0.9D+1.0W): 9.545/2 = 4.773 k a bolt. Cap plate prying (Manual 9-40):
            // a = (14 - 11)/2 = 1.5, b = (11 - 8)/2 = 1.5, p = min(1.75b + (9 - 3.5)/2, 9/2, 3.5b, 3.5) = 3.5,
            // a' = 1.875, b' = 1.125, rho = 0.6, phiTn = 0.75(90)(0.4418) = 29.821 k;
            // tc = sqrt(4(29.821)(1.125)/(0.9(3.5)(58))) = 0.857 > tp = 0.5; delta = 1 - 0.8125/3.5 = 0.768;
            // alpha' = ((0.857/0.5)^2 - 1)/(0.768(1.6)) = 1.577 > 1: Q = (0.5/0.857)^2(1.768) = 0.602:
            // 17.944 k. Beam flange prying: a = 1.25, b = 1.6, p = 5.6, t = 0.425: alpha' = 0.980,
            // Q = 0.744: 22.194 k.
            var uplift = p.DesignSet.Results[1];
            Assert.Equal(4.773, uplift.BoltTensionPrying.Demand, 3);
            Assert.Equal(17.944, uplift.BoltTensionPrying.Strength, 3);
            Assert.Contains("Controlled by bolt tension strength with cap plate prying.", uplift.BoltTensionPrying.LSDetails);

            // A 1 1/4 in. cap plate: 5tp + N = 9.479 > B, so Rn = B Fy t = 8(50)(0.233) = 93.2 k;
            // tp >= tc: no prying in the plate, so the beam flange's 22.194 k governs the bolts.
            var mb = p.Model.ToBuilder();
            mb.CapPlate.Thickness = 1.25;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            p = Designed(vac);
            Assert.Equal(93.2, p.DesignSet.Results[0].HSSWallYield.NominalCapacity, 9);
            uplift = p.DesignSet.Results[1];
            Assert.Equal(22.194, uplift.BoltTensionPrying.Strength, 3);
            Assert.Contains("Controlled by bolt tension strength with beam flange prying.", uplift.BoltTensionPrying.LSDetails);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.ColumnSplice;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class ColumnSpliceDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<ColumnSpliceProject>
  <Connection>
    <Name>CS-1</Name>
    <UpperColumn>
      <ConnectionShape><Depth>12.5</Depth><WebThickness>0.515</WebThickness><FlangeThickness>0.81</FlangeThickness>
        <FlangeWidth>12.1</FlangeWidth><ShapeName>W12X87</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </UpperColumn>
    <LowerColumn>
      <ConnectionShape><Depth>13.1</Depth><WebThickness>0.71</WebThickness><FlangeThickness>1.11</FlangeThickness>
        <FlangeWidth>12.3</FlangeWidth><ShapeName>W12X120</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </LowerColumn>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>0.9D+1.0W</FactoredCaseName><Loads><Fx>20</Fx><Fy>0</Fy><Fz>100</Fz><Mx>1310</Mx></Loads></ConnectionReactions>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><Fx>10</Fx><Fy>5</Fy><Fz>-400</Fz><Mx>0</Mx></Loads></ConnectionReactions>
      <ConnectionReactions><FactoredCaseName>1.2D+1.0E</FactoredCaseName><Loads><Fx>0</Fx><Fy>0</Fy><Fz>-100</Fz><Mx>-1310</Mx></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><Fx>0</Fx><Fy>8</Fy><Fz>50</Fz><Mx>0</Mx></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</ColumnSpliceProject>";

        internal static ColumnSpliceProject Designed(VAC vac) => Headless.Designed<ColumnSpliceProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheBoltShearControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // The plate is sized from the upper W12X87: width bf - 1 = 11.1, thickness tf = 0.81,
            // A992; two rows at 3 in. from 1.75 with a 1.5 end distance: height 2(3 + 1.75 + 1.5) = 12.5.
            var fp = p.Model.FlangePlate;
            Assert.Equal("CS-1", fp.Name);
            Assert.Equal((11.1, 12.5, 0.81, 65.0), (fp.LengthX, fp.LengthY, fp.Thickness, fp.Fu));
            Assert.Equal(12.5 - 2 * 1.41, p.Model.UpperColumn.TDimension, 6);
            Assert.Equal(4, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(13, r.LimitStates.Count));
            Assert.Equal(ColSpliceDetailing.Status.Warning, p.DesignSet.Detailing.DetailingStatus);

            // 0.9D+1.0W: Fx = 20, Fz = 100, Mx = 1310. Tu = 100/2 + 1310/13.1 = 150 k per plate,
            // over four 3/4 in. bolts (x = +-2.75, y = 1.75 and 4.75): 37.5 k each; shear Fx/2 = 10 k,
            // 2.5 k each, acting 3.25 in. below the group centroid: M = 32.5 k-in,
            // J = 4(2.75^2 + 1.5^2) = 39.25 in^2, so the corner bolt adds (32.5(1.5), 32.5(2.75))/39.25 =
            // (1.242, 2.277): R = sqrt(3.742^2 + 39.777^2) = 39.953 k.
            // Bolt shear (J3-1): phiRn = 0.75(54)(0.4418) = 17.892 k governs bearing 2.4(0.75)(0.81)(65)
            // and tearout 1.2(1.5 - 13/32)(0.81)(65): unity 39.953/17.892 = 2.233.
            var wind = p.DesignSet.Results.Single(r => r.LS0.LoadCombination.EndsWith("0.9D+1.0W"));
            Assert.Same(wind, p.DesignSet.ControllingDesign);
            Assert.Equal(39.953, wind.LS4.Demand, 3);
            Assert.Equal(17.892, wind.LS4.Strength, 3);
            Assert.Equal(2.233, wind.LS4.UnityValue, 3);
            Assert.Equal(2.233, p.ApplicableFlatLimitStates().Max(ls => ls.UnityValue), 3);
            Assert.Equal("Bolt Shear Controls", wind.LS4.Details[0].Display);

            // Tension rupture (J4-2): An = (11.1 - 2(13/16 + 1/16))(0.81) = 7.5735 in^2 (B4.3b);
            // phiTn = 0.75(65)(7.5735) = 369.21 k. Shear rupture (J4-4): 0.75(0.6)(65)(7.5735) = 221.53 k.
            Assert.Equal(369.21, wind.LS3.Strength, 2);
            Assert.Equal(221.52, wind.LS1.Strength, 2);
            Assert.Equal(150.0 / 369.21, wind.LS3.UnityValue, 4);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            var cases = vac.Project.LoadManager.ServiceCases;
            foreach (var (source, fz) in new[] { (LoadSource.Dead_Loads, 20.0), (LoadSource.Live_Loads, 30.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fz = fz }, sc));
            }
            var p = Designed(vac);

            // 1.2D + 1.6L: Fz = 1.2(20) + 1.6(30) = 72 k, Tu = 36 k per plate, 9 k per bolt. The
            // default plate is 8 x 3/8 A36: the side edge is (8 - 5.5)/2 = 1.25 from each bolt, so
            // lc = 1.25 - 13/32 = 0.844 and tearout (J3-6c) 0.75(1.2)(0.844)(0.375)(58) = 16.516 k
            // governs bolt shear 17.892 k: unity 9/16.516 = 0.545.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var bolts = p.DesignSet.ControllingLimitState(ColSpliceDesign.LS.SpliceBoltShearBearingTear);
            Assert.Equal(9.0, bolts.Demand, 6);
            Assert.Equal(16.516, bolts.Strength, 3);
            Assert.Equal(0.545, bolts.UnityValue, 3);
            // Tension yield (J4-1): 0.9(36)(8)(0.375) = 97.2 k.
            var yield = p.DesignSet.ControllingLimitState(ColSpliceDesign.LS.SpliceTensionYield);
            Assert.Equal(36.0, yield.Demand, 6);
            Assert.Equal(97.2, yield.Strength, 6);
            Assert.Equal(0.545, p.ApplicableFlatLimitStates().Max(ls => ls.UnityValue), 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            var p = (ColumnSpliceProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var lower = Job.Substring(Job.IndexOf("<ConnectionShape><Depth>13.1"));
            lower = lower.Substring(0, lower.IndexOf("</ConnectionShape>") + "</ConnectionShape>".Length);
            foreach (var (from, to, message) in new[]
            {
                (lower, "", "The XML file did not contain a definition for the member cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </LowerColumn>", "<Name>A992</Name></Material>\n    </LowerColumn>", "The XML contained an invalid material."),
                // A plate bf - 1 = 1.5 wide leaves a gauge of 1.5 - 13/16 < one hole.
                ("<FlangeWidth>12.1</FlangeWidth>", "<FlangeWidth>2.5</FlangeWidth>", "Upper column is not wide enough to support a splice plate."),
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
        public void PlateTensionIsHalfTheAxialLoadPlusTheMomentCoupleAndCompressionBearsWithoutThePlates()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // Tu = max(Fz/2 + |Mx|/d, 0), d = 13.1 of the lower column:
            // 100/2 + 1310/13.1 = 150; -100/2 + |-1310|/13.1 = 50; 50/2 = 25; -400/2 bears: 0.
            var tension = p.DesignSet.Results.Select(r => r.LS2.Demand).ToArray();
            Assert.Equal(new[] { 150.0, 0.0, 50.0, 25.0 }, tension.Select(t => Math.Round(t, 9)));
            var bearing = p.DesignSet.Results[1];
            Assert.False(bearing.LS2.Applies);
            Assert.False(bearing.LS3.Applies);
            Assert.False(bearing.LS10.Applies);
            // Its shear still reaches the bolts: Fx/2 = 5 k, 1.25 k a bolt, with the twist
            // 5(3.25) = 16.25 k-in: (1.25 + 16.25(1.5)/39.25, 16.25(2.75)/39.25) = (1.871, 1.139), R = 2.190 k.
            Assert.True(bearing.LS4.Applies);
            Assert.Equal(2.190, bearing.LS4.Demand, 3);
            // The plate shear takes half the larger of Fx and Fy: 10/2 here, Fy = 8 > 0 in Set 2: 4.
            Assert.Equal(5.0, bearing.LS0.Demand, 9);
            Assert.Equal(4.0, p.DesignSet.Results[3].LS0.Demand, 9);
        }

        [Fact]
        public void EachColumnFlangeTakesItsOwnBoltsGaugeAndThickness()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var mb = Designed(vac).Model.ToBuilder();
            mb.FlangePlate.BoltGroup.LowerGauge = 4.5;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            var p = Designed(vac);
            Assert.Equal(4.5, p.Model.FlangePlate.BoltGroup.LowerBolts.Max(b => b.X) * 2, 9);
            var wind = p.DesignSet.Results[0];
            // Block shear (J4-5) of each flange under Tu = 150: two shear planes from the column
            // end past both rows, 1.75 + 3 = 4.75 long, and two tension planes from the outer holes
            // to the flange tips; holes 7/8 in.
            // Upper W12X87 (tf 0.81, bf 12.1, g 5.5): Anv = 2(0.81)(4.75 - 1.5(0.875)) = 5.569,
            //   Ant = 2(0.81)((12.1 - 5.5)/2 - 0.4375) = 4.637: Rn = 0.6(65)(5.569) + 65(4.637) = 518.60 k.
            // Lower W12X120 (tf 1.11, bf 12.3, g 4.5): Anv = 2(1.11)(3.4375) = 7.631,
            //   Ant = 2(1.11)((12.3 - 4.5)/2 - 0.4375) = 7.686: Rn = 297.62 + 499.64 = 797.26 k.
            Assert.Equal(518.60, wind.LS10.NominalCapacity, 2);
            Assert.Equal(797.26, wind.LS12.NominalCapacity, 2);
            Assert.Equal(150 / (0.75 * 797.26), wind.LS12.UnityValue, 4);
            // The bolts bear on their own flange: tf = 0.81 above the splice, 1.11 below.
            Assert.Contains("t = 1.11 in", wind.LS11.Details.Select(d => d.Display));
            Assert.Contains("t = 0.81 in", wind.LS9.Details.Select(d => d.Display));
        }

        [Fact]
        public void FailedDetailingLeavesEveryCheckWithoutStrength()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ColumnSplice));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var mb = Designed(vac).Model.ToBuilder();
            mb.UpperColumn.Depth = 14;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            var p = Designed(vac);
            var detailing = p.DesignSet.Detailing;
            Assert.Equal(ColSpliceDetailing.Status.Fail, detailing.DetailingStatus);
            Assert.Contains("Fail: Upper column depth cannot be greater than the lower column depth.", detailing.Messages);
            Assert.Equal(2.0, detailing.UnityValue);
            // The block shear interaction alone keeps its capacity of 1: its parts carry the zeros.
            Assert.All(p.ApplicableFlatLimitStates().OfType<ColSpliceBaseLS>().Where(ls => ls is not SpliceBlockShearInteraction), ls =>
            {
                Assert.Equal(0, ls.Strength);
                Assert.Equal("9.999", ls.UnityDisplay);
            });
        }
    }
}

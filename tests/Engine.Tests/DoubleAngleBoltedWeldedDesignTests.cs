using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.DoubleAngleBoltedWelded;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class DoubleAngleBoltedWeldedDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<DoubleAngleBoltedWeldedProject>
  <Connection>
    <Name>DABW-1</Name>
    <Beam>
      <ConnectionShape><Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>
        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Beam>
    <Support>
      <SupportMemberAxisConnection>Weak</SupportMemberAxisConnection>
      <ConnectionShape><WeakConnectionT>0.5</WeakConnectionT></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Support>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>0</FAxial><FShear>40</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>1</FAxial><FShear>20</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</DoubleAngleBoltedWeldedProject>";

        internal static DoubleAngleBoltedWeldedProject Designed(VAC vac) => Headless.Designed<DoubleAngleBoltedWeldedProject>(vac, p => p.DesignSet);

        private static Check ImportedSet1(out VAC vac)
        {
            vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBoltedWelded));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            return Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
        }

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheSupportLegsShearRuptureControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBoltedWelded));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            Assert.Equal(16.346, p.Model.Beam.TDimension, 3);
            Assert.Equal(0.5, p.Model.Support.Thickness, 6);
            Assert.Equal("DABW-1", p.Model.DoubleAngleBoltedWelded.Name);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(28, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue));
            Assert.True(p.DesignSet.Detailing.DetailingIsOK);

            // Default 2L 3-1/2 x 5 x 1/4 A36 (Fu 58), L = 6, two rows of 3/4 in. bolts in the
            // support legs (net-area holes 13/16 + 1/16 = 7/8). Set 1: Vu = 40 k, no axial.
            // Shear rupture of the angles at the support (J4-4):
            //   Anv = 2(6 - 2(7/8))(0.25) = 2.125; phiRn = 0.75(0.6)(58)(2.125) = 55.46 k; 40/55.46 = 0.721.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.Same(set1, p.DesignSet.ControllingDesign);
            Assert.Same(set1.LLSupportShearRupture, set1.ControllingLimitState);
            Assert.Equal(73.95, set1.LLSupportShearRupture.NominalCapacity, 6);
            Assert.Equal(0.721, set1.Unity, 3);

            // Set 2: Tu = 1 k on the four support bolts with prying. frv = 20/(4(0.4418)) = 11.3 ksi
            // leaves Fnt' = 90 (J3-3a); with the 1/4 in. legs Q = 0.04577 (Manual Part 9:
            // b' = 3.1, a' = 1.775, p = 3, tc = 1.537 > t), Rn = 0.04577(90)(0.4418)(4) = 7.279 k,
            // unity 1/(0.75(7.279)) = 0.183.
            var set2 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 2");
            Assert.Equal(7.279, set2.SupportBoltTensionCapacity.NominalCapacity, 3);
            Assert.Equal(0.183, set2.SupportBoltTensionCapacity.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBoltedWelded));
            var cases = vac.Project.LoadManager.ServiceCases;
            foreach (var (source, fy) in new[] { (LoadSource.Dead_Loads, 10.0), (LoadSource.Live_Loads, 20.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy }, sc));
            }
            var p = Designed(vac);

            // 1.2D + 1.6L = 1.2(10) + 1.6(20) = 44 k controls: the angles' shear rupture at the
            // support, phiRn = 55.46 k (as in the imported job), unity 44/55.46 = 0.793.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingDesign;
            Assert.Same(worst.LLSupportShearRupture, worst.ControllingLimitState);
            Assert.Equal(44.0, worst.LLSupportShearRupture.Demand, 6);
            Assert.Equal(0.793, worst.Unity, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBoltedWelded));
            var p = (DoubleAngleBoltedWeldedProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var shape = "<Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>\n        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName>";
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape>" + shape + "</ConnectionShape>", "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Support>", "<Name>A992</Name></Material>\n    </Support>", "The XML contained an invalid material."),
                // T = d - 2 tf = 4 - 2(0.5) = 3 < 2(0.875) + 1.5 = 3.25, the smallest angle.
                (shape, "<Depth>4</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.5</FlangeThickness><FlangeWidth>4</FlangeWidth><ShapeName>NOSUCH</ShapeName>",
                    "Beam's T dimension is too small for a double angle bolted/welded connection."),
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
        public void TheBeamSideWeldIsAnEccentricCShapedGroupSolvedAtItsCentroid()
        {
            var set1 = ImportedSet1(out _);
            // Each angle: 3/16 in. E70 fillet along the toe (l = 6) with returns kl = 3.5 - 0.5 = 3
            // at top and bottom: k = 0.5, x = k^2/(1 + 2k) = 0.125, xl = 0.75 from the toe; the
            // reaction at the support face is al = 3.5 - 0.75 = 2.75 in. from the centroid (a = 0.458).
            var weld = Assert.IsType<EccentricFilletWeldCShapeLS>(set1.BeamWeldShear);
            Assert.Equal(0.75, weld.XL, 6);
            Assert.Equal(2.75, weld.Ex, 6);
            // Instantaneous centre (Manual Part 8): elements rn = 0.6(70)(1 + 0.5 sin^1.5 theta)
            // f(p)(0.707)(3/16) dl; the IC lies 2.17 in. behind the centroid and Rn = 54.1 k an
            // angle (C = 54.1/(3 x 6) = 3.00, phi C = 2.25). Both angles: Rn = 108.1 k,
            // phiRn = 81.1 k, 40/81.1 = 0.49 (the program's coarser segments give 108.4).
            Assert.InRange(weld.NominalCapacity, 107.6, 108.7);
            Assert.InRange(weld.UnityValue, 0.490, 0.495);
            // Base metal along the welds (J4-3/J4-4, lesser of phi Fy and phi Fu stress):
            // angles 1.0(0.6)(36)(0.25) = 5.4 k/in. for one weld of 0.6(70)(0.707)(3/16) = 5.568 k/in.;
            // the 0.3 web carries both welds: 0.75(0.6)(65)(0.3) = 8.78 k/in. against 2(5.568).
            Assert.Equal(1.0, set1.LLBeamBaseMetal.Phi);
            Assert.Equal(weld.NominalCapacity * 5.4 / (0.6 * 70 * Math.Sqrt(2) / 2 * 0.1875), set1.LLBeamBaseMetal.NominalCapacity, 6);
            Assert.Equal(0.75, set1.BeamBaseMetal.Phi);
            Assert.Equal(weld.NominalCapacity * 0.6 * 65 * 0.3 / (2 * 0.6 * 70 * Math.Sqrt(2) / 2 * 0.1875), set1.BeamBaseMetal.NominalCapacity, 6);
        }

        [Fact]
        public void SupportSideBoltsTearOutAtTheEndAndBearOnThinAngles()
        {
            var set1 = ImportedSet1(out var vac);
            // 1/4 in. legs, single shear: end bolts tear out, 1.2(1.5 - 13/32)(0.25)(58) = 19.03 k;
            // inner bolts shear, 54(0.4418) = 23.86 k < bearing 2.4(0.75)(0.25)(58) = 26.1 k.
            var legs = Assert.IsType<BoltGroupPerpendicularLS>(set1.LLSupportBoltCapacity);
            Assert.Equal(19.03, legs.SingleBoltCapacity1, 2);
            Assert.Equal(23.86, legs.SingleBoltCapacity2, 2);
            Assert.Equal(85.78, legs.NominalCapacity, 2);
            // The support (0.5, Fu 65) has no free edge: four bolts in shear, 95.43 k.
            Assert.Equal(95.43, set1.SupportBoltCapacity.NominalCapacity, 2);

            // 3/16 in. legs: end bolts 1.2(1.094)(0.1875)(58) = 14.27 k; inner bolts bear,
            // 2.4(0.75)(0.1875)(58) = 19.58 k < 23.86 (J3-6a). Rn = 2(14.273) + 2(19.575) = 67.70 k.
            var mb = Designed(vac).Model.ToBuilder();
            mb.DoubleAngle.Thickness = 0.1875;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            var thin = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            var bearing = Assert.IsType<BoltGroupPerpendicularLS>(thin.LLSupportBoltCapacity);
            Assert.Equal(14.27, bearing.SingleBoltCapacity1, 2);
            Assert.Equal(19.575, bearing.SingleBoltCapacity2, 6);
            Assert.Equal(67.70, bearing.NominalCapacity, 2);
        }

        [Fact]
        public void DetailingPassesTheDefaultAnglesAndReportsOnlyTheFirstFailingGroup()
        {
            Headless.Start();
            var ok = new DoubleAngleBoltedWeldedDetailingLS(Model.Preferred());
            Assert.True(ok.DetailingIsOK);
            Assert.Contains("Double Angle fits in beam T dimension.", ok.Messages);
            Assert.Contains("Double Angle bolt edge distances are adequate.", ok.Messages);
            Assert.Contains("The Double Angle to Beam weld size adequate.", ok.Messages);

            // A 1/4 in. weld on 1/4 in. angles: the maximum is 1/4 - 1/16 = 3/16 (J2.2b).
            var mb = Model.Preferred().ToBuilder();
            mb.DoubleAngle.BeamFilletWeld.Size = 0.25;
            var large = new DoubleAngleBoltedWeldedDetailingLS(mb.ToImmutable());
            Assert.False(large.DetailingIsOK);
            Assert.Contains("FAILS: The Double Angle to Beam weld size is too large per section J2.2b", large.Messages);

            // 3/4 in. angles exceed the 5/8 in. limit; the bolt and weld groups are then not reported.
            mb = Model.Preferred().ToBuilder();
            mb.DoubleAngle.Thickness = 0.75;
            var thick = new DoubleAngleBoltedWeldedDetailingLS(mb.ToImmutable());
            Assert.False(thick.DetailingIsOK);
            Assert.Contains("FAILS: Double Angle thickness exceeds the 5/8 inch limit (AISC 16th Part 10).", thick.Messages);
            Assert.DoesNotContain(thick.Messages, m => m.Contains("weld size") || m.Contains("bolt spacing"));
        }
    }
}

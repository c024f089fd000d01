using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.DoubleAngleBolted;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class DoubleAngleBoltedDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<DoubleAngleBoltedProject>
  <Connection>
    <Name>DA-1</Name>
    <Beam>
      <ConnectionShape><Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>
        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Beam>
    <Support>
      <SupportMemberAxisConnection>Strong</SupportMemberAxisConnection>
      <ConnectionShape><StrongConnectionT>0.5</StrongConnectionT></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Support>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>0</FAxial><FShear>40</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>5</FAxial><FShear>20</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</DoubleAngleBoltedProject>";

        internal static DoubleAngleBoltedProject Designed(VAC vac) => Headless.Designed<DoubleAngleBoltedProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndBoltTensionWithPryingControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // T = d - 2 kdes = 18 - 2(0.827) = 16.346 in. (W18X35); the default angles fit.
            Assert.Equal(16.346, p.Model.Beam.TDimension, 3);
            Assert.Equal("DA-1", p.Model.DoubleAngleBolted.Name);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(28, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue));
            Assert.True(p.DesignSet.Detailing.DetailingIsOK);

            // Default 2L 3-1/2 x 5 x 1/4 A36 (Fu 58), L = 6, two rows of 3/4 in. Group A N bolts
            // (Ab = 0.4418, Fnt 90, Fnv 54) at 3 in., gauge 7.5 across the outstanding legs; the
            // beam web is 0.3 (separation). Set 2: Tu = 5 k, Vu = 20 k on 4 support bolts.
            // J3-3a: frv = 20 / (4 x 0.4418) = 11.32 ksi; Fnt' = 1.3(90) - 90/(0.75 x 54)(11.32)
            //   = 91.8 > 90, so Fnt' = 90; B = phi rn = 0.75(90)(0.4418) = 29.82 k.
            // Prying (Manual Part 9): b = (7.5 - 0.3 - 0.25)/2 = 3.475, a = (2(5) + 0.3 - 7.5)/2 = 1.4
            //   (< 1.25b); b' = 3.475 - 0.375 = 3.1, a' = 1.4 + 0.375 = 1.775, rho = 1.746;
            //   p = min(6/2, 3) = 3, delta = 1 - 0.8125/3 = 0.729;
            //   tc = sqrt(4(29.82)(3.1) / (0.9(3)(58))) = 1.537 in.;
            //   alpha' = (1/(0.729(2.746)))((1.537/0.25)^2 - 1) = 18.4 > 1,
            //   so Q = (0.25/1.537)^2 (1 + 0.729) = 0.04577.
            // Rn = Q Fnt' Ab n = 0.04577(90)(0.4418)(4) = 7.279 k; phiRn = 5.459 k; 5/5.459 = 0.916.
            var set2 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 2");
            Assert.Same(set2, p.DesignSet.ControllingDesign);
            Assert.Same(set2.SupportBoltTensionCapacity, set2.ControllingLimitState);
            var prying = set2.SupportBoltTensionCapacity;
            Assert.Equal(90.0, prying.FntPrime, 6);
            Assert.Equal(0.04577, prying.Q, 5);
            Assert.Equal(5.0, prying.Demand, 6);
            Assert.Equal(0.75, prying.Phi, 6);
            Assert.Equal(7.279, prying.NominalCapacity, 3);
            Assert.Equal(0.916, prying.UnityValue, 3);

            // Set 1 (Vu = 40 k, no axial): no tension, and bearing on the uncoped W18X35 web (0.3,
            // Fu 65) leads. Each bolt: min(double shear 2(54)(0.4418) = 47.71,
            // bearing 2.4(0.75)(0.3)(65) = 35.1; J3-6a) = 35.1 k; no tearout with no cope.
            // phiRn = 0.75(2)(35.1) = 52.65 k; 40/52.65 = 0.760.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.False(set1.SupportBoltTensionCapacity.Applies);
            Assert.Same(set1.BeamBoltCapacity, set1.ControllingLimitState);
            Assert.Equal(40.0, set1.BeamBoltCapacity.Demand, 6);
            Assert.Equal(70.2, set1.BeamBoltCapacity.NominalCapacity, 6);
            Assert.Equal(0.760, set1.BeamBoltCapacity.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            var cases = vac.Project.LoadManager.ServiceCases;
            // Each case holds a zero load for the load set; the load table edits it.
            foreach (var (source, fy) in new[] { (LoadSource.Dead_Loads, 10.0), (LoadSource.Live_Loads, 20.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy }, sc));
            }
            var p = Designed(vac);

            // ASCE 7-16 LRFD: 1.2D + 1.6L = 1.2(10) + 1.6(20) = 44 k controls. Default beam web
            // 0.3 (Fu 65), uncoped: two bolts bearing at 2.4(0.75)(0.3)(65) = 35.1 k each,
            // phiRn = 0.75(70.2) = 52.65 k, unity 44/52.65 = 0.836.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingDesign;
            Assert.Same(worst.BeamBoltCapacity, worst.ControllingLimitState);
            Assert.Equal(44.0, worst.BeamBoltCapacity.Demand, 6);
            Assert.Equal(52.65, worst.BeamBoltCapacity.Strength, 6);
            Assert.Equal(0.836, worst.Unity, 3);
        }
    
        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            var p = (DoubleAngleBoltedProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var shape = "<Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>\n        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName>";
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape>" + shape + "</ConnectionShape>", "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Beam>", "<Name>A992</Name></Material>\n    </Beam>", "The XML contained an invalid material."),
                // An unknown shape takes T = d - 2 tf = 4 - 2(0.5) = 3, shorter than the default
                // angles (2(1.5) + 3 = 6) and than the smallest layout: two 1/2 in. bolts at 1.5
                // with Ev 0.875 give 2(0.875) + 1.5 = 3.25.
                (shape, "<Depth>4</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.5</FlangeThickness><FlangeWidth>4</FlangeWidth><ShapeName>NOSUCH</ShapeName>",
                    "Beam's T dimension is too small for a double angle bolted connection."),
            })
            {
                Assert.Contains(from, Job);
                var error = p.ImportFromXML(Headless.Write(Job.Replace(from, to))).ErrorMsg;
                Assert.StartsWith(message, error);
                Assert.Same(model, p.Model);
                Assert.Equal(cases, p.LoadManager.ServiceCases.Count);
            }

            // T = 4.5 - 2(0.5) = 3.5 takes the smallest layout: 1/2 in. bolts, 2 rows at 1.5, L = 3.25.
            Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace(shape, shape.Replace("<Depth>18", "<Depth>4.5").Replace("W18X35", "NOSUCH")
                .Replace("0.425", "0.5")))));
            var small = Designed(vac).Model.DoubleAngleBolted;
            Assert.Equal(BoltDiameter.D0500, small.Bolts.Typical.Size);
            Assert.Equal(3.25, small.Length, 6);
        }

        [Fact]
        public void BeamSideBoltsBearOnTwoAnglesInDoubleShearAndSupportSideBoltsOnOneAngleInSingleShear()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var set1 = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // Vu = 40 k, 3/4 in. Group A N bolts: rn = 54(0.4418) = 23.86 k a shear plane; holes
            // 13/16 in. The end bolt tears out toward the 1.5 in. edge: lc = 1.5 - 13/32 = 1.094.
            // Beam side, two 1/4 in. angles (Fu 58): end bolt 2(1.2)(1.094)(0.25)(58) = 38.06 k
            // (J3-6c); inner bolt min(double shear 47.71, bearing 2(2.4)(0.75)(0.25)(58) = 52.2,
            // tearout 2(1.2)(3 - 0.8125)(0.25)(58) = 76.1) = 47.71 k. Rn = 85.78 k.
            var beam = Assert.IsType<BoltGroupPerpendicularLS>(set1.LLBeamBoltCapacity);
            Assert.Equal(2, beam.Planes);
            Assert.Equal(38.06, beam.SingleBoltCapacity1, 2);
            Assert.Equal(47.71, beam.SingleBoltCapacity2, 2);
            Assert.Equal(85.78, beam.NominalCapacity, 2);
            // Support side: one bolt a row in each outstanding leg, single shear through one angle:
            // two end bolts at 1.2(1.094)(0.25)(58) = 19.03 k, two inner bolts at 23.86 k: 85.78 k.
            var legs = Assert.IsType<BoltGroupPerpendicularLS>(set1.LLSupportBoltCapacity);
            Assert.Equal(1, legs.Planes);
            Assert.Equal(19.03, legs.SingleBoltCapacity1, 2);
            Assert.Equal(23.86, legs.SingleBoltCapacity2, 2);
            Assert.Equal(2.0, legs.Count1);
            Assert.Equal(85.78, legs.NominalCapacity, 2);
            // The support (1/2 in., Fu 65) has no free edge; its four bolts shear: 4(23.86) = 95.43 k.
            Assert.Equal(95.43, set1.SupportBoltCapacity.NominalCapacity, 2);
        }

        [Fact]
        public void AnglesBlockShearTearsEachLegAlongItsBoltLineToTheEndOfTheAngle()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var set1 = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // J4-5 a leg, t = 1/4, A36 (Fy 36, Fu 58), block holes 13/16 + 1/16 = 7/8; one bolt
            // line, so Ubs = 1: Agv = (1.5 + 3)(0.25) = 1.125, Anv = (4.5 - 1.5(7/8))(0.25) = 0.797.
            // Shear yield governs: min(0.6(58)(0.797), 0.6(36)(1.125)) = min(27.73, 24.30) = 24.30.
            // Beam legs: leh = 3.5 - 2 = 1.5, Ant = (1.5 - 7/16)(0.25) = 0.2656, 58(0.2656) = 15.41;
            //   Rn = 2(24.30 + 15.41) = 79.41 k.
            Assert.Equal(79.41, set1.LLBeamBlockShear.NominalCapacity, 2);
            Assert.Equal(40 / (0.75 * 79.4125), set1.LLBeamBlockShear.UnityValue, 6);
            // Support legs: leh = (2(5) + 0.3 - 7.5)/2 = 1.4, Ant = (1.4 - 7/16)(0.25) = 0.2406,
            //   58(0.2406) = 13.96; Rn = 2(24.30 + 13.96) = 76.51 k.
            Assert.Equal(76.51, set1.LLSupportBlockShear.NominalCapacity, 2);
            // The uncoped web has its flanges beyond both edges: no block to tear out.
            Assert.False(set1.WebBlockShear.Applies);
        }

        [Fact]
        public void ACopedBeamChecksTheReducedWebAndAnUncopedOneOnlyItsShearYielding()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var set1 = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // Uncoped: shear yielding of the full web, 0.6(50)(18)(0.3) = 162 k; no cope, no
            // coped flexure or rupture.
            Assert.Equal(162.0, set1.CopedBeamShearYielding.NominalCapacity, 6);
            Assert.False(set1.CopedBeamFlexure.Applies);
            Assert.False(set1.CopedBeamShearRupture.Applies);

            var mb = Designed(vac).Model.ToBuilder();
            mb.Beam.IsCoped = true;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            var coped = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // Copes 4 x 1 at both flanges: ho = 18 - 1 - 1 = 16 in.
            // Shear yielding: 0.6(50)(16)(0.3) = 144 k; rupture: 0.6(65)(16 - 2(7/8))(0.3) = 166.73 k.
            Assert.Equal(144.0, coped.CopedBeamShearYielding.NominalCapacity, 6);
            Assert.Equal(166.725, coped.CopedBeamShearRupture.NominalCapacity, 6);
            // Flexure at the cope (Manual Part 9, F11): Mu = 40(4 + 0.5) = 180 k-in.
            // Lb ho/tw^2 = 4(16)/0.09 = 711, between 0.08E/Fy = 46.4 and 1.9E/Fy = 1102 (F11-2);
            // Cb = max((3 + ln(4/18))(1 - 1/18), 1.84) = 1.84;
            // Mn = 1.84(1.52 - 0.274(711)(50/29000))(50)(0.3)(16^2/6) = 1394 > Mp = 50(0.3)(16^2)/4 = 960.
            var flexure = Assert.IsType<DoubleCopedFlexCapacityLS>(coped.CopedBeamFlexure);
            Assert.Equal(1.84, flexure.Cb, 6);
            Assert.Equal(180.0, flexure.Demand, 6);
            Assert.Equal(960.0, flexure.NominalCapacity, 6);
            Assert.Equal(180 / (0.9 * 960), flexure.UnityValue, 6);

            // A top cope alone, 4 x 1, with the shear applied downward on the connection
            // (FShear = -40): the tee below the cope has its stem in compression (Manual Part 9).
            // Tee: ho = 17, flange 6 x 0.425, stem 0.3 x 16.575; Snet = 235.7/11.17 = 21.10,
            // Znet = 36.86 (plastic axis 4.46 below the flange face).
            // c/ho = 4/17: k = 2.2(17/4)^1.65 = 23.95; f = 2c/d = 0.444; k1 = fk = 10.64 (>= 1.61);
            // lambda = ho/tw = 56.67; lambda_p = 0.475 sqrt(10.64(29000)/50) = 37.32 < lambda < 2 lambda_p:
            // Mn = Mp - (Mp - My)(lambda/lambda_p - 1) = 1843 - (1843 - 1055)(0.5185) = 1434.5 k-in.
            Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace("<FShear>40</FShear>", "<FShear>-40</FShear>"))));
            mb = Designed(vac).Model.ToBuilder();
            mb.Beam.Ct = 4;
            mb.Beam.Dct = 1;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            var top = Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            var stem = Assert.IsType<SingleCopedFlexStemCompLS>(top.CopedBeamFlexure);
            Assert.Equal(36.86, stem.Znet, 2);
            Assert.Equal(21.10, stem.Snet, 2);
            Assert.Equal(10.64, stem.K1, 2);
            Assert.Equal(180.0, stem.Demand, 6);
            Assert.Equal(1434.5, stem.NominalCapacity, 1);
        }

        [Fact]
        public void OneBoltColumnNeglectsTheEccentricityUpToThreeInchesFromTheSupport()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // a = 2 in.: the eccentricity is neglected, so the angles carry no moment.
            Assert.False(p.DesignSet.Results[0].LLBeamFlexure.Applies);
            Assert.Contains("The eccentricity is neglected in the double-angle connection.", p.DesignSet.Detailing.Messages);

            var mb = p.Model.ToBuilder();
            mb.DoubleAngle.A = 3.5;
            mb.DoubleAngle.TogetherLegLength = 5;
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            p = Designed(vac);
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // a = 3.5 > 3: e = a = 3.5 in., Mu = 40(3.5) = 140 k-in on the two angles' legs:
            // phiMn = 0.9(36)(2)(0.25)(6^2)/4 = 145.8 k-in, unity 0.960.
            Assert.Contains("The eccentricity is considered on the beam side in the double-angle connection.", p.DesignSet.Detailing.Messages);
            Assert.Equal(140.0, set1.LLBeamFlexure.Demand, 6);
            Assert.Equal(145.8, set1.LLBeamFlexure.Strength, 6);
            Assert.IsType<BoltGroupEccentricNewLS>(set1.LLBeamBoltCapacity);
        }
}
}

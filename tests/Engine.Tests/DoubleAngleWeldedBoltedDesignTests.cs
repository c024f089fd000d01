using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.DoubleAngleWeldedBolted;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class DoubleAngleWeldedBoltedDesignTests : IDisposable
    {
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<DoubleAngleWeldedBoltedProject>
  <Connection>
    <Name>DAW-1</Name>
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
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>40</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>20</FShear></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</DoubleAngleWeldedBoltedProject>";

        internal static DoubleAngleWeldedBoltedProject Designed(VAC vac) => Headless.Designed<DoubleAngleWeldedBoltedProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheSupportWeldControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleWeldedBolted));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // T = d - 2 kdes = 18 - 2(0.827) = 16.346 in. (W18X35); the default angle fits.
            Assert.Equal(16.346, p.Model.Beam.TDimension, 3);
            Assert.Equal("DAW-1", p.Model.DoubleAngleWeldedBolted.Name);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(19, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsNaN(ls.UnityValue) || double.IsInfinity(ls.UnityValue));
            Assert.True(p.DesignSet.Detailing.DetailingIsOK);

            // Default 2L 4 x 3-1/2 x 1/4 x 6 A36 (Fy 36, Fu 58) welded to the support with 3/16 E70
            // lines, e = 4 (a = 0.667, k = 0): ICR (J2.4(b)) worked apart, Rn = 2(16.48) = 32.95 k
            // (the program's 20 segments within 1%); unity 40/(0.75(32.95)) = 1.619.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.Same(set1, p.DesignSet.ControllingDesign);
            Assert.Same(set1[Check.LS.WeldShear], set1.ControllingLimitState);
            Assert.InRange(set1[Check.LS.WeldShear].NominalCapacity, 32.95, 32.95 * 1.01);
            Assert.InRange(set1[Check.LS.WeldShear].UnityValue, 1.619 / 1.01, 1.619);

            // Beam leg: two 3/4 in. bolts at 3 in., Ev 1.5, holes 13/16; one line at a = 2 <= 3
            // so no eccentricity and no flexure of the angles.
            // Bolts in the angles: double shear (J3-1) 54(0.4418)(2) = 47.71 k; bearing (J3-6a)
            // 2.4(0.75)(0.25)(58)(2) = 52.2; end tearout (J3-6c) 1.2(1.5 - 13/32)(0.25)(58)(2) = 38.06.
            // Rn = 38.06 + 47.71 = 85.78 k.
            var angles = (BoltGroupBaseLS)set1[Check.LS.LLBeamBoltCapacity];
            Assert.Equal(85.78, angles.NominalCapacity, 2);
            Assert.False(set1[Check.LS.LLBeamFlexure].Applies);
            // Angle shear rupture (J4-4): 0.75(0.6)(58)(2)(6 - 2(7/8))(0.25) = 55.46 k.
            Assert.Equal(55.46, set1[Check.LS.LLBeamShearRupture].Strength, 2);
            // Angle block shear (J4-5), each angle Agv = 4.5(0.25) = 1.125, Anv = (4.5 - 1.5(7/8))(0.25)
            // = 0.797, Ant = (1.5 - 7/16)(0.25) = 0.266: min(0.6(58)(0.797), 0.6(36)(1.125)) + 58(0.266)
            // = 24.3 + 15.41 = 39.71; two angles 79.41 k.
            Assert.Equal(79.41, set1[Check.LS.LLBeamBlockShear].NominalCapacity, 2);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleWeldedBolted));
            var cases = vac.Project.LoadManager.ServiceCases;
            foreach (var (source, fy) in new[] { (LoadSource.Dead_Loads, 10.0), (LoadSource.Live_Loads, 20.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy }, sc));
            }
            var p = Designed(vac);

            // ASCE 7-16 LRFD: 1.2(10) + 1.6(20) = 44 k controls. Default angles: shear yield
            // (J4-3) 1.0(0.6)(36)(2)(0.25)(6) = 64.8 k, unity 44/64.8 = 0.679.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingLimitState(Check.LS.LLBeamShearYielding);
            Assert.Equal(44.0, worst.Demand, 6);
            Assert.Equal(64.8, worst.Strength, 6);
            Assert.Equal(0.679, worst.UnityValue, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleWeldedBolted));
            var p = (DoubleAngleWeldedBoltedProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var shape = "<Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>\n        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName>";
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape>" + shape + "</ConnectionShape>", "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Support>", "<Name>A992</Name></Material>\n    </Support>", "The XML contained an invalid material."),
                // An unknown shape takes T = d - 2 tf = 4 - 2(0.5) = 3, shorter than the smallest
                // angle: two 1/2 in. bolts at 1.5 with Ev 0.875, 1.5 + 2(0.875) = 3.25.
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
        }

        [Fact]
        public void SupportWeldAndBoltsOnTheBeamWebWorkedByHand()
        {
            Headless.Start();
            var load = new UltimateLoad(1, "1.2D+1.6L", false, new ConnectionLoad { LoadSet = "Set 1", Fy = 40 });
            var mb = Model.Preferred().ToBuilder();
            mb.Beam.Depth = 18; mb.Beam.TDimension = 16.346; mb.Beam.WebThickness = 0.3; mb.Beam.Fy = 50; mb.Beam.Fu = 65; mb.Beam.Offset = 0.5;
            var c = DesignThread.Check(mb.ToImmutable(), load, 0, true);
            // Web 0.3 A992 (Fu 65), uncoped: bearing (J3-6a) 2.4(0.75)(0.3)(65) = 35.1 k a bolt
            // against double shear 47.71: Rn = 2(35.1) = 70.2 k.
            var web = (BoltGroupBaseLS)c[Check.LS.BeamBoltCapacity];
            Assert.Equal(47.71, web.ShearSingle, 2);
            Assert.Equal(70.2, web.NominalCapacity, 6);
            // A 1/2 in. web bears 2.4(0.75)(0.5)(65) = 58.5 a bolt, so double shear governs: 2(47.71) = 95.43 k.
            mb.Beam.WebThickness = 0.5;
            Assert.Equal(95.43, DesignThread.Check(mb.ToImmutable(), load, 0, true)[Check.LS.BeamBoltCapacity].NominalCapacity, 2);

            // The bottom of the angles welded to the support: an L with a 4 in. return, centroid
            // 0.5(4^2)/(6 + 4) = 0.8 in. toward the heel, e = 4 - 0.8 = 3.2; ICR worked apart:
            // Rn = 2(38.78) = 77.55 k. Base metal beside it, 2L 0.6(36)(1/4) = 5.4 k/in. (yield,
            // phi 1.0) against the weld's 0.6(70)(0.7071)(3/16) = 5.568.
            mb.DoubleAngle.WeldAngleBottom = true;
            c = DesignThread.Check(mb.ToImmutable(), load, 0, true);
            var weld = (EccentricFilletWeldBaseLS)c[Check.LS.WeldShear];
            Assert.IsType<EccentricFilletWeldLShapeLS>(weld);
            Assert.Equal(3.2, weld.Ex, 6);
            Assert.InRange(weld.NominalCapacity, 77.55, 77.55 * 1.01);
            Assert.Equal(weld.NominalCapacity * 5.4 / (0.6 * 70 * Math.Sqrt(2) / 2 * 0.1875), c[Check.LS.LLBaseMetal].NominalCapacity, 6);
        }

        [Fact]
        public void CopedBeamStrengthWorkedByHand()
        {
            Headless.Start();
            var load = new UltimateLoad(1, "1.2D+1.6L", false, new ConnectionLoad { LoadSet = "Set 1", Fy = 40 });
            var mb = Model.Preferred().ToBuilder();
            mb.Beam.Depth = 18; mb.Beam.TDimension = 16.346; mb.Beam.WebThickness = 0.3; mb.Beam.Fy = 50; mb.Beam.Fu = 65; mb.Beam.Offset = 0.5;
            Assert.False(DesignThread.Check(mb.ToImmutable(), load, 0, true)[Check.LS.WebBlockShear].Applies);
            // Copes 4 x 1.5 top and bottom: ho = 18 - 3 = 15 in.
            mb.Beam.Ct = 4; mb.Beam.Dct = 1.5; mb.Beam.Cb = 4; mb.Beam.Dcb = 1.5;
            var c = DesignThread.Check(mb.ToImmutable(), load, 0, true);
            // Shear yield (J4-3) 0.6(50)(15)(0.3) = 135 k; rupture (J4-4) 0.6(65)(15 - 2(7/8))(0.3) = 155.025 k.
            Assert.Equal(135.0, c[Check.LS.CopedBeamShearYielding].NominalCapacity, 6);
            Assert.Equal(155.025, c[Check.LS.CopedBeamShearRupture].NominalCapacity, 6);
            // Flexure at the cope, e = c + setback = 4.5: Mu = 180 k-in. Lb = 4, Lb ho/tw^2 = 666.7
            // between 0.08E/Fy = 46.4 and 1.9E/Fy = 1102; Cb = max((3 + ln(4/18))(1 - 1.5/18), 1.84)
            // = 1.84; Cb(1.52 - 0.274(666.7)(50)/29000)My = 2.217(50)(0.3)(15^2)/6 = 1247 > Mp
            // = 50(0.3)(15^2)/4 = 843.75 k-in. (SCM 9-19, F11-2).
            var flexure = c[Check.LS.CopedBeamFlexure];
            Assert.Equal(180.0, flexure.Demand, 6);
            Assert.Equal(843.75, flexure.NominalCapacity, 6);
            // Web block shear (J4-5): the 6 in. angle centred on the 15 in. web puts the bolts 6 and 9
            // below the cope; leh = 2 - 0.5 = 1.5. Agv = 9(0.3) = 2.7, Anv = (9 - 1.5(7/8))(0.3) = 2.306,
            // Ant = (1.5 - 7/16)(0.3) = 0.319: min(0.6(65)(2.306), 0.6(50)(2.7)) + 65(0.319) = 81 + 20.72 = 101.72 k.
            Assert.Equal(101.72, c[Check.LS.WebBlockShear].NominalCapacity, 2);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.DoubleAngleWelded;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class DoubleAngleWeldedDesignTests : IDisposable
    {
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<DoubleAngleWeldedProject>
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
</DoubleAngleWeldedProject>";

        internal static DoubleAngleWeldedProject Designed(VAC vac) => Headless.Designed<DoubleAngleWeldedProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheSupportWeldControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleWelded));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // T = d - 2 kdes = 18 - 2(0.827) = 16.346 in. (W18X35); the default 6 in. angle fits.
            Assert.Equal(16.346, p.Model.Beam.TDimension, 3);
            Assert.Equal(6.0, p.Model.DoubleAngleWelded.Length);
            Assert.Equal("DAW-1", p.Model.DoubleAngleWelded.Name);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(19, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsNaN(ls.UnityValue) || double.IsInfinity(ls.UnityValue));
            Assert.True(p.DesignSet.Detailing.DetailingIsOK);

            // Default 2L 4 x 3-1/2 x 1/4 x 6 A36 (Fy 36, Fu 58), 3/16 E70 welds on both sides.
            // Support weld: one line per angle, l = 6, loaded at the heel e = 4 (a = 0.667, k = 0).
            // ICR (J2.4(b), J2-5 to J2-9) worked apart: IC 0.557 in. behind the line, Rn = 16.48 k
            // a line, 32.95 k for two; the program's 20 segments land within 1%.
            // Unity 40/(0.75(32.95)) = 1.619.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.Same(set1, p.DesignSet.ControllingDesign);
            Assert.Same(set1.SupportWeldShear, set1.ControllingLimitState);
            Assert.IsType<EccentricFilletWeldLineLS>(set1.SupportWeldShear);
            Assert.Equal(4.0, set1.SupportWeldShear.Ex);
            Assert.InRange(set1.SupportWeldShear.NominalCapacity, 32.95, 32.95 * 1.01);
            Assert.InRange(set1.SupportWeldShear.UnityValue, 1.619 / 1.01, 1.619);

            // Angles (2 x 1/4 x 6): shear yield (J4-3) 1.0(0.6)(36)(2)(1.5) = 64.8 k;
            // shear rupture (J4-4) 0.75(0.6)(58)(2)(1.5) = 78.3 k; the beam web (J4-3)
            // 1.0(0.6)(50)(18)(0.3) = 162 k.
            Assert.Equal(64.8, set1.LLBeamShearYielding.Strength, 6);
            Assert.Equal(40 / 64.8, set1.LLBeamShearYielding.UnityValue, 6);
            Assert.Equal(78.3, set1.LLBeamShearRupture.Strength, 6);
            Assert.Equal(162.0, set1.CopedBeamShearYielding.Strength, 6);
            // Flexure at the setback: Mu = 40(0.5) = 20 k-in; phiMn = 0.9(36)(2)(0.25)(6^2)/4 = 145.8;
            // interaction (40/64.8)^2 + (20/145.8)^2 = 0.3810 + 0.0188 = 0.3999.
            Assert.Equal(20.0, set1.LLBeamFlexure.Demand, 6);
            Assert.Equal(145.8, set1.LLBeamFlexure.Strength, 6);
            Assert.Equal(0.3999, set1.YieldInteraction.UnityValue, 4);
            // An uncoped beam has no cope checks.
            Assert.False(set1.CopedBeamFlexure.Applies);
            Assert.False(set1.WebBlockShear.Applies);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.DoubleAngleWelded));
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
            Assert.True(vac.NewProject(Connection.DoubleAngleWelded));
            var p = (DoubleAngleWeldedProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var shape = "<Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>\n        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName>";
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape>" + shape + "</ConnectionShape>", "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Beam>", "<Name>A992</Name></Material>\n    </Beam>", "The XML contained an invalid material."),
                // An unknown shape takes T = d - 2 tf = 3.5 - 2(0.5) = 2.5, below even the 3 in. angle.
                (shape, "<Depth>3.5</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.5</FlangeThickness><FlangeWidth>4</FlangeWidth><ShapeName>NOSUCH</ShapeName>",
                    "Beam's T dimension is too small for a double angle connection."),
            })
            {
                Assert.Contains(from, Job);
                var error = p.ImportFromXML(Headless.Write(Job.Replace(from, to))).ErrorMsg;
                Assert.StartsWith(message, error);
                Assert.Same(model, p.Model);
                Assert.Equal(cases, p.LoadManager.ServiceCases.Count);
            }

            // T = 6 - 2(0.5) = 5 < 6: the angle length falls back to 3 in.
            Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace(shape, "<Depth>6</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.5</FlangeThickness><FlangeWidth>4</FlangeWidth><ShapeName>NOSUCH</ShapeName>"))));
            Assert.Equal(3.0, Designed(vac).Model.DoubleAngleWelded.Length);
        }

        [Fact]
        public void EccentricWeldGroupsOnBothSidesAndTheBaseMetalBesideThem()
        {
            Headless.Start();
            var load = new UltimateLoad(1, "1.2D+1.6L", false, new ConnectionLoad { LoadSet = "Set 1", Fy = 40 });
            var mb = Model.Preferred().ToBuilder();
            mb.Beam.Offset = 0.5;
            var c = DesignThread.Check(mb.ToImmutable(), load);
            // Beam side: a C of 6 in. with 3.5 - 0.5 = 3 in. returns toward the heel; the centroid
            // lies k^2 l/(1 + 2k) = 9/12 = 0.75 in. from the vertical line, so e = 3.5 - 0.75 = 2.75.
            // ICR worked apart at e = 2.75: Rn = 2(54.08) = 108.15 k.
            Assert.Equal(2.75, c.BeamWeldShear.Ex, 6);
            Assert.InRange(c.BeamWeldShear.NominalCapacity, 108.15, 108.15 * 1.01);
            // Base metal (J2-2) per line against the weld 0.6(70)(0.7071)(3/16) = 5.568 k/in.:
            // 2L 0.6(36)(1/4) = 5.4 (yield, phi 1.0 < 0.75(58)/36); beam web one line for two welds,
            // 0.6(65)(0.3) = 11.7 (rupture, phi 0.75 as 0.75(65) < 50).
            double weld = 0.6 * 70 * Math.Sqrt(2) / 2 * 0.1875;
            Assert.Equal(c.BeamWeldShear.NominalCapacity * 5.4 / weld, c.LLBeamBaseMetal.NominalCapacity, 6);
            Assert.Equal(1.0, c.LLBeamBaseMetal.Phi);
            Assert.Equal(c.BeamWeldShear.NominalCapacity * 11.7 / (2 * weld), c.BeamBaseMetal.NominalCapacity, 6);
            Assert.Equal(0.75, c.BeamBaseMetal.Phi);

            // Support side: welding the bottom of the angles adds a 4 in. return, an L whose
            // centroid lies 0.5(4^2)/(6 + 4) = 0.8 in. toward the heel, so e = 4 - 0.8 = 3.2.
            // ICR worked apart: Rn = 2(38.78) = 77.55 k against 32.95 for the plain line.
            mb.DoubleAngle.WeldAngleBottom = true;
            var bottom = DesignThread.Check(mb.ToImmutable(), load);
            Assert.IsType<EccentricFilletWeldLShapeLS>(bottom.SupportWeldShear);
            Assert.Equal(3.2, bottom.SupportWeldShear.Ex, 6);
            Assert.InRange(bottom.SupportWeldShear.NominalCapacity, 77.55, 77.55 * 1.01);
            // Default support 1/4 in., Fy 50, Fu 65: 0.6(65)(0.25) = 9.75 k/in. a line, rupture (phi 0.75).
            Assert.Equal(bottom.SupportWeldShear.NominalCapacity * 9.75 / weld, bottom.SupportBaseMetal.NominalCapacity, 6);
        }
    }
}

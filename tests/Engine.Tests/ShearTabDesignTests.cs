using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.ShearTab;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class ShearTabDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<ShearTabProject>
  <Connection>
    <Name>ST-1</Name>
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
      <ShearTabReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>0</FAxial><FShear>40</FShear></Loads></ShearTabReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ShearTabReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>5</FAxial><FShear>20</FShear></Loads></ShearTabReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</ShearTabProject>";

        internal static ShearTabProject Designed(VAC vac) => Headless.Designed<ShearTabProject>(vac, p => p.DesignSet);

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheTabRuptureInteractionControlsAsWorkedByHand()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            // T = d - 2 kdes = 18 - 2(0.827) = 16.346 in. (W18X35 from the shape database).
            Assert.Equal(16.346, p.Model.Beam.TDimension, 3);
            Assert.Equal("ST-1", p.Model.Tab.Name);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(25, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue));

            // Default tab: PL 1/4 x 6 A36 (Fy 36, Fu 58), two 3/4 in. Group A N bolts at 3 in.,
            // Ev 1.5, a = 2; hole for net area 13/16 + 1/16 = 7/8 in. Set 1: Vu = 40 k, no axial.
            // Conventional tab, n <= 5, no axial: e = a/2 = 1.0 in. (SCM Table 10-9), Mu = 40 k-in.
            // Shear rupture (J4-4): Anv = (6 - 2(7/8))(1/4) = 1.0625; phiRn = 0.75(0.6)(58)(1.0625) = 27.73 k.
            // Flexural rupture (SCM 9-4): Znet = (1/4)(6^2)/4 - (1/4)(7/8)(1.5 + 1.5) = 1.594;
            //   phiMn = 0.75(58)(1.594) = 69.33 k-in.
            // Interaction (SCM 10-5): (40/27.73)^2 + (40/69.33)^2 = 2.081 + 0.333 = 2.413.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.Same(set1, p.DesignSet.ControllingDesign);
            Assert.Same(set1.RuptureInteraction, set1.ControllingLimitState);
            Assert.Equal(27.73, set1.PlateShearRupture.Strength, 2);
            Assert.Equal(69.33, set1.FlexuralRupture.Strength, 2);
            Assert.Equal(40.0, set1.FlexuralRupture.Demand, 6);
            Assert.Equal(2.413, set1.RuptureInteraction.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            var cases = vac.Project.LoadManager.ServiceCases;
            // Each case holds a zero load for the load set; the load table edits it.
            foreach (var (source, fy) in new[] { (LoadSource.Dead_Loads, 10.0), (LoadSource.Live_Loads, 20.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy }, sc));
            }
            var p = Designed(vac);

            // ASCE 7-16 LRFD: 1.2D + 1.6L = 1.2(10) + 1.6(20) = 44 k controls. Tab shear yielding
            // (J4-3): phiRn = 1.0(0.6)(36)(6)(1/4) = 32.4 k, unity 44/32.4 = 1.358.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingLimitState(ShearTabDesign.LS.PlateShearYielding);
            Assert.Equal(44.0, worst.Demand, 6);
            Assert.Equal(32.4, worst.Strength, 6);
            Assert.Equal(1.358, worst.UnityValue, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            var p = (ShearTabProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var shape = "<Depth>18</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>\n        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName>";
            foreach (var (from, to, message) in new[]
            {
                ("<ConnectionShape>" + shape + "</ConnectionShape>", "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Beam>", "<Name>A992</Name></Material>\n    </Beam>", "The XML contained an invalid material."),
                // An unknown shape takes T = d - 2 tf = 4 - 2(0.5) = 3, shorter than the smallest
                // tab: two 1/2 in. bolts at 1.5 with Ev 0.875 give 1.5 + 2(0.875) = 3.25.
                (shape, "<Depth>4</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.5</FlangeThickness><FlangeWidth>4</FlangeWidth><ShapeName>NOSUCH</ShapeName>",
                    "Beam's T dimension is too small for a shear tab connection."),
            })
            {
                Assert.Contains(from, Job);
                var error = p.ImportFromXML(Headless.Write(Job.Replace(from, to))).ErrorMsg;
                Assert.StartsWith(message, error);
                Assert.Same(model, p.Model);
                Assert.Equal(cases, p.LoadManager.ServiceCases.Count);
            }

            // A shape the database lacks falls back to T = d - 2 tf = 18 - 2(0.425) = 17.15.
            Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace("W18X35", "NOSUCH"))));
            Assert.Equal(17.15, Designed(vac).Model.Beam.TDimension, 6);
        }

        [Fact]
        public void TheImportReadsDecimalLoadsAlikeOnAMachineWithADecimalComma()
        {
            // Set 1 with Vu = 40.5 k: Mu = 40.5(1.0) k-in.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var vac = Headless.Start();
                Assert.True(vac.NewProject(Connection.ShearTab));
                Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace("<FShear>40</FShear>", "<FShear>40.5</FShear>"))));
                Assert.Equal(40.5, Designed(vac).DesignSet.Results.Single(r => r.LoadSet == "Set 1").FlexuralRupture.Demand, 6);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WebBlockShearAppliesOnlyToACopedBeam()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            var set1 = vac.Project.LoadManager.DesignLoads.First(l => l.LoadSet == "Set 1");
            var mb = p.Model.ToBuilder();
            Assert.False(DesignThread.Check(mb.ToImmutable(), set1, true, false).WebBlockShear.Applies);
            mb.Beam.IsCoped = true;
            var bs = DesignThread.Check(mb.ToImmutable(), set1, true, false).WebBlockShear;
            // Copes 4 x 1 top and bottom: web 18 - 1 - 1 = 16 tall, centred on the tab, so the
            // lower bolt is 6.5 above the bottom cope; leh = a - offset = 2 - 0.5 = 1.5.
            // Agv = (3 + 6.5)(0.3) = 2.85; Anv = (9.5 - 1.5(7/8))(0.3) = 2.456; Ant = (1.5 - 7/16)(0.3) = 0.319.
            // J4-5: Rn = min(0.6(65)(2.456), 0.6(50)(2.85)) + 1.0(65)(0.319) = 85.5 + 20.72 = 106.22 k.
            Assert.True(bs.Applies);
            Assert.Equal(106.22, bs.NominalCapacity, 2);
            Assert.Equal(40 / (0.75 * 106.21875), bs.UnityValue, 6);
        }

        [Fact]
        public void EccentricBoltGroupCoefficientMatchesTheManualWhateverTheSignOfTheLoad()
        {
            Headless.Start();
            var bolts = Model.Preferred().Tab.Bolts;
            // e = 1 (a/2 of the conventional tab) is below the table; a negative zero X once broke it.
            foreach (var (e, c) in new[] { (1.0, 1.63), (2.0, 1.18), (3.0, 0.88) })
                foreach (var (x, y) in new[] { (0.0, 40.0), (-0.0, -40.0), (0.0, -40.0) })
                {
                    // AISC Manual Table 7-6 (n = 2, s = 3 in., angle 0): C = 1.18 at ex = 2, 0.88 at ex = 3.
                    var r = new EccentricBoltGroup(bolts, e, x, y, 54).Solve();
                    Assert.Null(r.Error);
                    Assert.Equal(c, r.Item.C, 2);
                }
            // A load 15 degrees off vertical at e = 3, leaning either way: C = 0.856 by an independent
            // solve of the same bolt law (IC 0.66 in. behind the bolt line, 0.62 in. off mid-height).
            double tilt = 40 * Math.Tan(Math.PI / 12);
            foreach (var (x, y) in new[] { (tilt, 40.0), (-tilt, 40.0), (tilt, -40.0), (-tilt, -40.0) })
                Assert.Equal(0.856, new EccentricBoltGroup(bolts, 3.0, x, y, 54).Solve().Item.C, 3);
        }

        [Fact]
        public void DetailingPassesTheDefaultTabAndFailsASingleSidedWeldThatCannotDevelopIt()
        {
            Headless.Start();
            var ok = new ShearTabDetailingLS(Model.Preferred());
            Assert.True(ok.DetailingIsOK);
            Assert.Contains("Shear Tab has a conventional configuration.", ok.Messages);
            Assert.Contains("Shear Tab fits in beam T dimension.", ok.Messages);
            Assert.DoesNotContain(ok.Messages, m => m.StartsWith("FAILS"));

            // One 3/16 weld on a 1/4 A36 tab: 0.1875 < sqrt(2)(0.25)(36)/(0.75(70)) = 0.242 (pg 10-49).
            var mb = Model.Preferred().ToBuilder();
            mb.Weld.UseTwo = false;
            var single = new ShearTabDetailingLS(mb.ToImmutable());
            Assert.False(single.DetailingIsOK);
            Assert.Contains("FAILS: AISC recommends a double sided weld for the Shear Tab (pg 10-48).", single.Messages);
            Assert.Contains("FAILS: Shear Tab strength should be developed by the fillet welds (pg 10-49).", single.Messages);
        }
    }
}

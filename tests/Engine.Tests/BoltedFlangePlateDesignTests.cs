using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BoltedFlangePlate;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class BoltedFlangePlateDesignTests : IDisposable
    {
        // The controller is shared by the collection: each test leaves no project open.
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        // W18X35 (d 17.7, bf 6, tf 0.425, tw 0.3) A992 to a 3/4 in. A992 support.
        private const string Shape = @"<ConnectionShape><Depth>17.7</Depth><WebThickness>0.3</WebThickness><FlangeThickness>0.425</FlangeThickness>
        <FlangeWidth>6</FlangeWidth><ShapeName>W18X35</ShapeName></ConnectionShape>";
        private const string Job = @"<BoltedFlangePlateProject>
  <Connection>
    <Name>BFP-1</Name>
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
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FAxial>0</FAxial><FShear>20</FShear><FMoment>1200</FMoment></Loads></ConnectionReactions>
      <ConnectionReactions><FactoredCaseName>1.2D+1.0W</FactoredCaseName><Loads><FAxial>20</FAxial><FShear>10</FShear><FMoment>-600</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>15</FShear><FMoment>400</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</BoltedFlangePlateProject>";

        // Set 1, 1.2D+1.6L: Mu = M + V e = 1200 + 20(2) = 1240 k-in (e = tab a = 2, one bolt
        // column); flange force Mu/d = 1240/17.7 = 70.06 k, compression in the top plate and
        // tension in the bottom one.
        private const double FlangeForce = 1240 / 17.7;

        private static BoltedFlangePlateProject Designed(VAC vac) => Headless.Designed<BoltedFlangePlateProject>(vac, p => p.Checks);

        private static BoltedFlangePlateProject Imported(VAC vac)
        {
            Assert.True(vac.NewProject(Connection.BoltedFlangePlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            return Designed(vac);
        }

        /// <summary>The job with its flange plate changed, designed for Set 1, 1.2D+1.6L.</summary>
        private static Check Changed(Action<FlangePlateBuilder> change)
        {
            var vac = Headless.Start();
            var mb = Imported(vac).Model.ToBuilder();
            change(mb.FlangePlate);
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            return Designed(vac).Checks.ControllingDesign;
        }

        [Fact]
        public void ImportedJobDesignsEachLoadAndTheBottomPlateRuptureControlsAsWorkedByHand()
        {
            var p = Imported(Headless.Start());
            // The plate is the beam flange's size: bf x tf = 6 x 0.425; eight 3/4 in. Group A-N
            // bolts in two lines at gage 4, pitch 3.
            var plate = p.Model.FlangePlate;
            Assert.Equal((6.0, 0.425), (plate.LengthY, plate.Thickness));
            Assert.Equal("BFP-1", p.Model.Tab.Name);
            Assert.Equal(3, p.Checks.Results.Count);
            Assert.All(p.Checks.Results, r => Assert.Equal(28, r.LimitStates.Count));
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue) || double.IsNaN(ls.UnityValue));

            // Bottom plate rupture (J4-2): An = (6 - 2(3/4 + 1/8))(0.425) = 1.806, U = 1;
            // phiRn = 0.75(58)(1.806) = 78.57 k; unity 70.06/78.57 = 0.892 (top plate buckling
            // 0.859, bottom yield 0.848, the tab's shear rupture 20/27.73 = 0.721).
            var set1 = p.Checks.ControllingDesign;
            Assert.Equal(("Set 1", "1.2D+1.6L"), (set1.LoadSet, set1.LoadCombination.Split(": ").Last()));
            var rupture = set1[Check.LS.Bottom_TensionRupture];
            Assert.Same(rupture, set1.ControllingLimitState);
            Assert.Equal(FlangeForce, rupture.Demand, 9);
            Assert.Equal(0.75, rupture.Phi);
            Assert.Equal(104.76, rupture.NominalCapacity, 2);
            Assert.Equal(0.892, rupture.UnityValue, 3);

            // Bolt shear (J3-1): 54(0.4418) = 23.86 k a bolt, eight bolts 190.85 k, phiRn 143.14 k.
            var bolts = set1[Check.LS.Top_PlateBoltCapacity];
            Assert.Equal(FlangeForce, bolts.Demand, 9);
            Assert.Equal(190.85, bolts.NominalCapacity, 2);
            Assert.Equal(0.489, bolts.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedFlangePlate));
            var cases = vac.Project.LoadManager.ServiceCases;
            // Each case holds a zero load for the load set; the load table edits it.
            foreach (var (source, fy, mz) in new[] { (LoadSource.Dead_Loads, 10.0, 300.0), (LoadSource.Live_Loads, 20.0, 600.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy, Mz = mz }, sc));
            }
            var p = Designed(vac);
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.Checks.Results.Count);

            // Default: W18 (d 18) with a 3/4 x 7 x 12.5 A36 plate and eight 3/4 in. Group A-N bolts.
            // 1.2D + 1.6L: V = 44, M = 1320; Mu = 1320 + 44(2) = 1408, flange force 1408/18 = 78.22 k.
            // Bolt shear governs each bolt: phiRn = 0.75(8)(54)(0.4418) = 143.14 k, unity 0.546.
            var bolts = p.Checks.ControllingLimitState(Check.LS.Bottom_PlateBoltCapacity);
            Assert.Equal(1408 / 18.0, bolts.Demand, 9);
            Assert.Equal(143.14, bolts.Strength, 2);
            Assert.Equal(0.546, bolts.UnityValue, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedFlangePlate));
            var p = (BoltedFlangePlateProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            int loads = p.LoadManager.DesignLoads.Count;
            foreach (var (from, to, message) in new[]
            {
                (Shape, "", "The XML file did not contain a definition for the beam cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Beam>", "<Name>A992</Name></Material>\n    </Beam>", "The XML contained an invalid material."),
                // The plate takes the flange width: gage 4 + one 3/4 bolt needs more than 4.5.
                ("<FlangeWidth>6</FlangeWidth>", "<FlangeWidth>4.5</FlangeWidth>", "Bolt gage must be less than flange plate width less the bolt diameter."),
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
        public void BoltsTearOutOnlyAtTheFreeEndRowOfAPlateInTension()
        {
            // A 1/4 in. plate, Fu 58, 3/4 in. bolts (hole 13/16), each bolt the least of shear
            // 23.86, bearing 2.4(0.75)(0.25)(58) = 26.10 and tear-out 1.2 lc t Fu (J3-6a, J3-6c).
            var check = Changed(pl => pl.Thickness = 0.25);
            // Bottom plate in tension pulls toward its free end 1.5 from the last row:
            // lc = 1.5 - 13/32 = 1.094, tear-out 1.2(1.094)(0.25)(58) = 19.03 for the two bolts of
            // that row; the six others (lc = 3 - 13/16 = 2.19, 38.06) take bolt shear:
            // Rn = 2(19.03) + 6(23.86) = 181.20 k.
            Assert.Equal(181.20, check[Check.LS.Bottom_PlateBoltCapacity].NominalCapacity, 2);
            // The top plate in compression bears toward the welded end: no tear-out, all eight at
            // bolt shear, 190.85 k.
            Assert.Equal(190.85, check[Check.LS.Top_PlateBoltCapacity].NominalCapacity, 2);
        }

        [Fact]
        public void CompressionBucklingTakesTheLongerOfTheBoltOffsetAndThePitch()
        {
            // Top plate, 70.06 k compression, K = 0.65, r = 0.425/sqrt(12) = 0.1227 (E3, J4.4).
            // Offset 2, pitch 3: KL/r = 0.65(3)/0.1227 = 15.89, Fe = pi^2(29000)/15.89^2 = 1133 ksi,
            // Fcr = 0.658^(36/1133)(36) = 35.52; phiPn = 0.9(35.52)(6)(0.425) = 81.53 k.
            var top = Imported(Headless.Start()).Checks.ControllingDesign[Check.LS.Top_CompressionBuckling];
            Assert.Equal(FlangeForce, top.Demand, 9);
            Assert.Equal(81.53, top.Strength, 2);
            // Offset 4 (plate 14.5 long): KL/r = 0.65(4)/0.1227 = 21.19, Fe = 637.3,
            // Fcr = 0.658^(36/637.3)(36) = 35.16; phiPn = 0.9(35.16)(2.55) = 80.69 k.
            var check = Changed(pl => { pl.BoltOffset = 4; pl.Length = 14.5; });
            Assert.Equal(80.69, check[Check.LS.Top_CompressionBuckling].Strength, 2);
            Assert.False(check[Check.LS.Bottom_CompressionBuckling].Applies);
        }

        [Fact]
        public void BlockShearTakesTheWeakestTearOutOfThePlateAndOnlyTheOuterStripsOfTheFlange()
        {
            var check = Imported(Headless.Start()).Checks.ControllingDesign;
            // Bottom plate (J4-5), shear length 9 + 1.5 = 10.5, holes 7/8 for net areas:
            // one bolt line and across to the near edge: Agv = 10.5(0.425) = 4.463, Anv = (10.5 - 3.5(7/8))(0.425) = 3.161,
            // Ant = (4 + 1 - 1.5(7/8))(0.425) = 1.567; Rn = min(0.6(58)(3.161), 0.6(36)(4.463)) + 58(1.567) = 96.39 + 90.90 = 187.29 k,
            // less than between the lines (269.8) or the two edge strips (220.5).
            Assert.Equal(187.29, check[Check.LS.Bottom_PlateBlockShear].NominalCapacity, 2);
            // Beam flange, the web in its middle: only the two outer strips, 1.5 to the beam end:
            // Anv = 2(3.161) = 6.322, Agv = 8.925, Ant = (6 - 4 - 7/8)(0.425) = 0.478;
            // Rn = min(0.6(65)(6.322), 0.6(50)(8.925)) + 65(0.478) = 246.55 + 31.08 = 277.63 k.
            Assert.Equal(277.63, check[Check.LS.Bottom_BeamBlockShear].NominalCapacity, 2);
            // The top plate in compression bears toward the support: no block shear.
            Assert.False(check[Check.LS.Top_PlateBlockShear].Applies);
        }
    }
}

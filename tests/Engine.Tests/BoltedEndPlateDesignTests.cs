using System;
using System.IO;
using System.Linq;
using System.Threading;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.BoltedEndPlate;
using static IXRARIX.VAConnect.BoltedEndPlate.Model;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class BoltedEndPlateDesignTests : IDisposable
    {
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        private const string Job = @"<BoltedEndPlateProject>
  <Connection>
    <Name>EP-1</Name>
    <Beam>
      <ConnectionShape><Depth>18</Depth><WebThickness>0.355</WebThickness><FlangeThickness>0.57</FlangeThickness>
        <FlangeWidth>7.5</FlangeWidth><ShapeName>W18X50</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Beam>
    <Column>
      <ConnectionShape><Depth>14.3</Depth><WebThickness>0.525</WebThickness><FlangeThickness>0.86</FlangeThickness>
        <FlangeWidth>14.6</FlangeWidth><ShapeName>W14X109</ShapeName></ConnectionShape>
      <Material><Fy>50</Fy><Name>A992</Name></Material>
    </Column>
  </Connection>
  <Loading>
    <LoadSet><Name>Set 1</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>30</FShear><FMoment>1500</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
    <LoadSet><Name>Set 2</Name><FactoredStrengthCaseResults>
      <ConnectionReactions><FactoredCaseName>1.2D+1.6L</FactoredCaseName><Loads><FShear>-20</FShear><FMoment>-900</FMoment></Loads></ConnectionReactions>
    </FactoredStrengthCaseResults></LoadSet>
  </Loading>
</BoltedEndPlateProject>";

        internal static BEPProject Designed(VAC vac) => Headless.Designed<BEPProject>(vac, p => p.DesignSet);

        private static BEPProject Redesigned(VAC vac, ModelBuilder mb)
        {
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            return Designed(vac);
        }

        [Fact]
        public void ImportedJobDesignsEachLoadAndThePlateFlexureAndBoltTensionAgreeWithTheHandWork()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var p = Designed(vac);
            var m = p.Model;
            // Derived from the W18X50 beam: plate (bf + 1) x (d + 7) x tf = 8.5 x 25 x 0.57, A992
            // (Fu 65 from the database); 3/4 in. Group 150 bolts, g = min(7.5 - 1.5(0.75), 5.5) = 5.5,
            // pitch 4 + tf = 4.57 (pf = 2); CJP welds. T = d - 2 kdes = 14.3 - 2(1.46) = 11.38.
            Assert.Equal(("EP-1", 8.5, 25.0, 0.57, 65.0), (m.EndPlate.Name, m.EndPlate.LengthX, m.EndPlate.LengthY, m.EndPlate.Thickness, m.EndPlate.Fu));
            Assert.Equal((BoltDiameter.D0750, BoltMaterial.Group150, 5.5, 4.57, 4), (m.BoltGroup.Typical.Size, m.BoltGroup.Typical.BoltType, m.BoltGroup.Gauge, m.BoltGroup.Pitch, m.BoltGroup.BoltCount));
            Assert.True(m.FlangeWeld.IsCJP && m.WebWeld.IsCJP);
            Assert.Equal(11.38, m.Column.TDimension, 6);
            Assert.Equal(2, p.DesignSet.Results.Count);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(15, r.LimitStates.Count));
            Assert.Equal(BEPDetailing.Status.OK, p.DesignSet.Detailing.DetailingStatus);
            Assert.DoesNotContain(p.ApplicableFlatLimitStates(), ls => double.IsInfinity(ls.UnityValue) || double.IsNaN(ls.UnityValue));

            // DG 4 Table 3.1 (4E): h0 = d - tf/2 + pfo = 18 - 0.285 + 2 = 19.715, h1 = d - 3tf/2 - pfi = 15.145.
            // Pt = Fnt Ab = 113(0.4418) = 49.92 k (AISC 360-22 Table J3.2); Mnp = 2 Pt (h0 + h1) = 3480.55 k-in.
            // Bolt tension rupture (Set 1, Mu = 1500): 1500 / (0.75 x 3480.55 = 2610.41) = 0.575.
            var set1 = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            Assert.Equal(3480.55, set1.BoltTensionRupture.NominalCapacity, 2);
            Assert.Equal(0.5746, set1.BoltTensionRupture.UnityValue, 4);
            // End plate flexure (DG 4 3.2.5, no prying): s = sqrt(8.5 x 5.5)/2 = 3.419 > pfi = 2;
            // Yp = 8.5/2 [15.145(1/2 + 1/3.419) + 19.715/2 - 1/2] + 2/5.5 [15.145(2 + 3.419)] = 120.62;
            // phiMpl = 0.9(50)(0.57^2)(120.62) = 1763.6 k-in against 1.11 phiMnp = 1.11(2610.41) = 2897.6:
            // the plate is too thin for thick-plate behaviour, unity 1.643, the same for each load.
            Assert.Equal(1763.56, set1.EndPlateFlexure.Strength, 2);
            Assert.Equal(2897.56, set1.EndPlateFlexure.Demand, 2);
            Assert.All(p.DesignSet.Results, r => Assert.Equal(1.643, r.EndPlateFlexure.UnityValue, 3));
            Assert.Same(set1.EndPlateFlexure, p.ApplicableFlatLimitStates().MaxBy(ls => ls.UnityValue));
            // The load-free checks never control a load: Set 1's bolt tension does.
            Assert.Same(set1, p.DesignSet.ControllingDesign);
            Assert.Same(set1.BoltTensionRupture, set1.ControllingLimitState);

            // A 1 in. plate develops the bolts: 0.9(50)(1)(120.62) = 5428 k-in, unity 2897.6/5428 = 0.534.
            var mb = m.ToBuilder();
            mb.EndPlate.Thickness = 1.0;
            Assert.Equal(0.534, Redesigned(vac, mb).DesignSet.Results[0].EndPlateFlexure.UnityValue, 3);
        }

        [Fact]
        public void NewProjectWithItsDefaultModelDesignsOnceALoadIsAdded()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            var cases = vac.Project.LoadManager.ServiceCases;
            foreach (var (source, fy, mz) in new[] { (LoadSource.Dead_Loads, 10.0, 300.0), (LoadSource.Live_Loads, 20.0, 600.0) })
            {
                var sc = cases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.FindLoad("Load Set 1"), new ConnectionLoad { LoadSet = "Load Set 1", Fy = fy, Mz = mz }, sc));
            }
            var p = Designed(vac);

            // Default: W21X55 beam (d 20.8, tf 0.522), 3/4 in. Group 120 bolts, pf = 2.
            // 1.2D + 1.6L: Mu = 1.2(300) + 1.6(600) = 1320 k-in. h0 = 20.8 - 0.261 + 2 = 22.539,
            // h1 = 20.8 - 0.783 - 2 = 18.017; Mnp = 2(90)(0.4418)(40.556) = 3225.1 k-in;
            // unity 1320 / (0.75 x 3225.1 = 2418.8) = 0.546.
            Assert.Equal(vac.Project.LoadManager.DesignLoads.Count, p.DesignSet.Results.Count);
            var worst = p.DesignSet.ControllingLimitState(BEPDesign.LS.BoltTensionRupture);
            Assert.Equal(1320.0, worst.Demand, 6);
            Assert.Equal(2418.81, worst.Strength, 2);
            Assert.Equal(0.546, worst.UnityValue, 3);
        }

        [Fact]
        public void ReaderErrorsGiveTheirMessageAndLeaveTheProjectAsItWas()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            var p = (BEPProject)vac.Project;
            var model = p.Model;
            int cases = p.LoadManager.ServiceCases.Count;
            var column = "<ConnectionShape><Depth>14.3</Depth><WebThickness>0.525</WebThickness><FlangeThickness>0.86</FlangeThickness>\n        <FlangeWidth>14.6</FlangeWidth><ShapeName>W14X109</ShapeName></ConnectionShape>";
            foreach (var (from, to, message) in new[]
            {
                (column, "", "The XML file did not contain a definition for the member cross-section."),
                ("<Fy>50</Fy><Name>A992</Name></Material>\n    </Column>", "<Name>A992</Name></Material>\n    </Column>", "The XML contained an invalid material."),
                // A column narrower than the 8.5 in. plate fails the model's validation.
                ("<FlangeWidth>14.6</FlangeWidth>", "<FlangeWidth>8</FlangeWidth>", "End Plate width must be less than or equal to the column flange width."),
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
        public void YieldLineParameterFollowsTheEndPlateConfigurationAndItsEdgeDistanceCase()
        {
            // The job's plate: bp = 8.5, bf = 7.5, g = 5.5, pf = 2, s = sqrt(8.5 x 5.5)/2 = 3.419,
            // h0 = 19.715, h1 = 15.145; Yp = M / (Fy tp^2) with Fy tp^2 = 1.
            double[] h = { 19.715, 15.145 };
            double Yp(Configuration c, double de, double? pb, params double[] hi) =>
                DG4.EndPlateBendingStrength(c, 1, 1, 5.5, 8.5, 7.5, de, 2, 2, pb, hi).Capacity;
            // DG 4 Table 3.2 (4ES), case 1 (de = 1.5 <= s): bp/2 [h1(1/pfi + 1/s) + h0(1/(2de) + 1/pfo)]
            //   + 2/g [h1(pfi + s) + h0(de + pfo)] = 4.25(12.003 + 16.429) + 0.3636(82.066 + 69.003) = 175.77.
            Assert.Equal(175.77, Yp(Configuration.FourBoltStiffened, 1.5, null, h), 2);
            // Case 2 (de = 4 > s): h0(1/s + 1/pfo) and h0(s + pfo): 186.10.
            Assert.Equal(186.10, Yp(Configuration.FourBoltStiffened, 4.0, null, h), 2);
            // Table 3.3 (8ES), pb = 3: h1..h4 = 22.715, 19.715, 15.145, 12.145; case 1 (de = 1.5):
            // bp/2 [h1/(2de) + h2/pfo + h3/pfi + h4/s] + 2/g [h1(de + pb/4) + h2(pfo + 3pb/4)
            //   + h3(pfi + pb/4) + h4(s + 3pb/4) + pb^2] + g = 219.36; case 2 (de = 4): 231.27.
            Assert.Equal(219.36, Yp(Configuration.EightBoltStiffened, 1.5, 3, 22.715, 19.715, 15.145, 12.145), 2);
            Assert.Equal(231.27, Yp(Configuration.EightBoltStiffened, 4.0, 3, 22.715, 19.715, 15.145, 12.145), 2);
        }

        [Fact]
        public void StiffenedEndPlateSwapsThePlateShearChecksForTheStiffenerChecks()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var mb = Designed(vac).Model.ToBuilder();
            mb.EndPlate.Configuration = Configuration.FourBoltStiffened;
            var d = Redesigned(vac, mb).DesignSet.Results[0];
            Assert.False(d.EndPlateShearYield.Applies || d.EndPlateShearRupture.Applies);
            Assert.True(d.EndPlateStiffenerThickness.Applies && d.EndPlateStiffenerWelds.Applies);
            // de = 3.5 - 2 = 1.5 <= s: case 1, Yp = 175.77 (Table 3.2); 0.9(50)(0.57^2)(175.77) = 2569.83 k-in.
            Assert.Equal(2569.83, d.EndPlateFlexure.Strength, 2);
            // Stiffener 3/8 in.: ts >= twb Fyb/Fys = 0.355 (Eqn 3.15) and 1.79 hst sqrt(Fy/E)
            // = 1.79(3.5)(0.04152) = 0.260 (Eqn 3.16).
            Assert.Equal(0.355, d.EndPlateStiffenerThickness.Demand, 6);
            Assert.Equal(0.375, d.EndPlateStiffenerThickness.Strength, 6);
        }

        [Fact]
        public void BeamWebWeldTakesTheWeakerBaseMetalInItsOwnSteelOrTheFilletNearTheTensionBolts()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var mb = Designed(vac).Model.ToBuilder();
            (mb.EndPlate.Thickness, mb.EndPlate.Fy, mb.EndPlate.Fu) = (0.1875, 36.0, 58.0);
            var w = Redesigned(vac, mb).DesignSet.Results.Single(r => r.LoadSet == "Set 1").BeamWebWeld;
            // CJP (DG 4 Figure 2.8): Leff = min(d/2 - tf, d - 1.5tf - p/2 - 2db) = min(8.43, 13.36).
            // Web: min(1.0(0.6)(50)(8.43)(0.355) = 89.78, 0.75(0.6)(65)(2.993) = 87.54); a 3/16 in.
            // A36 plate, both faces: 1.0(0.6)(36)(2)(8.43)(0.1875) = 68.28 k controls; 30/68.28 = 0.439.
            Assert.Equal(68.28, w.Strength, 2);
            Assert.Equal(0.439, w.UnityValue, 3);

            mb.WebWeld.IsCJP = false;
            w = Redesigned(vac, mb).DesignSet.Results[0].BeamWebWeld;
            // The reader's 1/4 in. E70 fillets on both faces must develop 0.9 Fy tw = 0.9(50)(0.355)
            // = 15.98 k/in near the tension bolts (J2.4, 90 degrees): 0.75(0.6)(70)(1.5)(2)(0.25)(0.7071)
            // = 16.71 k/in, unity 0.956.
            Assert.Equal(15.975, w.Demand, 3);
            Assert.Equal(16.71, w.Strength, 2);
            Assert.Equal(0.956, w.UnityValue, 3);
        }

        [Fact]
        public void ColumnStiffenersChangeTheFlangeYieldLineAndTakeTheFlangeForceTheWebCannot()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job.Replace("<FMoment>1500</FMoment>", "<FMoment>6000</FMoment>"))));
            var p = Designed(vac);
            var d = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // Unstiffened column flange (DG 4 Table 3.4): s = sqrt(14.6 x 5.5)/2 = 4.481, c = 4.57;
            // Yc = 7.3(34.86/4.481) + 2/5.5 [15.145(4.481 + 3.428) + 19.715(4.481 + 1.143) + 4.57^2/2]
            //   + 5.5/2 = 147.21; Mcf = 50(0.86^2)(147.21) = 5443.7 k-in.
            Assert.Equal(5443.73, d.ColFlangeFlexure.NominalCapacity, 2);
            // Ffu = Mu / (d - tf) = 6000 / 17.43 = 344.23 k. Web yielding (J10-2): (5(1.46) + 2(0.57)
            // + N)(50)(0.525) with N = tf + 2(5/16 backing) = 1.195: 252.92 k, unity 1.361.
            Assert.Equal(252.92, d.ColumnWebYield.Strength, 2);
            Assert.Equal(1.361, d.ColumnWebYield.UnityValue, 3);
            Assert.False(d.ColumnStiffenerDesignForce.Applies);

            var mb = p.Model.ToBuilder();
            mb.Column.ColumnDesignData.HasContinuityPlates = true;
            d = Redesigned(vac, mb).DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            // Stiffened (psi = pso = pf = 2 < s): Yc = 7.3[(15.145 + 19.715)(1/4.481 + 1/2)]
            //   + 2/5.5 [(15.145 + 19.715)(4.481 + 2)] = 266.18; Mcf = 50(0.86^2)(266.18) = 9843.5 k-in.
            Assert.Equal(9843.52, d.ColFlangeFlexure.NominalCapacity, 2);
            // Stiffener force (DG 4 3.2.19): the weakest unstiffened limit of flange 0.9(5443.7)/17.43
            // = 281.09, web yielding 252.92, buckling 0.9(367.48) = 330.73, crippling 0.75(380.47)
            // = 285.35 is web yielding; Fsu = 344.23 - 252.92 = 91.32 k. The web yield it relieves
            // shows unity 1 and no longer controls.
            var f = d.ColumnStiffenerDesignForce;
            Assert.True(f.Applies);
            Assert.Equal("Column Web Yield", f.UnstiffenedColumnLimit);
            Assert.Equal(91.32, f.Demand, 2);
            Assert.Equal(1.0, d.ColumnWebYield.UnityValue);
            Assert.NotSame(d.ColumnWebYield, d.ControllingLimitState);
        }

        [Fact]
        public void ColumnWebChecksNearTheColumnTopHalveAndFollowTheCompressionFlange()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.BoltedEndPlate));
            Assert.True(vac.ImportFromXML(Headless.Write(Job)));
            var mb = Designed(vac).Model.ToBuilder();
            mb.Column.ColumnDesignData.DistToTopOfBeam = 4.0;
            var p = Redesigned(vac, mb);
            var up = p.DesignSet.Results.Single(r => r.LoadSet == "Set 1");
            var down = p.DesignSet.Results.Single(r => r.LoadSet == "Set 2");
            // 4 in. from the column top (< dc = 14.3): J10-3, (2.5(1.46) + 0.57 + 1.195)(50)(0.525) = 142.14 k.
            Assert.Equal(142.14, up.ColumnWebYield.NominalCapacity, 2);
            Assert.Equal(142.14, down.ColumnWebYield.NominalCapacity, 2);
            // Positive moment puts the top flange in compression, 4 in. < dc/2 from the top:
            // buckling 12 twc^3 sqrt(E Fy)/h = 183.74 k (Eqn 3.27); crippling (N/dc = 0.084 < 0.2)
            // 0.4 twc^2 [1 + 3(N/dc)(tw/tf)^1.5] sqrt(E Fy tf/tw) = 190.23 k (Eqn 3.30).
            Assert.Equal(183.74, up.ColumnWebBuckling.NominalCapacity, 2);
            Assert.Equal(190.23, up.ColumnWebCrippling.NominalCapacity, 2);
            // Negative moment: the bottom flange, 4 + 18 = 22 in. down, takes the full 367.48 k
            // (Eqn 3.26) and 380.47 k (Eqn 3.29).
            Assert.Equal(367.48, down.ColumnWebBuckling.NominalCapacity, 2);
            Assert.Equal(380.47, down.ColumnWebCrippling.NominalCapacity, 2);
        }
    }
}

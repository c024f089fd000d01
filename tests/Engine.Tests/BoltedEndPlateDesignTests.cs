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

        internal static BEPProject Designed(VAC vac)
        {
            var p = (BEPProject)vac.Project;
            for (int i = 0; i < 200 && p.DesignSet == null; i++)
                Thread.Sleep(50);
            Assert.NotNull(p.DesignSet);
            return p;
        }

        private static string Write(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }

        private static BEPProject Redesigned(VAC vac, ModelBuilder mb)
        {
            Assert.True(vac.ModifyModel(mb.ToImmutable()));
            return Designed(vac);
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
            Assert.True(vac.ImportFromXML(Write(Job)));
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

    }
}

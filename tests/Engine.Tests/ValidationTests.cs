using System.IO;
using System.Linq;
using IXRARIX.UI.Validation;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Validation;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class ValidationTests
    {
        [Fact]
        public void AFolderRunReportsEachInputsPassOrItsFailingStepsAndFailsWhenOneFails()
        {
            var vac = Headless.Start();
            var folder = Directory.CreateTempSubdirectory().FullName;
            // A shear tab under a 20 kip dead load: 1.4D gives 28 kips on the plate, whose shear
            // yielding capacity is 32.4 kips.
            Assert.True(vac.NewProject(Connection.ShearTab));
            var dead = (ConnectionServiceCase)vac.Project.LoadManager.ServiceCases[0];
            var load = dead.ConnectionLoads.First();
            Assert.True(vac.ModifyConnectionLoad(load, new ConnectionLoad { LoadSet = load.LoadSet, Fy = -20 }, dead));
            foreach (var name in new[] { "good", "bad" })
                Assert.True(vac.SaveProjectAs(Path.Combine(folder, name + VAC.FileExtension)));
            File.WriteAllLines(Path.Combine(folder, "good.txt"), new[] {
                "Analyze", "LimitState PlateShearYielding demand 28", "", "LimitState PlateShearYielding designcapacity 32.4" });
            File.WriteAllLines(Path.Combine(folder, "bad.txt"), new[] {
                "Analyze", "LimitState PlateShearYielding demand 30", "LimitState PlateShearYielding demand", "LimitState PlateShearYeilding demand 28" });

            ValidationActions.AddCommands();
            Assert.False(Validator.Process.Run(VAC.ProductName, folder, ValidationActions.Open, VAC.FileExtension, ".xml"));

            var report = File.ReadAllLines(Path.Combine(folder, VAC.ProductName + " Validation.log"));
            Assert.Equal("FAIL bad.vxp", report[0]);
            Assert.StartsWith("\tline 2: LimitState: Expected 30 but got 28", report[1]);
            Assert.Equal("\tline 3: LimitState: Expected 4 tokens but got 3.", report[2]);
            Assert.StartsWith("\tline 4: LimitState: Unable to locate the limit state \"PlateShearYeilding\"", report[3]);
            Assert.Equal(new[] { "PASS good.vxp", "1 passed, 1 failed" }, report.Skip(4));
        }
    }
}

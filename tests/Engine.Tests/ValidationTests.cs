/*
 * Fills a fresh temporary folder with saved projects and matching scripts of expected results,
 * runs the validator over it, and checks the log. Two copies of one shear tab project differ only
 * in their scripts; a wood bolted shear job and a legacy base plate pass. The log lists the
 * failing input with each failing script line, then the passes, then a tally. The headless
 * controller is shared through the collection, and Dispose closes the project.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.UI.Validation;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Validation;
using IXRARIX.VAConnect.Wood.BoltedShear;
using Xunit;

namespace IXRARIX.Tests
{
    [Collection("Controller")]
    public class ValidationTests : IDisposable
    {
        /// <summary>
        /// Force-closing without saving leaves no changed project open for the next test's
        /// NewProject.
        /// </summary>
        public void Dispose() => Headless.Start().CloseProject(ProjectFile.CloseOption.SilentForceClose);

        [Fact]
        public void AFolderRunReportsEachInputsPassOrItsFailingStepsAndFailsWhenOneFails()
        {
            var vac = Headless.Start();
            // A new empty folder means the run sees only the inputs written here.
            var folder = Directory.CreateTempSubdirectory().FullName;
            // A shear tab under a 20 kip dead load: 1.4D gives 28 kips on the plate, whose shear
            // yielding capacity is 32.4 kips.
            Assert.True(vac.NewProject(Connection.ShearTab));
            // The first service case is taken as the dead case.
            var dead = (ConnectionServiceCase)vac.Project.LoadManager.ServiceCases[0];
            var load = dead.ConnectionLoads.First();
            Assert.True(vac.ModifyConnectionLoad(load, new ConnectionLoad { LoadSet = load.LoadSet, Fy = -20 }, dead));
            // The same project is saved under two names, so any difference in results comes from
            // the scripts alone.
            foreach (var name in new[] { "good", "bad" })
                Assert.True(vac.SaveProjectAs(Path.Combine(folder, name + VAC.FileExtension)));
            // The blank third line is skipped: good.txt passes and the log never points at it.
            File.WriteAllLines(Path.Combine(folder, "good.txt"), new[] {
                "Analyze", "LimitState PlateShearYielding demand 28", "", "LimitState PlateShearYielding designcapacity 32.4" });
            // Each of the three faults in bad.txt is logged, so a run goes on past a failing line:
            // a wrong demand, a missing value and a misspelled limit state.
            File.WriteAllLines(Path.Combine(folder, "bad.txt"), new[] {
                "Analyze", "LimitState PlateShearYielding demand 30", "LimitState PlateShearYielding demand", "LimitState PlateShearYeilding demand 28" });

            // A wood bolted shear joint: one 3/4 in. bolt, 2x side on a 4x main along the load, under
            // 1 k dead and 1.5 k snow. D + S controls: CD = 1.15; mode IIIs Z = 1.2020 k, Z' = 1.3823 k.
            Assert.True(vac.NewProject(Connection.WoodBoltedShear));
            // The model is edited through a builder and handed back immutable.
            var wood = ((WBSProject)vac.Project).Model.ToBuilder();
            wood.Main.Theta = 0;
            wood.Side.IEndDistance = 8.0;
            Assert.True(vac.ModifyModel(wood.ToImmutable()));
            foreach (var (source, fx) in new[] { (LoadSource.Dead_Loads, 1.0), (LoadSource.Snow_Loads, 1.5) })
            {
                var sc = vac.Project.LoadManager.ServiceCases.First(c => c.LoadSource == source);
                Assert.True(vac.ModifyConnectionLoad(sc.ConnectionLoads.First(), new ConnectionLoad { LoadSet = sc.ConnectionLoads.First().LoadSet, Fx = fx }, sc));
            }
            Assert.True(vac.SaveProjectAs(Path.Combine(folder, "wood" + VAC.FileExtension)));
            // The ModeIIIs demand is 1 + 1.5 = 2.5 k.
            File.WriteAllLines(Path.Combine(folder, "wood.txt"), new[] {
                "Analyze", "LimitState controlling cd 1.15", "LimitState ModeIIIs demand 2.5", "LimitState ModeIIIs zprime 1.3823" });
            // A legacy base plate (LegacyTests): 1.2D + 1.6L = 300 k on a 16 x 16 plate bears at
            // 300/256 = 1.1719 ksi and bends it by 9.375 k-in/in.
            File.WriteAllBytes(Path.Combine(folder, "plate" + VAC.LEGACY_BP), LegacyTests.BasePlateFile(-100, -112.5));
            // The demands are 300/256 = 1.171875 ksi and 9.375 k-in/in.
            File.WriteAllLines(Path.Combine(folder, "plate.txt"), new[] {
                "Analyze", "LimitState ConcreteBearingLS demand 1.171875", "LimitState PlateBendingLS demand 9.375" });

            // The script commands are registered before Run reads any script.
            ValidationActions.AddCommands();
            // Run returns false because one input fails; the extension arguments choose which
            // files it opens.
            Assert.False(Validator.Process.Run(VAC.ProductName, folder, ValidationActions.Open, VAC.FileExtension, ".xml", VAC.LEGACY_BP));

            var report = File.ReadAllLines(Path.Combine(folder, VAC.ProductName + " Validation.log"));
            Assert.Equal("FAIL bad.vxp", report[0]);
            // StartsWith is used because the message may go on past the compared text.
            Assert.StartsWith("\tline 2: LimitState: Expected 30 but got 28", report[1]);
            Assert.Equal("\tline 3: LimitState: Expected 4 tokens but got 3.", report[2]);
            Assert.StartsWith("\tline 4: LimitState: Unable to locate the limit state \"PlateShearYeilding\"", report[3]);
            // After the failure come the three passes and then the tally.
            Assert.Equal(new[] { "PASS good.vxp", "PASS plate.vcbp", "PASS wood.vxp", "3 passed, 1 failed" }, report.Skip(4));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.ShearTab;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The project jobs driven through the controller as the program drives them.
    /// </summary>
    [Collection("Controller")]
    public class ProjectJobsTests
    {
        private static readonly string sFolder = Directory.CreateTempSubdirectory("vxp").FullName;

        /// <summary>
        /// The project as its file holds it, and its worst unity.
        /// </summary>
        private static (byte[] file, double worst) State(VAC vac)
        {
            string path = Path.Combine(sFolder, Guid.NewGuid() + VAC.FileExtension);
            Assert.True(vac.SaveProjectAs(path));
            byte[] file = File.ReadAllBytes(path);
            // The next free ID follows the project's version stamp; it grows as combinations are
            // regenerated, so it is left out.
            int at = file.AsSpan().IndexOf(BitConverter.GetBytes(20240821)) + 4;
            file.AsSpan(at, 4).Clear();
            return (file, vac.Project.ApplicableFlatLimitStates().Max(ls => ls.UnityValue));
        }

        private static void Same((byte[] file, double worst) expected, (byte[] file, double worst) actual)
        {
            Assert.Equal(expected.file, actual.file);
            Assert.Equal(expected.worst, actual.worst);
        }

        /// <summary>
        /// Gives the Dead case of the open project a load.
        /// </summary>
        private static void LoadDead(VAC vac, double f)
        {
            var dead = vac.Project.LoadManager.ServiceCases.First();
            var load = dead.ConnectionLoads.First().Clone();
            load.Fx = load.Fy = load.Fz = f;
            Assert.True(vac.ModifyConnectionLoad(dead.ConnectionLoads.First(), load, dead));
        }

        [Fact]
        public void SavedProjectOpensBackTheSame()
        {
            var vac = Headless.Start();
            foreach (Connection type in Enum.GetValues(typeof(Connection)))
            {
                Assert.True(vac.NewProject(type));
                LoadDead(vac, -10.0);
                Assert.True(vac.ConvertToCustom(vac.Project.LoadManager.FactoredCombinationList.Take(1)));
                var saved = State(vac);

                Assert.True(vac.OpenProject(vac.FullFileName, false));
                Assert.Equal(type, vac.ConnectionType);
                Same(saved, State(vac));
                Assert.True(saved.worst > 0.0, type.ToString());
            }
        }

        [Fact]
        public void ModelAndLoadChangesUndoAndRedo()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            LoadDead(vac, -10.0);
            var before = State(vac);

            var builder = ((ShearTabProject)vac.Project).Model.ToBuilder();
            builder.Support.Thickness /= 4;
            Assert.True(vac.ModifyModel(builder.ToImmutable()));
            var thinner = State(vac);
            var load = new ConnectionLoad { LoadSet = "Set 2", Fz = -20.0 };
            Assert.True(vac.AddConnectionLoad(load, vac.Project.LoadManager.ServiceCases.First()));
            var after = State(vac);

            vac.Undo(1);
            Same(thinner, State(vac));
            vac.Undo(1);
            Same(before, State(vac));
            vac.Redo(2);
            Same(after, State(vac));
            Assert.Contains("Set 2", vac.Project.LoadManager.LoadSets);
        }

        private static double Worst(VAC vac) => vac.Project.ApplicableFlatLimitStates().Max(ls => ls.UnityValue);

        [Fact]
        public void LoadSetsServiceCasesAndLoadsChangeAndTheDesignFollows()
        {
            var vac = Headless.Start();
            Assert.True(vac.NewProject(Connection.ShearTab));
            LoadDead(vac, -10.0);
            double dead = Worst(vac);
            var loads = vac.Project.LoadManager;

            Assert.True(vac.AddLoadSet("Set 2"));
            Assert.True(vac.ModifyLoadSet("Set 2", "Set B"));
            Assert.Equal(new[] { "Load Set 1", "Set B" }, loads.LoadSets);
            Assert.True(vac.AddServiceCase(new ConnectionServiceCase("Crane", LoadSource.Live_Loads, true, true, true)));
            var crane = loads.ServiceCases.Last();
            var hoist = crane.Clone();
            hoist.Name = "Hoist";
            Assert.True(vac.ModifyServiceCase(crane, hoist));
            Assert.Equal("Hoist", loads.ServiceCases.Last().Name);
            var load = loads.ServiceCases.Last().FindLoad("Set B");
            var heavier = load.Clone();
            heavier.Fy = -100.0;
            Assert.True(vac.ModifyConnectionLoad(load, heavier, loads.ServiceCases.Last()));
            double heavy = Worst(vac);
            Assert.True(heavy > dead);

            Assert.True(vac.RemoveConnectionLoad(loads.ServiceCases.Last().FindLoad("Set B"), loads.ServiceCases.Last()));
            Assert.True(Worst(vac) < heavy);
            Assert.Null(loads.ServiceCases.Last().FindLoad("Set B"));
            Assert.True(vac.AddConnectionLoad(new ConnectionLoad { LoadSet = "Set B", Fy = -100.0 }, loads.ServiceCases.Last()));
            Assert.Equal(heavy, Worst(vac));
            Assert.True(vac.RemoveServiceCase(loads.ServiceCases.Last()));
            Assert.DoesNotContain(loads.ServiceCases, sc => sc.Name == "Hoist");
            Assert.Equal(dead, Worst(vac));
            Assert.True(vac.RemoveLoadSet("Set B"));
            Assert.Equal(new[] { "Load Set 1" }, loads.LoadSets);
        }
    }
}

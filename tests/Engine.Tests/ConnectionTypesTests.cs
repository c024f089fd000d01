using System;
using System.IO;
using System.Threading;
using System.Linq;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.Validation;
using Xunit;

namespace IXRARIX.Tests
{
    [CollectionDefinition("Controller", DisableParallelization = true)]
    public class ControllerCollection { }

    /// <summary>
    /// Starts the controller as the validation mode of App.OnStartup does, without a window,
    /// with no project open.
    /// </summary>
    internal static class Headless
    {
        private static bool sStarted;

        public static VAC Start()
        {
            if (!sStarted)
            {
                VAC.Controller.SetUI(ValidationUI.Instance);
                VAC.Controller.Startup(null);
                sStarted = true;
            }
            // Each test starts from no open project, whatever the one before it left.
            VAC.Controller.CloseProject(ProjectFile.CloseOption.SilentForceClose);
            return VAC.Controller;
        }

        /// <summary>The open project once the pipeline has designed it.</summary>
        public static T Designed<T>(VAC vac, Func<T, object> designSet) where T : class
        {
            var p = (T)vac.Project;
            for (int i = 0; i < 200 && designSet(p) == null; i++)
                Thread.Sleep(50);
            Assert.NotNull(designSet(p));
            return p;
        }

        /// <summary>The XML written to a new temporary file; its path.</summary>
        public static string Write(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            return path;
        }
    }

    [Collection("Controller")]
    public class ConnectionTypesTests
    {
        [Fact]
        public void NewProjectOfEachTypeHasItsModelCasesLoadSetAndCode()
        {
            var vac = Headless.Start();
            foreach (Connection type in Enum.GetValues(typeof(Connection)))
            {
                Assert.True(vac.NewProject(type), type.ToString());
                Assert.Equal(type, vac.ConnectionType);
                var loads = vac.Project.LoadManager;
                Assert.Equal((int)LoadUtilities.LastLoadSource, loads.ServiceCases.Count);
                Assert.Single(loads.LoadSets);
                Assert.True(loads.BuildingCodeNames.Any(loads.IsCodeEnabled), type.ToString());
                Assert.NotEmpty(vac.Project.ApplicableFlatLimitStates());
            }
        }
    }
}

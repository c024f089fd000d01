using System;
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

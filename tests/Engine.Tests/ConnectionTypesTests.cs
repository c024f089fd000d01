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

    /// <summary>
    /// The user, while it is the controller's user interface: every question to save is answered
    /// with the same option (0 Save, 1 Don't Save, 2 Cancel), every change goes on to the
    /// validation interface.
    /// </summary>
    internal sealed class Answering : IMessageBroadcaster<Change>, IMessenger, IDisposable
    {
        private readonly int mChoice;

        public Answering(int choice)
        {
            mChoice = choice;
            VAC.Controller.SetUI(this);
        }

        public void Dispose() => VAC.Controller.SetUI(ValidationUI.Instance);

        public int? AskMultipleChoice(string question, string[] options) => mChoice;
        public bool AskQuestion(string format, params object[] args) => false;
        public void BroadcastMessage(string format, params object[] args) { }
        public void BroadcastFailure(string message) { }
        public void BroadcastChangeMessage(Change change) => ValidationUI.Instance.BroadcastChangeMessage(change);
        public void BroadcastBusy(bool expectLong) { }
        public void BroadcastReady() { }
        public void ReadUI(BinaryReader stream) { }
        public void WriteUI(BinaryWriter stream) { }
        public void ShowPreferencesUI(IXRARIX.Data.Preferences.UserPreferences prefs, IXRARIX.Data.Preferences.UserPreferences settings) { }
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

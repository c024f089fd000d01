/*
 * Checks that preference and setting values survive a save and a fresh load, with XDG_CONFIG_HOME
 * pointed at a new temporary folder for each test. The constructor creates the folder and sets the
 * variable before the test body runs. Dispose puts the old value back, resets the three static
 * values the tests change, and deletes the folder with its contents.
 */
using System;
using System.IO;
using IXRARIX.VAConnect;
using IXRARIX.VAConnect.WeldedFlangePlate;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The user's application-data folder comes from the environment, so these tests run alone.
    /// </summary>
    [CollectionDefinition("User folder", DisableParallelization = true)]
    public class UserFolderCollection { }

    /// <summary>
    /// Preferences and settings are kept in a temporary application-data folder.
    /// </summary>
    [Collection("User folder")]
    public class PreferencesTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form gives each test instance its own folder name, because xUnit builds a
        /// new instance for every test.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is null when the variable was not set, and setting null back in Dispose removes the
        /// variable again.
        /// </summary>
        private readonly string mOldFolder = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public PreferencesTests()
        {
            Directory.CreateDirectory(mFolder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mFolder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mOldFolder);
            // These preferences are static, so a value left changed here would carry into the next
            // test.
            WFPPreferences.SupportWeldSize.ResetDefault();
            WFPPreferences.WeldFexx.ResetDefault();
            Settings.LastOpenProjectPath.ResetDefault();
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void APreferenceChangedAndSavedIsReadBackByNewPreferences()
        {
            // 0.3125 shows as 0.313; the file keeps the value itself.
            Assert.True(WFPPreferences.SupportWeldSize.SetValue("0.3125"));
            Assert.True(WFPPreferences.WeldFexx.SetValue("80"));
            // A negative value is refused and 80 stays in place, so the saved file must hold 80.
            Assert.False(WFPPreferences.WeldFexx.SetValue("-5"));
            new Preferences().Save();
            // The file path under the temporary folder shows that saving follows the variable set
            // in the constructor.
            Assert.True(File.Exists(Path.Combine(mFolder, "IXRARIX", "VAConnect", "Preferences.xml")));

            // The values are reset before loading, so the asserts below can pass only if Load
            // reads them back from the file.
            WFPPreferences.SupportWeldSize.ResetDefault();
            WFPPreferences.WeldFexx.ResetDefault();
            new Preferences().Load();

            Assert.Equal(0.3125, WFPPreferences.SupportWeldSize.DoubleValue);
            Assert.Equal(80, WFPPreferences.WeldFexx.DoubleValue);
        }

        [Fact]
        public void ASettingChangedAndSavedIsReadBackByNewSettings()
        {
            Settings.LastOpenProjectPath.SetValue("/projects/towers");
            new Settings().Save();
            Settings.LastOpenProjectPath.ResetDefault();
            // The empty default shows that the reset worked before Load runs.
            Assert.Equal("", Settings.LastOpenProjectPath.ValueText);

            new Settings().Load();

            Assert.Equal("/projects/towers", Settings.LastOpenProjectPath.ValueText);
        }
    }
}

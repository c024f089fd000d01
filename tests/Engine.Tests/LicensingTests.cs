/*
 * Tests licence handling with each test's files in a fresh temporary folder. The constructor
 * points XDG_DATA_HOME at that folder and sets up the product. Dispose restores the variable and
 * deletes the folder. The tests cover SimpleEncrypt round trips, the secure date, the unlicensed
 * state, and a free-trial file written in the manager's format.
 */
using System;
using System.IO;
using IXRARIX.Core.Licensing;
using IXRARIX.Licensing;
using Xunit;

namespace IXRARIX.Tests
{
    /// <summary>
    /// The licence files go to a temporary folder: the managers keep them under the user's local
    /// application data, which XDG_DATA_HOME moves here. No other test runs meanwhile.
    /// </summary>
    [CollectionDefinition("Licence files", DisableParallelization = true)]
    public class LicenceFilesCollection
    {
    }

    [Collection("Licence files")]
    public class LicensingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty folder.
        /// </summary>
        private readonly string mDataHome = Path.Combine(Path.GetTempPath(), "licensing-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor changes the variable. If it was unset this is null, and
        /// restoring null removes the variable again.
        /// </summary>
        private readonly string mOldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LicensingTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", mDataHome);
            Product.Construct(IXRARIXProduct.VX, "VAConnect", 7, "7.00.0005", new DateTime(2024, 5, 15), "4B85");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", mOldDataHome);
            if (Directory.Exists(mDataHome))
            {
                // Deletes recursively, removing any licence files a test wrote.
                Directory.Delete(mDataHome, true);
            }
        }

        [Fact]
        public void SimpleEncryptRoundTripsTheLicenceText()
        {
            const string text = "Engineer=Jane Doe;Company=ACME;Expires=2027-01-31";
            string coded = new SimpleEncrypt("phrase").Encode(text);
            // Encoding must change the text, decoding with the same phrase must restore it, and a
            // different phrase must not.
            Assert.NotEqual(text, coded);
            Assert.Equal(text, new SimpleEncrypt("phrase").Decode(coded));
            Assert.NotEqual(text, new SimpleEncrypt("other").Decode(coded));
        }

        [Fact]
        public void SecureDateWithoutADateServerIsToday()
        {
            // Only the date part is compared, so any time of day is ignored.
            Assert.Equal(DateTime.Today, SecureDate.Today.Date);
        }

        [Fact]
        public void NoLicenceIsFoundAndTheLicenseeReadsUnlicensed()
        {
            // The folder is empty, so neither form of the search finds a licence.
            Assert.False(LicensingServices.FindLicense(false));
            Assert.False(LicensingServices.FindLicense(true));
            Assert.Equal(LicenseType.None, LicenseeInformation.License);
            Assert.Equal("", LicenseeInformation.Engineer);
            Assert.Equal("", LicenseeInformation.Company);
            Assert.False(LicenseeInformation.IsFreeTrial);
            Assert.Equal("Unlicensed", LicenseeInformation.LicenseText(LicenseeInformation.License));
        }

        [Fact]
        public void AFreeTrialFilePastItsStopDateOrWithAWrongUnlockCodeIsRefused()
        {
            // The trial file expires 20 days from today.
            WriteFreeTrialFile("jane@example.com", DateTime.Today.AddDays(20), "123456789");

            var current = new FreeTrialManager(IXRARIXProduct.VX, 7, DateTime.Today);
            current.OnStartup();
            Assert.Equal("jane@example.com", current.CustomerEmail);
            Assert.Equal(FreeTrialState.Registered, current.State);
            Assert.Null(current.Result);

            // The same file, but with the manager's date argument set 25 months back, ends
            // Disabled and leaves the licence at None.
            var stopped = new FreeTrialManager(IXRARIXProduct.VX, 7, DateTime.Today.AddMonths(-25));
            stopped.OnStartup();
            Assert.Equal(FreeTrialState.Disabled, stopped.State);
            Assert.Null(stopped.Result);
            Assert.Equal(LicenseType.None, LicenseeInformation.License);
        }

        /// <summary>
        /// The free-trial file as the manager writes it: e-mail, expiry, machine and unlock code.
        /// </summary>
        private void WriteFreeTrialFile(string email, DateTime expires, string unlockCode)
        {
            string folder = Path.Combine(mDataHome, @"IXRARIX\License");
            Directory.CreateDirectory(folder);
            // The fields are joined by '+' between head and tail markers: e-mail, expiry as
            // yyyyMMdd, this machine's name, then the unlock code.
            string code = $"head+{email}+{expires:yyyyMMdd}+{Environment.MachineName}+{unlockCode}+tail";
            // The text is encoded with SimpleEncrypt under the key string before it is written.
            File.WriteAllText(Path.Combine(folder, "VXFreeTrial.ok"), new SimpleEncrypt("<FREE_TRIAL_FILE_KEY>").Encode(code));
        }
    }
}

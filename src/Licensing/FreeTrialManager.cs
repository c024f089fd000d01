using System;
using System.IO;
using System.Net;
using System.Windows;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Licensing
{
	/// <summary>
	/// Free trial licensing, kept in an encrypted license file per product.
	/// </summary>
	internal class FreeTrialManager
	{
		internal FreeTrialManager(IXRARIXProduct product, int majorVersion, DateTime releaseDate)
		{
			this.mProduct = product;
			this.mProductID = SoloProducts.ProductID(product);
			this.mMajorVersion = majorVersion;
			this.State = FreeTrialState.Disabled;  // assume the worst
			this.mStopDate = releaseDate.AddMonths(24);
			this.mMachine = this.SetupMachineName();
			this.mUnlockCode = "Garbage";
		}

		public static void DisableTrials()
		{ mDisabled = true; }

		internal void OnStartup()
		{
				
			try
			{
				this.State = FreeTrialState.NotStarted;
				if (mDisabled)
					State = FreeTrialState.Disabled;
				else if (!this.IsCurrentVersion())
					State = FreeTrialState.Disabled;
				else if (this.LoadFreeTrialFile())
				{
					if (this.VerifyUnlockCode(mUnlockCode))
						this.ContinueFreeTrial();
				}
			}
			catch { }
		}

		/// <summary>
		/// This user needs to register for a free trial license
		/// </summary>
		internal void RegisterTrial(string email)
		{
			try
			{
				mEmail = email.ToLower();
				if (this.RegisterFreeTrial())
				{
					this.State = FreeTrialState.Registered;
					this.CreateFreeTrialFile();
				}
			}
			catch { }
		}
		/// <summary>
		/// This user previously registered for a free trial license and 
		/// has received an email with a valid unlock code.
		/// </summary>
		internal void UnlockTrial(string unlockCode)
		{
			if (this.VerifyUnlockCode(unlockCode))
			{
				mUnlockCode = unlockCode;
				this.CreateFreeTrialFile();
				this.ContinueFreeTrial();
			}
		}


		/// <summary>
		/// This is our means for removing Free Trial... for troubleshooting
		/// </summary>
		internal void RemoveHackedFreeTrial()
		{
			try
			{
				File.Delete(this.FreeTrialFile);
			}
			catch { }
		}

		#region Properties

		/// <summary>
		/// FreeTrialState, the licensing state of this Free Trial
		/// This is driven by FreeTrialManager.OnStartup()
		/// </summary>
		internal FreeTrialState State
		{
			get { return mState; }
			private set { mState = value; }
		}

		/// <summary>
		/// Free trial license information returned by the server.
		/// </summary>
		internal LicenseeResult Result
		{
			get { return mResult; }
			private set { mResult = value; }
		}


		/// <summary>
		/// How many days does this free trial have until it expires?
		/// </summary>
		internal int DaysRemaining
		{
			get { return mDaysRemaining; }
			private set { mDaysRemaining = value; }
		}


		/// <summary>
		/// The email address of the free trial user.
		/// </summary>
		internal string CustomerEmail
		{
			get { return this.mEmail; }
		}

		/// <summary>
		/// Set to true to keep the free trial file in the unit test folder.
		/// </summary>
		internal static bool RunningUnitTests
		{
			get { return mRunningUnitTests; }
			set { mRunningUnitTests = value; }
		}

		#endregion  // Properties


		#region Membership Variables

		FreeTrialState mState;
		LicenseeResult mResult;
		int mDaysRemaining;
		static bool mRunningUnitTests = false;
		IXRARIXProduct mProduct;
		int mProductID;
		int mMajorVersion;
		string mEmail;
		string mMachine;
		DateTime mStopDate;
		DateTime mExpirationDate;
		string mUnlockCode;
		static bool mDisabled;
		#endregion  // Membership Variables


		#region Private Methods

		/// <summary>
		/// Returns the name of this machine.
		/// </summary>
		/// <returns></returns>
		private string SetupMachineName()
		{
			string machineName = Environment.MachineName;

			// or the user name, maybe?
			if (String.IsNullOrWhiteSpace(machineName))
				machineName = Environment.UserName;

			// finally a lame ass default..
			if(string.IsNullOrEmpty(machineName))
				machineName = "HACKED2DAY";

			return machineName;
		}


		private string FreeTrialPath
		{
			get
			{
				string root;
				if (RunningUnitTests)
					root = @"C:\License-SOLO\Tests.License\LicenseFiles";
				else
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"IXRARIX\License");
				return root;
			}
		}

		private string FreeTrialFile
		{
			get
			{
				string file = SoloProducts.Name(this.mProduct) + "FreeTrial.ok";
				return Path.Combine(this.FreeTrialPath, file);
			}
		}


		/// <summary>
		/// For backwards compatibility, the delimiter is a plus (+)
		/// CreateFreeTrialFile() writes the encrypted email, expiration date,
		/// machine name and unlock code.
		/// </summary>
		private void CreateFreeTrialFile()
		{
			var code = $"Kgb@*dz(J6X1d4 LqWzLRmlO+{mEmail}+{this.mExpirationDate:yyyyMMdd}+{this.mMachine}+{mUnlockCode}+fZ nc?Uio-K9L";
			var key = "<FREE_TRIAL_FILE_KEY>";
			SimpleEncrypt encryption = new SimpleEncrypt(key);
			var enc = encryption.Encode(code);
			Directory.CreateDirectory(this.FreeTrialPath);
			File.WriteAllText(this.FreeTrialFile, enc);
		}


		/// <summary>
		///	LoadFreeTrialFile() read the file access path and verifies the machine name.
		/// </summary>
		private bool LoadFreeTrialFile()
		{
			if (File.Exists(this.FreeTrialFile))
			{
				var contents = File.ReadAllText(FreeTrialFile);
				var key = "<FREE_TRIAL_FILE_KEY>";
				SimpleEncrypt encryption = new SimpleEncrypt(key);
				var code = encryption.Decode(contents);
				var codeParts = code.Split('+');
				var email = codeParts[1];
				var expires = DateTime.ParseExact(codeParts[2], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
				if (codeParts[3] == this.mMachine)
				{
					this.mEmail = email;
					this.State = FreeTrialState.Registered;
					this.mExpirationDate = expires;
					this.mUnlockCode = codeParts[4];
					return mUnlockCode == "Garbage" ? false : true;
				}

				this.RemoveHackedFreeTrial();  // kinda does the job..
			}

			return false;
		}


		/// <summary>
		/// Returns a hash on the productid + email + machine
		/// </summary>
		private string CreateUnlockToken()
		{
			return IESMD5.Hash(mProductID.ToString() + "<TRIAL_REGISTER_SALT>" + mEmail + mMachine);
		}


		private string CreateUnlockResponseCode()
		{
			var baseCode = this.mProductID.ToString() + this.mEmail + "<TRIAL_UNLOCK_SALT>" + this.mMachine;
			var md = IESMD5.Hash(baseCode);
			return md.Substring(4, 9);
		}


		private bool VerifyUnlockCode(string userEnteredCode)
		{
			var response = this.CreateUnlockResponseCode();
			return userEnteredCode == response;
		}

		/// <summary>
		/// Token sent with the email and product id to the server's continue request.
		/// </summary>
		private string CreateContinueToken()
		{
			return IESMD5.Hash(mEmail + mMachine + "<TRIAL_CONTINUE_SALT>" + mProductID.ToString());
		}


		/// <summary>
		/// Hashes together the key on the server SALT the machine the EXPIRATION DATE and EMAIL
		/// </summary>
		/// <returns></returns>
		private string CreateContinueResponseToken()
		{
			return IESMD5.Hash("<TRIAL_CONTINUE_RESPONSE_SALT>" + this.mExpirationDate.ToString("yyyyMMdd") + this.mEmail + this.mMachine);
		}


		/// <summary>
		/// Opens the free trial registration page in the browser.
		/// </summary>
		/// <returns></returns>
		private bool RegisterFreeTrial()
		{
			string register = CreateUnlockToken();
			var email = Uri.EscapeDataString(mEmail ?? "");
			Internet.SafeWebSiteVisit($"https://www.license-portal.example/freetrial/lookup?soloProductId={mProductID}&email={email}&machine={mMachine}&token={register}");

			return true;
		}

		/// <summary>
		/// Continues the trial for this user
		/// </summary>
		private void ContinueFreeTrial()
		{
			using (var webClient = new WebClient())
			{
				this.State = FreeTrialState.Expired;  // assume the worst
				var cont = CreateContinueToken();
				var email = Uri.EscapeDataString(mEmail ?? "");
				var url = $"https://www.license-portal.example/freetrial/continue?soloProductId={mProductID}&email={email}&machine={mMachine}&token={cont}";
				var output = webClient.DownloadString(url);
				var retVal = output.Split('-');
				this.mExpirationDate = DateTime.ParseExact(retVal[1], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
				this.DaysRemaining = mExpirationDate.Subtract(SecureDate.Today.Date).Days;
				var contValidation = CreateContinueResponseToken();
				if (retVal[0] == contValidation && this.DaysRemaining >= 0)
				{
					// we have unlocked free trial access!
					this.State = FreeTrialState.Unlocked;

					this.Result = new LicenseeResult(LicenseType.FreeTrial, "Courtesy of IXRARIX, Inc.", this.mEmail, this.mEmail, 0,
																		this.mExpirationDate, false, Core.Licensing.ProductLevel.Advanced);
				}
			}
		}


		private bool IsCurrentVersion()
		{
			// See if this build is obsolete!

			try
			{
				using (var webClient = new WebClient())
				{
					var urlCode = $"https://www.license-portal.example/freetrial/version?soloProductId={this.mProductID}";
					var datestr = webClient.DownloadString(urlCode);
					if(Int32.TryParse(datestr, out int version))
					{
						if(this.mMajorVersion < version)
							return false;
						return true;
					}
				}
			}
			catch{ }

			return SecureDate.Today <= this.mStopDate;
		}

		#endregion
	}
}

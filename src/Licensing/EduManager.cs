using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Licensing;


namespace IXRARIX.Licensing
{
	internal class EduManager
	{
		internal EduManager(IXRARIX.Core.Licensing.IXRARIXProduct product, int majorVersion, DateTime expirationDate)
		{
			mProduct = product;
			mProductID = (int)product;
			mMajorVersion = majorVersion;
			this.State = EduState.Disabled;  // assume the worst
			mStopDate = expirationDate;
			mMachine = SetupMachineName();
			mUnlockCode = "Garbage";
		}

		public string LastError
		{
			get { return mLastError; }
			private set { mLastError = value; }
		}


		internal void OnStartup()
		{
			this.LastError = "";

			try
			{
				this.SchoolList = new List<string>();
				this.State = EduState.NotStarted;

				// Bad day for this User? 
				FetchSchools();
				if (!this.SchoolList.Any())
				{
					this.State = EduState.Disabled;
					this.LastError = "Unable to connect to the www.license-portal.example server for licensing.";
				}
				else if (!this.IsCurrentVersion())
					State = EduState.Disabled;
				else if (this.LoadEduFile())
				{
					// if either of these fail then we will need to register/unlock again.
					this.State = EduState.Registered;

					if (this.VerifyUnlockCode(mUnlockCode))
						this.State = ContinueEdu() ? EduState.Unlocked : EduState.Expired;				 
				}
				else if (!this.SchoolList.Any())
				{
					this.LastError = "Could not access school list from www.license-portal.example";
					this.State = EduState.Disabled;
				}

			}
			catch (Exception ex)
			{
				this.LastError = "Exception on startup: " + ex.Message;
			}
		}

		/// <summary>
		/// This user needs to register to receive an Edu license for free.
		/// </summary>
		internal bool Register(string school, string fullName, string email)
		{
			this.LastError = "";
			try
			{
				this.School = school;
				this.FullName = fullName;
				this.Email = email.ToLower();
				if (RegisterEdu())
				{
					this.ExpirationDate = SecureDate.Today.AddDays(90);
					this.CreateEduFile();
					return true;
				}
				else
					RemoveEdu();
			}
			catch (Exception ex)
			{
				CrashHandler.SilentCrashReport("Edu Register " + email, ex);
				State = EduState.NotStarted;
				var exceptionMessage = ex.InnerException?.Message ?? ex.Message;
				this.LastError = "Registration failed: " + exceptionMessage;
			}
			return false;
		}


		/// <summary>
		/// This user previously registered for a free Edu Solo/Express license and 
		/// has received an email with a valid unlock code.
		/// </summary>
		internal void Unlock(string unlockCode)
		{
			try
			{
				this.LastError = "";
				if (this.VerifyUnlockCode(unlockCode))
				{
					mUnlockCode = unlockCode;
					this.State = EduState.Unlocked;
					this.CreateEduFile();
				}
			}
			catch (Exception ex)
			{
				CrashHandler.SilentCrashReport("Edu Unlock", ex);
				State = EduState.NotStarted;
				var exceptionMessage = ex.InnerException?.Message ?? ex.Message;
				this.LastError = "Unlock failed: " + exceptionMessage;
			}
		}


		/// <summary>
		/// This is our means for removing Edu license for troubleshooting.
		/// Also, in case the user has a renewal and needs to be processed.
		/// </summary>
		internal void RemoveEdu()
		{
			try
			{
				File.Delete(EduFilePath);
			}
			catch
			{
			}
		}


		internal bool ShowLicenseInformationDialog()
		{
			EduLicenseInformationDialog dlg = new EduLicenseInformationDialog(this.ExpirationDate);
			var retValue = dlg.ShowDialog().GetValueOrDefault();
			return retValue;
		}

		#region Properties

		internal List<string> SchoolList
		{
			get { return mSchoolList; }
			private set { mSchoolList = value; }
		}


		/// <summary>
		/// EduState, the licensing state of this Edu Student
		/// This is driven by EduManager.OnStartup()
		/// </summary>
		internal EduState State
		{
			get { return mState; }
			private set { mState = value; }
		}

		/// <summary>
		/// The educational license returned by the server.
		/// </summary>
		internal IXRARIX.Core.Licensing.LicenseeResult Result
		{
			get { return mResult; }
			private set { mResult = value; }
		}


		/// <summary>
		/// How many days does this student have until their license expires?
		/// </summary>
		internal int DaysRemaining
		{
			get { return mDaysRemaining; }
			private set { mDaysRemaining = value; }
		}

		internal static bool RunningUnitTests
		{
			get { return mRunningUnitTests; }
			set { mRunningUnitTests = value; }
		}

		internal string FullName
		{
			get { return mFullName; }
			private set { mFullName = value; }
		}


		internal string School
		{
			get { return mSchool; }
			private set { mSchool = value; }
		}

		internal string Email
		{
			get { return mEmail; }
			private set { mEmail = value; }
		}

		internal DateTime ExpirationDate
		{
			get { return mExpirationDate; }
			private set { mExpirationDate = value; }
		}

		internal bool IsFaculty
		{
			get { return mMachine == "FACULTYMACHINE"; }
		}

		#endregion  // Properties


		#region Membership Variables

		string mLastError;

		List<string> mSchoolList;
		EduState mState;
		IXRARIX.Core.Licensing.LicenseeResult mResult;
		int mDaysRemaining;
		static bool mRunningUnitTests = false;
		string mFullName;
		string mSchool;
		string mEmail;
		DateTime mExpirationDate;
		IXRARIX.Core.Licensing.IXRARIXProduct mProduct;
		int mProductID;
		int mMajorVersion;
		string mMachine;
		DateTime mStopDate;
		string mUnlockCode;

		#endregion  // Membership Variables


		#region Private Methods

		/// <summary>
		/// Returns the name of this machine, at most 15 characters long.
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

			return machineName.Truncate(15);
		}


		/// <summary>
		/// Quick way to determine if we are running with Admin privilege.
		///
		/// See: http://stackoverflow.com/questions/4155116/
		/// how-do-i-check-if-a-user-has-admin-privileges
		/// </summary>
		public static bool IsAdministrator
		{
			get
			{
				bool admin = new
					 System.Security.Principal.WindowsPrincipal(
						  System.Security.Principal.WindowsIdentity.GetCurrent()).
						  IsInRole(
							   System.Security.Principal.WindowsBuiltInRole.Administrator);
				return admin;
			}
		}


		private string EduPath
		{
			get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"IXRARIX\License"); }
		}


		private string LicenseFile
		{ get { return SoloProducts.Name(this.mProduct) + "Edu.ok"; } }

		private string EduFilePath
		{ get { return System.IO.Path.Combine(this.EduPath, this.LicenseFile); } }

		private string AllUserPath
		{
			get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"IXRARIX\License"); }
		}

		private string AllUserEduFile
		{ get { return System.IO.Path.Combine(this.AllUserPath, this.LicenseFile); } }


		/// <summary>
		/// CreateEduFile() writes the encrypted Edu license file for this user,
		/// and for all users when a faculty administrator registers.
		/// </summary>
		private void CreateEduFile()
		{
			var code = string.Format("zfsAiTopWHb5qpHzFkgHP6p60lu5x0QAt6IZA1OS+{0}+{1:yyyyMMdd}+{2}+{3}+{4}+{5}+B1fNqUBELai0HiRP9BSK", this.Email, this.ExpirationDate, this.mMachine, this.mUnlockCode, this.FullName, this.School);
			var key = "<EDU_FILE_KEY>";
			SimpleEncrypt encryption = new SimpleEncrypt(key);
			var enc = encryption.Encode(code);
			Directory.CreateDirectory(this.EduPath);
			File.WriteAllText(this.EduFilePath, enc);

			if (this.IsFaculty && IsAdministrator)
			{
				Directory.CreateDirectory(this.AllUserPath);
				File.WriteAllText(this.AllUserEduFile, enc);
			}
		}


		/// <summary>
		///	LoadEduFile() read the file access path and verifies the machine name.
		/// </summary>
		private bool LoadEduFile()
		{
			this.CheckForLabSetup();

			if (File.Exists(this.EduFilePath))
			{
				var contents = File.ReadAllText(this.EduFilePath);

				var key = "<EDU_FILE_KEY>";
				SimpleEncrypt encryption = new SimpleEncrypt(key);
				var code = encryption.Decode(contents);

				var codeParts = code.Split('+');
				if (codeParts.Count() >= 7)
				{
					this.Email = codeParts[1];
					this.FullName = codeParts[5];
					this.School = codeParts[6];
					var expires = DateTime.ParseExact(codeParts[2], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
					string machine = codeParts[3];
					bool isFacultyMachine = machine == "FACULTYMACHINE";

					if (machine == this.mMachine || isFacultyMachine)
					{
						this.ExpirationDate = expires;
						this.mUnlockCode = codeParts[4];
						if(isFacultyMachine)
							mMachine = "FACULTYMACHINE";
					}
				
					return true;
				}

				this.RemoveEdu();  // kinda does the job..
			}

			return false;
		}

		/// <summary>
		/// Copies the all-users Edu license file that faculty set up on this
		/// machine, so that any user on this machine has access to IXRARIX.Edu.
		/// </summary>
		private void CheckForLabSetup()
		{
			try
			{
				if (!File.Exists(this.EduFilePath) && File.Exists(this.AllUserEduFile))
				{
					// we want to copy it lif it doesn't already exist for this user...
					Directory.CreateDirectory(this.EduPath);
					File.Copy(this.AllUserEduFile, this.EduFilePath);
				}
			}
			catch { }
		}

		/// <summary>
		/// Downloads the list of schools from the licensing server.
		/// </summary>
		private void FetchSchools()
		{
			try
			{
				using (var webClient = new WebClient())
				{
					webClient.Encoding = System.Text.Encoding.UTF8;
					var urlCode = $"https://www.license-portal.example/edu/schools";
					var output = webClient.DownloadString(urlCode);
					this.SchoolList = output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

				}
			}
			catch { }
		}


		/// <summary>
		/// Creates the token for the user's email, product, name and machine name
		/// that will be verified by the backend, edu/register.
		/// </summary>
		private string CreateRegisterToken()
		{
			var info = $"{Email}{this.mProductID.ToString()}{this.FullName}<EDU_REGISTER_SALT>{mMachine}";

			return IESMD5.Hash(info);
		}


		private string CreateUnlockResponseCode()
		{
			var info = $"{FullName}<EDU_UNLOCK_SALT>{mMachine}{Email}";

			return IESMD5.Hash(info).Substring(4, 11);
		}


		/// <summary>
		/// Verifies that the user entered a valid unlock code
		/// </summary>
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
			return IESMD5.Hash(Email + "<EDU_CONTINUE_SALT>" + mProductID.ToString() + mMachine);
		}


		/// <summary>
		/// Hashes together the MACHINE the EXPIRATION DATE  and EMAIL
		/// </summary>
		/// <returns></returns>
		private string CreateContinueResponseToken()
		{
			return IESMD5.Hash(this.mMachine + "<EDU_CONTINUE_RESPONSE_SALT>" + this.mExpirationDate.ToString("yyyyMMdd") + this.Email);
		}


		/// <summary>
		/// Registers this user with the server, returns true if registration was successful.
		/// </summary>
		private bool RegisterEdu()
		{
			using (var webClient = new WebClient())
			{
				var registerToken = this.CreateRegisterToken();
				var school = Uri.EscapeDataString(this.School);
				var name = Uri.EscapeDataString(this.FullName ?? "");
				var email = Uri.EscapeDataString(this.Email ?? "");
				var url = $"https://www.license-portal.example/edu/registerstudent?productId={this.mProductID}&school={school}&name={name}&email={email}&machine={this.mMachine}&token={registerToken}";
				this.LastError = webClient.DownloadString(url);

				if (this.LastError == "OK")
				{
					this.State = EduState.Registered;
					this.LastError = "";
					return true;
				}
				else if (this.LastError == "OK-Faculty")
				{
					this.State = EduState.Unlocked;   // forever
					mMachine = "FACULTYMACHINE";
					string unlockCode = CreateUnlockResponseCode();
					Unlock(unlockCode);  // this creates the Faculty License...
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Continues the edu-licens on this user
		/// </summary>
		private bool ContinueEdu()
		{

			using (var webClient = new WebClient())
			{

				var contToken = this.CreateContinueToken();
				var email = Uri.EscapeDataString(this.Email ?? "");

				var urlCode = $"https://www.license-portal.example/edu/continue?productID={this.mProductID}&email={email}&build={IXRARIX.Core.Licensing.Product.Information.BuildNumber}&machine={this.mMachine}&token={contToken}";
				var response = webClient.DownloadString(urlCode);
				var retVal = response.Split('-');
				if (retVal.Count() == 2)
				{
					this.ExpirationDate = DateTime.ParseExact(retVal[1], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
					this.DaysRemaining = ExpirationDate.Subtract(SecureDate.Today).Days;

					var contValidation = this.CreateContinueResponseToken();

					if (retVal[0] == contValidation)
					{
						if (this.DaysRemaining > 0)
						{
							// we have unlocked school-wide access!
							this.Result = new IXRARIX.Core.Licensing.LicenseeResult(IXRARIX.Core.Licensing.LicenseType.Educational, this.School, this.FullName, this.Email, 0,
																		this.ExpirationDate, false, Core.Licensing.ProductLevel.Advanced);
							return true;
						}
						else
							this.LastError = $"Your license expired {this.ExpirationDate.ToShortDateString()}. Please email 'edu-support@product-site.example' to confirm student status.";

						return false;
					}
					else
						this.LastError = "Licensing issue. Please restart to reset this system.";
					RemoveEdu();  // reset the ability to "Register" so we get a new edu file.
				}
				else
					this.LastError = response;
			}

			return false;
		}


		private bool IsCurrentVersion()
		{
			// See if this build is obsolete!

			try
			{
				using (var webClient = new WebClient())
				{
					var urlCode = $"https://www.license-portal.example/edu/version?soloProductId={this.mProductID}";
					var datestr = webClient.DownloadString(urlCode);
					if(Int32.TryParse(datestr, out int version))
					{
						if(this.mMajorVersion < version)
						{
							this.LastError = $"Version '{this.mMajorVersion}' is obsolete, please visit edu.product-site.example";
							return false;
						}
					}
					else
					{
						this.LastError = "Error parsing version number, please get latest update: edu.product-site.example";
					}
				}
			}
			catch
			{
				this.LastError = "Exception getting current version, please get the latest from edu.product-site.example";
			}

			bool isCurrentVersion = SecureDate.Today <= this.mStopDate;

			if (!isCurrentVersion)
				this.LastError = $"This version expired {this.mStopDate.ToShortDateString()}, get the latest from edu.product-site.example";

			return isCurrentVersion;
		}

		#endregion
	}
}

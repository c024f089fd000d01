using System;
using System.Windows;
using IXRARIX.Licensing;
using Solo;

namespace IXRARIX.Core.Licensing
{
	/// <summary>
	/// The licence check of the running <see cref="Product"/>: at start-up it looks for a licence
	/// and ends the program when there is none; once the main window shows, it tells the user about
	/// the licence; at exit it gives the licence back.
	/// </summary>
	public static class LicensingServices
	{
		#region Fields

		private static SoloLicense mCommercial;
		private static EduManager mEdu;
		private static FreeTrialManager mFreeTrial;

		#endregion

		#region Public Methods

		/// <summary>
		/// Looks for a licence (see <see cref="FindLicense"/>) and starts the push messages. With no
		/// licence it tells the user and ends the program.
		/// </summary>
		/// <param name="network">Look for the commercial licence on the licence server.</param>
		public static void CommercialStartup(bool network)
		{
			if (!FindLicense(network))
			{
				MessageBox.Show($"No licence of {Product.Information.Name} was found on this computer. {Product.Information.Name} will close.",
					Product.Information.Name, MessageBoxButton.OK, MessageBoxImage.Stop);
				Environment.Exit(-1);
			}
			PushCommunications.OnStartup();
		}

		/// <summary>
		/// Once the main window shows: the education licence's information, the days left of a free
		/// trial, and the latest push message.
		/// </summary>
		public static void ShowStartupUI(Window window)
		{
			string name = Product.Information.Name;
			if (LicenseeInformation.License == LicenseType.Educational)
			{
				mEdu.ShowLicenseInformationDialog();
			}
			else if (LicenseeInformation.License == LicenseType.FreeTrial)
			{
				MessageBox.Show(window, $"Your free trial of {name} ends in {mFreeTrial.DaysRemaining} days.", name);
			}
			if (!string.IsNullOrEmpty(PushCommunications.LastMessage))
			{
				MessageBox.Show(window, PushCommunications.LastMessage, name);
			}
		}

		/// <summary>
		/// Gives the commercial licence back.
		/// </summary>
		public static void OnExit()
		{
			if (mCommercial != null)
			{
				SoloLicensing.Release(mCommercial);
			}
			mCommercial = null;
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Looks for a commercial licence, then for the education and the free-trial licences that
		/// the managers keep in their files; the first one granted becomes the current licensee.
		/// </summary>
		/// <returns>Whether a licence was found.</returns>
		internal static bool FindLicense(bool network)
		{
			Product product = Product.Information;
			if (SoloLicensing.TryFindLicense(SoloProducts.ProductID(product.P), product.Code, product.MajorVersion, network, out mCommercial))
			{
				new LicenseeResult(LicenseType.Commercial, mCommercial.Company,
					mCommercial.Engineer, mCommercial.Email, mCommercial.LicenseID, mCommercial.Expires, mCommercial.IsNetwork, ProductLevel.Advanced);
				return true;
			}

			mEdu = new EduManager(product.P, product.MajorVersion, product.ReleaseDate.AddMonths(24));
			mEdu.OnStartup();
			if (mEdu.State == EduState.Unlocked)
			{
				return true;
			}

			mFreeTrial = new FreeTrialManager(product.P, product.MajorVersion, product.ReleaseDate);
			mFreeTrial.OnStartup();
			return mFreeTrial.State == FreeTrialState.Unlocked;
		}

		#endregion
	}
}

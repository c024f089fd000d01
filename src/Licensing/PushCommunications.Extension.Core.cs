using System;
using System.Net;
using IXRARIX.Core.Licensing;
using IXRARIX.UI.Utilities;

namespace IXRARIX.Licensing
{
	/// <summary>
	/// This class standardizes PUSH communications with our customer base, 
	/// either ANNUALLY around May 01, or at lower volume thoughout the year, for more information
	/// </summary>
	internal static class PushCommunications
	{
		public static void OnStartup()
		{
			CheckForMessage();
		}


		public static string LastMessage
		{
			get => PushCommunications.mLastMessage;
			private set => PushCommunications.mLastMessage = value;
		}

		public static DateTime LastDate
		{
			get => PushCommunications.mLastDate;
			private set => PushCommunications.mLastDate = value;
		}

		/// <summary>
		/// Used by PUSH button to avoid the same useless message over and over again (HOW ANNOYING!)
		/// </summary>
		public static void DismissMessage()
		{
			LastMessage = "";
			StoreMessage();
		}


		public static void SetUpdateMessage(string message)
		{
			if (string.IsNullOrEmpty(LastMessage))
			{
				LastMessage = message;
				LastDate = DateTime.Today;
				StoreMessage();
			}
		}

		public static bool HadRecentMessage()
		{
			TimeSpan elapsed = DateTime.Today.Date - LastDate;
			return(elapsed.TotalDays < 7);
		}


		#region Private Methods


		private static string LastMessageKey
		{
			get { return Core.Licensing.Product.Information.Name + "PushMessage"; }
		}


		private static string LastDateKey
		{
			get { return Core.Licensing.Product.Information.Name + "PushDate"; }
		}


		/// <summary>
		/// Loads the saved message and fetches a new one when none is recent.
		/// The message is cleared once this build is installed.
		/// </summary>
		private static void CheckForMessage()
		{
			try
			{
				LoadSavedMessage();

				if (!HadRecentMessage())
					FetchNewMessage();

				if (LastMessage != null && LastMessage.Contains(Product.Information.BuildNumber))  // clear the message if we've updated to this release
					LastMessage = "";
			}
			catch (Exception e)
			{
				var exceptionMessage = e.InnerException?.Message ?? e.Message;
				Core.Utility.Log.Warning("PushCommunications.CheckForMessage() threw: " + exceptionMessage);
			}
		}


		private static void StoreMessage()
		{
			using (var reg = new IXRARIX.UI.Utilities.SimpleRegistry(@"Software\IXRARIX", SimpleRegistry.Base.HKCU))
			{
				reg.SetString(LastMessageKey, LastMessage ?? "");
				reg.SetString(LastDateKey, LastDate.ToShortDateString());
			}
		}

		/// <summary>
		/// Downloads the current message for this product, license and build.
		/// </summary>
		private static void FetchNewMessage()
		{
			
			Product product = Product.Information;
			int p = (int)product.P;
			int lt = (int)LicenseeInformation.License;
			int id = LicenseeInformation.LicenseID;
			string v = product.BuildNumber;
			string code = IESMD5.Hash($"{v} {lt} {id} {p} <PUSH_SALT>");

			string url = $"{mBaseURL}?p={p}&lt={lt}&id={id}&b={v}&code={code}";
			using (var webClient = new WebClient())
			{
				var output = webClient.DownloadString(url);
				if (String.Compare(output, LastMessage) != 0)  // they're different...
				{
					LastMessage = output;
					LastDate = DateTime.Today;
					StoreMessage();
				}
			}
		}

				
		private static void LoadSavedMessage()
		  {
			  LastMessage = "";

			using(var registry = new IXRARIX.UI.Utilities.SimpleRegistry(@"Software\IXRARIX", SimpleRegistry.Base.HKCU))
			  {
				string date = registry.GetString(LastDateKey);
				if (!string.IsNullOrEmpty(date))
				{
					DateTime lastDate;
					if (DateTime.TryParse(date, out lastDate))
					{
						LastDate = lastDate;
						if (HadRecentMessage())
							LastMessage = registry.GetString(LastMessageKey);
					}
				}
			}
		  }

		#endregion  // Private Methods

		#region Membership Variables

		static string		mLastMessage;
		static DateTime mLastDate;

		const string mBaseURL = "https://www.license-portal.example/marketing/pushcommunications";

		#endregion

	}
}

/*
 * A static bridge for app rating: it reads the app's title and version from the manifest once,
 * opens the store page for an app ID, and shows a three-button rating prompt. PromptDismiss stores
 * the chosen answer in a shared static field, and PollResult hands each answer out once, then
 * resets it to None.
 */
using Microsoft.Phone.Tasks;
using System;
using System.Linq;
using System.Xml.Linq;

namespace UniRateWP {
	public static class ApplicationInfo {
		const string AppManifestName = "WMAppManifest.xml";
		const string AppNodeName = "App";
		
		public static string Title { get; private set; }
		public static string Version { get; private set; }
		

		/// <summary>
		/// Any failure while loading or reading leaves any property not yet assigned as null.
		/// </summary>
		static ApplicationInfo() {
			try {
				var appManifest = XElement.Load(AppManifestName);
				var appElement = appManifest
					.Descendants(AppNodeName)
					.SingleOrDefault();

				Title = appElement.Attribute("Title").Value;
				Version = appElement.Attribute("Version").Value;
			} catch(Exception) {
			}
		}
	}

	public class Interface {

		public static UniRatePromptResult result;

		public static void Log(string msg) {
			Console.WriteLine(msg);
		}

		public static void OpenWPMarket(string appID) {
			new MarketplaceDetailTask { ContentIdentifier = appID }.Show();
		}

		public static void ShowPrompt(string aTitle, string aMsg, string aRateTitle, string aCanceltitle, string aRemindTitle) {
			var messageBox = new UniRateMessageBox(aTitle, aMsg, aRateTitle, aCanceltitle, aRemindTitle);
			messageBox.Dismissed += PromptDismiss;
			messageBox.Show();
        }


		static void PromptDismiss(object sender, UniRateEventArgs e) {
		result = e.Result;
		}

		public static UniRatePromptResult PollResult() {
			var res = UniRatePromptResult.None;

			// After a dismissal, one call gets the answer and later calls get None until the next
			// dismissal.
			if (result != UniRatePromptResult.None) {
				res = result;
				result = UniRatePromptResult.None;
				}

			return res;
		}

		public static string GetAppName() {
            return ApplicationInfo.Title;
        }

        public static string GetAppVersion() {
            return ApplicationInfo.Version;
        }
		
	}
}

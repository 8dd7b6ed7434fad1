/*
 * Shows the login and account-upgrade popups and the scene changes that IxdalorHelper uses. The
 * constructor fills a table of popup texts that the Show methods read by key. The error texts are
 * fixed English, while the upgrade texts come from LocalizationManager at construction time, so
 * they reflect the language active then. Every popup except the plain upgrade one sets
 * PopupManager.highDepthPopup before it is shown.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IxdalorTools {
	public class GGGIxdalorLoginUI {
		/// <summary>
		/// Lookups use the indexer, so any key used by a Show method must be added in the
		/// constructor, or a KeyNotFoundException is thrown.
		/// </summary>
		Dictionary<string, string> textStrings;
		 

		public GGGIxdalorLoginUI () {
			textStrings = new Dictionary<string, string>();
			textStrings.Add("ui_login_error_title", "ERROR");
			textStrings.Add("ui_login_error_description", "There was an error in the login process.");
			textStrings.Add("ui_need_upgrade_title", Singleton<LocalizationManager>.instance.Get("ui_need_upgrade_title"));
			textStrings.Add("ui_need_upgrade_description", Singleton<LocalizationManager>.instance.Get("ui_need_upgrade_description"));
			textStrings.Add("ui_upgrade_fail_title", Singleton<LocalizationManager>.instance.Get("ui_upgrade_fail_title"));
			textStrings.Add("ui_upgrade_fail_description", Singleton<LocalizationManager>.instance.Get("ui_upgrade_fail_description"));
			textStrings.Add("ui_upgrade_success_title", Singleton<LocalizationManager>.instance.Get("ui_upgrade_success_title"));
			textStrings.Add("ui_upgrade_success_description", Singleton<LocalizationManager>.instance.Get("ui_upgrade_success_description"));
			textStrings.Add("ui_login_app_fb_denied_description", "You have denied Go Go Ghost authorization for Facebook login.");
		}

		/// <summary>
		/// cb runs when the OK button is pressed; a null cb just closes the popup.
		/// </summary>
		public void ShowConnectionErrorPopup (System.Action cb) {
			PopupManager.highDepthPopup = true;
			PopupManager.ShowPopup(PopupDataModel.Ok(textStrings["ui_login_error_title"], textStrings["ui_login_error_description"], () => {
				if(cb != null) {
					cb();
				}
			}));
		}

		public void ShowAppDeniedPopup (System.Action cb) {
			PopupManager.highDepthPopup = true;
			PopupManager.ShowPopup(PopupDataModel.Ok(textStrings["ui_login_error_title"], textStrings["ui_login_app_fb_denied_description"], () => {
				if(cb != null) {
					cb();
				}
			}));
		}

		/// <summary>
		/// Opens the upgrade account scene as a popup with empty popup data.
		/// </summary>
		public void ShowUpgradePopup () {
			PopupManager.ShowPopup(new PopupDataModel(), LoadingManager.Scene.UpgradeAccountScene);
		}

		public void ShowUpgradeUserConfirmationPopup () {
			PopupManager.highDepthPopup = true;
			// Yes leads on to the upgrade popup; No is null and only closes this one.
			PopupManager.ShowPopup(PopupDataModel.NoYes(textStrings["ui_need_upgrade_title"], textStrings["ui_need_upgrade_description"], 
			() => {
					ShowUpgradePopup();
			},
			null
			));
		}

		public void ShowUpgradeConflictPopup () {
			PopupManager.highDepthPopup = true;
			PopupManager.ShowPopup(PopupDataModel.Ok(textStrings["ui_upgrade_fail_title"], textStrings["ui_upgrade_fail_description"]));
		}

		public void ShowUpgradeUserSuccessPopup () {
			PopupManager.highDepthPopup = true;
			PopupManager.ShowPopup(PopupDataModel.Ok(textStrings["ui_upgrade_success_title"], textStrings["ui_upgrade_success_description"], () => {
			}));
		}

		public void LogoutBehaviour () {
			// Logging out quits the application rather than returning to a login screen.
			QuitUtility.Quit("Ixdalor Logout");
		}

		public void ShowLoginScene () {
			// Additive loading keeps the current scene loaded underneath the login scene.
			Application.LoadLevelAdditive(LoadingManager.Scene.LoginScene.ToString());
		}
	}
}

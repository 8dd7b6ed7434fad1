/*
 * Manages the player's Ixdalor session: guest, Ixdalor or Facebook login, restoring an earlier
 * session, upgrading or linking a guest account, and logout. Each login sends parallel key and
 * value lists that include LOGIN_TYPE to executeLoginWithParams. A successful reply fetches the
 * current user before loggedIn becomes true, so CurrentUser is set whenever LoggedIn is. Facebook
 * flows first collect extra keys through FacebookHelper. Upgrade flows keep their callback in a
 * field that the shared success handler runs once and clears. Failures are shown through
 * GGGIxdalorLoginUI popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace IxdalorTools {
	/// <summary>
	/// Lazily created singleton. The private constructor makes Instance the only entry, so the
	/// Ixdalor notification listeners are registered once.
	/// </summary>
	public class IxdalorHelper {
		/// <summary>
		/// Holds the callback of the most recent upgrade or link request; a newer request
		/// overwrites it. It is run and cleared only when an upgrade succeeds.
		/// </summary>
		private System.Action upgradeAccountCallback;
		
		public enum ResponseType{
			Success,
			Fail,
			Error
		}

		static IxdalorHelper _instance = null;

		public static IxdalorHelper Instance{
			get{ if(_instance == null) {_instance = new IxdalorHelper();} return _instance;}
		}

		GGGIxdalorLoginUI uiFeedback;

		private IxdalorHelper () {
			loggedIn = false;
			uiFeedback = new GGGIxdalorLoginUI();
			InitializeNotificationListeners();
		}

		public delegate void IxdalorUIVisibleEventHandler (bool enable);
		/// <summary>
		/// Raised with the visibility flag from each IxdalorUIVisible notification; a null
		/// notification is reported as hidden.
		/// </summary>
		public event IxdalorUIVisibleEventHandler OnIxdalorUIVisibleEventChanged;

		public Ixdalor.User CurrentUser {
			get {
				return currentUser;
			}
		}

		bool loggedIn;
		public bool LoggedIn {
			get {
				return loggedIn;
			}
		}

		Ixdalor.User currentUser = null;

		void InitializeNotificationListeners () {
			Ixdalor.Auth.UserLogout += (Ixdalor.Auth.UserLogoutNotification notification) => {
			};
			Ixdalor.Auth.UserGradeUpgrade += (Ixdalor.Auth.UserGradeUpgradeNotification notification) => {
			};
			Ixdalor.Ixdalor.IxdalorUIVisible += (Ixdalor.Ixdalor.IxdalorUIVisibleNotification notification) => {
				bool uiVisible = false;
				if (notification != null) {
					uiVisible = notification.visible;
				}
				if (OnIxdalorUIVisibleEventChanged != null) {
					OnIxdalorUIVisibleEventChanged(uiVisible);
				}
			};
		}

		/// <summary>
		/// Yields one frame at a time until loggedIn turns true, so the coroutine finishes only
		/// after a successful session restore and user fetch. Cancel and error leave it waiting.
		/// </summary>
		public System.Collections.IEnumerator Login () {
			ReestablishSession();
			while (!Instance.LoggedIn) {
				yield return 0;
			}
		}

		public void ReestablishSession () {
			ExecuteIxdalorLogin("establish_session", ReestablishSessionHandler);
		}

		public void LogIntoIxdalorWithFacebook (System.Action<bool> callback) {
			LoginIntoFacebookAndGetParameters((keys, values, success)=>{
				if(!success){
					if(callback!=null) {
						callback(false);
					}
					return;
				}
				keys.Add("LOGIN_TYPE");
				values.Add("facebook");
				Ixdalor.SocialService.executeLoginWithParams(keys, values, (Ixdalor.CancelableAPIStatus status, Ixdalor.Error error) => {
					LoginHandler(status, error, callback);				
				});
			});
		}

		public void LoginAsGuest (System.Action<bool> callback) {
			ExecuteIxdalorLogin("guest", (Ixdalor.CancelableAPIStatus status, Ixdalor.Error error) => {
				LoginHandler(status, error, callback);
			});
		}

		public void LoginWithIxdalor (System.Action<bool> callback) {
			ExecuteIxdalorLogin("ixdalor", (Ixdalor.CancelableAPIStatus status, Ixdalor.Error error) => {
				LoginHandler(status, error, callback);
			});
		}

		/// <summary>
		/// Error shows a popup whose button starts Login again on ToolManager. Success marks the
		/// session logged in only after the user is fetched. Cancel clears the flag and shows the
		/// login scene.
		/// </summary>
		public void ReestablishSessionHandler (Ixdalor.CancelableAPIStatus status, Ixdalor.Error error) {
			Log.Warning("IxdalorHelper.ReestablishSessionHandler: " + status.ToString());
			switch (status) {
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusError:				
				uiFeedback.ShowConnectionErrorPopup(()=>{
					Singleton<ToolManager>.instance.StartCoroutine(Login());
				});
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusSuccess:
				CollectUserInfo(() => {
					loggedIn = true;
				});
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusCancel:
				loggedIn = false;
				uiFeedback.ShowLoginScene();
				break;
			}
		}
        /// <summary>
        /// callback(false) on error runs only after the error popup is dismissed. callback(true)
        /// runs only after CollectUserInfo has stored the user. Cancel reports false at once.
        /// </summary>
        void LoginHandler(Ixdalor.CancelableAPIStatus status, Ixdalor.Error error, System.Action<bool> callback) {
			switch (status) {
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusError:				
				uiFeedback.ShowConnectionErrorPopup(()=>{
					if(callback!=null) {
						callback(false);
					}
				});
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusSuccess:
				CollectUserInfo(() => {
					loggedIn = true;
					if(callback!=null) {
						callback(true);
					}
				});
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusCancel:
				loggedIn = false;
				if(callback!=null) {
					callback(false);
				}
				break;
			}
		}

		/// <summary>
		/// Builds one-entry parallel lists, for example LOGIN_TYPE paired with "guest".
		/// </summary>
		void ExecuteIxdalorLogin(string loginType, Ixdalor.SocialService.executeLoginWithParams_onCompleteCallback callback){
			var keys = new System.Collections.Generic.List<string>();
			var values = new System.Collections.Generic.List<string>();
			keys.Add("LOGIN_TYPE");
			values.Add(loginType);
			Ixdalor.SocialService.executeLoginWithParams (keys, values, callback);
		}

		void CollectUserInfo (System.Action callback) {
			// On an error the popup's button fetches the user again; callback runs once it is stored.
			Ixdalor.People.getCurrentUser((Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, Ixdalor.User currentUser) => {
				if (status == Ixdalor.SimpleAPIStatus.SimpleAPIStatusError) {
					uiFeedback.ShowConnectionErrorPopup(() => CollectUserInfo(callback));
					return;
				}
				this.currentUser = currentUser;
				callback();
			});
		}

		/// <summary>
		/// On any failure cb gets null lists and false, so callers must check success before
		/// touching the lists. On success the keys are FACEBOOK_TOKEN first, then the profile keys
		/// from FacebookHelper, then FACEBOOK_ID when userId is set. For example: FACEBOOK_TOKEN,
		/// PHOTO, BIRTHDAY, FIRST_NAME, LAST_NAME, FACEBOOK_ID.
		/// </summary>
		void LoginIntoFacebookAndGetParameters(System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<string>, bool> cb){
			FacebookHelper.Instance.EstablishFacebookSession((SocialManager.ResponseServerType facebookConnectionType)=>{
				if(facebookConnectionType == SocialManager.ResponseServerType.ErrorConnection || facebookConnectionType == SocialManager.ResponseServerType.Fail){
					uiFeedback.ShowConnectionErrorPopup(null);
					Log.Error("IxdalorHelper.LoginIntoFacebookAndGetParameters: " + facebookConnectionType.ToString());
					cb(null, null, false); 
				} else if(facebookConnectionType == SocialManager.ResponseServerType.Cancel){
					Log.Warning("IxdalorHelper.LoginIntoFacebookAndGetParameters: " + facebookConnectionType.ToString());
					cb(null, null, false); 
				} else  if(facebookConnectionType == SocialManager.ResponseServerType.UserDeniedApp){
					uiFeedback.ShowAppDeniedPopup(null);
					Log.Warning("IxdalorHelper.LoginIntoFacebookAndGetParameters: " + facebookConnectionType.ToString());
					cb(null, null, false); 
				} else {
					var keys = new System.Collections.Generic.List<string>();
					var values = new System.Collections.Generic.List<string>();
					keys.Add("FACEBOOK_TOKEN");
					values.Add(Facebook.instance.accessToken);
					// If Facebook reports itself disconnected here,
					// GetIxdalorDetailsForCurrentUser returns early and cb is never called.
					FacebookHelper.Instance.GetIxdalorDetailsForCurrentUser((fbKeys, fbValues)=>{
						keys.AddRange(fbKeys);
						values.AddRange(fbValues);
						if(FacebookHelper.userId != null){
							keys.Add("FACEBOOK_ID");
							values.Add(FacebookHelper.userId);
						}
						cb(keys, values, true);
					});				
				}
			});
		}

		/// <summary>
		/// CurrentUser must already be set by a successful login or upgrade. Grade 2 or higher
		/// counts as registered.
		/// </summary>
		public bool IsRegisteredUser () {
			return Instance.CurrentUser.grade >= 2;
		}		

		/// <summary>
		/// True only for a user of grade 2 or higher who is not connected to Facebook.
		/// </summary>
		public bool ThisIsAIxdalorUserNotAFacebook () {
			return Instance.CurrentUser.grade >= 2 && !Singleton<SocialManager>.instance.IsFacebookConnected();
		}

		public bool VerifyRegisteredUser () {
			if (!IsRegisteredUser()) {
				// The confirmation popup lets the player go on to the upgrade screen; the caller
				// gets false either way.
				uiFeedback.ShowUpgradeUserConfirmationPopup();
				return false;
			} else {
				return true;
			}
		}

		public void CheckSocialAccount(System.Action<ResponseType> cb)
		{
			// Success when the account keys contain "facebookId"; Error when the request fails.
			Ixdalor.SocialService.getSocialAccount((Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, System.Collections.Generic.List<string>ixdalorAccountKeys, System.Collections.Generic.List<string>ixdalorAccountValues) => {
				switch(status){
					case Ixdalor.SimpleAPIStatus.SimpleAPIStatusError:
						cb(ResponseType.Error);
						break;
					case Ixdalor.SimpleAPIStatus.SimpleAPIStatusSuccess:
						for(int i=0; i<ixdalorAccountKeys.Count; i++){
						}
						if(ixdalorAccountKeys.Contains("facebookId")){
							cb(ResponseType.Success);
						}else{
							// Fail means the request succeeded but no key named facebookId came
							// back.
							cb(ResponseType.Fail);
						}
						break;
				}
			});
		}

		/// <summary>
		/// A Facebook failure returns without calling callback. Otherwise callback runs from the
		/// success handler, once the upgrade succeeded.
		/// </summary>
		public void UpgradeGuestUserWithFacebook (System.Action callback) {
			LoginIntoFacebookAndGetParameters((keys, values, success)=>{
				if(!success){
					return;
				}
				// The upgrade type is appended after the Facebook login parameters, so the request
				// carries both.
				keys.Add("UPGRADE_TYPE");
				values.Add("facebook");
				// Stored before the request so the shared success handler can run it later.
				upgradeAccountCallback = callback;
				Ixdalor.Auth.executeUserUpgradeWithParams (keys, values, UpgradeGuestUserHandlerFromFacebook);
			});
		}

		public void LinkGuestUserWithFacebook (System.Action callback) {
			LoginIntoFacebookAndGetParameters((keys, values, success)=>{
				if(!success){
					return;
				}
				keys.Add("SOCIAL_ACCOUNT_TYPE");
				values.Add("facebook");
				upgradeAccountCallback = callback;
				// The result goes to LinkGuestUserHandlerFromFacebook, which has an empty body.
				Ixdalor.SocialService.syncSocialAccountWithParams (keys, values, LinkGuestUserHandlerFromFacebook);
				// callback runs as soon as the sync request is issued, without waiting for its
				// result.
				if(callback!=null) {
					callback();
				}else{
				}
			});
		}

		/// <summary>
		/// Sends only UPGRADE_TYPE, with no Facebook data; the result goes to the shared handler
		/// with fromFacebook false.
		/// </summary>
		public void UpgradeGuestUserWithIxdalor (System.Action callback) {
			System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
			keys.Add("UPGRADE_TYPE");
			values.Add("ixdalor");
			upgradeAccountCallback = callback;
			Ixdalor.Auth.executeUserUpgradeWithParams (keys, values, UpgradeGuestUserHandlerFromIxdalor);
		}
		
		void LinkGuestUserHandlerFromFacebook(Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, System.Collections.Generic.List<string>ixdalorAccountKeys, System.Collections.Generic.List<string> ixdalorAccountValues){
		}

		void UpgradeGuestUserHandlerFromFacebook(Ixdalor.CancelableAPIStatus status, Ixdalor.Error error){
			// The flag makes a cancelled Facebook upgrade show the conflict popup; a cancelled
			// Ixdalor upgrade shows nothing.
			UpgradeGuestUserHandler(status, error, true);
		}
		
		void UpgradeGuestUserHandlerFromIxdalor(Ixdalor.CancelableAPIStatus status, Ixdalor.Error error){
			UpgradeGuestUserHandler(status, error, false);
		}

		/// <summary>
		/// On error or cancel the stored callback is kept and not run. On success the user is
		/// fetched again so its new grade is seen. Then the success popup is shown, the session is
		/// marked logged in, and the stored callback runs once and is cleared.
		/// </summary>
		void UpgradeGuestUserHandler (Ixdalor.CancelableAPIStatus status, Ixdalor.Error error, bool fromFacebook) {
			switch (status) {
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusError:
				uiFeedback.ShowConnectionErrorPopup(null);
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusCancel:
				if (fromFacebook) {
					uiFeedback.ShowUpgradeConflictPopup();
				} else {
				}
				break;
			case Ixdalor.CancelableAPIStatus.CancelableAPIStatusSuccess:
				CollectUserInfo(() => {
					uiFeedback.ShowUpgradeUserSuccessPopup();
					loggedIn = true;
					if(upgradeAccountCallback != null){
						upgradeAccountCallback();
						upgradeAccountCallback = null;
					}	
				});
				break;
			}
		}

		public void Logout () {
			Ixdalor.SocialService.executeLogout (LogoutHandler);
		}

		/// <summary>
		/// Success clears loggedIn, logs out of Facebook and then quits the application. On error a
		/// popup is shown and the session flag is left unchanged.
		/// </summary>
		void LogoutHandler (Ixdalor.SimpleAPIStatus status, Ixdalor.Error error) {
			switch (status) {
			case Ixdalor.SimpleAPIStatus.SimpleAPIStatusError:
				uiFeedback.ShowConnectionErrorPopup(null);
				break;
			case Ixdalor.SimpleAPIStatus.SimpleAPIStatusSuccess:
				loggedIn = false;
				FacebookHelper.Instance.Logout();
				uiFeedback.LogoutBehaviour();
				break;
			}
		}
	}
}

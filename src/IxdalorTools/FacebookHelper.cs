/*
 * Connects the game's Facebook login to the Ixdalor login parameters. EstablishFacebookSession
 * subscribes the caller to SocialManager's login event and starts the Facebook login. Once
 * connected, GetIxdalorDetailsForCurrentUser reads the user's profile and turns it into two lists
 * of Ixdalor key names and values. The Facebook id is also kept in the static userId, which
 * IxdalorHelper reads when it builds its login parameters.
 */
using UnityEngine;

namespace IxdalorTools {
	/// <summary>
	/// Lazily created singleton that drives Facebook login and profile lookup through SocialManager
	/// to build the Ixdalor login parameters.
	/// </summary>
	public class FacebookHelper {

		static FacebookHelper _instance = null;
		
		public static FacebookHelper Instance{
			get{ if(_instance == null) {_instance = new FacebookHelper();} return _instance;}
		}
		
		public static string userId = null;

		public void EstablishFacebookSession(System.Action<SocialManager.ResponseServerType> callback){			
			// The callback is added to the login event and is not removed here, so each call adds
			// one more subscriber.
			Singleton<SocialManager>.instance.loginSucess += callback;
			Singleton<SocialManager>.instance.FacebookLogin();
		}
			
		public void GetIxdalorDetailsForCurrentUser(System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<string>> callback){
			// When Facebook is not connected, the method only logs and returns, so callback is
			// never called.
			if(!Singleton<SocialApiAdapter>.instance.IsFacebookConnected()){
				Debug.LogError("FacebookHelper::GetCurrentUser error: user is not logged in to Facebook");				
				return;
			}
			string[] attributes = {"id", "birthday", "first_name", "last_name"};
			Singleton<SocialManager>.instance.GetOwnFacebookInfo(attributes, (SocialManager.SocialDataModel socialDataModel)=>{
				System.Collections.Generic.List<string> ixdalorVariablesNames = new System.Collections.Generic.List<string>();
				System.Collections.Generic.List<string> ixdalorVariablesValues = new System.Collections.Generic.List<string>();
				
				System.Collections.Generic.Dictionary<string, object> ixdalorInfo = socialDataModel.infoDictionary;
				// Stored before the loop so callers can read it as soon as callback runs; the id
				// must be present in the profile data.
				userId = ixdalorInfo["id"].ToString();

				// The two lists stay parallel: each case adds one name and one value at the same
				// index. The order follows the dictionary's enumeration, and unrequested keys are
				// skipped.
				foreach(var entry in ixdalorInfo) {
				    switch(entry.Key){
					    case "id":
						// The id is not sent as such; it becomes a profile picture URL under the
						// PHOTO key.
						ixdalorVariablesNames.Add("PHOTO");
						string photoURL = "https://graph.facebook.com/" + ixdalorInfo["id"] + "/picture";
						ixdalorVariablesValues.Add(photoURL);
						break;
						case "birthday":
						ixdalorVariablesNames.Add("BIRTHDAY");
						ixdalorVariablesValues.Add((string)entry.Value);
						break;
						case "first_name":
						ixdalorVariablesNames.Add("FIRST_NAME");
						ixdalorVariablesValues.Add((string)entry.Value);
						break;
						case "last_name":
						ixdalorVariablesNames.Add("LAST_NAME");
						ixdalorVariablesValues.Add((string)entry.Value);
						break;
						default:
						break;
					}
				}
				callback(ixdalorVariablesNames, ixdalorVariablesValues);
			});
		}
		
		void OnApplicationPause(bool pause){
			if(!pause){
				Time.timeScale = 0f;
			}else{
				Time.timeScale = 1f;
			}
		}

		public void Logout () {
			Singleton<SocialApiAdapter>.instance.FacebookLogout();
		}
	}
}

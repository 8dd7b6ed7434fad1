/*
 * Sends the game's server calls one at a time and handles login, data-model and level downloads
 * around them. Public calls build a request through SignedRequest or BaseRequest and hand it to
 * QueueRequest. QueueRequest sends it at once when nothing is in flight, or parks it in
 * requestQueue. Each response is sorted by error code in BaseRequest, which usually calls the
 * caller's callback and then ProcessNextRequest to send the next queued request. Connect drives
 * login through ConnectWithRetry and ConnectCoroutine, which fill Session and the user profile and
 * finally set the state to Connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using LitJson;

public class SessionManager : Singleton<SessionManager>
{
	/// <summary>
	/// Values sent as the "shop" field of a purchase body by Buy; SHOP_ENERGY is also the key
	/// ParseEnergy reads from a run-start response.
	/// </summary>
	private const string SHOP_MOUNT		= "mount";
	private const string SHOP_ITEM		= "item";
	private const string SHOP_GACHA		= "gacha";
	private const string SHOP_ENERGY	= "energy";
	private const string SHOP_GOLD		= "gold";
	
	/// <summary>
	/// Buy picks CURRENCY_GOLD when no transaction id is given and CURRENCY_DIAMONDS otherwise; the
	/// constant names do not match the strings they hold.
	/// </summary>
	private const string CURRENCY_GOLD		= "gems";
	private const string CURRENCY_DIAMONDS	= "diamonds";


	/// <summary>
	/// Reported through ConnectionEvent by SetConnectedState; the code here only ever sets
	/// Connecting and Connected.
	/// </summary>
	public enum ConnectedState
	{
		Offline,
		Connecting,
		Connected,
		Tutorial
	}

	public delegate void ConnectionCallback( ConnectedState connectedState );

	public static int LOGIN_RETRIES_MAX = 5;

	/// <summary>
	/// Incremented each time BaseRequest builds a request and reset to zero by any response without
	/// an error; nothing here reads it.
	/// </summary>
	private int retries = 0;
	/// <summary>
	/// Shared flag for the whole connect sequence: cleared before each attempt, set by any failing
	/// step, and checked after every wait so the coroutine can stop early.
	/// </summary>
	private bool connectionError = false;
		
	public event ConnectionCallback ConnectionEvent;
		
	/// <summary>
	/// Starts at Connecting, so the first SetConnectedState(Connecting) in Connect matches it and
	/// raises no event.
	/// </summary>
	private ConnectedState _connectedState = ConnectedState.Connecting;
	/// <summary>
	/// Requests waiting behind currentRequest, sent in FIFO order by ProcessNextRequest.
	/// </summary>
	private Queue<NetworkQueue.Request> requestQueue = new Queue< NetworkQueue.Request >();
	/// <summary>
	/// The one request handed to NetworkQueue and not yet finished; null means QueueRequest may
	/// send the next request straight away.
	/// </summary>
	private NetworkQueue.Request currentRequest;
	
	private int spinnerId = -1;
	
	public void ReportAnalytics(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// Uses fatalOnError false and skipError true, so a failed report only advances the queue
		// and this callback is not run for it.
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST", "/analytics/report", data, 3, false, true, (response, json) => {
			if (response.error != null)
			{
				Log.Error("SessionManager.ReportAnalytics error: " + response.error);
			}
			if (json != null) {
				bool success = json.GetBoolean("success");
			}
			
			if(cb != null) {
				cb(response, json);
			}
		});
		
		QueueRequest(request);		
	}
	
	private delegate void IntermediateCallback(ServerUtilities.BaseResponse response, JsonObject json);
	
	/// <summary>
	/// Default form used by most callers: a loading delay of 3, fatalOnError true and skipError
	/// false.
	/// </summary>
	private NetworkQueue.Request SignedRequest<ResponseType>(string requestMethod, string endpoint, JsonObject body, IntermediateCallback cb) 
		where ResponseType : ServerUtilities.BaseResponse, new()
	{
		return SignedRequest<ResponseType>(requestMethod, endpoint, body, 3f, true, false, cb);
	}
	
	private NetworkQueue.Request SignedRequest<ResponseType>(string requestMethod, string endpoint, JsonObject body, 
															 float showLoadingPopupDelay, IntermediateCallback cb) where ResponseType : ServerUtilities.BaseResponse, new()
	{
		return SignedRequest<ResponseType>(requestMethod, endpoint, body, showLoadingPopupDelay, true, false, cb);
	}
	
	private NetworkQueue.Request SignedRequest<ResponseType>(string requestMethod, string endpoint, JsonObject body, 
															 float showLoadingPopupDelay, bool fatalOnError, bool skipError, IntermediateCallback cb) where ResponseType : ServerUtilities.BaseResponse, new()
	{
		// The server receives {"content": "<inner JSON as a string>", "hash": "<hex SHA-1>"}
		// rather than the raw body.
		JsonObject wrapperBody = new JsonObject();
		
		string innerBody = body.ToJson();
		// The hash covers the exact serialized text plus a fixed suffix, so the content string
		// sent must be the same text that was hashed.
		string request = innerBody + "SIGNING_SALT_PLACEHOLDER";
		string signature = HashUtility.SHA1(request);
		
		
		wrapperBody["content"] = innerBody;
		wrapperBody["hash"] = signature;
		
		// The signed wrapper then goes through the same queueing and error handling as an unsigned
		// request.
		return this.BaseRequest<ResponseType>(requestMethod, endpoint, wrapperBody.ToJson(), showLoadingPopupDelay, fatalOnError, skipError, cb);
	}
	
	/// <summary>
	/// Unsigned form with the same defaults as the short SignedRequest overload: delay 3, fatal on
	/// error, errors not skipped.
	/// </summary>
	private NetworkQueue.Request BaseRequest<ResponseType>(string requestMethod, string endpoint, string body, IntermediateCallback cb) 
		where ResponseType : ServerUtilities.BaseResponse, new()
	{
		return BaseRequest<ResponseType>(requestMethod, endpoint, body, 3f, true, false, cb);
	}
	
	private NetworkQueue.Request BaseRequest<ResponseType>(string requestMethod, string endpoint, string body, 
														   float showLoadingPopupDelay, IntermediateCallback cb) where ResponseType : ServerUtilities.BaseResponse, new()
	{
		return BaseRequest<ResponseType>(requestMethod, endpoint, body, showLoadingPopupDelay, true, false, cb);
	}
	
	/// <summary>
	/// Builds the request and attaches the response handler, but does not send it; every caller
	/// passes the result to QueueRequest.
	/// </summary>
	private NetworkQueue.Request BaseRequest<ResponseType>(string requestMethod, string endpoint, string body, float showLoadingPopupDelay, 
														   bool fatalOnError, bool skipError, IntermediateCallback cb) where ResponseType : ServerUtilities.BaseResponse, new()
	{
		retries++;
		// AppConfig.Server is the base address, so endpoint must start with "/".
		string url = AppConfig.Server + endpoint;
		NetworkQueue.Request request = new NetworkQueue.Request(url, requestMethod);
		request.showLoadingPopupDelay = showLoadingPopupDelay;
		request.body = body;
		// The request is tied to AppConfig.publicKey for checking the server's certificate.
		request.VerifyServerCert(AppConfig.publicKey);
		// ResponseType is created fresh for each response, so a retried request parses into a new
		// object.
		request.Callback(delegate(NetworkQueue.Response res) {
			ResponseType response = new ResponseType();
			
			
			// The parsed body arrives as json, and response.error picks the branch; the branches
			// that do not call ProcessNextRequest leave currentRequest set, so queued requests
			// stay blocked until something else advances or clears the queue.
			ServerUtilities.ParseNetworkResponse(res, response, delegate(JsonObject json) {
				// Success path: retries reset, then the callback runs before the next queued
				// request is sent, so the callback sees state from this response first.
				if (response.error == null) {
					retries = 0;
					cb(response, json);
					ProcessNextRequest();	
				}
				else if (skipError)
				{
					ProcessNextRequest();
				}
				else if (response.error.code == ServerUtilities.Error.Code.BinaryUpdateRequired) {
					PopupManager.highDepthPopup = true;
					PopupManager.ShowPopup(PopupDataModel.BinaryUpdateRequired(response.error.payload as PopupDataModel.BinaryUpdateRequiredConfig));
				}
				else if (response.error.code == ServerUtilities.Error.Code.Maintenance)
				{
					PopupManager.highDepthPopup = true;
					PopupManager.ShowPopup(PopupDataModel.Maintenance(Singleton<LocalizationManager>.instance.Get("ui_maintenance_description")));
				}
				else if (response.error.code == ServerUtilities.Error.Code.SessionExpired)
				{
					// Reconnect; the connect's own requests must not wait behind this one
					currentRequest = null;
					// Connect logs in again; afterwards the expired request is queued again, this
					// time with headers from the new Session, and the queue is advanced.
					Singleton<SessionManager>.instance.Connect(() => {
						QueueRequest(request);
						ProcessNextRequest();
					});
				}
				else if (response.error.code == ServerUtilities.Error.Code.Communication)
				{
					// Fatal communication errors offer a retry that puts currentRequest back in
					// the queue, which assumes currentRequest is still this request; the non-fatal
					// form instead runs cb with null JSON once the popup is dismissed.
					PopupManager.highDepthPopup = true;
					if (fatalOnError)
					{
						PopupManager.ShowPopup(PopupDataModel.NetworkError(delegate ()
							{
								ReenqueueCurrentRequest();
							}));
					}
					else
					{
						PopupManager.ShowPopup(PopupDataModel.NetworkErrorNonFatal(delegate(){
							cb(response, null);
							ProcessNextRequest();
						}));
					}
				}
				else if (response.error.code == ServerUtilities.Error.Code.OutOfSync)
				{
					// OutOfSync is handed to the caller with its JSON, and the queue moves on as
					// it does on success.
					cb(response, json);
					ProcessNextRequest();
				}
				else if (response.error.code == ServerUtilities.Error.Code.IxdalorPushLimitReached || 
						 response.error.code == ServerUtilities.Error.Code.IxdalorPushNotificationNotActive)
				{
					// Push-limit and push-not-active errors are treated as results the caller
					// handles, not as failures.
					cb(response, json);
					ProcessNextRequest();
				}

				else
				{
					// Any other code ends in a popup whose action marks the response OutOfSync and
					// calls GoToHome; the original callback is not called on this path.
					Log.Error("Error on endpoint: {0}, Error: {1}, Msg {2}", res.request.url, response.error.description, response.error.message);
					Action retryAction = delegate() {
						response.error = ServerUtilities.Error.OutOfSync();
						GoToHome();	
					};

					PopupManager.highDepthPopup = true;
					// AppConfig.verboseErrors only changes which popup is shown; both use the same
					// retryAction.
					if (!AppConfig.verboseErrors) {
						PopupManager.ShowPopup(PopupDataModel.OutOfSync(retryAction));
					} else {
						Debug.LogError("[Debug Code: " + response.error.code + " Description: " + response.error.description + " Message: " + response.error.message);
						PopupManager.ShowPopup(PopupDataModel.One(Singleton<LocalizationManager>.instance.Get("ui_network_error_title"),
						                                          Singleton<LocalizationManager>.instance.Get("ui_network_error_description"),
						                                          Singleton<LocalizationManager>.instance.Get("ui_ok"),retryAction));
					}
				}
			});
		});
		
		return request;
	}
	
	// Server debug calls
	
	public void EchoTest(string inputText, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// Unsigned GET whose body is a plain "message=..." form string, not JSON.
		string requestJson = "message=" + inputText;
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET", "/echo", requestJson,
			delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				print ("got json " + json);
				cb(resp, json);
			});
			// non signed call
		QueueRequest (request);
	}

	/// <summary>
	/// Signed POST to the same endpoint, with the text wrapped in a JSON object.
	/// </summary>
	public void EchoTestJson(string inputText, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		JsonObject requestJson = new JsonObject();
		requestJson.SetString("message", inputText);
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST", "/echo", requestJson, 
			delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				print ("got json " + json);
				cb(resp,json);
			});
		QueueRequest (request);
	}
	
	public void GetNonPlayingFriends(Action<ServerUtilities.BaseResponse, JsonObject> cb){
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/getNonPlayingFriends",null, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if (cb != null){
					cb(resp,json);
				}
		});
		QueueRequest (request);

	}
	public void GetMapFriends(Action<ServerUtilities.BaseResponse, JsonObject> cb){
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/friend/get_mission_status",null, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if (cb != null){
					cb(resp,json);
				}
		});
		QueueRequest (request);
	}
	public void SendFBInvitedFriendList(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb){
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/friend/give_invite_rewards",data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if (cb != null){
					cb(resp,json);
				}
		});
		QueueRequest (request);
	}
	
	public void SetFacebookCredentials(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/setFBCredentials",data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (cb != null){
				cb(resp,json);
			}
		});
		QueueRequest (request);		
	}
	
	/// <summary>
	/// No request is made; cb runs at once with null for both response and JSON.
	/// </summary>
	public void SendSharedOnFbForContinueEvent(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		cb(null, null);
	}
	
	public void GetUserInboxMessages(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string inboxItems = "";
		// Delay 0 is passed, unlike the 3 used by the shorter overloads.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/userRewards", inboxItems,0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}
	
	public void GiveRewards(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/userRewards/give", data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if(cb != null) {
					cb(resp, json);
				}
		});
		QueueRequest (request);		
	}


	public void SendReceivedItems(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/userRewards/redeem",data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if(cb != null) {
					cb(resp, json);
				}
		});
		QueueRequest (request);		
	}
	
	public void SendASCReceivedItems(JsonObject data, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/userRewards/asc_redeem",data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if(cb != null) {
					cb(resp, json);
				}
		});
		QueueRequest (request);		
	}
		
	public void GetMounts(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string Mounts = "";
		// On success the "userMounts" list replaces the profile's mount data; cb runs on both
		// outcomes, with a null check.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/userMounts", Mounts,0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (resp.error != null) {

			}else {
				
				
				UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
				profile.SetMountJSON(json.GetObjectList("userMounts"));
			}					
			
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}

	public void SetSelectedMount(string selectedMountId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// The JSON is built by string concatenation, so the id is inserted without escaping.
		string json = "{\"mount_id\": \"" + selectedMountId + "\"}";
		UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
		// The profile is updated before the server answers; on an error it keeps the new value and
		// only a log line records the failure.
		profile.SelectedMount = selectedMountId;
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("POST","/api/userMounts/select", json, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject responseJson) {
			if(resp.error != null)
				Log.Error("SETTING THE SELECTED MOUNT ON THE SERVER FAIL " + selectedMountId);
			else
				profile.SelectedMount = selectedMountId;
				
			if(cb != null)
			{
				cb(resp, responseJson);	
			}
		});
		QueueRequest(request);
	}

	public void GetItems(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string items = "";
		// On success the "userItems" list is stored in the profile before cb runs; cb must not be
		// null.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/userItems", items,0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (resp.error != null) {
				
			}else {
				
				
				UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
				profile.SetItemJSON(json.GetObjectList("userItems"));
			}					
			
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}

	public void UseItem(string itemId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// POST to the same endpoint that GetItems reads; a successful reply removes the item from
		// the local profile.
		string items = "{\"item_id\": \"" + itemId + "\"}";
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("POST","/api/userItems", items, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (resp.error != null) {
			}else {
				
				UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
				profile.RemoveItem (itemId);
			}					
			
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}

	
	public void GetPets(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string pets = "";
		// Same pattern as GetItems, storing the "userCreatures" list; here cb may be null.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET", "/api/userCreatures", pets,0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (resp.error != null) {
			}else {
				UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
				profile.SetPetJSON(json.GetObjectList("userCreatures"));
			}					
			
			if(cb != null)
				cb(resp,json);
		});
		
		QueueRequest (request);		
	}

	public void SetSelectedPets(string[] selectedPetIds, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// For ids {"a","b"} the loop yields {"creature_ids":["a","b"]}; an empty array gives
		// {"creature_ids":[]}.
		string json = "{\"creature_ids\":[";
		for(int i = 0; i < selectedPetIds.Length; ++i) {
			if(i > 0) {
				json += ",";
			}
			json += "\"" + selectedPetIds[i] +  "\"";
		}
		json += "]}";
		UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
		// The profile changes before the request, as in SetSelectedMount, and is not rolled back
		// on error.
		profile.SelectedPets = selectedPetIds;
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("POST", "/api/userCreatures/select", json, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject responseJson) {
			if(resp.error != null)
				Log.Error("SETTING THE SELECTED PETS ON THE SERVER FAIL " + selectedPetIds);
			else
				profile.SelectedPets = selectedPetIds;
			if(cb != null)
			{
				cb(resp, responseJson);	
			}
		});
		QueueRequest(request);
	}

	public void GetMissionHistory(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string history = "";
		// On success the "userMissions" list replaces the profile's mission data.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/userMissions", history,0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (resp.error != null) {
			}else {
				
				
				UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
				profile.SetMissionJSON(json.GetObjectList("userMissions"));
			}					
			
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}
	
	public void SendHasSeenMap(bool hasPlayerSeenMap, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// The body is written as text and parsed back into a JsonObject, because SignedRequest
		// serializes a JsonObject itself.
		string seeMap = "{\"success\":" + (hasPlayerSeenMap?"true":"false") + "}";
		JsonObject body = LitJson.JsonMapper.ToObject(seeMap);
		UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
		profile.HasSeenMap = hasPlayerSeenMap;
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/user/seeMap", body, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				if (cb != null){
					cb(resp,json);
				}
		});
		QueueRequest (request);
	}
	
	public void SendRunResult(JsonObject data,  Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/runresult", data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (cb != null){
				cb(resp, json);
			}
		});	

		QueueRequest (request);
	}
	
	/// <summary>
	/// Reads the "energy" object from a response into the profile; if it is missing, an error is
	/// logged and the profile is left unchanged.
	/// </summary>
	void ParseEnergy(JsonObject json)
	{
		JsonObject jsonEnergy = json.GetObject(SHOP_ENERGY);
		if (jsonEnergy != null)
		{
			Singleton<UserProfileManager>.instance.UserProfile.SetEnergySource(jsonEnergy);
		}
		else
		{
			Log.Error("No Energy info recieved from server");
		}
		
	}
	
	public void SendRunStart(JsonObject data,  Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{

		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/runstart", data, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
				
				// The json null check means a failed run start leaves energy untouched.
				if(json != null)
				{
					ParseEnergy(json);
				}
			
				if (cb != null){
					cb(resp, json);
				}
		});		
		QueueRequest (request);
	}
	
	public void SendRunContinue(bool didUseFBContinue,  Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		// For true this gives {"fb_continue":true}, which is then parsed for signing.
		string fb = "{\"fb_continue\":" + (didUseFBContinue?"true":"false") + "}";
		JsonObject body = LitJson.JsonMapper.ToObject(fb);
		
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST","/api/runcontinue", body, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			
			// Only a reply that carries a "user" object refreshes the profile.
			JsonObject userJson = json != null ? json.GetObject("user") : null;
			if (userJson != null)
			{
				Singleton<UserProfileManager>.instance.UpdateUserProfileData(userJson);
			}
			if (cb != null){
				cb(resp, json);
			}
		});	 
		QueueRequest (request);
	}
	
	
	public void GetGroupRanking(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/groupranking", string.Empty, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if (cb != null) {
				cb(resp,json);
			}
		});
		
		QueueRequest (request);		
	}
	
	
	public ConnectedState connectedState
	{
		get {
			return _connectedState;
		}
	}
	
	/// <summary>
	/// Setting the current state again does nothing and raises no event, so listeners see each
	/// change only once.
	/// </summary>
	private void SetConnectedState(ConnectedState connectedState) {
		if (connectedState == _connectedState) {
			return;
		}
		
		_connectedState = connectedState;
		
		if (ConnectionEvent != null) {
			ConnectionEvent(connectedState);
		}
	}
	
	/// <summary>
	/// Starts the connect sequence with no follow-up action.
	/// </summary>
	public void Init()
	{
		Connect(null);
	}
	
	private void Connect(Action cb)
	{
		// Connect is also re-entered from the SessionExpired branch and from its own error popup;
		// each run clears connectionError first.
		SetConnectedState(ConnectedState.Connecting);
		connectionError = false;
		
		// After all attempts end, connectionError reflects only the last one; if it is set, a
		// popup offers another full Connect with the same cb.
		ExecuteAfterCoroutine(ConnectWithRetry(), delegate() {
			if (connectionError) {
				PopupManager.highDepthPopup = true;
				PopupManager.ShowPopup(PopupDataModel.NetworkError(delegate() {
					Connect(cb);
				}));
			} else if (cb != null) {
				cb();
			}
		});
	}
	
	/// <summary>
	/// Filled by the request-token reply and replaced by the login reply on a data-model update;
	/// QueueRequest reads it to stamp headers.
	/// </summary>
	private ServerUtilities.Session Session = null;
	
	/// <summary>
	/// Makes up to LOGIN_RETRIES_MAX attempts and stops early once the state is Connected. Example
	/// with the default of 5: after three failures the fourth attempt succeeds, and the loop exits
	/// after that attempt's 3-second wait.
	/// </summary>
	private IEnumerator ConnectWithRetry() {
		int retryCount = 0;
		while (connectedState != ConnectedState.Connected && retryCount < LOGIN_RETRIES_MAX) {
			if (retryCount > 0) {
				Log.Warning("SessionManager.ConnectWithRetry >>> retry: " + (retryCount + 1));
			}
			
			// Each attempt is judged on its own, so an error from an earlier try does not stop a
			// later one.
			connectionError = false; // reset for each try

			// ConnectCoroutine runs only if connectionError is still clear after the platform
			// login.
			yield return StartCoroutine(IxdalorTools.IxdalorHelper.Instance.Login());

			if (!connectionError) {
				// The spinner id is stored so this attempt can clear exactly the spinner it
				// opened.
				spinnerId = LoadingSpinnerManager.ShowLoadingSpinner();
				yield return StartCoroutine(ConnectCoroutine());
				LoadingSpinnerManager.ClearLoadingSpinner(spinnerId);
			}
			
			retryCount++;
			// The 3-second pause also runs after a successful attempt, before the loop condition
			// is checked again.
			yield return new WaitForSeconds(3);
		}
	}

	/// <summary>
	/// Steps run in a fixed order: request token, platform token authorization, server login,
	/// data-model check, level file, then profile data. Each step sets requestDone from its
	/// callback and the coroutine polls it once per frame.
	/// </summary>
	private IEnumerator ConnectCoroutine()
	{
		bool requestDone = false;
		ServerUtilities.RequestTokenResponse tokenResponse = null;
		string RequestToken = null;
		
		
		// Get the Initial session and the RequestToken
		Singleton<NetworkQueue>.instance.Enqueue(ServerUtilities.RequestTokenRequest(delegate(ServerUtilities.RequestTokenResponse response) {
			// A token failure sets both flags, so the wait below ends and the coroutine stops.
			if (response.error != null) {
				Log.Error("SessionManager.RequestToken failed: " + response.error.description);
				connectionError = true;
				requestDone = true;
				return;
			}
			
			Session = response.session;
			RequestToken = response.requestToken;
			tokenResponse = response;
			requestDone = true;
		}));
		
		while (! requestDone) {
			yield return 0;
		}
		
		if (connectionError) {
			yield break;
		}
		
		// authorizeToken exchanges RequestToken for a verifier that the login request below needs.
		string ixdalorVerifier = null;
		requestDone = false;
		Ixdalor.Auth.authorizeToken(RequestToken, delegate(Ixdalor.SimpleAPIStatus status, Ixdalor.Error error, string verifier) {
			if (error != null) {
				Log.Error("Auth.authorizeToken failed: " + error.description);
				connectionError = true;
				requestDone = true;
				return;
			}
			
			ixdalorVerifier = verifier;
			
			requestDone = true;
		});
		
		while (! requestDone) {
			yield return 0;
		}
		
		if (connectionError) {
			yield break;
		}
		
		requestDone = false;
		UserProfileManager.UpdatedCallback userProfileUpdatedHandler = null;
		// The handler only unsubscribes itself on the first Updated event after it is attached.
		userProfileUpdatedHandler = delegate(UserProfile newUserProfile) {
			Singleton<UserProfileManager>.instance.Updated -= userProfileUpdatedHandler;
		};
		Singleton<UserProfileManager>.instance.Updated += userProfileUpdatedHandler;
        
		Action loginAction = null;
		// loginAction refers to itself so that it can send the login again after a data-model
		// update.
		loginAction = () => {
			Singleton<NetworkQueue>.instance.Enqueue(ServerUtilities.LoginRequest(Session, tokenResponse, ixdalorVerifier, delegate(ServerUtilities.LoginResponse response) {
				if (response.error != null) {
					// DataModelUpdateRequired is not a failure: the newer session is kept, the
					// data model is downloaded, and the login is sent again unless that download
					// failed.
					if (response.error.code == ServerUtilities.Error.Code.DataModelUpdateRequired) {						
						Session = response.session;
						
						UpdateDataModelFile(delegate() {
							if (! connectionError) {
								loginAction();
							} else {
								requestDone = true;
							}
						});
						
					} else {
						Log.Error("Server.Login failed:" + response.error.description);
						connectionError = true;
						requestDone = true;
					}
				} else {				
					
					requestDone = true;
				}
			}));
		};
		loginAction();
		
		while (! requestDone) {
			yield return 0;
		}
		
		if (connectionError) {
			yield break;
		}
		
		// Even after a plain login, a hash or version that differs from the local data model
		// starts a download before continuing.
		if (Singleton< InitializationManager >.instance.dataModelHash != Session.dataModelHash ||
			Singleton< InitializationManager >.instance.dataModelVersion != Session.dataModelVersion) {
			Reporting.StartupFunnelEvent(InitializationManager.StartupStep.UpdateDataModel);
			requestDone = false;
			UpdateDataModelFile(delegate() {
			requestDone = true;});
			
			while (! requestDone) {
				yield return 0;
			}
			
			if (connectionError) {
				yield break;
			}
		}
	
		// Only starts the level download; nothing waits for it before Connected is set.
		UpdateLevelFile(Session.levelUrl, Singleton<LevelDataHandler>.instance.LoadLevels);
		
		// These go through QueueRequest, so they pick up the new Session headers and are sent one
		// after another.
		GetMissionHistory(delegate(ServerUtilities.BaseResponse response, JsonObject json) {
		});
		
		GetMounts(delegate(ServerUtilities.BaseResponse response, JsonObject json) {
		});
	
		GetItems(delegate(ServerUtilities.BaseResponse response, JsonObject json) {
		});
		
		// Only the pets reply is awaited. Because requests are sent in queue order, on the normal
		// path the three earlier replies have already arrived by the time it comes.
		bool reqDone = false;
		GetPets(delegate(ServerUtilities.BaseResponse response, JsonObject json) {
			reqDone = true;
		});
		while(!reqDone) {
				yield return 0;
		}
		// Connected is set only after the profile requests above, so listeners can read the
		// refreshed profile.
		SetConnectedState(ConnectedState.Connected);
	}
	//  wait for ixdalor login screen
	public IEnumerator WaitForIxdalorLogin()
	{
		// Cancel and error both end in retry; the coroutine starts itself again, so each retry
		// adds one more level of nesting.
		bool loginDone = false;
		bool loginRetry = false;
		
		// Login is requested with LOGIN_OPTIONALITY set to "mandatory".
		Ixdalor.SocialService.executeLoginWithParams(new List< string >{ "LOGIN_OPTIONALITY" }, new List< string >{ "mandatory" }, delegate(Ixdalor.CancelableAPIStatus status, Ixdalor.Error error) {
			if (status == Ixdalor.CancelableAPIStatus.CancelableAPIStatusCancel) {
				loginDone = true;
				loginRetry = true;
				return;
			}
			// On error, loginDone stays false until the popup's action runs, so the coroutine
			// waits on the popup.
			if ( status == Ixdalor.CancelableAPIStatus.CancelableAPIStatusError ) {
				PopupManager.highDepthPopup = true;
				PopupManager.ShowPopup(PopupDataModel.NetworkErrorLoginScene(delegate() {
					loginDone = true;
					loginRetry = true;
				}));
				return;
			}
			loginDone = true;

		});
		while (! loginDone) {
			yield return 0;
		}
		if (loginRetry) {
			yield return StartCoroutine(WaitForIxdalorLogin());
		}
	}
	
	private void UpdateDataModelFile(Action action)
	{
		
		// Local count shadowing the field. With networkRetries 2, failures take it to 1, 0 and
		// then -1, so three downloads are made before giving up.
		int retries = AppConfig.networkRetries;
		
		DataModelFile.DownloadCallback cb=null;
		
		cb = delegate(string error) {
			if (error != null) {
				// Retries reuse the same callback through cb, and each retry reads
				// Session.dataModelFullUrl again.
				if (--retries >= 0) {
					Log.Warning("UpdateDataModelFile failed, will retry {0} more times. Error: {1}" , retries + 1, error);
					
					Singleton<DataModelFile>.instance.DownloadDynamic(Session.dataModelFullUrl, cb);
				}
				else {
					Log.Error("UpdateDataModelFile failed: " + error);
					// The final failure still calls action, so callers must check connectionError
					// instead of assuming success.
					connectionError = true;
	
					action();
				}
			} else {
				// A successful download is followed by the InitializationManager data-model
				// coroutine, and action runs only after that finishes.
				ExecuteAfterCoroutine(Singleton< InitializationManager >.instance.DataModelConnect(), action);
			}
		};
		
		Singleton<DataModelFile>.instance.DownloadDynamic(Session.dataModelFullUrl, cb);
	}

	private void UpdateLevelFile(string url, Action action){
		int retries = AppConfig.networkRetries;

		DataModelFile.DownloadCallback cb = null;

		// When error is non-null, only a warning is logged and action is not run.
		cb = delegate(string error) {
			if (error != null) {
				Log.Warning("UpdateLevelFile failed, will retry {0} more times. Error: {1}" , retries + 1, error);
			}
			else {
				action();
			}
		};

		StartCoroutine (DownloadLevelFile (url, cb));
	}

	/// <summary>
	/// Returns the second-to-last path segment. For "levels/42/data.zip", the first cut gives
	/// "levels/42" and the second gives "42". A url with no '/' makes LastIndexOf return -1, and
	/// Remove(-1) throws.
	/// </summary>
	private string GetLevelNumber(string url){
		int trim = url.LastIndexOf('/');
		url = url.Remove (trim);
		trim = url.LastIndexOf ('/');
		url = url.Substring(trim + 1);
		return url;
	}

	/// <summary>
	/// The local file name comes from the url, so a level already saved under the same segment is
	/// reused without a download.
	/// </summary>
	private IEnumerator DownloadLevelFile(string url, DataModelFile.DownloadCallback cb){
		url += ".zip";
		string newLevelName = GetLevelNumber (url);
		newLevelName += ".json.zip";
		Singleton<LevelDataHandler>.instance.LevelFileName = newLevelName;
		// LevelFileName is set before this check, so it points at the right file on both paths.
		if (File.Exists (Path.Combine (Application.persistentDataPath, newLevelName))) {
			cb (null);
		} else {
			WWW download = new WWW(url);
			yield return download;
			if (download.error != null) {
				cb(download.error);
				yield break;
			}
			// Write failures are passed to cb as an error string instead of being thrown.
			try {
				string newPath = Path.Combine(Application.persistentDataPath, newLevelName);
				File.WriteAllBytes(newPath, download.bytes);
				cb (null);
			} catch (Exception e) {
				cb ("Exception: "+ e.ToString ());
			}
		}
	}


	
	/// <summary>
	/// Sends the next waiting request, or clears currentRequest when the queue is empty so the next
	/// QueueRequest call sends at once.
	/// </summary>
	private void ProcessNextRequest()
	{
		if(requestQueue.Count == 0) {
			currentRequest = null;
			return;
		}
		
		currentRequest = requestQueue.Dequeue();
		Singleton<NetworkQueue>.instance.Enqueue(currentRequest);
	}
	
	/// <summary>
	/// Every waiting request's callback receives the same synthetic reply, a body with success
	/// false and code OutOfSync, and the slot is then freed.
	/// </summary>
	public void ClearRequestQueue()
	{
		NetworkQueue.Response response = new NetworkQueue.Response();
		
		response.bodyString = "{\"success\": false, \"reason\": {\"code\": \"OutOfSync\", \"message\": \"OutOfSync from SessionManager.ClearRequestQueue\"}}";
		
		// The in-flight currentRequest is not part of requestQueue, so its callback is not called
		// here.
		foreach(var request in requestQueue) {
			request.callback(response);
		}
		
		requestQueue.Clear();
		currentRequest = null;
	}
	
	/// <summary>
	/// Expects currentRequest to be non-null. It is reset and sent again straight away, ahead of
	/// anything still in requestQueue, because the slot is emptied first.
	/// </summary>
	private void ReenqueueCurrentRequest()
	{
		NetworkQueue.Request request = currentRequest;
		currentRequest = null;
		request.ResetState();
		
		QueueRequest(request);
	}
	
	private void RetryCurrentRequest()
	{
	}
	
	/// <summary>
	/// Pending requests are failed before the map loads, so their callbacks run before the scene
	/// change.
	/// </summary>
	private void GoToHome()
	{
		ClearRequestQueue();
		LoadingManager.LoadMap();
	}
	
	/// <summary>
	/// Requests made before Session exists go out without common, session or unique-id headers.
	/// Anything queued during login is stamped at queue time, not at send time.
	/// </summary>
	private void QueueRequest(NetworkQueue.Request request) {
		if (Session != null) {
			ServerUtilities.AddCommonHeadersToRequest(request);
			ServerUtilities.AddSessionToRequest(Session, request);
			ServerUtilities.AddUniqueRequestId(Session, request);
		}
		
		// Only one request is in flight at a time; the rest wait in FIFO order.
		if(currentRequest == null)
		{
			currentRequest = request;
			Singleton<NetworkQueue>.instance.Enqueue(request);
		}
		else
		{
			requestQueue.Enqueue(request);
		}
	}
	
	/// <summary>
	/// These wrappers only fill in the shop name; whether a transaction id is passed decides the
	/// currency in Buy.
	/// </summary>
	public void BuyEnergy(string userId, string itemId, string missionId, string transactionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, SHOP_ENERGY, itemId, missionId, transactionId, cb);
	}
	
	public void BuyGold(string userId, string itemId, string missionId, string transactionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, SHOP_GOLD, itemId, missionId, transactionId, cb);
	}
	
	public void BuyMount(string userId, string mountId, string missionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, SHOP_MOUNT, mountId, missionId, cb);
	}
	
	public void BuyItem(string userId, string itemId, string missionId, string transactionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, SHOP_ITEM, itemId, missionId, transactionId, cb);
	}
	
	public void BuyPet(string userId, string gachaId, string missionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		BuyPet(userId, gachaId, missionId, null, cb);
	}
	
	public void BuyPet(string userId, string gachaId, string missionId, string transactionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, SHOP_GACHA, gachaId, missionId, transactionId, cb);
	}
	
	private void Buy(string userId, string shop, string sku, string missionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		Buy(userId, shop, sku, missionId, null, cb);
	}
	
	/// <summary>
	/// Example: BuyMount("u","7","m1") has no transaction id, so it posts {"currency": "gems",
	/// "shop":"mount", "mission_id":"m1", "sku":7} to /purchases/u/0.
	/// </summary>
	private void Buy(string userId, string shop, string sku, string missionId, string transactionId, Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string currency = String.IsNullOrEmpty(transactionId) ? CURRENCY_GOLD : CURRENCY_DIAMONDS;

		// The body is written by hand, with values inserted without escaping.
		string json = "{\"currency\": \"" + currency + "\", \"shop\":\"" + shop + "\", \"mission_id\":\"" + missionId + "\"";
		
		// sku is inserted without quotes, so it must already be valid JSON, such as a number.
		if (sku != null)
		{
			json += ", \"sku\":" + sku;	
		}
		
		if (!String.IsNullOrEmpty(transactionId)) 
		{
			json += ", \"transaction_id\":\"" + transactionId + "\"";
		}
		
		
		json += "}";
		
		// Purchases are unsigned PUTs with a loading delay of 0.
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("PUT", "/purchases/" + userId + "/0", json, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject responseJson) {
				ServerUtilities.BaseResponse buyResponse = resp;
				
				if(cb != null)
				{
					cb(buyResponse, responseJson);	
				}
		});
		QueueRequest(request);
	}
	
	public delegate void GetTransactionCallback(string transactionId);
	public void GetTransactionIDFromServer(string sku, GetTransactionCallback cb)
	{
		// build request body
		string requestJson = "{\"sku\": \"" + sku + "\"}";
		JsonObject json = LitJson.JsonMapper.ToObject(requestJson);
		
		// send request
		NetworkQueue.Request request = SignedRequest<ServerUtilities.BaseResponse>("POST", "/bank/create_transaction", json, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject responseJson) {
			// check response
			if(responseJson != null && responseJson.Contains("success") && responseJson.GetBoolean("success") == true)
			{
				// When success is true but no transaction_id is present, only an error is logged
				// and cb is not called.
				if(responseJson.Contains("transaction_id")) // pass back good data
				{
					cb(responseJson.GetString("transaction_id"));
				}
				else // no transaction key from server
				{
					Log.Error("Response didn't include a transaction id");
				}
			}
			else // bad response
			{
				// A failed or unsuccessful reply gives cb a null transaction id.
				cb(null);
			}
		});
		
		QueueRequest(request);
	}
	
	public void GetShopData(Action<ServerUtilities.BaseResponse> cb) {
		string request = string.Empty;

		// float.MaxValue is passed as the loading delay. ShopResponse is the parsed type, so the
		// cast below expects that type.
		NetworkQueue.Request shopRequest = BaseRequest<ServerUtilities.ShopResponse>("POST","/room", request, float.MaxValue, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			// The raw JSON is attached to the typed response so the caller gets both from one
			// object.
			ServerUtilities.ShopResponse shopResp = resp as ServerUtilities.ShopResponse;

			shopResp.json = json;
			Log.Warning ("SessionManager.GetShopData called. response: " + shopResp);
			cb(shopResp);
		});
		
		QueueRequest (shopRequest);		
	}

	/// <summary>
	/// Plain unsigned GET; cb must not be null.
	/// </summary>
	public void GetUpdateNotice(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string updateNotice = string.Empty;
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/notice", updateNotice, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			cb(resp,json);
		});
		
		QueueRequest (request);		
	}

	/// <summary>
	/// Unsigned GET whose callback is optional.
	/// </summary>
	public void GetUser(Action<ServerUtilities.BaseResponse, JsonObject> cb)
	{
		string getUser = string.Empty;
		NetworkQueue.Request request = BaseRequest<ServerUtilities.BaseResponse>("GET","/api/getuser", getUser, 0, delegate(ServerUtilities.BaseResponse resp, JsonObject json) {
			if(cb != null)
				cb(resp, json);
		});
		
		QueueRequest (request);		
	}
}

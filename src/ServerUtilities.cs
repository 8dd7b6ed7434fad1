//-----------------------------------------------------------------

using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Builds the OAuth token and login requests sent through NetworkQueue and turns their JSON replies
/// into response objects that carry either a Session or an Error. RequestTokenRequest and
/// LoginRequest configure a request, add headers through AddCommonHeadersToRequest,
/// AddSessionToRequest and AddUniqueRequestId, and register a callback that parses the body with
/// ParseRequestTokenResponse or ParseNetworkResponse. Both parsers report transport errors at once
/// and parse the body on a WorkQueue worker. They rebuild the Session from the Set-Cookie header
/// and the version fields, and turn a false "success" into an Error taken from the "reason" object
/// before calling back with null. The request callbacks show BinaryUpdateRequired and Maintenance
/// errors as popups and do not pass them to the caller. Every request shares the static requestId
/// counter to make its id header unique.
/// </summary>
public class ServerUtilities
{
	/// <summary>
	/// AddUniqueRequestId leaves a request alone if it already has this header, so a request keeps
	/// the id it was first given.
	/// </summary>
	private const string HEADER_REQUEST_ID			= "ghostrunner-request-id";

	//-----------------------------------------------------------------

	public delegate void		LoginCallback(LoginResponse response);
	public delegate void		RequestTokenCallback(RequestTokenResponse response);

	//-----------------------------------------------------------------

	public class Response : BaseResponse
	{
	}

	public class Error
	{
		/// <summary>
		/// The parsers handle some server reason codes by name. Any other code is looked up in this
		/// enum through ParseUtility.ParseEnum, and a code with no match becomes a Parse error.
		/// Parse, Exception and Communication are only created on the client side.
		/// </summary>
		public enum Code
		{
			None = 0,

			Parse,
			Exception,
			Communication,

			API,
			DataModelUpdateRequired,
			BinaryUpdateRequired,
			SessionExpired,
			Maintenance,
			IxdalorPushNotificationNotActive,
			IxdalorPushLimitReached,
			OutOfSync
		}

		/// <summary>
		/// message is set only by the string constructor and payload only by the object
		/// constructor, so at least one of them is always null.
		/// </summary>
		public Code code;
		public string message;
		private string _description;
		public object payload;

		/// <summary>
		/// Puts the enum name in front of the text. For example, code Parse with "Missing
		/// oauth_token" reads "Parse: Missing oauth_token". The factories that pass string.Empty
		/// give just "OutOfSync: ".
		/// </summary>
		public string description
		{
			get
			{
				return code + ": " + _description;
			}
		}

		public Error(Code code, string description, string msg = null)
		{
			this.code = code;
			_description = description;
			this.message = msg;
		}

		/// <summary>
		/// The parsers use this overload to attach a PopupDataModel.BinaryUpdateRequiredConfig,
		/// which the request callbacks unpack with an "as" cast.
		/// </summary>
		public Error(Code code, string description, object payload)
		{
			this.code = code;
			_description = description;
			this.payload = payload;
		}

		public override string ToString()
		{
			return description;
		}

		public static Error Parse(string description, string message = null)
		{
			return new Error(Code.Parse, description, message);
		}

		public static Error Exception(Exception e)
		{
			// Exception.ToString includes the type and stack trace, so the description holds the
			// whole exception text.
			return new Error(Code.Exception, e.ToString());
		}

		public static Error Communication(string message)
		{
			return new Error(Code.Communication, message);
		}

		public static Error DataModelUpdateRequired()
		{
			return new Error(Code.DataModelUpdateRequired, string.Empty);
		}

		public static Error OutOfSync()
		{
			return new Error(Code.OutOfSync, string.Empty);
		}

		public static Error IxdalorPushNotificationNotActive()
		{
			return new Error(Code.IxdalorPushNotificationNotActive, string.Empty);
		}

		public static Error IxdalorPushLimitReached()
		{
			return new Error(Code.IxdalorPushLimitReached, string.Empty);
		}
	}

	/// <summary>
	/// Built only by SessionFromResponse from a reply. AddSessionToRequest sends the cookie,
	/// version and hash back on later requests.
	/// </summary>
	public class Session
	{
		public string sessionCookie;
		/// <summary>
		/// Holds the text after the first '=' in the cookie, cut to at most 25 characters.
		/// AddUniqueRequestId uses it as the prefix of the request id.
		/// </summary>
		public string sessionCookieUID;
		
		public int dataModelVersion;
		public string dataModelHash;
		public string dataModelUrl;
		public string dataModelFullUrl;

		/// <summary>
		/// This is a default. It is replaced only when a reply contains level_url.
		/// </summary>
		public string levelUrl = "http://files.example/files/ghostrunner/level_1/level.json";

		public long serverTime = 0;
	}

	public class BaseResponse
	{
		public Error error;
		public Session session;
	}

	public class RequestTokenResponse : BaseResponse
	{
		public string requestToken;
	}

	public class LoginResponse : Response
	{
	}

	public class ShopResponse : BaseResponse
	{
		public LitJson.JsonObject json;
	}

	public class PvpResponse : BaseResponse
	{
		public Dictionary<string, int> itemQuantity;
	}

	public class BossResponse : BaseResponse
	{
	}

	public enum FriendStatus
	{
		OFFLINE = 0,
		ONLINE,
		PLAYING
 	}

	public class FBFriendDataModel : BaseDataModel
	{
		public string nickname;
		public int rank;
		public string avatarUrl;
		public int score;
		public bool pendingFriend = false;
		public FriendStatus status;
		public long coffeeTimeout;
	}

	public class FBFriendMissionStatusDataModel : BaseDataModel
	{
		public string nickname;
		public string avatarUrl;
		public int missionId;
		public int missionStars;
	}

	/// <summary>
	/// Interlocked.Increment returns the new value, so the first id gets the suffix 2, not 1.
	/// </summary>
	private static int requestId = 1;

	//-----

	public static NetworkQueue.Request RequestTokenRequest(RequestTokenCallback cb)
	{
		var url = AppConfig.Server + "/OAuth/request_temp_token";
		var request = new NetworkQueue.Request(url, "GET");
		// No token exists yet at this step, so the OAuth token and token secret are empty strings.
		request.OAuth(AppConfig.oauthKey, AppConfig.oauthKeySecret, string.Empty, string.Empty);
		request.VerifyServerCert(AppConfig.publicKey);
		AddCommonHeadersToRequest(request);

		request.Callback((res) =>
		{
			var response = new RequestTokenResponse();

			ParseRequestTokenResponse(res, response, (json) =>
			{
				// A null json means the parser has already set response.error. For
				// BinaryUpdateRequired and Maintenance, only a popup is shown and cb is never
				// invoked, so the caller gets no callback in those cases.
				if (json == null)
				{
					if (response.error.code == Error.Code.BinaryUpdateRequired)
					{
						PopupManager.ShowPopup(PopupDataModel.BinaryUpdateRequired(response.error.payload as PopupDataModel.BinaryUpdateRequiredConfig));
					}
					else if (response.error.code == Error.Code.Maintenance)
					{
						PopupManager.ShowPopup(PopupDataModel.Maintenance(Singleton<LocalizationManager>.instance.Get("ui_maintenance_description")));
					}
					else
					{
						cb(response);
					}

					return;
				}
				else if (response.session == null)
				{
					// A successful reply without Set-Cookie, current_version, current_hash or
					// server_ts gives a null session, and that is treated as a parse failure.
					response.error = Error.Parse("No session data on response");
					cb(response);
					return;
				}

				// The token is read from the top-level JSON, because ParseRequestTokenResponse
				// passes the whole object rather than a "result" child.
				if (json.Contains("oauth_token") == false)
				{
					response.error = Error.Parse("Missing oauth_token");
					cb(response);
					return;
				}

				response.requestToken = json.GetString("oauth_token");

				// Invoke the callback and we're done.
				cb(response);
			});
		});

		return request;
	}

	//-----

	public static void ParseRequestTokenResponse(NetworkQueue.Response networkResponse, BaseResponse response, System.Action<LitJson.JsonObject> cb)
	{
		// Unlike ParseNetworkResponse, cb is called without a null check. It receives the
		// top-level JSON, SessionExpired has no branch of its own, and no "result" object is
		// required.
		if (networkResponse.error != null)
		{
			response.error = Error.Communication(networkResponse.error);
			cb(null);
			return;
		}

		// Do the JSON parsing on a worker thread.
		WorkQueue.Do(() =>
		{
			return LitJson.JsonMapper.ToObject(networkResponse.bodyString);
		}, (asyncResponse) =>
		{
			// The error from the worker, such as a JSON syntax failure, is wrapped as a Parse
			// error.
			if (asyncResponse.error != null)
			{
				response.error = Error.Parse(asyncResponse.error);
				cb(null);
				return;
			}

			LitJson.JsonObject json = asyncResponse.retVal as LitJson.JsonObject;

			if (json.Contains("success") == false)
			{
				response.error = Error.Parse("Missing required field: success");
				cb(null);
				return;
			}

			// Handle the streaming data model in SessionFromResponse
			response.session = SessionFromResponse(networkResponse, json);

			// The session is assigned before success is checked, so the DataModelUpdateRequired
			// branch below can test whether one arrived.
			bool success = json.GetBoolean("success");

			if (success == false)
			{
				// Parse error information from the reason object.
				var reasonJson = json.GetObject("reason");

				if (reasonJson != null)
				{
					var code = reasonJson.GetString("code");

					if (code == "DataModelUpdateRequired")
					{
						// This is a common error code that can be used for a bunch of things.

						response.error = Error.DataModelUpdateRequired();

						// DataModelUpdateRequired is downgraded to a Parse error when no session
						// came with it.
						if (response.session == null)
						{
							response.error = Error.Parse("Got UpdateDataModel error, but no session data on response");
						}
					}
					else if (code == "BinaryUpdateRequired")
					{
						var title = reasonJson.GetString("title");
						var message = reasonJson.GetString("message");
						var buttonTitle = reasonJson.GetString("buttonTitle");
						var updateUrl = reasonJson.GetString("updateUrl");

						// The popup config is built only if all four fields are present and
						// non-empty. If any one is missing, the whole error becomes a Parse error.
						if (!string.IsNullOrEmpty(title) &&
						    !string.IsNullOrEmpty(message) &&
						    !string.IsNullOrEmpty(buttonTitle) &&
						    !string.IsNullOrEmpty(updateUrl))
						{
							response.error = new Error(Error.Code.BinaryUpdateRequired, null, new PopupDataModel.BinaryUpdateRequiredConfig(title, message, buttonTitle, updateUrl));
						}
						else
						{
							response.error = Error.Parse("Got BinaryUpdateRequired error, but it was missing fields");
						}
					}
					else if (code == "Maintenance")
					{
						var message = reasonJson.GetString("message");
						if (message == null)
						{
							message = string.Empty;
						}
						// A missing message becomes empty, and the text is stored both as the
						// description and as message. With "Back soon" the description reads
						// "Maintenance: Back soon".
						response.error = new Error(Error.Code.Maintenance, message, message);
					}
					else
					{
						var errorCode = ParseUtility.ParseEnum(typeof(Error.Code), code);
						if (errorCode != null)
						{
							response.error = new Error((Error.Code)errorCode, reasonJson.GetString("message"));
						}
						else
						{
							response.error = Error.Parse("Reason code not known. Code: " + code);
						}
					}
				}
				else
				{
					response.error = Error.Parse("Missing required field: reason");
				}

				// Every failure path ends here with response.error set and cb given null.
				cb(null);
				return;
			}
			
			// Everything looks good so far, invoke the callback with the result object.
			cb(json);
		});
	}

	//-----

	public static NetworkQueue.Request LoginRequest(Session session, RequestTokenResponse tokenResponse, string oauthVerifier, LoginCallback cb)
	{
		var url = AppConfig.Server + "/OAuth/req_token";
		var request = new NetworkQueue.Request(url, "GET");
		// OAuth fields are set directly here, with the token from the earlier RequestTokenRequest
		// step.
		request.useOAuth = true;
		request.trace = true;
		request.oauthKey = AppConfig.oauthKey;
		request.oauthKeySecret = AppConfig.oauthKeySecret;
		request.oauthToken = tokenResponse.requestToken;
		request.VerifyServerCert(AppConfig.publicKey);
		request.body = "facebookToken=" + Singleton<SocialApiAdapter>.instance.GetFacebookAccessToken() + "&oauth_verifier=" + oauthVerifier;

		AddCommonHeadersToRequest(request);
		// AddSessionToRequest reads the session's fields, so session must be non-null here.
		AddSessionToRequest(session, request);
		// The session is passed as null, so the id prefix is a random number rather than the
		// cookie UID.
		AddUniqueRequestId(null, request);

		request.Callback((res) =>
		{
			var response = new LoginResponse();

			ParseNetworkResponse(res, response, (json) =>
			{
				// On success cb receives only the LoginResponse and its session. The parsed
				// "result" object is not used here.
				if (json == null)
				{
					if (response.error.code == Error.Code.BinaryUpdateRequired)
					{
						PopupManager.ShowPopup(PopupDataModel.BinaryUpdateRequired(response.error.payload as PopupDataModel.BinaryUpdateRequiredConfig));
					}
					else if (response.error.code == Error.Code.Maintenance)
					{
						PopupManager.ShowPopup(PopupDataModel.Maintenance(Singleton<LocalizationManager>.instance.Get("ui_maintenance_description")));
					}
					else
					{
						cb(response);
					}

					return;
				}

				// Invoke the callback and we're done.
				cb(response);
			});
		});

		return request;
	}

	//-----

	public static void ParseNetworkResponse(NetworkQueue.Response networkResponse, BaseResponse response, System.Action<LitJson.JsonObject> cb)
	{
		// cb may be null. Every call to it below is guarded, so parsing and its side effects still
		// run without a listener.
		if (networkResponse.error != null)
		{
			response.error = Error.Communication(networkResponse.error);
			if (cb != null)
			{
				cb(null);
			}
			return;
		}

		// Do the JSON parsing on a worker thread.
		WorkQueue.Do(() =>
		{
			return LitJson.JsonMapper.ToObject(networkResponse.bodyString);
		}, (asyncResponse) =>
		{
			if (asyncResponse.error != null)
			{
				response.error = Error.Parse(asyncResponse.error);
				if (cb != null)
				{
					cb(null);
				}
				return;
			}

			LitJson.JsonObject json = asyncResponse.retVal as LitJson.JsonObject;

			if (json.Contains("success") == false)
			{
				response.error = Error.Parse("Missing required field: success");
				if (cb != null)
				{
					cb(null);
				}
				return;
			}

			// Handle the streaming data model in SessionFromResponse
			response.session = SessionFromResponse(networkResponse, json);

			bool success = json.GetBoolean("success");

			if (success == false)
			{
				// Parse error information from the reason object.
				var reasonJson = json.GetObject("reason");

				if (reasonJson != null)
				{
					var code = reasonJson.GetString("code");

					if (code == "DataModelUpdateRequired")
					{
						// This is a common error code that can be used for a bunch of things.
						response.error = Error.DataModelUpdateRequired();

						if (response.session == null)
						{
							response.error = Error.Parse("Got UpdateDataModel error, but no session data on response");
						}
					}
					else if (code == "BinaryUpdateRequired")
					{
						var title = reasonJson.GetString("title");
						var message = reasonJson.GetString("message");
						var buttonTitle = reasonJson.GetString("buttonTitle");
						var updateUrl = reasonJson.GetString("updateUrl");

						if (!string.IsNullOrEmpty(title) &&
						    !string.IsNullOrEmpty(message) &&
						    !string.IsNullOrEmpty(buttonTitle) &&
						    !string.IsNullOrEmpty(updateUrl))
						{
							response.error = new Error(Error.Code.BinaryUpdateRequired, null, new PopupDataModel.BinaryUpdateRequiredConfig(title, message, buttonTitle, updateUrl));
						}
						else
						{
							response.error = Error.Parse("Got BinaryUpdateRequired error, but it was missing fields");
						}
					}
					else if (code == "Maintenance")
					{
						var message = reasonJson.GetString("message");
						if (message == null)
						{
							message = string.Empty;
						}
						response.error = new Error(Error.Code.Maintenance, message, message);
					}
					else if (code == "SessionExpired")
					{	
						// SessionExpired is handled explicitly, with empty description and
						// message.
						response.error = new Error(Error.Code.SessionExpired, string.Empty, string.Empty);
					}
					else
					{
						var errorCode = ParseUtility.ParseEnum(typeof(Error.Code), code);
						if (errorCode != null)
						{
							response.error = new Error((Error.Code)errorCode, reasonJson.GetString("message"));
						}
						else
						{
							response.error = Error.Parse("Reason code not known. Code: " + code);
						}
					}
				}
				else
				{
					response.error = Error.Parse("Missing required field: reason");
				}

				if (cb != null)
				{
					cb(null);
				}
				return;
			}

			// update the server timespan here, one level above the cb since we need the result of the parse to exist
			var server_ts = json.GetLong("server_ts");
			// The server time is updated again here. SessionFromResponse has already done this
			// when a session was present.
			UpdateServerTimeSpan(server_ts);

			// Everything looks good so far, pass the result of the api call through
			var result = json.GetObject("result");
			// A successful reply must contain a "result" object. Without it, the call counts as
			// failed even though success was true.
			if (result == null)
			{
				response.error = Error.Parse("Missing required field: result");
				if (cb != null)
				{
					cb(null);
				}
				return;
			}
			// When a "user" object is present, cb is held back until UserProfileManager has
			// applied the user and energy data. Otherwise cb runs right away with the result.
			Action promiseResult = () =>
			{
				// Inside of the ParseNetworkResponse function there is a user and energy field. This is used to update what the player starts with in the initial login.
				// Because the login call is the same as the user-profile_get call, we need to properly handle updating user-profile logic in that location
				var user_json = json.GetObject("user");
				if (user_json != null)
				{
					var energy_json = json.GetObject("energy");
					Singleton<UserProfileManager>.instance.UpdateUserProfileData(user_json, energy_json, () =>
					{
						if (cb != null)
						{
							cb(result);
						}
					});
				}
				else
				{
					if (cb != null)
					{
						cb(result);
					}
				}
			};
			promiseResult();
						
			// This runs as soon as promiseResult returns. If the profile update finishes later,
			// the mount inventory is updated before cb fires.
			Action cache_and_update_mounts = () =>
			{
				var mounts = json.GetObjectList("mounts");
				if (mounts != null)
				{
					Singleton<UserProfileManager>.instance.UpdateMountInventory(mounts);
				}
			};
			cache_and_update_mounts();			
		});
	}

	//-----

	public static void AddCommonHeadersToRequest(NetworkQueue.Request request)
	{
		request.headers["locale"] = Singleton<LocalizationManager>.instance.CurrentLanguageForServer(Application.systemLanguage);
		request.headers["ghostrunner-client-ver"] = AppConfig.clientVersion;
		request.headers["firehose-ndk-ver"] = AppConfig.ndkVersion;
		// The platform header is always "android", whatever device is running.
		request.headers["ngserver-platform"] = "android";
	}

	/// <summary>
	/// The id is the prefix followed by the counter, with no separator. A session UID "abc12" and
	/// counter 7 give "abc127". Without a session, the prefix comes from UnityEngine.Random.Range
	/// with an exclusive upper bound, for example "8123" plus 2 gives "81232".
	/// </summary>
	public static void AddUniqueRequestId(Session session, NetworkQueue.Request request)
	{
		if (request.headers.ContainsKey(HEADER_REQUEST_ID))
		{
			return;
		}

		string userPart;
		if (session != null)
		{
			userPart = session.sessionCookieUID;
		}
		else
		{
			userPart = UnityEngine.Random.Range(0, 0x40000000).ToString();
		}

		request.headers[HEADER_REQUEST_ID] = userPart + Interlocked.Increment(ref requestId);
	}

	//-----

	public static void AddSessionToRequest(Session session, NetworkQueue.Request request)
	{
		// The Set-Cookie value stored earlier is sent back unchanged as the Cookie header.
		request.headers["Cookie"] = session.sessionCookie;
		request.headers["zoolander-config-ver"] = session.dataModelVersion.ToString();
		request.headers["zoolander-config-hash"] = session.dataModelHash;
	}

	//-----

	private static Session SessionFromResponse(NetworkQueue.Response response, LitJson.JsonObject json)
	{
		// All four items are required. If any one is missing, the reply gets no session at all.
		if (response.headers.ContainsKey("Set-Cookie") == false ||
			json.Contains("current_version") == false ||
			json.Contains("current_hash") == false ||
			json.Contains("server_ts") == false)
		{
			return null;
		}

		Session session = new Session();

		session.sessionCookie = response.headers["Set-Cookie"];
		// For "sid=abc123; path=/" the split gives "abc123; path" as element 1. That is 12
		// characters, so the next line keeps it whole.
		session.sessionCookieUID = session.sessionCookie.Split('=')[1];
		session.sessionCookieUID = session.sessionCookieUID.Substring(0, Mathf.Min(session.sessionCookieUID.Length, 25));
		session.dataModelVersion = json.GetInt("current_version");
		session.dataModelHash = json.GetString("current_hash");
		session.serverTime = json.GetLong("server_ts");
		UpdateServerTimeSpan(session.serverTime);

		// These can be null byte sent down from the server after we're in streaming mode
		// in which case we use the original values.
		if (json.Contains("client_md_url"))
		{
			session.dataModelFullUrl = json.GetString("client_md_url");
		}

		if (json.Contains("level_url"))
		{
			session.levelUrl = json.GetString("level_url");
		}

		return session;
	}
	
	/// <summary>
	/// The timestamp is applied only when a SessionManager instance exists. Otherwise it is
	/// dropped.
	/// </summary>
	private static void UpdateServerTimeSpan(long server_ts)
	{
		// given a turkey timestamp, we want to generate our own time offset
		if (Singleton<SessionManager>.instance != null)
		{
			TimeUtility.SetServerTime(server_ts);
		}
	}
}

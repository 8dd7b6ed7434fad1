using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using static ServerUtilities;

/// <summary>
/// The game's Facebook features over the Facebook plugin and the game server: login, own profile,
/// invites and their rewards, friends not playing yet, the friends' ranking, friends on the map and
/// the share for a free continue.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
	private const string FREE_CONTINUE_MESSAGE = "I need a hand to keep running!";

	public enum ResponseServerType
	{
		Success,
		Cancel,
		Fail,
		ErrorConnection,
		UserDeniedApp
	}

	public class SocialDataModel
	{
		public ResponseServerType type;
		public Dictionary<string, object> infoDictionary = new Dictionary<string, object>();
	}

	/// <summary>
	/// Gets the result of the next FacebookLogin; its subscribers are dropped once it is given.
	/// </summary>
	public event Action<ResponseServerType> loginSucess;
	public event Action updateMap;
	public event Action<bool> OnSharedForFreeContinueEvent;

	public bool IsFacebookConnected()
	{
		return Singleton<SocialApiAdapter>.instance.IsFacebookConnected();
	}

	/// <summary>
	/// Signs in to Facebook. Within a session the server is then given the account, so that it
	/// knows the player's friends; before one, the login request carries the token.
	/// </summary>
	public void FacebookLogin()
	{
		if (!IsFacebookConnected())
		{
			Facebook.instance.login();
		}
		if (!IsFacebookConnected())
		{
			LoginDone(ResponseServerType.Fail);
			return;
		}
		if (Singleton<SessionManager>.instance.connectedState != SessionManager.ConnectedState.Connected)
		{
			LoginDone(ResponseServerType.Success);
			return;
		}
		JsonObject data = new JsonObject();
		data.SetString("facebook_id", Facebook.instance.getUserInfo()["id"].ToString());
		data.SetString("facebook_token", Singleton<SocialApiAdapter>.instance.GetFacebookAccessToken());
		Singleton<SessionManager>.instance.SetFacebookCredentials(data, (BaseResponse response, JsonObject json) => {
			LoginDone(response.error == null ? ResponseServerType.Success : ResponseServerType.ErrorConnection);
		});
	}

	private void LoginDone(ResponseServerType result)
	{
		Action<ResponseServerType> handlers = loginSucess;
		loginSucess = null;
		if (handlers != null)
		{
			handlers(result);
		}
		if (result == ResponseServerType.Success && updateMap != null)
		{
			updateMap();
		}
	}

	/// <summary>
	/// The asked fields of the signed-in user's profile that Facebook has.
	/// </summary>
	public void GetOwnFacebookInfo(string[] attributes, Action<SocialDataModel> cb)
	{
		SocialDataModel model = new SocialDataModel();
		Dictionary<string, object> info = Facebook.instance.getUserInfo();
		model.type = info != null ? ResponseServerType.Success : ResponseServerType.Fail;
		for (int i = 0; info != null && i < attributes.Length; i++)
		{
			if (info.ContainsKey(attributes[i]))
			{
				model.infoDictionary[attributes[i]] = info[attributes[i]];
			}
		}
		cb(model);
	}

	/// <summary>
	/// Sends a Facebook app request (an invitation) to the given friend ids.
	/// </summary>
	public void RequestFacebook(string message, string title, string[] friendIds, Action<SocialDataModel> cb)
	{
		SocialDataModel model = new SocialDataModel();
		model.type = Facebook.instance.appRequest(message, friendIds) ? ResponseServerType.Success : ResponseServerType.Fail;
		cb(model);
	}

	/// <summary>
	/// Tells the server whom the player invited; cb gets the result holding the rewards earned, or
	/// null on an error.
	/// </summary>
	public void SendFBInvitedFriendList(List<string> friendIds, Action<JsonObject> cb)
	{
		JsonObject data = new JsonObject();
		data.SetList("friend_ids", friendIds.ToArray());
		Singleton<SessionManager>.instance.SendFBInvitedFriendList(data, (BaseResponse response, JsonObject json) => {
			cb(response.error == null ? json : null);
		});
	}

	/// <summary>
	/// The Facebook friends who do not play yet, and how many the player has invited so far; null
	/// and 0 on an error.
	/// </summary>
	public void GetNonPlayingFBFriends(Action<List<FBFriendDataModel>, int> cb)
	{
		Singleton<SessionManager>.instance.GetNonPlayingFriends((BaseResponse response, JsonObject json) => {
			if (response.error != null || json == null)
			{
				cb(null, 0);
				return;
			}
			cb(ReadFriends(json.GetObjectList("friends"), 0), json.GetInt("invited_count"));
		});
	}

	/// <summary>
	/// The friends' ranking from the given row on; on an error cb gets a null list and the error
	/// text.
	/// </summary>
	public void GetFacebookRankingList(int fromRow, Action<List<FBFriendDataModel>, string> cb)
	{
		Singleton<SessionManager>.instance.GetGroupRanking((BaseResponse response, JsonObject json) => {
			if (response.error != null || json == null)
			{
				cb(null, response.error != null ? response.error.description : "No ranking");
				return;
			}
			cb(ReadFriends(json.GetObjectList("ranking"), fromRow), null);
		});
	}

	private List<FBFriendDataModel> ReadFriends(List<JsonObject> list, int fromRow)
	{
		List<FBFriendDataModel> friends = new List<FBFriendDataModel>();
		for (int i = fromRow; list != null && i < list.Count; i++)
		{
			FBFriendDataModel friend = new FBFriendDataModel();
			friend.id = list[i].GetString("id");
			friend.nickname = list[i].GetString("nickname");
			friend.avatarUrl = list[i].GetString("avatar_url");
			friend.score = list[i].GetInt("score");
			friend.rank = list[i].GetInt("rank");
			friends.Add(friend);
		}
		return friends;
	}

	/// <summary>
	/// The playing friends with the last mission each has finished; cb is not called on an error.
	/// </summary>
	public void GetFBFriendsMissionStatus(Action<List<FBFriendMissionStatusDataModel>> cb)
	{
		Singleton<SessionManager>.instance.GetMapFriends((BaseResponse response, JsonObject json) => {
			if (response.error != null || json == null)
			{
				return;
			}
			List<JsonObject> list = json.GetObjectList("friends");
			List<FBFriendMissionStatusDataModel> friends = new List<FBFriendMissionStatusDataModel>();
			for (int i = 0; list != null && i < list.Count; i++)
			{
				FBFriendMissionStatusDataModel friend = new FBFriendMissionStatusDataModel();
				friend.id = list[i].GetString("id");
				friend.nickname = list[i].GetString("nickname");
				friend.avatarUrl = list[i].GetString("avatar_url");
				friend.missionId = list[i].GetInt("mission_id");
				friend.missionStars = list[i].GetInt("mission_stars");
				friends.Add(friend);
			}
			cb(friends);
		});
	}

	/// <summary>
	/// Posts on the player's wall for a free continue, signing in first if needed;
	/// OnSharedForFreeContinueEvent tells whether it was posted.
	/// </summary>
	public void ShareOnFacebookForFreeContinue()
	{
		if (IsFacebookConnected())
		{
			SharedForFreeContinue(ResponseServerType.Success);
			return;
		}
		loginSucess += SharedForFreeContinue;
		FacebookLogin();
	}

	private void SharedForFreeContinue(ResponseServerType loginResult)
	{
		bool posted = loginResult == ResponseServerType.Success && Facebook.instance.postMessage(FREE_CONTINUE_MESSAGE);
		if (OnSharedForFreeContinueEvent != null)
		{
			OnSharedForFreeContinueEvent(posted);
		}
	}

	public void TestFacebookShare()
	{
		Debug.Log("SocialManager.TestFacebookShare posted: " + Facebook.instance.postMessage("Test share"));
	}
}

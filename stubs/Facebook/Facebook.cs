// Stand-in for the Prime31-style Facebook plugin: signs in one plain stand-in user and keeps what it sends, no network.
using System.Collections.Generic;

public class Facebook
{
	static Facebook _instance;

	public static Facebook instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Facebook();
			}
			return _instance;
		}
	}

	public const string StandInUserId = "100000000000001";

	// null until login, and again after logout.
	public string accessToken { get; private set; }

	public void login()
	{
		accessToken = "standin-fb-token-" + StandInUserId;
	}

	public void logout()
	{
		accessToken = null;
	}

	public bool isSessionValid()
	{
		return accessToken != null;
	}

	// What the signed-in user sent: the friend ids asked by app requests.
	public readonly List<string> requestedIds = new List<string>();

	// Sends an app request with the message to each friend id; false when signed out or nothing to send.
	public bool appRequest(string message, string[] to)
	{
		if (!isSessionValid() || string.IsNullOrEmpty(message) || to == null || to.Length == 0)
		{
			return false;
		}
		requestedIds.AddRange(to);
		return true;
	}

	// Posts the message on the user's wall; false when signed out or the message is empty.
	public bool postMessage(string message)
	{
		if (!isSessionValid() || string.IsNullOrEmpty(message))
		{
			return false;
		}
		return true;
	}

	// The signed-in user's profile fields, as the Graph "me" request names them; null when signed out.
	public Dictionary<string, object> getUserInfo()
	{
		if (!isSessionValid())
		{
			return null;
		}
		Dictionary<string, object> info = new Dictionary<string, object>();
		info["id"] = StandInUserId;
		info["first_name"] = "Stand";
		info["last_name"] = "In";
		info["birthday"] = "01/01/1990";
		return info;
	}
}

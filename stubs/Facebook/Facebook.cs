// Stand-in for the Prime31-style Facebook plugin: signs in one plain stand-in user, no network.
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

/// <summary>
/// The Facebook session as the game asks for it: connected, access token, logout.
/// </summary>
public class SocialApiAdapter : Singleton<SocialApiAdapter>
{
	public bool IsFacebookConnected()
	{
		return Facebook.instance.isSessionValid();
	}

	public void FacebookLogout()
	{
		Facebook.instance.logout();
	}

	/// <summary>
	/// Null while signed out of Facebook.
	/// </summary>
	public string GetFacebookAccessToken()
	{
		return Facebook.instance.accessToken;
	}
}

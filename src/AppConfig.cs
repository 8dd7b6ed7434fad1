using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// The client's settings. The game server's address comes from data/settings.json (read through
/// Application.streamingAssetsPath on first need), never from a fixed address in code.
/// </summary>
public class AppConfig
{
	private const string SETTINGS_FILE = "settings.json";

	public static string clientVersion = "1.0.0";
	public static string ndkVersion = "1.0";
	public static string publicKey = string.Empty;
	public static int networkRetries = 3;
	public static bool verboseErrors = false;
	public static bool skipTutorial = false;

	public static string pubnubPublishKey = "pub-local";
	public static string pubnubSubscribeKey = "sub-local";
	public static string pubnubSecretKey = string.Empty;
	public static string pubnubCipherKey = string.Empty;
	public static bool pubnubSslOn = false;

	/// <summary>
	/// The server picked on the title screen; when set it wins over SERVER_PROD.
	/// </summary>
	public static string ServerDev;

	/// <summary>
	/// The production server named by the server list JSON, when it could be fetched.
	/// </summary>
	public static string SERVER_PROD;

	private static bool settingsRead;
	private static string localServer;
	private static string key;
	private static string keySecret;
	private static bool serverListReset;

	public static string Server
	{
		get
		{
			if (!string.IsNullOrEmpty(ServerDev))
			{
				return ServerDev;
			}
			return !string.IsNullOrEmpty(SERVER_PROD) ? SERVER_PROD : LocalServer;
		}
	}

	/// <summary>
	/// The settings' server (data/settings.json "server"); tests may point it elsewhere.
	/// </summary>
	public static string LocalServer
	{
		get { ReadSettings(); return localServer; }
		set { ReadSettings(); localServer = value; }
	}

	public static string oauthKey
	{
		get { ReadSettings(); return key; }
	}

	public static string oauthKeySecret
	{
		get { ReadSettings(); return keySecret; }
	}

	/// <summary>
	/// The servers to choose from, by name: the settings' server, or after ResetServerList the
	/// production server alone.
	/// </summary>
	public static Dictionary<string, string> ServersList
	{
		get
		{
			Dictionary<string, string> list = new Dictionary<string, string>();
			if (serverListReset)
			{
				list["production"] = SERVER_PROD;
			}
			else if (!string.IsNullOrEmpty(LocalServer))
			{
				list["local"] = LocalServer;
			}
			return list;
		}
	}

	public static void ResetServerList()
	{
		serverListReset = true;
	}

	public static InitializationManager InitManager
	{
		get { return Singleton<InitializationManager>.instance; }
	}

	private static void ReadSettings()
	{
		if (settingsRead)
		{
			return;
		}
		settingsRead = true;
		string path = Path.Combine(Application.streamingAssetsPath, SETTINGS_FILE);
		if (!File.Exists(path))
		{
			Log.Error("AppConfig: no settings at {0}", path);
			return;
		}
		JsonObject settings = JsonMapper.ToObject(File.ReadAllText(path));
		localServer = settings.GetString("server");
		key = settings.GetString("oauthKey");
		keySecret = settings.GetString("oauthKeySecret");
	}
}

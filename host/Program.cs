using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the Unity player's part: sets the data folders, loads the title scene, creates the root
/// objects of each scene the game loads, and runs frames until the game asks for the map scene.
/// Exits 0 when it did, else 1.
/// Arguments: [--persistent DIR] [--assets DIR] [--frames N]
/// </summary>
public class Program
{
	public static int Main(string[] args)
	{
		string persistent = null;
		string assets = null;
		int frames = 3000;
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			if (args[i] == "--persistent" && value != null)
			{
				persistent = value;
			}
			else if (args[i] == "--assets" && value != null)
			{
				assets = value;
			}
			else if (args[i] == "--frames" && value != null)
			{
				frames = int.Parse(value);
			}
			else
			{
				Console.Error.WriteLine("usage: GoGoGhostHost [--persistent DIR] [--assets DIR] [--frames N]");
				return 2;
			}
		}
		if (persistent == null)
		{
			// a fresh device each run
			persistent = Path.Combine(Path.GetTempPath(), "gogoghost-host");
			if (Directory.Exists(persistent))
			{
				Directory.Delete(persistent, true);
			}
		}
		Application.persistentDataPath = Path.GetFullPath(persistent);
		Application.streamingAssetsPath = Path.GetFullPath(assets != null ? assets : FindDataFolder());
		Console.WriteLine("persistentDataPath " + Application.persistentDataPath + ", streamingAssetsPath " + Application.streamingAssetsPath);

		EngineLoop.BuildLevel = BuildLevel;
		Application.LoadLevel(LoadingManager.Scene.TitleScene.ToString());
		string map = LoadingManager.Scene.MapScene.ToString();
		bool reached = EngineLoop.RunUntil(delegate { return EngineLoop.LoadedLevels.Contains(map) || EngineLoop.QuitRequested; }, frames);
		reached &= EngineLoop.LoadedLevels.Contains(map);

		UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
		Console.WriteLine("content database version " + AppConfig.InitManager.dataModelVersion + " (" + AppConfig.InitManager.dataModelHash + "); player " + profile.IxdalorId + ": " + profile.CurrencyCount + " coins, " + profile.Energy + " energy, " + profile.MissionHistory.Count + " missions, " + profile.Pets.Length + " pets, " + profile.Mounts.Length + " mounts");
		Console.WriteLine("after " + Time.frameCount + " frames: levels loaded " + string.Join(", ", EngineLoop.LoadedLevels.ToArray()) + "; " + EngineLoop.Exceptions.Count + " exceptions");
		Console.WriteLine(reached ? "the game asked for the map scene" : "the map scene was not reached");
		return reached ? 0 : 1;
	}

	/// <summary>
	/// The root objects each scene holds, created the way a loaded scene hands them in.
	/// </summary>
	static void BuildLevel(string level)
	{
		Console.WriteLine("scene " + level);
		if (level == LoadingManager.Scene.TitleScene.ToString())
		{
			Root("Title", typeof(TitleController));
			Root("ServersSelectionPopUp", typeof(ServersSelectionPopUpController));
		}
		else if (level == LoadingManager.Scene.LoginScene.ToString())
		{
			Root("Login", typeof(LoginController));
		}
		else if (level == LoadingManager.Scene.LoadingSpinnerScene.ToString())
		{
			Root("LoadingSpinner", typeof(LoadingSpinnerController));
		}
	}

	static void Root(string name, Type component)
	{
		EngineLoop.AddSceneComponent(new GameObject(name), component);
	}

	/// <summary>
	/// The repo's data/ folder: the first one holding settings.json above the program.
	/// </summary>
	static string FindDataFolder()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			string data = Path.Combine(d.FullName, "data");
			if (File.Exists(Path.Combine(data, "settings.json")))
			{
				return data;
			}
		}
		return Path.Combine(Environment.CurrentDirectory, "data");
	}
}

// Stand-in for the Unity engine (UnityEngine): Application (paths, level loads, URLs), Screen, Resources, Handheld.
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		static string persistentPath;
		static string streamingPath;
		static string dataFolder;
		static string cachePath;

		static string Folder(ref string path, string name)
		{
			if (path == null)
			{
				path = Path.Combine(Path.GetTempPath(), "unity-standin", name);
			}
			Directory.CreateDirectory(path);
			return path;
		}

		// the setters are not Unity's: the host or a test points these at its folders
		public static string persistentDataPath
		{
			get { return Folder(ref persistentPath, "persistent"); }
			set { persistentPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return Folder(ref streamingPath, "streaming"); }
			set { streamingPath = value; }
		}

		public static string dataPath
		{
			get { return Folder(ref dataFolder, "data"); }
			set { dataFolder = value; }
		}

		public static string temporaryCachePath
		{
			get { return Folder(ref cachePath, "cache"); }
			set { cachePath = value; }
		}

		public static string loadedLevelName = "";
		public static int loadedLevel;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>
		/// Fixed values here, where Unity reports the platform the player actually runs on.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static int targetFrameRate = 30;
		public static bool runInBackground;
		public static string version = "1.0";

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLoad(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineLoop.RequestLoad(name, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return EngineLoop.RequestLoad(name, true);
		}

		public static void OpenURL(string url)
		{
			// Only recorded and logged here; no browser or other handler is opened.
			EngineLoop.OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			// Only sets a flag and logs here; nothing stops running.
			EngineLoop.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	public class Screen
	{
		public static int width = 960;
		public static int height = 640;
		public static float dpi = 160f;
		public static int sleepTimeout;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public enum ScreenOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation
	}

	public class Resources
	{
		internal static System.Collections.Generic.Dictionary<string, Object> cache = new System.Collections.Generic.Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		// what a test or the host put in EngineLoop.ResourceAssets, else a blank placeholder of the asked type
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (EngineLoop.ResourceAssets.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			// Placeholders are kept per type and path, so asking again gives the same object,
			// where Unity would give null for a path that has no asset.
			string key = systemTypeInstance.FullName + ":" + path;
			if (cache.TryGetValue(key, out asset))
			{
				return asset;
			}
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
			{
				asset = new GameObject(name, true);
			}
			else if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				asset = new GameObject(name, true).CreateComponent(systemTypeInstance);
			}
			else if (systemTypeInstance.IsAbstract)
			{
				return null;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				asset.name = name;
			}
			cache[key] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Finished at once and nothing is unloaded here.
			AsyncOperation op = new AsyncOperation();
			op.finished = true;
			return op;
		}
	}

	public enum FullScreenMovieControlMode
	{
		Full, Minimal, CancelOnInput, Hidden
	}

	public class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			// Only logs and gives true here; no movie plays.
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}
}

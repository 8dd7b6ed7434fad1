using System;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	/// <summary>
	/// Starts each test from an empty engine: no objects, time 0, fresh singletons and a fresh
	/// persistent data folder.
	/// </summary>
	public static class TestScene
	{
		public static void Reset()
		{
			EngineLoop.Reset();
			// Singleton<T> keeps its instance in a static field, which would outlive the objects.
			foreach (Type type in typeof(Singleton<>).Assembly.GetTypes())
			{
				if (typeof(MonoBehaviour).IsAssignableFrom(type) && !type.ContainsGenericParameters)
				{
					typeof(Singleton<>).MakeGenericType(type).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
				}
			}
			// AppConfig and LoadingManager keep their state for the app's life.
			SignOutOfThePlatform();
			AppConfig.SERVER_PROD = null;
			typeof(AppConfig).GetField("serverListReset", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			LoadingManager.persistentStore.Clear();
			AppConfig.skipTutorial = false;
			// The shop's balance listeners and the bank's stand-in too.
			ShopManager.PremiumBalanceUpdateAction = null;
			Ixdalor.SocialService.TestSetBalance(0);
			string dir = Path.Combine(Path.GetTempPath(), "gogoghost-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
			Application.streamingAssetsPath = DataDir;
		}

		/// <summary>
		/// The platform and Facebook stand-ins and the helper over them keep their signed-in user
		/// for the app's life.
		/// </summary>
		public static void SignOutOfThePlatform()
		{
			Ixdalor.SocialService.executeLogout(delegate { });
			Facebook.instance.logout();
			typeof(IxdalorTools.IxdalorHelper).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>
		/// The repository's data folder, found upward from the test binaries.
		/// </summary>
		public static string DataDir
		{
			get
			{
				string dir = AppContext.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "data", "content.sql")))
				{
					dir = Path.GetDirectoryName(dir);
				}
				return Path.Combine(dir, "data");
			}
		}

		/// <summary>
		/// Builds the content database from data/content.sql where the game downloads it to, and
		/// connects the game's DMAccessManager to it.
		/// </summary>
		public static void ConnectContent()
		{
			BuildContentDb(DataModelFile.path);
			ConnectDataModel connect;
			Assert.That(Singleton<DMAccessManager>.instance.Connect(DataModelFile.path, out connect), Is.Null);
		}

		/// <summary>
		/// Starts the game server's stand-in on a free loopback port and points the game at it.
		/// The caller stops it.
		/// </summary>
		public static GameServer.Server StartServer()
		{
			GameServer.Server server = GameServer.Server.Start(0, DataDir);
			AppConfig.LocalServer = server.Url;
			AppConfig.ServerDev = server.Url;
			return server;
		}

		/// <summary>
		/// Connects the game's session to the server as the startup does: sign-in, session, content
		/// database, user data.
		/// </summary>
		public static void ConnectSession()
		{
			Singleton<SessionManager>.instance.Init();
			Assert.That(EngineLoop.RunUntil(delegate { return Singleton<SessionManager>.instance.connectedState == SessionManager.ConnectedState.Connected; }, 600), Is.True);
		}

		public static void BuildContentDb(string path)
		{
			using (SqliteConnection db = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
			{
				db.Open();
				SqliteCommand command = db.CreateCommand();
				command.CommandText = File.ReadAllText(Path.Combine(DataDir, "content.sql"));
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The dialog prefab PopupManager loads from Resources, its texts inside it. A prefab's root is kept
		/// under an inactive holder so that only its copies run.
		/// </summary>
		public static void AddDialogPrefab()
		{
			GameObject prefab = RunScene.Child(RunScene.Root("Prefabs"), "ErrorDialogController", true);
			ErrorDialogController dialog = EngineLoop.AddSceneComponent<ErrorDialogController>(prefab);
			dialog.titleText.transform.parent = prefab.transform;
			dialog.messageText.transform.parent = prefab.transform;
			EngineLoop.ResourceAssets[PopupManager.PREFAB_FOLDER + "ErrorDialogController"] = prefab;
		}

		/// <summary>
		/// The dialog PopupManager shows in front, or null.
		/// </summary>
		public static ErrorDialogController Popup()
		{
			ErrorDialogController front = null;
			foreach (ErrorDialogController dialog in UnityEngine.Object.FindObjectsOfType<ErrorDialogController>())
			{
				if (front == null || dialog.transform.position.z < front.transform.position.z)
				{
					front = dialog;
				}
			}
			return front;
		}
	}

	/// <summary>
	/// A fixture whose tests each start from an empty engine with the game server's stand-in running.
	/// </summary>
	public abstract class ServerFixture
	{
		protected GameServer.Server server;

		[SetUp]
		public void ResetAndStartServer()
		{
			TestScene.Reset();
			server = TestScene.StartServer();
		}

		[TearDown]
		public void StopServer()
		{
			server.Stop();
		}
	}
}

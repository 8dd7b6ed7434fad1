/*
 * Runs the game's boot path without a player against the fixture's server. Each test builds scene
 * roots with EngineLoop.AddSceneComponent, steps frames with Frame, Frames or RunUntil, and
 * asserts that RunUntil's condition is met within its frame limit. Results are read from
 * SessionManager, UserProfileManager, TestScene.Popup and EngineLoop's lists of loaded levels,
 * opened URLs and exceptions. EngineLoop.MapUrl rewrites chosen request URLs, either to make them
 * fail or to serve local JSON files. Jobs that end the process run in a child process started on
 * this assembly's own Main.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IxdalorTools;
using LitJson;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class BootTests : ServerFixture
	{
		/// <summary>
		/// Runs before each test, adding the dialog prefab that the popup assertions below depend
		/// on.
		/// </summary>
		[SetUp]
		public void SetUp()
		{
			TestScene.AddDialogPrefab();
		}

		[Test]
		public void ChoosingTheServerLeadsThroughTheSessionToTheMap()
		{
			// With ServerDev cleared, AppConfig.Server falls back to SERVER_PROD or the settings'
			// server, so the later assertion checks the server the chosen flow really ended up
			// using.
			AppConfig.ServerDev = null;
			EngineLoop.AddSceneComponent<ServersSelectionPopUpController>(new GameObject("ServersSelectionPopUp"));

			// 900 frames is the limit for the whole chain, from choosing the server through the
			// session connect to loading the map scene.
			Assert.That(EngineLoop.RunUntil(() => EngineLoop.LoadedLevels.Contains("MapScene"), 900), Is.True);
			Assert.That(AppConfig.Server, Is.EqualTo(server.Url));
			Assert.That(Singleton<SessionManager>.instance.connectedState, Is.EqualTo(SessionManager.ConnectedState.Connected));
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount, Is.EqualTo(server.Player.Coin));
			Assert.That(AppConfig.InitManager.dataModelVersion, Is.EqualTo(1));
			Assert.That(GameObject.Find("ServersSelectionPopUp") == null, Is.True);
		}

		[Test]
		public void TheFetchedServerListsEntryForThisClientVersionWins()
		{
			string list = Path.Combine(Application.persistentDataPath, "servers.json");
			// The default entry and the entry keyed by clientVersion name different servers, and
			// only the version entry names the test server.
			File.WriteAllText(list, "{\"default\": {\"server\": \"http://127.0.0.1:1\"}, \"" + AppConfig.clientVersion + "\": {\"server\": \"" + server.Url + "\"}}");
			// Only the production list URL is swapped for this file's file: URI; every other URL
			// passes through unchanged.
			EngineLoop.MapUrl = url => url.EndsWith("/server.production.json") ? new System.Uri(list).AbsoluteUri : url;
			AppConfig.ServerDev = null;
			// LocalServer is also pointed away from the test server. ServersList then equal to a
			// single production entry shows that SERVER_PROD came from the version entry and that
			// ResetServerList dropped the local one.
			AppConfig.LocalServer = "http://127.0.0.1:1";
			EngineLoop.AddSceneComponent<ServersSelectionPopUpController>(new GameObject("ServersSelectionPopUp"));

			Assert.That(EngineLoop.RunUntil(() => Singleton<SessionManager>.instance.connectedState == SessionManager.ConnectedState.Connected, 600), Is.True);
			Assert.That(AppConfig.ServersList, Is.EqualTo(new Dictionary<string, string> { { "production", server.Url } }));
		}

		[Test]
		public void ConnectingDownloadsTheContentDatabaseAndTheUserData()
		{
			// Player state set on the server before connecting, each part checked in the
			// downloaded profile afterwards.
			server.Player.MissionStars["1"] = 3;
			server.Player.Items["9000201"] = 2;
			server.Player.Mounts.Add("3000101");

			TestScene.ConnectSession();

			UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
			Assert.That(profile.MissionHistory["1"].NumStars, Is.EqualTo(3));
			Assert.That(profile.Items["9000201"], Is.EqualTo(2));
			Assert.That(profile.Mounts, Is.EqualTo(new string[] { "3000101" }));
			Assert.That(profile.Pets[0].Id, Is.EqualTo("2000101"));
			Assert.That(File.Exists(DataModelFile.path), Is.True);
			Assert.That(AppConfig.InitManager.dataModelHash, Is.Not.Null);

			bool used = false;
			// The callback flags success; the item count must then read 1 instead of 2, both on
			// the server and in the local profile.
			Singleton<SessionManager>.instance.UseItem("9000201", (response, json) => used = response.error == null);
			Assert.That(EngineLoop.RunUntil(() => used, 100), Is.True);
			Assert.That(server.Player.Items["9000201"], Is.EqualTo(1));
			Assert.That(profile.Items["9000201"], Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AFailedLevelDownloadIsNotKeptAndTheNextConnectLoadsTheLevels()
		{
			// Every levels download is sent to a file named missing.zip, so the first connect's
			// level download fails and no *.json.zip may be left behind.
			EngineLoop.MapUrl = url => url.Contains("/levels/") ? server.Url + "/levels/missing.zip" : url;
			TestScene.ConnectSession();
			Assert.That(Directory.GetFiles(Application.persistentDataPath, "*.json.zip"), Is.Empty);

			// the connect's last pause ends
			EngineLoop.Frames(100);
			// Clearing MapUrl restores the real level URLs, so the second connect must set
			// LevelDataHandler's levelsJsonLoaded flag, which is read by name through
			// RunScene.Get.
			EngineLoop.MapUrl = null;
			TestScene.ConnectSession();
			Assert.That(EngineLoop.RunUntil(() => RunScene.Get<bool>(Singleton<LevelDataHandler>.instance, "levelsJsonLoaded"), 100), Is.True);
		}

		[Test]
		public void AFailedConnectIsRetriedThenTheNetworkErrorPopupConnectsAgain()
		{
			// Failing as many requests as LOGIN_RETRIES_MAX makes every login try fail.
			// FailNextRequests reaching 0 shows that each failure was used before the network
			// error popup appeared.
			server.FailNextRequests = SessionManager.LOGIN_RETRIES_MAX;
			SessionManager session = Singleton<SessionManager>.instance;
			session.Init();

			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 1200), Is.True);
			Assert.That(server.FailNextRequests, Is.EqualTo(0));
			Assert.That(session.connectedState, Is.EqualTo(SessionManager.ConnectedState.Connecting));
			Assert.That(TestScene.Popup().Title, Is.EqualTo(Singleton<LocalizationManager>.instance.Get("ui_network_error_title")));

			// Okay starts a new connect, which succeeds now that no failures remain; within 200
			// more frames the popup must be gone.
			TestScene.Popup().SendMessage("Okay");
			Assert.That(EngineLoop.RunUntil(() => session.connectedState == SessionManager.ConnectedState.Connected, 600), Is.True);
			EngineLoop.Frames(200);
			Assert.That(TestScene.Popup(), Is.Null);

			// a failed sign-in is no connection either
			EngineLoop.MapUrl = url => url.EndsWith("/OAuth/req_token") ? "http://127.0.0.1:1/" : url;
			session.Init();
			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 1200), Is.True);
			Assert.That(session.connectedState, Is.EqualTo(SessionManager.ConnectedState.Connecting));
		}

		[Test]
		public void AFailedRequestShowsTheNetworkErrorPopupWhoseButtonSendsItAgain()
		{
			TestScene.ConnectSession();
			List<string> answers = new List<string>();
			// A single failure: the GetUser callback must not run while the popup waits. The lone
			// "ok" after Okay shows the resend ran once and the failure never reached the caller.
			server.FailNextRequests = 1;
			server.Player.Coin = 1234;

			Singleton<SessionManager>.instance.GetUser((response, json) => answers.Add(response.error == null ? "ok" : response.error.code.ToString()));
			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 100), Is.True);
			Assert.That(answers, Is.Empty);

			TestScene.Popup().SendMessage("Okay");
			Assert.That(EngineLoop.RunUntil(() => answers.Contains("ok"), 100), Is.True);
			Assert.That(answers, Is.EqualTo(new string[] { "ok" }));
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount, Is.EqualTo(1234));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ARefusedRequestShowsTheOutOfSyncPopupWhoseButtonGoesHomeAndFreesTheQueue()
		{
			TestScene.ConnectSession();
			// The server refuses this mount id. The out-of-sync popup's Okay loads MapScene a
			// frame later, and a following GetUser still gets its answer, so the request queue is
			// not left blocked.
			Singleton<SessionManager>.instance.SetSelectedMount("3999999", null);
			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 100), Is.True);

			TestScene.Popup().SendMessage("Okay");
			EngineLoop.Frame();
			Assert.That(EngineLoop.LoadedLevels, Does.Contain("MapScene"));
			bool answered = false;
			Singleton<SessionManager>.instance.GetUser((response, json) => answered = response.error == null);
			Assert.That(EngineLoop.RunUntil(() => answered, 100), Is.True);

			// the server's own out-of-sync answer goes to its caller, and the queue goes on
			string outOfSync = Path.Combine(Application.persistentDataPath, "outofsync.json");
			// Success false with reason code OutOfSync is served only for the notice URL; its code
			// must reach GetUpdateNotice's callback, while the GetUser queued after it is still
			// answered.
			File.WriteAllText(outOfSync, "{\"success\": false, \"reason\": {\"code\": \"OutOfSync\"}}");
			EngineLoop.MapUrl = url => url.EndsWith("/api/notice") ? new System.Uri(outOfSync).AbsoluteUri : url;
			string notice = null;
			Singleton<SessionManager>.instance.GetUpdateNotice((response, json) => notice = response.error.code.ToString());
			answered = false;
			Singleton<SessionManager>.instance.GetUser((response, json) => answered = response.error == null);
			Assert.That(EngineLoop.RunUntil(() => answered, 100), Is.True);
			Assert.That(notice, Is.EqualTo("OutOfSync"));
		}

		[Test]
		public void AForcedUpdateAtStartShowsAPopupThatOpensTheStoreAndStays()
		{
			// With UpdateRequired, the start shows "Update needed". Okay records the server's
			// update page in OpenedUrls, while the popup stays and the session never leaves
			// Connecting.
			server.UpdateRequired = true;
			Singleton<SessionManager>.instance.Init();
			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 200), Is.True);
			Assert.That(TestScene.Popup().Title, Is.EqualTo("Update needed"));

			TestScene.Popup().SendMessage("Okay");
			EngineLoop.Frames(2);
			Assert.That(EngineLoop.OpenedUrls, Is.EqualTo(new string[] { server.Url + "/update" }));
			Assert.That(TestScene.Popup(), Is.Not.Null);
			Assert.That(Singleton<SessionManager>.instance.connectedState, Is.EqualTo(SessionManager.ConnectedState.Connecting));
		}

		[Test]
		public void MaintenanceShowsItsPopupAndHoldsTheRequest()
		{
			TestScene.ConnectSession();
			// After Okay and 20 frames, the callback still has not run and the popup is gone: the
			// request is held, not failed.
			server.Maintenance = "Back at noon";
			bool answered = false;

			Singleton<SessionManager>.instance.GetUser((response, json) => answered = true);
			Assert.That(EngineLoop.RunUntil(() => TestScene.Popup() != null, 100), Is.True);
			Assert.That(TestScene.Popup().Title, Is.EqualTo("Maintenance"));
			Assert.That(TestScene.Popup().Message, Is.EqualTo("The game is under maintenance. Please come back later."));
			TestScene.Popup().SendMessage("Okay");
			EngineLoop.Frames(20);
			Assert.That(answered, Is.False);
			Assert.That(TestScene.Popup(), Is.Null);
		}

		[Test]
		public void AnExpiredSessionSignsInAgainAndSendsTheRequestAgain()
		{
			TestScene.ConnectSession();
			// the connect's last pause ends
			EngineLoop.Frames(100);
			// Sessions are expired on the server side. The next GetUser must sign in again and
			// resend, so the new coin count arrives with no popup and no exceptions.
			server.ExpireSessions();
			server.Player.Coin = 4321;
			JsonObject answer = null;

			Singleton<SessionManager>.instance.GetUser((response, json) => answer = json);
			Assert.That(EngineLoop.RunUntil(() => answer != null, 600), Is.True);
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount, Is.EqualTo(4321));
			Assert.That(TestScene.Popup(), Is.Null);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ResumingThePlatformSessionSignsInItsUser()
		{
			// The platform login runs first, then the helper's Login runs as a coroutine on
			// ToolManager; one frame is enough for it to report a registered user.
			Ixdalor.SocialService.executeLoginWithParams(new List<string> { "LOGIN_TYPE" }, new List<string> { "ixdalor" }, delegate { });
			Singleton<ToolManager>.instance.StartCoroutine(IxdalorHelper.Instance.Login());
			EngineLoop.Frame();
			Assert.That(IxdalorHelper.Instance.LoggedIn, Is.True);
			Assert.That(IxdalorHelper.Instance.IsRegisteredUser(), Is.True);

			// a session whose user cannot be fetched is not signed in
			TestScene.SignOutOfThePlatform();
			// The handler is called directly with a success status after the sign-out. LoggedIn
			// must stay false and a popup must appear.
			IxdalorHelper.Instance.ReestablishSessionHandler(Ixdalor.CancelableAPIStatus.CancelableAPIStatusSuccess, null);
			EngineLoop.Frame();
			Assert.That(IxdalorHelper.Instance.LoggedIn, Is.False);
			Assert.That(TestScene.Popup(), Is.Not.Null);
		}

		[Test]
		public void LoginButtonsSignInAsGuestWithThePlatformAccountOrWithFacebook()
		{
			// Each button starts from a signed-out state on a fresh login screen. Only Skip leaves
			// an unregistered user, and only the Facebook button leaves a valid Facebook session
			// and a linked facebookId.
			string[] buttons = { "SkipButton", "IxdalorLoginButton", "FacebookLoginButton" };
			foreach (string button in buttons)
			{
				TestScene.SignOutOfThePlatform();
				LoginController login = LoginScreen();
				login.SendMessage(button);
				EngineLoop.Frame();
				// Compared with == rather than Is.Null, so a destroyed login component counts as
				// gone even though the reference held here remains.
				Assert.That(login == null, Is.True, button);
				Assert.That(IxdalorHelper.Instance.IsRegisteredUser(), Is.EqualTo(button != "SkipButton"), button);
				Assert.That(Facebook.instance.isSessionValid(), Is.EqualTo(button == "FacebookLoginButton"), button);
				Assert.That(LinkedFacebookId(), Is.EqualTo(button == "FacebookLoginButton" ? Facebook.StandInUserId : null), button);
			}
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void EscapeOnTheLoginScreenAsksToQuitWhereCancelStaysAndOkEndsTheProcess()
		{
			LoginController login = LoginScreen();
			// Escape raises the QUIT popup and Cancel keeps the login screen. Okay ends the
			// process, so it is checked only in a child process.
			Input.PressKey(KeyCode.Escape);
			EngineLoop.Frame();
			Assert.That(TestScene.Popup().Title, Is.EqualTo("QUIT"));

			TestScene.Popup().SendMessage("Cancel");
			EngineLoop.Frame();
			Assert.That(TestScene.Popup(), Is.Null);
			Assert.That(login == null, Is.False);
			AssertQuitsInAChildProcess("quit-login", "Login Cancelled");
		}

		[Test]
		public void LogoutEndsTheProcess()
		{
			AssertQuitsInAChildProcess("logout", "Ixdalor Logout");
		}

		[Test]
		public void TermsAndPrivacyLinksOpenTheirPages()
		{
			LoginController login = LoginScreen();
			login.SendMessage("GotoTermsOfService");
			login.SendMessage("GotoPrivacyPolicy");
			// No frame is stepped: both pages must be recorded, in call order, straight after the
			// two messages.
			Assert.That(EngineLoop.OpenedUrls, Is.EqualTo(new string[] { "http://app.ixdalor.com/terms", "http://app.ixdalor.com/privacy" }));
		}

		[Test]
		public void TheLowPerformancePopupOpensAndCloses()
		{
			LoginController login = LoginScreen();
			// lowPerfPopup is read off the controller by field name and made inactive first, so
			// the open message's effect is seen.
			GameObject popup = RunScene.Get<GameObject>(login, "lowPerfPopup");
			popup.SetActive(false);
			login.SendMessage("OpenLowPerfPopup");
			Assert.That(popup.activeSelf, Is.True);
			login.SendMessage("CloseLowPerfPopup");
			Assert.That(popup.activeSelf, Is.False);
		}

		[Test]
		public void UpgradeButtonsRegisterAGuestAndLinkFacebookToAPlatformUser()
		{
			SignInAsGuest();
			List<bool> results = new List<bool>();
			UpgradeAccountUIController upgrade = UpgradeScreen(results);
			// The platform button must report true, register the guest without a Facebook link,
			// and hide the upgrade screen behind the "Account upgraded" popup.
			upgrade.SendMessage("IxdalorButton");
			Assert.That(results, Is.EqualTo(new bool[] { true }));
			Assert.That(IxdalorHelper.Instance.IsRegisteredUser(), Is.True);
			Assert.That(LinkedFacebookId(), Is.Null);
			Assert.That(TestScene.Popup().Title, Is.EqualTo("Account upgraded"));
			Assert.That(upgrade.gameObject.activeSelf, Is.False);

			upgrade = UpgradeScreen(results);
			// A second upgrade screen links Facebook, adding a second true to the results.
			upgrade.SendMessage("FacebookButton");
			Assert.That(results, Is.EqualTo(new bool[] { true, true }));
			Assert.That(LinkedFacebookId(), Is.EqualTo(Facebook.StandInUserId));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void UpgradingAGuestWithFacebookCallsBackOnceAndAConflictShowsItsPopup()
		{
			int calls = 0;
			SignInAsGuest();
			IxdalorHelper.Instance.UpgradeGuestUserWithFacebook(() => calls++);
			Assert.That(calls, Is.EqualTo(1));
			Assert.That(IxdalorHelper.Instance.IsRegisteredUser(), Is.True);
			Assert.That(LinkedFacebookId(), Is.EqualTo(Facebook.StandInUserId));

			// A second upgrade of the already upgraded user does not call back; its "Upgrade
			// failed" popup shows one frame later.
			IxdalorHelper.Instance.UpgradeGuestUserWithFacebook(() => calls++);
			Assert.That(calls, Is.EqualTo(1));
			EngineLoop.Frame();
			Assert.That(TestScene.Popup().Title, Is.EqualTo("Upgrade failed"));
		}

		[Test]
		public void AGuestIsAskedToUpgradeWhereARegisteredUserIsRequired()
		{
			SignInAsGuest();
			// For a guest, VerifyRegisteredUser gives false and raises a popup whose Okay loads
			// UpgradeAccountScene alone. Once the guest is upgraded, it gives true and an
			// unchanged PopupCount shows no new popup.
			Assert.That(IxdalorHelper.Instance.VerifyRegisteredUser(), Is.False);
			TestScene.Popup().SendMessage("Okay");
			EngineLoop.Frame();
			Assert.That(EngineLoop.LoadedLevels, Is.EqualTo(new string[] { "UpgradeAccountScene" }));

			IxdalorHelper.Instance.UpgradeGuestUserWithIxdalor(null);
			EngineLoop.Frame();
			int popups = PopupManager.PopupCount;
			Assert.That(IxdalorHelper.Instance.VerifyRegisteredUser(), Is.True);
			Assert.That(PopupManager.PopupCount, Is.EqualTo(popups));
		}

		[Test]
		public void TheEchoTestSendsAPlainAndASignedEcho()
		{
			EngineLoop.AddSceneComponent<tk2dCamera>(new GameObject("Camera"));
			EchoTestGUI echo = EngineLoop.AddSceneComponent<EchoTestGUI>(new GameObject("EchoTest"));
			RunScene.Set(echo, "echoString", "hello");
			RunScene.Set(echo, "echoString2", "signed hello");
			EngineLoop.Frame();

			GUI.Click("Echo");
			// Each output starts empty and RunUntil waits for it to change; both the plain and the
			// signed request must come back as the same {"message":...} shape.
			Assert.That(EngineLoop.RunUntil(() => RunScene.Get<string>(echo, "echoOutput") != "", 100), Is.True);
			GUI.Click("Echo2");
			Assert.That(EngineLoop.RunUntil(() => RunScene.Get<string>(echo, "echoOutput2") != "", 100), Is.True);
			Assert.That(RunScene.Get<string>(echo, "echoOutput"), Is.EqualTo("{\"message\":\"hello\"}"));
			Assert.That(RunScene.Get<string>(echo, "echoOutput2"), Is.EqualTo("{\"message\":\"signed hello\"}"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		/// <summary>
		/// A guest in the game, its content database connected.
		/// </summary>
		private static void SignInAsGuest()
		{
			TestScene.ConnectContent();
			IxdalorHelper.Instance.LoginAsGuest(null);
		}

		private static string LinkedFacebookId()
		{
			string id = null;
			// id is returned straight after the call, so this relies on the callback running
			// before getSocialAccount returns; keys and values are read as parallel lists.
			Ixdalor.SocialService.getSocialAccount((status, error, keys, values) => id = keys.Contains("facebookId") ? values[keys.IndexOf("facebookId")] : null);
			return id;
		}

		private static LoginController LoginScreen()
		{
			LoginController login = EngineLoop.AddSceneComponent<LoginController>(new GameObject("Login"));
			// A frame is stepped after adding the controller, before any test sends it messages.
			EngineLoop.Frame();
			return login;
		}

		private static UpgradeAccountUIController UpgradeScreen(List<bool> results)
		{
			UpgradeAccountUIController upgrade = EngineLoop.AddSceneComponent<UpgradeAccountUIController>(new GameObject("UpgradeAccount"));
			// results.Add as the callback collects each upgrade's bool in call order.
			upgrade.SetCallback(results.Add);
			return upgrade;
		}

		/// <summary>
		/// Runs job in a child process (this test assembly's Main), as QuitUtility kills the process it runs in.
		/// </summary>
		private static void AssertQuitsInAChildProcess(string job, string reason)
		{
			// DOTNET_HOST_PATH names the dotnet host when it is set, else "dotnet" is used. The
			// child runs exec on this assembly with the job name as its only argument.
			string dotnet = System.Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
			ProcessStartInfo start = new ProcessStartInfo(string.IsNullOrEmpty(dotnet) ? "dotnet" : dotnet);
			start.ArgumentList.Add("exec");
			start.ArgumentList.Add(typeof(BootTests).Assembly.Location);
			start.ArgumentList.Add(job);
			start.RedirectStandardOutput = true;
			using (Process child = Process.Start(start))
			{
				// Standard output is read to the end before WaitForExit, so a full output pipe
				// cannot stall the child.
				string output = child.StandardOutput.ReadToEnd();
				child.WaitForExit();
				// A non-zero exit, the QuitUtility line with the reason, and no "still running"
				// together show the quit stopped the process before Main's last lines.
				Assert.That(child.ExitCode, Is.Not.EqualTo(0), output);
				Assert.That(output, Does.Contain("QuitUtility.Quit: " + reason));
				Assert.That(output, Does.Not.Contain("still running"));
			}
		}

		/// <summary>
		/// The child process of AssertQuitsInAChildProcess: quits from the login screen's QUIT popup, or logs out.
		/// </summary>
		public static int Main(string[] args)
		{
			// NUnit's SetUp does not run in this Main, so the scene is reset here and the dialog
			// prefab is added by hand below.
			TestScene.Reset();
			if (args[0] == "quit-login")
			{
				TestScene.AddDialogPrefab();
				LoginScreen();
				Input.PressKey(KeyCode.Escape);
				EngineLoop.Frame();
				TestScene.Popup().SendMessage("Okay");
			}
			else
			{
				IxdalorHelper.Instance.LoginAsGuest(null);
				IxdalorHelper.Instance.Logout();
			}
			// Reached only if the quit did not end the process; the printed "still running" and
			// exit code 0 are what the parent asserts against.
			EngineLoop.Frame();
			System.Console.WriteLine("still running");
			return 0;
		}
	}
}

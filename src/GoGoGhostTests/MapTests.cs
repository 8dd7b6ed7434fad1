/*
 * Drives the map scene and the home-screen widgets frame by frame through EngineLoop, using
 * scripted touches, key presses and the fake server from ServerFixture. BuildMap builds the
 * scene's objects by hand and fills their private serialized fields by name through Wire and
 * RunScene.Set. OpenMap connects a session, builds the map and runs until the map controller
 * reports that it is created. Reopen reloads MapScene and rebuilds it for the same player.
 * BuildMap overwrites the shared fields (map, camera, home, dialogs, post, states) on every build,
 * so tests read them only after the latest build. Most tests finish by asserting that no exception
 * reached the engine loop.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class MapTests : ServerFixture
	{
		/// <summary>
		/// Each name is used twice in BuildMap: as a child object under the progression state
		/// machine and as the name of the PostLevelProgression field it is assigned to. A new entry
		/// therefore needs a field of exactly that name.
		/// </summary>
		private static readonly string[] ProgressionStates = { "mountShopState", "petShopState", "petShopNormalState", "progressionTravelState", "unlockLevelState", "levelReplayState", "noAdditionalLevelsState", "newPlayerPopupState", "inboxState", "inboxStateProgression", "friendInviteState" };

		private MapController map;
		private Camera mapCamera;
		private GameObject home;
		private GameObject missionDialog;
		private GameObject upgradePopup;
		private PostLevelProgression post;
		private UpdateInfoUI updateInfo;
		/// <summary>
		/// Holds the progression state objects, keyed by the names above. BuildMap replaces it on
		/// each build.
		/// </summary>
		private Dictionary<string, GameObject> states;

		[Test]
		public void OpeningTheMapGivesEachLevelNodeItsStateScoreAndStars()
		{
			// Server-side progress is set before start-up so that the first user fetch already
			// carries it.
			server.Player.MissionStars["1"] = 1;
			server.Player.MissionScores["1"] = 1234;
			server.Player.ReachedMission = 1;
			// Right after the start, a registered player without Facebook is asked to link it first.
			Ixdalor.SocialService.executeLoginWithParams(new List<string> { "LOGIN_TYPE" }, new List<string> { "ixdalor" }, delegate { });
			// When the start-up orchestrator loads MapScene, the map objects are built.
			// BuildMap(null) leaves whichever MapSceneModel the orchestrator stored in place.
			EngineLoop.BuildLevel = delegate(string level)
			{
				if (level == "MapScene")
				{
					BuildMap(null);
				}
			};
			Singleton<InitializationManager>.instance.StartOrchestrator();
			// The first wait only covers start-up reaching the map scene. The second waits for the
			// map controller to finish creating the map.
			Assert.That(EngineLoop.RunUntil(delegate { return map != null; }, 900), Is.True);
			RunUntilMapCreated();
			Assert.That(RunScene.Get<GameObject>(upgradePopup.GetComponent<UpgradeAccountUIController>(), "ixdalorUserText").activeSelf, Is.True);
			upgradePopup.SendMessage("LaterButton");
			EngineLoop.Frames(5);

			LevelManager[] levels = Levels();
			// With ReachedMission at 1, the first two levels are open and the third is locked. The
			// next mission, 2, becomes the selected one and gets the ring.
			Assert.That(levels[0].GetIsLevelUnlock() && levels[1].GetIsLevelUnlock() && !levels[2].GetIsLevelUnlock(), Is.True);
			Assert.That(levels[0].GetLevelScore(), Is.EqualTo(1234));
			Assert.That(RunScene.Get<int>(levels[0].GetComponent<LevelRunnerBehaviour>(), "_stars"), Is.EqualTo(1));
			Assert.That(levels[1].GetComponent<LevelRunnerBehaviour>().missionRing.activeSelf, Is.True);
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission, Is.EqualTo("2"));
			Assert.That(RunScene.Text(map, "missionNumberText"), Is.EqualTo("2"));
			Assert.That(home.activeSelf, Is.True);
			// The locked third level shows its number once it is unlocked.
			LevelRunnerBehaviour third = levels[2].GetComponent<LevelRunnerBehaviour>();
			third.PlayUnlockAnim();
			Assert.That(third.missionNumTextMesh.text, Is.EqualTo("3"));

			// A boss node shows the reward it is given.
			GameObject bossNode = new GameObject("BossLevel");
			// The node stays inactive while each part gets its sprite and the level number gets
			// its text mesh, so the boss behaviour only becomes active once they are in place.
			bossNode.SetActive(false);
			LevelBossBehaviour boss = EngineLoop.AddSceneComponent<LevelBossBehaviour>(bossNode);
			foreach (GameObject part in new GameObject[] { boss.BaseCage, boss.TopCage, boss.Boss, boss.Reward })
			{
				part.AddComponent<tk2dSprite>();
			}
			boss.LevelNumber.AddComponent<tk2dTextMesh>();
			bossNode.SetActive(true);
			boss.Init("5", 0, LevelManager.State.unlock, 5, "2");
			// The last Init argument "2" is what is expected to produce the sprite name
			// "Reward_2".
			Assert.That(boss.Reward.GetComponent<tk2dSprite>().CurrentSprite.name, Is.EqualTo("Reward_2"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void PanningAndPinchingMoveAndScaleTheMapWithinItsEdges()
		{
			OpenMap(new MapSceneModel());
			Transform visual = RunScene.Get<MapProxy>(map, "visualMap").transform;
			float x = visual.position.x;

			// Three 20-pixel steps end the drag at (360, 300).
			Drag(new Vector2(300, 300), new Vector2(20, 0), 3);
			Assert.That(visual.position.x, Is.GreaterThan(x));

			// Each pinch starts with the fingers 160 pixels apart, and every step widens the gap
			// by 20. Five steps end at 260 pixels; forty steps end at 960 pixels, and the scale is
			// expected to settle between 2.4 and 2.5 rather than keep growing.
			Pinch(5);
			Assert.That(visual.localScale.x, Is.GreaterThan(1f));
			Pinch(40);
			Assert.That(visual.localScale.x, Is.InRange(2.4f, 2.5f));

			// Dragged far to the right, the map stops where its left edge meets the screen's.
			Drag(new Vector2(100, 300), new Vector2(50, 0), 20);
			// This takes the world x of the screen's leftmost pixel. With an orthographic camera
			// the depth argument does not change x.
			float screenLeft = mapCamera.ScreenToWorldPoint(new Vector3(1, Screen.height / 2, -110)).x;
			Assert.That(GameObject.Find("LeftBorder").transform.position.x, Is.EqualTo(screenLeft).Within(0.5f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TouchInputKeepsEachFingersObjectSwipeAndPosition()
		{
			GameObject eye = new GameObject("Camera");
			eye.tag = "MainCamera";
			eye.transform.position = new Vector3(0, 0, -10);
			Camera camera = eye.AddComponent<Camera>();
			camera.orthographic = true;
			GameObject target = new GameObject("Target");
			target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			TouchInput input = new GameObject("TouchInput").AddComponent<TouchInput>();
			input.SetTouchMaxNumber(2);
			input.SetTouchCamera(camera);
			EngineLoop.Frame();
			// Nothing has touched the screen yet, so no object is held.
			Assert.That(input.IsTouchingAnObject(), Is.False);

			// The first finger lands on the target at the screen's centre and moves 50 pixels; the
			// second rests beside it. Both are still down when asked.
			Input.SetTouches(Finger(0, new Vector2(480, 320), TouchPhase.Began), Finger(1, new Vector2(100, 100), TouchPhase.Began));
			EngineLoop.Frame();
			Input.SetTouches(Finger(0, new Vector2(510, 360), TouchPhase.Moved), Finger(1, new Vector2(100, 100), TouchPhase.Stationary));
			EngineLoop.Frame();
			// The last frame is not run, so both fingers are still set as down when the queries
			// below read them.
			Input.SetTouches(Finger(0, new Vector2(510, 360), TouchPhase.Stationary), Finger(1, new Vector2(100, 100), TouchPhase.Stationary));
			Assert.That(input.IsTouchingAnObject(), Is.True);
			Assert.That(input.GetTouchedObject(0), Is.EqualTo(target));
			// The finger moved 30 pixels right and 40 up. That gives a swipe of 50 and an angle of
			// atan(40/30), about 53.13 degrees.
			Assert.That(input.GetSwipeDistance(0), Is.EqualTo(50f).Within(0.001f));
			Assert.That(input.GetSwipeAngle(0), Is.EqualTo(53.13f).Within(0.01f));
			Assert.That(input.GetTouchPosition(0), Is.EqualTo(new Vector2(0.46875f, 0.625f)));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TappingAnUnlockedLevelOpensItsDialogAndLaunchingItStartsTheRun()
		{
			server.Player.MissionStars["1"] = 2;
			server.Player.ReachedMission = 1;
			OpenMap(new MapSceneModel());
			UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
			int energy = profile.Energy;

			// Level 3 is locked, since only mission 1 has been reached, so tapping it must leave
			// the dialog shut.
			Tap(3);
			Assert.That(missionDialog.activeSelf, Is.False);
			Tap(1);
			Assert.That(missionDialog.activeSelf && !home.activeSelf, Is.True);
			Assert.That(profile.LastSelectedMission, Is.EqualTo("1"));
			Assert.That(RunScene.Text(map, "missionNumberText"), Is.EqualTo("1"));

			GameObject launch = RunScene.Root("PlayButtonState");
			// Enabling the launch state calls LaunchSelectedLevel through the component. The
			// direct call straight after it plays the role of the second tap.
			RunScene.Set(launch.AddComponent<LaunchSelectedLevelOnEnable>(), "mapController", map);
			launch.SetActive(true);
			// A second launch (a double tap) is refused.
			map.LaunchSelectedLevel();
			EngineLoop.Frames(3);

			// Only one energy point is spent, which shows the second launch did nothing.
			Assert.That(profile.Energy, Is.EqualTo(energy - 1));
			// The run is handed over through the persistent store under "RunnerGameModel", holding
			// the selected mission.
			RunnerGameModel game = (RunnerGameModel)LoadingManager.persistentStore["RunnerGameModel"];
			Assert.That(game.missionData.id, Is.EqualTo("1"));
			Assert.That(EngineLoop.LoadedLevels, Does.Contain("RunnerProtoScene"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void NoLevelOrNoEnergyLaunchesNothing()
		{
			TestScene.ConnectSession();
			// The map is built but not waited on, so this launch comes before any level has been
			// selected.
			BuildMap(new MapSceneModel());
			UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
			int energy = profile.Energy;
			map.LaunchSelectedLevel();
			Assert.That(profile.Energy, Is.EqualTo(energy));

			// Without energy the shop's dialog leads to the energy shop.
			RunUntilMapCreated();
			// The shop manager is added only once the map exists, and it gets a few frames to set
			// up its state machine before energy runs out.
			ShopManager shop = EngineLoop.AddSceneComponent<ShopManager>(new GameObject("ShopManager"));
			EngineLoop.Frames(5);
			profile.Energy = 0;
			map.LaunchSelectedLevel();
			EngineLoop.Frames(5);
			// Sending "Okay" to the popup takes the prompt's path to the shop.
			TestScene.Popup().SendMessage("Okay");
			Assert.That(RunScene.Get<GobStateMachine>(shop, "shopStateMachine").currentState, Is.SameAs(RunScene.Get<GameObject>(shop, "energyShopState")));
			Assert.That(EngineLoop.LoadedLevels, Does.Not.Contain("RunnerProtoScene"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ANewlyUnlockedLevelIsTravelledToThenOfferedToReplay()
		{
			server.Player.MissionStars["1"] = 3;
			server.Player.MissionStars["2"] = 1;
			server.Player.ReachedMission = 2;
			// Both the mission to select and the one to unlock are "3", the level that the
			// player's stars just opened.
			MapSceneModel model = Model("", "3", "3");
			OpenMap(model);
			Assert.That(states["progressionTravelState"].activeSelf, Is.True);

			VisualMapBehaviour visual = UnityEngine.Object.FindObjectOfType<VisualMapBehaviour>();
			// First wait for the traveller to start moving. Then check that it actually changes
			// position over 20 frames.
			Assert.That(EngineLoop.RunUntil(delegate { return visual.travellingLevel; }, 200), Is.True);
			Vector3 start = visual.levelToLevelTraveller.transform.localPosition;
			EngineLoop.Frames(20);
			Assert.That(visual.levelToLevelTraveller.transform.localPosition, Is.Not.EqualTo(start));

			Assert.That(EngineLoop.RunUntil(delegate { return states["levelReplayState"].activeSelf; }, 3000), Is.True);
			// When the travel finishes, the model's unlock id is cleared and the replay offer
			// replaces the travel state.
			Assert.That(model.UnlockMissionId, Is.Null);
			Assert.That(states["progressionTravelState"].activeSelf, Is.False);
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission, Is.EqualTo("3"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void EachPostRunSceneOpensItsState()
		{
			OpenMap(Model("MountShop", null, null));
			Assert.That(states["mountShopState"].activeSelf && !home.activeSelf, Is.True);

			// Each pair maps a UISceneId to the progression state it should open. All pairs go
			// through the same PostLevelProgression object.
			string[][] cases = {
				new string[] { "PetShop", "petShopState" }, new string[] { "PetShopNoBuy", "petShopNormalState" },
				new string[] { "UnlockedItem", "progressionTravelState" }, new string[] { "Inbox", "inboxState" },
				new string[] { "InboxProgression", "inboxStateProgression" }, new string[] { "FriendInvite", "friendInviteState" },
				new string[] { "NoFurtherLevels", "noAdditionalLevelsState" } };
			foreach (string[] c in cases)
			{
				post.OnBeginTransition(Model(c[0], null, null));
				Assert.That(states[c[1]].activeSelf, Is.True, c[0]);
			}
			// Once the unlocked item's travel ends, the home screen follows.
			post.OnBeginTransition(Model("UnlockedItem", null, "3"));
			// This raises the end of the mission-progression travel, which hands control back to
			// the home screen.
			MessageHandler.MissionProgressionEndEvent();
			Assert.That(home.activeSelf, Is.True);
			// A model with no UISceneId also lands on home.
			post.OnBeginTransition(new MapSceneModel());
			Assert.That(home.activeSelf, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ResumingTheGameRefreshesTheUser()
		{
			OpenMap(new MapSceneModel());
			// The coin count changes on the server only after the map has loaded, so the profile
			// can only match it after a refresh.
			server.Player.Coin = 4321;

			// A pause message with false means the app is resuming.
			map.SendMessage("OnApplicationPause", false);

			Assert.That(EngineLoop.RunUntil(delegate { return Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount == 4321; }, 300), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheBackKeyLeavesTheMissionDialogForHome()
		{
			OpenMap(new MapSceneModel());
			Tap(1);
			Assert.That(missionDialog.activeSelf, Is.True);

			// ChangeStateOnBackButton on the map controller reacts to Escape by switching the UI
			// state machine to home.
			Input.PressKey(KeyCode.Escape);
			EngineLoop.Frame();

			Assert.That(missionDialog.activeSelf, Is.False);
			Assert.That(home.activeSelf, Is.True);
		}

		[Test]
		public void AGuestWithAPendingInviteIsOfferedTheUpgradeThenTheInvite()
		{
			// This PlayerPrefs flag marks an invite that is still pending. The guest path below
			// clears it.
			PlayerPrefs.SetInt("NeedsToSeeInvite", 1);
			OpenMap(new MapSceneModel());
			UpgradeAccountUIController upgrade = upgradePopup.GetComponent<UpgradeAccountUIController>();
			Assert.That(upgradePopup.activeSelf && !home.activeSelf, Is.True);
			Assert.That(RunScene.Get<GameObject>(upgrade, "guestText").activeSelf, Is.True);
			Assert.That(RunScene.Get<GameObject>(upgrade, "ixdalorUserText").activeSelf, Is.False);

			// Accepting the upgrade closes the popup and moves on to the invite. Declining is
			// covered by the next test.
			upgradePopup.SendMessage("IxdalorButton");
			EngineLoop.Frames(5);

			Assert.That(upgradePopup.activeSelf, Is.False);
			Assert.That(states["friendInviteState"].activeSelf, Is.True);
			Assert.That(PlayerPrefs.GetInt("NeedsToSeeInvite", 0), Is.EqualTo(0));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void PromptsFollowTheAccountAndTheMissionJustPlayed()
		{
			// A guest back from mission 10 is offered the upgrade.
			OpenMap(Model("", "11", null));
			Assert.That(upgradePopup.activeSelf, Is.True);

			// A guest who declines the pending invite goes home, the invite dropped.
			PlayerPrefs.SetInt("NeedsToSeeInvite", 1);
			// Reopen keeps the same player and server, so the account type carries over.
			Reopen(new MapSceneModel());
			upgradePopup.SendMessage("LaterButton");
			EngineLoop.Frames(5);
			Assert.That(home.activeSelf && !upgradePopup.activeSelf, Is.True);
			Assert.That(PlayerPrefs.GetInt("NeedsToSeeInvite", 0), Is.EqualTo(0));

			// A registered player with Facebook back from mission 10 is offered the friend invite.
			Ixdalor.Auth.executeUserUpgradeWithParams(new List<string> { "UPGRADE_TYPE" }, new List<string> { "facebook" }, delegate { });
			Facebook.instance.login();
			// The extras run after BuildMap, so post and states already belong to the new build
			// when the invite button is wired to them.
			Reopen(Model("Inbox", "11", null), delegate
			{
				ChangeStateButton button = new GameObject("FriendInvitePopup").AddComponent<ChangeStateButton>();
				button.gameObject.AddComponent<FriendInvitePopupHelper>();
				button.stateMachine = RunScene.Get<GobStateMachine>(post, "progressionStateMachine");
				button.state = states["friendInviteState"];
			});
			Assert.That(upgradePopup.activeSelf, Is.False);
			Assert.That(states["friendInviteState"].activeSelf, Is.True);

			// A platform account without Facebook is asked to link it.
			Facebook.instance.logout();
			Reopen(new MapSceneModel());
			Assert.That(upgradePopup.activeSelf, Is.True);
			Assert.That(RunScene.Get<GameObject>(upgradePopup.GetComponent<UpgradeAccountUIController>(), "ixdalorUserText").activeSelf, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheServersNoticeIsShownUntilClosed()
		{
			server.Player.NoticeTitle = "Update";
			server.Player.NoticeMessage = "A new version is out.";
			OpenMap(new MapSceneModel());

			GameObject dialog = RunScene.Get<GameObject>(updateInfo, "dialog");
			// The notice is fetched asynchronously, so the test waits up to 200 frames for the
			// dialog.
			Assert.That(EngineLoop.RunUntil(delegate { return dialog.activeSelf; }, 200), Is.True);
			Assert.That(RunScene.Text(updateInfo, "titleText"), Is.EqualTo("Update"));
			Assert.That(RunScene.Text(updateInfo, "messageText"), Is.EqualTo("A new version is out."));

			updateInfo.SendMessage("OnCloseButton");
			Assert.That(dialog.activeSelf, Is.False);

			// Back from the pet shop the notice is not asked for.
			Reopen(Model("PetShop", null, null));
			EngineLoop.Frames(30);
			Assert.That(RunScene.Get<GameObject>(updateInfo, "dialog").activeSelf, Is.False);
		}

		[Test]
		public void TheMapsHelpWebViewShowsTheServersHelpPageWhileOpen()
		{
			OpenMap(new MapSceneModel());
			WebViewDisplay help = RunScene.Get<WebViewDisplay>(map, "helpWebView");
			WebViewObject page = RunScene.Get<WebViewObject>(help, "webView");
			// The help web view points at the fake server's help path.
			Assert.That(page.url, Is.EqualTo(server.Url + "/api/help"));
			Assert.That(page.visible, Is.False);

			// The page's visibility follows whether the help object is active.
			help.gameObject.SetActive(true);
			Assert.That(page.visible, Is.True);
			help.gameObject.SetActive(false);
			Assert.That(page.visible, Is.False);
		}

		[Test]
		public void TheHelpPageListsItsEntriesWithTheTermsAndPrivacyLinks()
		{
			// The help entries come from the content database. Without this call the page stays
			// empty, as the next test checks.
			TestScene.ConnectContent();
			HelpUIController helpUI = OpenHelpPage();

			List<string> titles = new List<string>();
			foreach (Transform child in RunScene.Get<GameObject>(helpUI, "container").transform)
			{
				HelpEntryUIController shown = child.GetComponent<HelpEntryUIController>();
				string title = RunScene.Text(shown, "titleTextMesh");
				titles.Add(title);
				// Only the "Terms of use" entry shows the terms link, and only "Privacy" shows the
				// privacy link.
				Assert.That(RunScene.Get<tk2dTextMesh>(shown, "termsOfUseLinkTextMesh").gameObject.activeSelf, Is.EqualTo(title == "Terms of use"), title);
				Assert.That(RunScene.Get<tk2dTextMesh>(shown, "privacyPolicyLinkTextMesh").gameObject.activeSelf, Is.EqualTo(title == "Privacy"), title);
				Assert.That(RunScene.Text(shown, "descriptionTextMesh"), Does.Not.Contain("http"));
				// GoTo is called on every entry. Only the two entries with links open a URL, in
				// list order, which is what the assertion below expects.
				shown.GoTo();
			}
			Assert.That(titles, Is.EqualTo(new string[] { "Running", "Pets", "Energy", "Terms of use", "Privacy" }));
			Assert.That(RunScene.Get<tk2dUIScrollableArea>(helpUI, "scrollableArea").ContentLength, Is.GreaterThan(0));
			Assert.That(EngineLoop.OpenedUrls, Is.EqualTo(new string[] { "http://app.ixdalor.com/terms", "http://app.ixdalor.com/privacy" }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void WithoutItsContentTheHelpPageIsEmpty()
		{
			HelpUIController helpUI = OpenHelpPage();

			Assert.That(RunScene.Get<GameObject>(helpUI, "container").transform.childCount, Is.EqualTo(0));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheWebPageSceneShowsTheStoredUrl()
		{
			// The web page scene reads its URL from the persistent store under "URL".
			LoadingManager.persistentStore["URL"] = server.Url + "/api/help";

			new GameObject("WebView").AddComponent<WebViewController>();
			EngineLoop.Frames(2);

			WebViewObject page = UnityEngine.Object.FindObjectOfType<WebViewObject>();
			Assert.That(page.url, Is.EqualTo(server.Url + "/api/help"));
			Assert.That(page.visible, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AnOpenUrlButtonOpensItsUrl()
		{
			GameObject button = new GameObject("CommunityLink");
			// urlName is private, so it is set by reflection.
			RunScene.Set(button.AddComponent<OpenURLButton>(), "urlName", "http://app.ixdalor.com/community");

			button.SendMessage("OnActivateURL");

			Assert.That(EngineLoop.OpenedUrls, Is.EqualTo(new string[] { "http://app.ixdalor.com/community" }));
		}

		[Test]
		public void TheCommunityButtonShowsThePlatformsCommunityUI()
		{
			GameObject button = RunScene.Root("CommunityButton");
			IxdalorCommunityButtonHandler handler = button.AddComponent<IxdalorCommunityButtonHandler>();
			handler.normalStateSprite = "community_normal";
			handler.downStateSprite = "community_down";
			tk2dSprite sprite = RunScene.Child(button, "Sprite", true).AddComponent<tk2dSprite>();
			button.SetActive(true);
			EngineLoop.Frame();

			button.SendMessage("OnIxdalorButtonDown");
			Assert.That(sprite.CurrentSprite.name, Is.EqualTo("community_down"));
			button.SendMessage("OnIxdalorButtonRelease");
			Assert.That(sprite.CurrentSprite.name, Is.EqualTo("community_normal"));

			List<bool> shown = new List<bool>();
			Ixdalor.Ixdalor.IxdalorUIVisibleHandler record = delegate(Ixdalor.Ixdalor.IxdalorUIVisibleNotification n) { shown.Add(n.visible); };
			// The handler is removed straight after the action because the event is static, so it
			// cannot record events from later tests. Both notifications arrive during the call:
			// visible, then hidden.
			Ixdalor.Ixdalor.IxdalorUIVisible += record;
			button.SendMessage("ShowCommunityUIAction");
			Ixdalor.Ixdalor.IxdalorUIVisible -= record;
			Assert.That(shown, Is.EqualTo(new bool[] { true, false }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void SettingsTurnMusicAndSoundOffThroughTheAudioManagerAndKeepThem()
		{
			UIOnOffButton music, sound;
			OpenSettings(out music, out sound);
			Assert.That(music.OffButton.gameObject.activeSelf && !music.OnButton.gameObject.activeSelf, Is.True);

			// Clicking "Off" swaps which of the two buttons is shown. After the click the "On"
			// button is visible.
			music.OffButton.SimulateClick();
			sound.OffButton.SimulateClick();
			Assert.That(music.OnButton.gameObject.activeSelf && !music.OffButton.gameObject.activeSelf, Is.True);
			Assert.That(PlayerPrefs.GetFloat("MusicVolume", 1f), Is.EqualTo(0f));
			Assert.That(PlayerPrefs.GetFloat("SfxVolume", 1f), Is.EqualTo(0f));

			// Opened again, the settings show both off; music plays silent and button sounds not at all.
			OpenSettings(out music, out sound);
			Assert.That(music.OnButton.gameObject.activeSelf && sound.OnButton.gameObject.activeSelf, Is.True);
			Jukebox.PlayBGM("Main");
			AudioClip press = new AudioClip();
			GameObject button = new GameObject("Button");
			button.AddComponent<PlayButtonSound>().pressSound = press;
			button.SendMessage("OnClick");
			AudioSource[] sources = AudioManager.instance.GetComponentsInChildren<AudioSource>();
			// The music source is the looping one, and the button sound source is the one holding
			// the pressed clip.
			AudioSource musicSource = Array.Find(sources, delegate(AudioSource a) { return a.loop; });
			AudioSource sfxSource = Array.Find(sources, delegate(AudioSource a) { return a.clip == press; });
			Assert.That(musicSource.isPlaying && musicSource.volume == 0f, Is.True);
			Assert.That(sfxSource.isPlaying, Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheDebugMenuTogglesInvincibilityAndStepsTheStartDistance()
		{
			DebugMenuUI debug = EngineLoop.AddSceneComponent<DebugMenuUI>(new GameObject("DebugMenu"));
			UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;

			foreach (string message in new string[] { "OnToggleInvincible", "OnIncrementStartValue", "OnIncrementStartValue", "OnDecrementStartValue" })
			{
				debug.SendMessage(message);
			}
			Assert.That(profile.debugInvincible, Is.EqualTo(1));
			// Two increments and one decrement leave one step, which shows one step is 250.
			Assert.That(profile.debugStartDistance, Is.EqualTo(250));
			Assert.That(RunScene.Text(debug, "startValueTextMesh"), Is.EqualTo("250"));

			foreach (string message in new string[] { "OnToggleInvincible", "OnDecrementStartValue", "OnDecrementStartValue" })
			{
				debug.SendMessage(message);
			}
			Assert.That(profile.debugInvincible, Is.EqualTo(0));
			// From 250 the first decrement reaches 0. The second leaves it at 0, so the distance
			// does not go below zero.
			Assert.That(profile.debugStartDistance, Is.EqualTo(0));
		}

		[Test]
		public void TheFpsCounterDrawsItsBarsAndLogsOnlyOnTheTestServers()
		{
			// ServerDev is pointed away from the test server. The counter then shows 17 active
			// bars and writes one CSV file.
			AppConfig.ServerDev = "http://dev-stack-01.example";
			FPSCounter counter = AddFpsCounter();
			EngineLoop.Frames(3);
			List<tk2dSprite> bars = RunScene.Get<List<tk2dSprite>>(counter, "performanceTickList");
			Assert.That(bars.FindAll(delegate(tk2dSprite bar) { return bar.gameObject.activeSelf; }).Count, Is.EqualTo(17));
			Assert.That(System.IO.Directory.GetFiles(Application.persistentDataPath, "*.csv"), Has.Length.EqualTo(1));
			// Destroy takes effect at the end of the frame, so one frame runs before the second
			// counter is added.
			UnityEngine.Object.Destroy(counter.gameObject);
			EngineLoop.Frame();

			// Pointed at the test server, the counter hides its text and writes no further CSV, so
			// the file count stays at one.
			AppConfig.ServerDev = server.Url;
			counter = AddFpsCounter();
			EngineLoop.Frames(3);
			Assert.That(RunScene.Get<tk2dTextMesh>(counter, "fpsText").gameObject.activeSelf, Is.False);
			Assert.That(System.IO.Directory.GetFiles(Application.persistentDataPath, "*.csv"), Has.Length.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void BalloonButtonsShowOneSetAtATimeAndSendTheirMessage()
		{
			HomeButtonsManager manager = new GameObject("HomeButtonsManager").AddComponent<HomeButtonsManager>();
			GameObject homeButton = new GameObject("HomeButton");
			homeButton.AddComponent<HomeButton>();
			BalloonButtonsBehaviour shop = Balloons("ShopIsland", manager, new GameObject("Shop"), string.Empty);
			BalloonButtonsBehaviour map = Balloons("MapIsland", manager, homeButton, "OnClick");
			// RegisterButtons returns the index that ShowButtons and GetActiveIndex use.
			int shopIndex = manager.RegisterButtons(shop), mapIndex = manager.RegisterButtons(map);

			manager.ShowButtons(shopIndex);
			Assert.That(Balloon(shop).collider.enabled && Pivot(shop).activeSelf, Is.True);
			manager.ShowButtons(mapIndex);
			Assert.That(Balloon(shop).collider.enabled, Is.False);
			Assert.That(Balloon(map).collider.enabled && Pivot(map).activeSelf, Is.True);

			// Shown balloons hide by themselves after three seconds.
			EngineLoop.Frames(80);
			// The check at 80 frames and the one 20 frames later bracket the three-second hide.
			Assert.That(Balloon(map).collider.enabled, Is.True);
			EngineLoop.Frames(20);
			Assert.That(Balloon(map).collider.enabled, Is.False);

			// The map balloon sends OnClick to the home button, which goes back to the map.
			manager.ShowButtons(mapIndex);
			Balloon(map).SimulateClick();
			EngineLoop.Frames(2);
			Assert.That(EngineLoop.LoadedLevels, Does.Contain("MapScene"));
			// Leaving for the map resets the manager's active index to -1.
			Assert.That(manager.GetActiveIndex(), Is.EqualTo(-1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ASpriteProxyKeepsTheLastAssetAskedForOverAnEarlierFade()
		{
			GameObject card = new GameObject("Card");
			card.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Card"));
			SpriteProxy proxy = card.AddComponent<SpriteProxy>();
			// The resource is registered without the ".png" that the proxy is asked for below.
			EngineLoop.ResourceAssets["Cards/Pet"] = new Texture2D(1, 1);
			EngineLoop.Frames(5);

			proxy.ChangeAsset("Cards/Pet.png", 1);
			EngineLoop.Frame();
			// While the texture fades in, the card carries a second material.
			Assert.That(card.renderer.sharedMaterials, Has.Length.EqualTo(2));
			// Cleared while the texture still fades in: the plain card stays.
			proxy.ChangeAsset(string.Empty, -1);
			EngineLoop.Frames(30);

			Assert.That(card.renderer.sharedMaterials, Has.Length.EqualTo(1));
			Assert.That(card.renderer.sharedMaterial.GetTexture(proxy.ShaderTextureName), Is.Null);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void CloudsScrollFromRightToLeftEndlessly()
		{
			GameObject left = new GameObject("LeftSide"), right = new GameObject("RightSide");
			left.transform.position = new Vector3(-5, 0, 0);
			right.transform.position = new Vector3(5, 0, 0);
			// The cloud is created inactive and turned on only after its duration and sides are
			// set.
			HomeCloudScroll cloud = RunScene.Root("Cloud").AddComponent<HomeCloudScroll>();
			cloud.duration = 20;
			cloud.leftSide = left.transform;
			cloud.rightSide = right.transform;
			cloud.gameObject.SetActive(true);

			// From the middle the first leg takes half the duration.
			EngineLoop.Frames(150);
			Assert.That(cloud.transform.position.x, Is.EqualTo(-2.55f).Within(0.1f));
			// Once past the left side the cloud restarts beyond the right side, so an x above 5
			// marks the wrap. After another 300 frames it is back near the middle.
			Assert.That(EngineLoop.RunUntil(delegate { return cloud.transform.position.x > 5; }, 160), Is.True);
			EngineLoop.Frames(300);
			Assert.That(cloud.transform.position.x, Is.EqualTo(0f).Within(0.1f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheLoadingSpinnerSceneComesAndGoesWithItsRequests()
		{
			// The spinner manager keeps its requests in static fields, so these are reset before
			// the counts below are relied on.
			ResetStatics(typeof(LoadingSpinnerManager));
			GameObject spinner = RunScene.Child(RunScene.Root("Prefabs"), "Spinner", true);
			// Any level load builds the spinner scene with its prefab and container, and this test
			// loads no other level.
			EngineLoop.BuildLevel = delegate(string level)
			{
				GameObject scene = RunScene.Root("LoadingSpinner");
				LoadingSpinnerController controller = scene.AddComponent<LoadingSpinnerController>();
				Wire(controller, "spinnerPrefab", spinner.transform, "container", RunScene.Child(scene, "Container", true));
				scene.SetActive(true);
			};

			// Cleared before its delay passes, a spinner never shows.
			LoadingSpinnerManager.ClearLoadingSpinner(LoadingSpinnerManager.ShowLoadingSpinner(0.5f));
			EngineLoop.Frames(30);
			Assert.That(EngineLoop.LoadedLevels, Is.Empty);

			int first = LoadingSpinnerManager.ShowLoadingSpinner(), second = LoadingSpinnerManager.ShowLoadingSpinner();
			EngineLoop.Frames(5);
			Assert.That(EngineLoop.LoadedLevels, Is.EqualTo(new string[] { "LoadingSpinnerScene" }));
			// Two requests share one scene and one spinner.
			Assert.That(GameObject.Find("Container").transform.childCount, Is.EqualTo(1));
			LoadingSpinnerManager.ClearLoadingSpinner(first);
			EngineLoop.Frames(5);
			// The scene stays while any request is open, and goes when the last one is cleared.
			Assert.That(GameObject.Find("LoadingSpinner") != null, Is.True);
			LoadingSpinnerManager.ClearLoadingSpinner(second);
			EngineLoop.Frames(5);
			Assert.That(GameObject.Find("LoadingSpinner") == null, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ALoadingTipIsOneOfTheTipsLocalized()
		{
			TestScene.ConnectContent();
			GameObject tips = RunScene.Root("LoadingTips");
			tk2dTextMesh text = new GameObject("Tip").AddComponent<tk2dTextMesh>();
			RunScene.Set(tips.AddComponent<LoadingTipsUI>(), "textMesh", text);

			tips.SetActive(true);

			// The tip is picked from the localized tips, so any one of them is accepted.
			Assert.That(text.text, Is.AnyOf("Jump on obstacles to destroy them.", "Pets of the same color as the ghost coins earn more.", "Items bought before a run help you reach the goal."));
		}

		[Test]
		public void TheMapWaitsForItsAssetBundlesWithAProgressPopup()
		{
			// Bundle 10000201 holds the map prefab. Both bundles are marked as still downloading.
			Singleton<AssetBundleManager>.instance.bundlesRemainingToDownload.AddRange(new int[] { 10000201, 5000101 });
			GameObject display = new GameObject("LoadingAssetBundles");
			LoadingAssetBundlesDisplay bundles = EngineLoop.AddSceneComponent<LoadingAssetBundlesDisplay>(display);
			GameObject popup = RunScene.Get<GameObject>(bundles, "informationPopup");
			tk2dTextMesh progress = RunScene.Get<tk2dTextMesh>(bundles, "informationText");
			popup.transform.parent = display.transform;
			progress.transform.parent = display.transform;
			// The display is kept through the load, so it can watch the map scene's loading.
			UnityEngine.Object.DontDestroyOnLoad(display);

			Application.LoadLevel("MapScene");
			EngineLoop.Frames(30);
			Assert.That(popup.activeSelf, Is.True);
			// Of the two pending bundles, only 10000201 is waited on.
			Assert.That(RunScene.Get<List<int>>(bundles, "waitAssetBundles"), Is.EqualTo(new int[] { 10000201 }));
			// The text is parsed with the invariant culture, and the progress is expected to be a
			// number between 0 and 50.
			Assert.That(float.Parse(progress.text, System.Globalization.CultureInfo.InvariantCulture), Is.GreaterThan(0f).And.LessThan(50f));

			// Once the map's bundle is no longer pending, the popup closes within two frames.
			Singleton<AssetBundleManager>.instance.bundlesRemainingToDownload.Remove(10000201);
			EngineLoop.Frames(2);
			Assert.That(popup.activeSelf, Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TextMeshesThatHoldALocalizationKeyShowItsText()
		{
			TestScene.ConnectContent();
			GameObject root = new GameObject("SceneRoot");
			tk2dTextMesh title = RunScene.Child(root, "Title", true).AddComponent<tk2dTextMesh>();
			tk2dTextMesh hidden = RunScene.Child(root, "Hidden", false).AddComponent<tk2dTextMesh>();
			tk2dTextMesh plain = RunScene.Child(root, "Plain", true).AddComponent<tk2dTextMesh>();
			title.text = "help_name_1";
			// The inactive child and the padded key are still localized, so inactive objects are
			// included and the key is trimmed. Text that is not a key, such as "Score", stays as
			// it is.
			hidden.text = " help_name_2 ";
			plain.text = "Score";
			GameObject localization = RunScene.Root("Localization");
			RunScene.Set(EngineLoop.AddSceneComponent<TextMeshLocalization>(localization), "rootScene", root);
			localization.SetActive(true);
			Assert.That(new string[] { title.text, hidden.text, plain.text }, Is.EqualTo(new string[] { "Running", "Pets", "Score" }));

			GameObject label = RunScene.Root("Label");
			tk2dTextMesh labelText = label.AddComponent<tk2dTextMesh>();
			labelText.text = "tip_name_1";
			// LocalizeTextMesh does the same for a single text mesh when its object is enabled.
			RunScene.Set(label.AddComponent<LocalizeTextMesh>(), "textMesh", labelText);
			label.SetActive(true);
			Assert.That(labelText.text, Is.EqualTo("Tip"));
		}

		// ---- the map scene

		// What a run hands to the map: the screen to open, the mission to select and the one to unlock.
		private static MapSceneModel Model(string uiSceneId, string levelAutoStartId, string unlockMissionId)
		{
			MapSceneModel model = new MapSceneModel();
			model.UISceneId = uiSceneId;
			model.LevelAutoStartId = levelAutoStartId;
			model.UnlockMissionId = unlockMissionId;
			return model;
		}

		/// <summary>
		/// Connects a session, then builds the map and waits for it. Tests that need the map object
		/// before it is created call BuildMap on its own.
		/// </summary>
		private void OpenMap(MapSceneModel model)
		{
			TestScene.ConnectSession();
			BuildMap(model);
			RunUntilMapCreated();
		}

		// The same player and server, the map scene loaded again.
		private void Reopen(MapSceneModel model, Action sceneExtras = null)
		{
			Application.LoadLevel("MapScene");
			// One frame lets the load replace the old scene before the new objects are built.
			EngineLoop.Frame();
			BuildMap(model);
			if (sceneExtras != null)
			{
				// Runs between building and waiting, so extra objects can be wired to the new
				// build before the map finishes creating itself.
				sceneExtras();
			}
			RunUntilMapCreated();
		}

		private void RunUntilMapCreated()
		{
			// The map controller's private mapCreated flag is polled for up to 600 frames. The ten
			// frames after it let work scheduled after creation run.
			Assert.That(EngineLoop.RunUntil(delegate { return RunScene.Get<bool>(map, "mapCreated"); }, 600), Is.True);
			EngineLoop.Frames(10);
		}

		// The map scene's objects as the scene holds them: the map prefab of bundle 10000201, the camera, the
		// visual map, the UI and progression state machines, the post-run progression, the update notice, the
		// upgrade popup and the map controller.
		private void BuildMap(MapSceneModel model)
		{
			// A null model leaves the stored model untouched. The start-up test relies on this to
			// keep the orchestrator's model.
			if (model != null)
			{
				LoadingManager.persistentStore["MapSceneModel"] = model;
			}
			// The map controller loads the map prefab from resources under this key.
			EngineLoop.ResourceAssets["10000201/Prefab"] = MapPrefab();

			GameObject cameraGo = new GameObject("tk2dCameraUIMain");
			mapCamera = cameraGo.AddComponent<Camera>();
			mapCamera.orthographic = true;
			// The orthographic size is 384, and the camera sits at z = -200, in front of the map.
			mapCamera.orthographicSize = 384;
			cameraGo.transform.position = new Vector3(0, 0, -200);
			GameObject visual = new GameObject("VisualMap");
			visual.AddComponent<MapManager>();
			MapProxy proxy = EngineLoop.AddSceneComponent<MapProxy>(visual);

			GobStateMachine ui = new GameObject("UIStates").AddComponent<GobStateMachine>();
			home = RunScene.Child(ui.gameObject, "Home", false);
			missionDialog = RunScene.Child(ui.gameObject, "MissionDialog", false);
			GobStateMachine progression = new GameObject("ProgressionStates").AddComponent<GobStateMachine>();
			states = new Dictionary<string, GameObject>();
			foreach (string name in ProgressionStates)
			{
				states[name] = RunScene.Child(progression.gameObject, name, false);
			}
			updateInfo = EngineLoop.AddSceneComponent<UpdateInfoUI>(new GameObject("UpdateInfo"));
			RunScene.Get<GameObject>(updateInfo, "dialog").SetActive(false);

			GameObject postGo = RunScene.Root("PostLevelProgression");
			post = postGo.AddComponent<PostLevelProgression>();
			// Wire takes name and value pairs. Both home-scene states of the post-run progression
			// point at the same home object.
			Wire(post, "progressionStateMachine", progression, "mainUITransitions", ui, "homeSceneState", home, "homeSceneStateOpenSlideout", home, "updateInfoDialog", updateInfo);
			foreach (string name in ProgressionStates)
			{
				RunScene.Set(post, name, states[name]);
			}
			// The root is activated only after its fields are set, so the component starts with
			// them in place. The map controller below follows the same pattern.
			postGo.SetActive(true);

			upgradePopup = new GameObject("UpgradeAccountPopup");
			EngineLoop.AddSceneComponent<UpgradeAccountUIController>(upgradePopup);
			// The popup starts hidden. Tests assert that the account prompts show it.
			upgradePopup.SetActive(false);

			GameObject mapGo = RunScene.Root("MapController");
			map = mapGo.AddComponent<MapController>();
			// _isTouchEnabled is set to true so that taps and drags reach the map straight away.
			Wire(map, "Tk2dCamera", cameraGo.AddComponent<tk2dCamera>(), "visualMap", proxy, "_RunnerLevelPrefab", LevelButtonPrefab().transform, "updateInfoDialog", updateInfo,
				"missionProgression", post, "upgradeAccountPopup", upgradePopup, "helpWebView", EngineLoop.AddSceneComponent<WebViewDisplay>(RunScene.Root("HelpWebView")),
				"missionNumberText", new GameObject("MissionNumber").AddComponent<tk2dTextMesh>(), "starIconList", new List<tk2dSprite>(), "_isTouchEnabled", true);
			// Selecting a level switches the UI to the mission dialog, and the back key switches
			// it to home. Both handlers drive the same UI state machine.
			ChangeStateOnLevelSelected onLevel = mapGo.AddComponent<ChangeStateOnLevelSelected>();
			onLevel.stateMachine = ui;
			onLevel.levelSelectedState = missionDialog;
			ChangeStateOnBackButton onBack = mapGo.AddComponent<ChangeStateOnBackButton>();
			onBack.stateMachine = ui;
			onBack.backState = home;
			mapGo.SetActive(true);
		}

		// The map prefab: three level nodes along the path, its four edges and the traveller. A prefab's root is
		// kept under an inactive holder so that only its copies run.
		private static GameObject MapPrefab()
		{
			GameObject root = RunScene.Child(new GameObject("Prefabs"), "MapPrefab", true);
			root.transform.parent.gameObject.SetActive(false);
			VisualMapBehaviour visual = root.AddComponent<VisualMapBehaviour>();
			visual.LevelsContainer = RunScene.Child(root, "Levels", true);
			visual._visualLevels = new VisualLevelBehaviour[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject level = RunScene.Child(visual.LevelsContainer, "Level" + (i + 1), true);
				// The three nodes sit at (0,0), (100,50) and (200,100), with time steps 0, 0.4 and
				// 0.8 along the path.
				level.transform.localPosition = new Vector3(100 * i, 50 * i, 0);
				visual._visualLevels[i] = level.AddComponent<VisualLevelBehaviour>();
				visual._visualLevels[i].GameLevelID = "" + (i + 1);
				visual._visualLevels[i].TimeStep = 0.4f * i;
			}
			visual.levelToLevelTraveller = RunScene.Child(root, "Traveller", true);
			visual._pathMarkers = RunScene.Child(root, "PathMarkers", true);
			visual._particles = RunScene.Child(root, "Particles", true);
			string[] edges = { "Top", "Bottom", "Left", "Right" };
			Vector3[] at = { new Vector3(0, 500, 0), new Vector3(0, -500, 0), new Vector3(-800, 0, 0), new Vector3(800, 0, 0) };
			for (int i = 0; i < 4; i++)
			{
				GameObject edge = RunScene.Child(root, edges[i] + "Border", true);
				edge.transform.localPosition = at[i];
				edge.AddComponent<EdgeVisibleBehaviour>();
				// The border field names are built from the edge names, for example
				// "LeftVisualBorder". The panning test finds LeftBorder by its object name.
				RunScene.Set(visual, edges[i] + "VisualBorder", edge);
			}
			return root;
		}

		// The level button prefab: a LevelManager and LevelRunnerBehaviour with ring, number, stars and a collider.
		private static GameObject LevelButtonPrefab()
		{
			GameObject root = RunScene.Child(new GameObject("Prefabs"), "RunnerLevel", true);
			root.transform.parent.gameObject.SetActive(false);
			root.AddComponent<LevelManager>();
			// This 60 by 60 collider is what Tap hits.
			root.AddComponent<BoxCollider>().size = new Vector3(60, 60, 10);
			LevelRunnerBehaviour runner = root.AddComponent<LevelRunnerBehaviour>();
			runner.missionRing = RunScene.Child(root, "Ring", true);
			runner.missionRingProgression = RunScene.Child(root, "RingProgression", true);
			runner.missionNumTextMesh = RunScene.Child(root, "Number", true).AddComponent<tk2dTextMesh>();
			runner.spineAnim = RunScene.Child(root, "Spine", true).AddComponent<SkeletonAnimation>();
			runner.starIconList = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				runner.starIconList.Add(RunScene.Child(root, "Star" + i, true));
			}
			return root;
		}

		private LevelManager[] Levels()
		{
			VisualMapBehaviour visual = UnityEngine.Object.FindObjectOfType<VisualMapBehaviour>();
			// Each visual level holds an instance of the level button, found here by its
			// LevelManager. Index 0 is level 1.
			return Array.ConvertAll(visual._visualLevels, delegate(VisualLevelBehaviour level) { return level.GetComponentInChildren<LevelManager>(); });
		}

		// ---- home screen objects

		private static void OpenSettings(out UIOnOffButton music, out UIOnOffButton sound)
		{
			GameObject popup = RunScene.Root("SettingsPopUp");
			SettingsPopUpController settings = EngineLoop.AddSceneComponent<SettingsPopUpController>(popup);
			music = OnOffButton(popup, "Music");
			sound = OnOffButton(popup, "SoundFx");
			// The notification switch is wired as well, although no test inspects it.
			Wire(settings, "_musicOnOffButton", music, "_soundFxOnOffButton", sound, "_notificationOnOffButton", OnOffButton(popup, "Notification"));
			popup.SetActive(true);
			EngineLoop.Frames(2);
		}

		private static UIOnOffButton OnOffButton(GameObject parent, string name)
		{
			UIOnOffButton button = RunScene.Child(parent, name, true).AddComponent<UIOnOffButton>();
			button.OnButton = RunScene.Child(button.gameObject, "On", true).AddComponent<tk2dButton>();
			button.OffButton = RunScene.Child(button.gameObject, "Off", true).AddComponent<tk2dButton>();
			return button;
		}

		// The help page with its entry prefab: title, description and the two link texts, hidden.
		private static HelpUIController OpenHelpPage()
		{
			GameObject entry = RunScene.Child(RunScene.Root("Prefabs"), "HelpEntry", true);
			HelpEntryUIController entryUI = entry.AddComponent<HelpEntryUIController>();
			foreach (string name in new string[] { "titleTextMesh", "descriptionTextMesh", "termsOfUseLinkTextMesh", "privacyPolicyLinkTextMesh" })
			{
				// Names ending in "LinkTextMesh" are created inactive, so the links start hidden.
				RunScene.Set(entryUI, name, RunScene.Child(entry, name, !name.EndsWith("LinkTextMesh")).AddComponent<tk2dTextMesh>());
			}
			GameObject page = RunScene.Root("Help");
			HelpUIController helpUI = EngineLoop.AddSceneComponent<HelpUIController>(page);
			RunScene.Set(helpUI, "HelpEntryPrefab", entry);
			page.SetActive(true);
			EngineLoop.Frames(2);
			return helpUI;
		}

		private static FPSCounter AddFpsCounter()
		{
			GameObject go = RunScene.Root("FPSCounter");
			FPSCounter counter = go.AddComponent<FPSCounter>();
			// Tick is the bar template the counter copies. It needs a renderer and a sprite.
			GameObject tick = RunScene.Child(go, "Tick", true);
			tick.AddComponent<MeshRenderer>();
			tick.AddComponent<tk2dSprite>();
			Wire(counter, "fpsText", RunScene.Child(go, "Text", true).AddComponent<tk2dTextMesh>(), "performanceTick", tick);
			go.SetActive(true);
			return counter;
		}

		// An island's balloon set of one button that sends message to target.
		private static BalloonButtonsBehaviour Balloons(string name, ButtonsManager manager, GameObject target, string message)
		{
			GameObject island = RunScene.Root(name);
			BalloonButtonsBehaviour balloons = island.AddComponent<BalloonButtonsBehaviour>();
			GameObject pivot = RunScene.Child(island, "Pivot", true);
			GameObject button = RunScene.Child(pivot, "Balloon", true);
			button.AddComponent<Animation>();
			button.AddComponent<BoxCollider>();
			// The arrays run in parallel: each index pairs a button with its pivot, its
			// tk2dButton, its target and the message sent on click.
			Wire(balloons, "_buttons", new GameObject[] { button }, "_pivots", new GameObject[] { pivot }, "_tkd2Buttons", new tk2dButton[] { button.AddComponent<tk2dButton>() },
				"_targets", new GameObject[] { target }, "_messages", new string[] { message }, "_buttonsMgr", manager);
			island.SetActive(true);
			return balloons;
		}

		private static tk2dButton Balloon(BalloonButtonsBehaviour balloons)
		{
			return RunScene.Get<tk2dButton[]>(balloons, "_tkd2Buttons")[0];
		}

		private static GameObject Pivot(BalloonButtonsBehaviour balloons)
		{
			return RunScene.Get<GameObject[]>(balloons, "_pivots")[0];
		}

		// Static state a fresh start of the player would have.
		private static void ResetStatics(Type type)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				// Value types and generic types such as lists get a fresh instance from their
				// parameterless constructor. Every other field is set to null.
				field.SetValue(null, field.FieldType.IsValueType || field.FieldType.IsGenericType ? Activator.CreateInstance(field.FieldType) : null);
			}
		}

		// ---- touches

		private static Touch Finger(int id, Vector2 position, TouchPhase phase)
		{
			return new Touch { fingerId = id, position = position, phase = phase };
		}

		private void Tap(int level)
		{
			// The level's world position is turned into a screen point through the map camera. The
			// finger goes down for one frame and up for the next, and one more frame lets the tap
			// be handled.
			Vector3 at = mapCamera.WorldToScreenPoint(Levels()[level - 1].transform.position);
			Vector2 point = new Vector2(at.x, at.y);
			Input.SetTouches(Finger(0, point, TouchPhase.Began));
			EngineLoop.Frame();
			Input.SetTouches(Finger(0, point, TouchPhase.Ended));
			EngineLoop.Frame();
			EngineLoop.Frame();
		}

		// Two fingers moving apart, 10 pixels each a frame.
		private static void Pinch(int steps)
		{
			Vector2 a = new Vector2(400, 300), b = new Vector2(560, 300);
			Input.SetTouches(Finger(0, a, TouchPhase.Began), Finger(1, b, TouchPhase.Began));
			EngineLoop.Frame();
			// Both fingers move 10 pixels outward each frame, so the gap grows by 20 per step. The
			// 40 frames afterwards let the map settle.
			for (int i = 1; i <= steps; i++)
			{
				Input.SetTouches(Finger(0, a - new Vector2(10 * i, 0), TouchPhase.Moved), Finger(1, b + new Vector2(10 * i, 0), TouchPhase.Moved));
				EngineLoop.Frame();
			}
			EngineLoop.Frames(40);
		}

		private static void Drag(Vector2 from, Vector2 step, int steps)
		{
			Input.SetTouches(Finger(0, from, TouchPhase.Began));
			EngineLoop.Frame();
			for (int i = 1; i <= steps; i++)
			{
				// The finger moves by step on each frame, then lifts at from + step * steps. The
				// 60 frames after release let any movement after release settle.
				Input.SetTouches(Finger(0, from + step * i, TouchPhase.Moved));
				EngineLoop.Frame();
			}
			Input.SetTouches(Finger(0, from + step * steps, TouchPhase.Ended));
			EngineLoop.Frame();
			EngineLoop.Frames(60);
		}

		// ---- objects and serialized fields

		private static void Wire(object target, params object[] fieldsAndValues)
		{
			// The arguments alternate between a field name and its value, starting with a name.
			// Each field is set through RunScene.Set, in order.
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
			{
				RunScene.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
			}
		}
	}
}

/*
 * Drives the game's inbox, invite, leaderboard, map-friend, messaging, ranking and analytics code
 * against the fixture's server. Each screen is built by hand as an inactive object whose
 * serialized fields Adopt fills with blank children. SetUp connects a session and makes an
 * inactive Prefabs root whose children serve as row, icon and panel prefabs. Tests seed
 * server.Player under its lock, advance frames through EngineLoop until a condition holds, read
 * texts and children back through RunScene, and end by requiring that no exception was recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class SocialTests : ServerFixture
	{
		/// <summary>
		/// One week in milliseconds: 168 × 3,600 × 1,000 = 604,800,000, used as the span a reward
		/// stays available in the window test.
		/// </summary>
		private const long Week = 168L * 3600 * 1000;

		/// <summary>
		/// Root for prefab objects; because it is inactive, their components stay asleep, and Adopt
		/// leaves them where they are since they already have a parent.
		/// </summary>
		private GameObject prefabs;

		[SetUp]
		public void SetUp()
		{
			TestScene.ConnectSession();
			prefabs = new GameObject("Prefabs");
			// Deactivated before any child is added, so no prefab's Awake or OnEnable ever runs.
			prefabs.SetActive(false);
		}

		[Test]
		public void TheInboxIsPolledEveryTenSecondsAndTheBadgeShowsTheCount()
		{
			// The server gives its two messages the same id.
			lock (server.Player)
			{
				server.Player.Inbox[1].Id = server.Player.Inbox[0].Id;
			}
			InboxIndicatorUI badge = Part<InboxIndicatorUI>(new GameObject("InboxIndicator"));
			tk2dTextMesh count = RunScene.Get<tk2dTextMesh>(badge, "indicatorTextMesh");
			GameObject background = RunScene.Get<tk2dSprite>(badge, "indicatorBackgroudSprite").gameObject;
			Assert.That(background.activeSelf, Is.False);

			// The count must reach 2 even though both messages share an id, so equal ids are not
			// merged.
			Assert.That(EngineLoop.RunUntil(() => count.text == "2", 30), Is.True);
			Assert.That(background.activeSelf, Is.True);

			// A third message appears on the server, and the badge only learns of it at its next
			// poll.
			Inbox(new int[] { 1 });
			// Nine lots of 30 frames must pass with no change and two more must bring it,
			// bracketing the ten-second poll the test is named for.
			EngineLoop.Frames(9 * 30);
			Assert.That(count.text, Is.EqualTo("2"));
			Assert.That(EngineLoop.RunUntil(() => count.text == "3", 2 * 30), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void OnlyRewardsInsideTheirAvailabilityWindowAreCounted()
		{
			// Starts and ends a few seconds to a minute before and after now: wherever the clock falls, a
			// timestamp held to a minute's precision misplaces some of them.
			long now = Now();
			lock (server.Player)
			{
				server.Player.Inbox.Clear();
				// Four offsets times four messages make 16, and 8 of them are "inside". With 60
				// seconds: inside at now − 60,000 and now − 604,740,000, not yet at now + 60,000,
				// ended at now − 604,860,000.
				foreach (long seconds in new long[] { 5, 20, 40, 60 })
				{
					server.Player.AddMessage(4, "inside", now - seconds * 1000);
					server.Player.AddMessage(4, "not yet", now + seconds * 1000);
					server.Player.AddMessage(4, "inside", now - Week + seconds * 1000);
					server.Player.AddMessage(4, "ended", now - Week - seconds * 1000);
				}
			}
			bool updated = false;
			// Subscribed before the first poll answers, because the flag is only ever set by this
			// event.
			Singleton<InboxManager>.instance.onRewardsUpdated += () => updated = true;
			Assert.That(EngineLoop.RunUntil(() => updated, 30), Is.True);

			List<JsonObject> shown = Singleton<InboxManager>.instance.GetMessages();
			Assert.That(shown.ConvertAll(m => m.GetString("origin")), Has.Count.EqualTo(8).And.All.EqualTo("inside"));
			Assert.That(Singleton<InboxManager>.instance.GetMessagesCount(), Is.EqualTo(8));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void OpeningTheInboxListsARowPerReward()
		{
			Inbox(new int[] { 1, 5, 6, 7 });
			MessageInboxUI inbox = InboxScreen();
			// Closed and opened again while the inbox is still being fetched.
			inbox.gameObject.SetActive(false);
			inbox.gameObject.SetActive(true);

			// The two messages the server starts with, as the badge test counts, plus the four
			// added make six rows.
			Assert.That(EngineLoop.RunUntil(() => Rows(inbox).Length == 6, 60), Is.True);
			MessageInboxUIItemHandler[] rows = Rows(inbox);
			Assert.That(Array.ConvertAll(rows, r => RunScene.Text(r, "primaryInboxMessage")), Is.EqualTo(new string[] { "For Welcome: 5 Energy", "5 diamonds for defeating the boss", "Mika joined: 100 Coins", "For logging in with Facebook: 200 Coins", "For Mika: 1 Drip", "For Mika: 1 Mount" }));
			Assert.That(RunScene.Text(rows[4], "secondaryInboxMessage"), Is.EqualTo("If you already own Drip, you get 300 coins instead."));
			Assert.That(RunScene.Text(rows[5], "secondaryInboxMessage"), Is.EqualTo("If you already own Mount, you get 500 coins instead."));
			// Every message added by Inbox carries an avatar url on the fixture server, so this
			// row's image loader is switched on.
			Assert.That(RunScene.Get<ImageLoaderUIController>(rows[2], "imageController").gameObject.activeSelf, Is.True);
			Assert.That(RunScene.Get<tk2dTextMesh>(inbox, "emptyInboxMessageTextMesh").gameObject.activeSelf, Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ClaimingTheRewardsAddsThemToTheProfile()
		{
			Inbox(new int[] { 5, 2, 6, 7 });
			MessageInboxUI inbox = InboxScreen();
			Assert.That(EngineLoop.RunUntil(() => Rows(inbox).Length == 6, 60), Is.True);
			UserProfile profile = Singleton<UserProfileManager>.instance.UserProfile;
			int coins = profile.CurrencyCount;
			int energy = profile.Energy;

			// SendMessage calls the method of that name on the object's components, standing in
			// for a tap: select-all ticks every row, then receive claims them.
			RunScene.Get<CheckBoxUIController>(inbox, "selectAllCheckboxController").SendMessage("OnClick");
			RunScene.Get<ButtonBehaviour>(inbox, "receiveButtonController").SendMessage("OnReleaseEvent");

			tk2dTextMesh empty = RunScene.Get<tk2dTextMesh>(inbox, "emptyInboxMessageTextMesh");
			// The empty-inbox text is the sign that the claim's round trip has finished.
			Assert.That(EngineLoop.RunUntil(() => empty.text == "No messages.", 120), Is.True);
			Assert.That(profile.CurrencyCount, Is.EqualTo(coins + 200));
			Assert.That(profile.Energy, Is.EqualTo(energy + 5));
			Assert.That(profile.Items["4000101"], Is.EqualTo(1));
			Assert.That(Array.ConvertAll(profile.Pets, p => p.Id), Does.Contain("2000201"));
			Assert.That(profile.Mounts, Does.Contain("3000101"));
			Assert.That(Rows(inbox), Is.Empty);
			// Claimed messages must be gone from the server as well, not only from the screen.
			Assert.That(server.Player.Inbox.Count, Is.EqualTo(0));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void OnlyTheSelectedRowsAreClaimedAndDiamondsGoThroughTheAscRedeem()
		{
			// Message ids past 2^24, as a server that has handed out that many gives them.
			lock (server.Player)
			{
				server.Player.Inbox.Clear();
				// 2^24 + 1 = 16,777,217 is the first integer a single-precision float cannot hold,
				// so the three messages get ids 16,777,217 to 16,777,219, and the logs below must
				// show them digit for digit.
				server.Player.NextMessageId = (1 << 24) + 1;
				// A fresh log so the asserts only see requests made from here on.
				server.Log = new StringWriter();
			}
			Inbox(new int[] { 3, 4, 5 });
			MessageInboxUI inbox = InboxScreen();
			Assert.That(EngineLoop.RunUntil(() => Rows(inbox).Length == 3, 60), Is.True);

			// Ticking rows 0 and 2 must leave only reward 4 on the server, as checked below.
			RunScene.Get<CheckBoxUIController>(Rows(inbox)[0], "selectItemController").SendMessage("OnClick");
			RunScene.Get<CheckBoxUIController>(Rows(inbox)[2], "selectItemController").SendMessage("OnClick");
			RunScene.Get<ButtonBehaviour>(inbox, "receiveButtonController").SendMessage("OnReleaseEvent");

			Assert.That(EngineLoop.RunUntil(() => Rows(inbox).Length == 1, 120), Is.True);
			lock (server.Player)
			{
				Assert.That(server.Player.Inbox.ConvertAll(m => m.RewardId), Is.EqualTo(new int[] { 4 }));
				// Reward 3's message, 16,777,217, must go to /asc_redeem, and reward 5's,
				// 16,777,219, to /redeem.
				Assert.That(server.Log.ToString(), Does.Match(@"/asc_redeem \S*\[16777217\]").And.Match(@"/redeem \S*\[16777219\]"));
				// Both claimed rewards must also have been reported as REWARD analytics events.
				Assert.That(server.Player.Analytics.FindAll(e => e.Contains("\"REWARD\"")), Has.Some.Contains("\"reward_id\":\"3\"").And.Some.Contains("\"reward_id\":\"5\""));
			}
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void InvitingFacebookFriendsGivesTheInviteRewards()
		{
			FacebookInviteFriendsUIController invite = InviteScreen();
			GameObject content = RunScene.Get<GameObject>(invite, "scrollableAreaContent");
			GameObject panel = content.transform.Find("ConnectToFacebookButton").gameObject;
			// The panel's text now reads its localized value, not the key ConnectPanel gave the
			// prefab.
			Assert.That(panel.GetComponentInChildren<tk2dTextMesh>().text, Is.EqualTo("Facebook"));

			// Connecting must load two friend rows and destroy the panel; Unity's == counts a
			// destroyed object as null.
			panel.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			Assert.That(EngineLoop.RunUntil(() => FriendRows(invite).Length == 2, 60), Is.True);
			Assert.That(RunScene.Text(FriendRows(invite)[0], "nametk2dTextMesh"), Is.EqualTo("Sol"));
			Assert.That(RunScene.Text(FriendRows(invite)[0], "coinsRewardsTextMesh"), Is.EqualTo("+100"));
			Assert.That(RunScene.Text(invite, "currentInviteCountTextMesh"), Is.EqualTo("0"));
			Assert.That(panel == null, Is.True);

			int coins = Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount;
			// Inviting the first friend must remove its row, send its id to Facebook, pay the +100
			// shown on the row, raise a popup, count one invite and grey the button.
			RunScene.Get<CheckBoxUIController>(FriendRows(invite)[0], "selectItemController").SendMessage("OnClick");
			RunScene.Get<ButtonBehaviour>(invite, "inviteButtonController").SendMessage("OnReleaseEvent");

			Assert.That(EngineLoop.RunUntil(() => FriendRows(invite).Length == 1, 60), Is.True);
			Assert.That(Facebook.instance.requestedIds[Facebook.instance.requestedIds.Count - 1], Is.EqualTo("100000000000004"));
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.CurrencyCount, Is.EqualTo(coins + 100));
			Assert.That(TestScene.Popup().Message, Is.EqualTo("You received 100."));
			Assert.That(RunScene.Text(FriendRows(invite)[0], "nametk2dTextMesh"), Is.EqualTo("Tova"));
			Assert.That(RunScene.Text(invite, "currentInviteCountTextMesh"), Is.EqualTo("1"));
			Assert.That(RunScene.Get<tk2dSlicedSprite>(invite, "inviteButtonUp").CurrentSprite.name, Is.EqualTo("BtnGrayBar"));

			// Signed out and reopened, the screen is gone before the login's result: nothing is loaded for it.
			Facebook.instance.logout();
			invite.gameObject.SetActive(false);
			invite.gameObject.SetActive(true);
			lock (server.Player)
			{
				server.Log = new StringWriter();
			}
			content.transform.Find("ConnectToFacebookButton").GetComponentInChildren<tk2dUIItem>().SimulateClick();
			// Destroyed straight after the click, so the login's answer reaches a screen that no
			// longer exists: credentials are still sent, but the friend list is not fetched.
			UnityEngine.Object.Destroy(invite.gameObject);
			EngineLoop.Frames(30);
			lock (server.Player)
			{
				Assert.That(server.Log.ToString(), Does.Contain("/setFBCredentials").And.Not.Contain("/getNonPlayingFriends"));
			}
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheInviteMilestonesShowTheirRewards()
		{
			FacebookInviteFriendsUIController invite = InviteScreen();

			Assert.That(RunScene.Text(invite, "coinsPerInvitationTextMesh"), Is.EqualTo("100"));
			RewardContainer[] containers = RunScene.Get<RewardContainer[]>(invite, "rewardContainers");
			FacebookInviteFriendsItemRewardUIController first = containers[0].GetComponentInChildren<FacebookInviteFriendsItemRewardUIController>();
			FacebookInviteFriendsItemRewardUIController second = containers[1].GetComponentInChildren<FacebookInviteFriendsItemRewardUIController>();
			// The first milestone shows three spaces in place of a required count.
			Assert.That(RunScene.Text(first, "rewardRequiredInvitations"), Is.EqualTo("   "));
			Assert.That(RunScene.Text(first, "rewardDescription"), Is.EqualTo("x100"));
			Assert.That(RunScene.Text(second, "rewardRequiredInvitations"), Is.EqualTo("5"));
			FacebookInviteFriendsRewardIcon[] icons = second.GetComponentsInChildren<FacebookInviteFriendsRewardIcon>();
			// The second milestone's two icons sit side by side, 61 units apart.
			Assert.That(Array.ConvertAll(icons, i => i.transform.localPosition.x), Is.EqualTo(new float[] { 0, 61 }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheFriendsLeaderboardConnectsFacebookAndRanksTheFriends()
		{
			FacebookLeaderBoardUI board = Closed<FacebookLeaderBoardUI>("Leaderboard");
			board.friendItemPrefab = Prefab<FacebookLeaderboardEntryDisplay>("BoardRow").gameObject;
			RunScene.Set(board, "connectToFacebookPanelPrefab", ConnectPanel());
			GameObject rankingTab = new GameObject("RankingTab");
			rankingTab.SetActive(false);
			// The board watches this tab's observer; activating the tab after the board is what
			// opens the ranking here.
			board.openRankingButton = EngineLoop.AddSceneComponent<ObjectObserver>(rankingTab);
			board.gameObject.SetActive(true);
			rankingTab.SetActive(true);

			Transform panel = board.boardItemContainer.transform.Find("ConnectToFacebookButton");
			panel.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			Assert.That(EngineLoop.RunUntil(() => BoardRows(board).Length == 3, 60), Is.True);
			FacebookLeaderboardEntryDisplay[] rows = BoardRows(board);
			// The top row has the best score and rank 1, and the player's own row ranks third.
			Assert.That(RunScene.Text(rows[0], "nametk2dTextMesh") + " " + RunScene.Text(rows[0], "scoreTextMesh") + " " + RunScene.Text(rows[0], "rankTextMesh"), Is.EqualTo("Mika 5200 1"));
			Assert.That(RunScene.Text(rows[2], "nametk2dTextMesh") + " " + RunScene.Text(rows[2], "rankTextMesh"), Is.EqualTo("player 3"));
			Assert.That(panel == null, Is.True);

			// Opening the ranking again builds the board anew.
			rankingTab.SetActive(false);
			rankingTab.SetActive(true);
			EngineLoop.Frames(30);
			Assert.That(BoardRows(board).Length, Is.EqualTo(3));

			// Opened twice before the ranking arrives, it is built once.
			for (int i = 0; i < 2; i++)
			{
				rankingTab.SetActive(false);
				rankingTab.SetActive(true);
			}
			EngineLoop.Frames(30);
			Assert.That(BoardRows(board).Length, Is.EqualTo(3));

			// Signed out of Facebook with the account linked, two taps on connect load the ranking once.
			Facebook.instance.logout();
			lock (server.Player)
			{
				server.Log = new StringWriter();
			}
			rankingTab.SetActive(false);
			rankingTab.SetActive(true);
			panel = board.boardItemContainer.transform.Find("ConnectToFacebookButton");
			panel.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			panel.GetComponentInChildren<tk2dUIItem>().SimulateClick();
			EngineLoop.Frames(30);
			lock (server.Player)
			{
				// Splitting on the path yields one more piece than it has occurrences, so 2 means
				// exactly one ranking request.
				Assert.That(server.Log.ToString().Split("/api/groupranking").Length, Is.EqualTo(2));
			}
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void FriendsShowOnTheLevelAfterTheLastMissionTheyFinished()
		{
			// Logged in first so that the map's friend update has friends to place.
			Facebook.instance.login();
			GameObject map = new GameObject("MapPrefab");
			VisualMapBehaviour visual = Part<VisualMapBehaviour>(map);
			visual._visualLevels = new VisualLevelBehaviour[3];
			FacebookMapFriendUI[] friends = new FacebookMapFriendUI[3];
			for (int i = 0; i < 3; i++)
			{
				visual._visualLevels[i] = RunScene.Child(map, "Level" + (i + 1), true).AddComponent<VisualLevelBehaviour>();
				// Level ids "1" to "3", the ids the friends' missions are matched against.
				visual._visualLevels[i].GameLevelID = "" + (i + 1);
				friends[i] = Part<FacebookMapFriendUI>(RunScene.Child(visual._visualLevels[i].gameObject, "FacebookMapFriendButton", true));
				GameObject frame = RunScene.Get<GameObject>(friends[i], "baseFrame");
				frame.AddComponent<tk2dSprite>();
				RunScene.Child(frame, "Avatar", true).AddComponent<ImageLoaderUIController>();
			}
			// The map controller once the map is built: it has found the visual map.
			GameObject controllerObject = new GameObject("MapController");
			controllerObject.SetActive(false);
			// Added while its object is inactive, so the controller's own startup never runs and
			// the visual map is set directly.
			MapController controller = controllerObject.AddComponent<MapController>();
			RunScene.Set(controller, "_visualMapInstance", visual);

			// Shown, then shown again after a later Facebook login.
			for (int shown = 0; shown < 2; shown++)
			{
				controller.UpdateMapFriends();
				EngineLoop.Frames(10);
				int[] frames = Array.ConvertAll(friends, f => f.GetComponentsInChildren<ImageLoaderUIController>().Length);
				// Level 1 shows no avatar and levels 2 and 3 one each, and the second pass must
				// not stack duplicates.
				Assert.That(frames, Is.EqualTo(new int[] { 0, 1, 1 }));
			}

			// Two friends on one level: expanded and collapsed again, the stack shows its collapsed sprite alone.
			lock (server.Player)
			{
				server.Player.Friends[1].MissionId = 2;
			}
			controller.UpdateMapFriends();
			EngineLoop.Frames(10);
			// With a second friend on mission 2, level 3 now shows two avatars.
			Assert.That(friends[2].GetComponentsInChildren<ImageLoaderUIController>().Length, Is.EqualTo(2));
			for (int press = 0; press < 2; press++)
			{
				// Two presses expand the stack and then collapse it again.
				friends[2].SendMessage("OnPress");
				EngineLoop.Frames(30);
			}
			Assert.That(RunScene.Get<tk2dSprite>(friends[2], "collapsedFrameSprite").Alpha, Is.EqualTo(1));
			Assert.That(RunScene.Get<tk2dSprite>(friends[2], "singleFrameSprite").Alpha, Is.EqualTo(0));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AMatchRequestIsPublishedOnTheMatchChannel()
		{
			PubnubConnection player = new PubnubConnection("player1", "user_player1");
			PubnubConnection rival = new PubnubConnection("player2", "user_player2");
			player.matchChannelId = "match_1";
			rival.matchChannelId = "match_1";
			// A third client on the match channel: the connection itself does nothing with what it hears.
			List<string> heard = new List<string>();
			// A plain Pubnub client built from the app's keys that only records what arrives on
			// the match channel.
			PubNubMessaging.Core.Pubnub other = new PubNubMessaging.Core.Pubnub(AppConfig.pubnubPublishKey, AppConfig.pubnubSubscribeKey, "", "", false);
			other.Subscribe<string>("match_1", heard.Add, delegate(string message) { }, delegate(string message) { });

			MonoBehaviour host = Singleton<SocialManager>.instance;
			host.StartCoroutine(player.SubscribeToPlayerChanel());
			host.StartCoroutine(player.SubscribeMatchChannel());
			EngineLoop.Frames(3);
			// The player's subscriptions get three frames to start before the rival publishes.
			host.StartCoroutine(rival.PublishInformation("{\"t\":0}"));
			EngineLoop.Frames(3);

			// Each heard message is a JSON array holding the payload at index 0 and the channel at
			// index 2; exactly one must arrive.
			Assert.That(heard.ConvertAll(m => JsonMapper.ToObject(m)[0].ToString() + " " + JsonMapper.ToObject(m)[2].ToString()), Is.EqualTo(new string[] { "{\"t\":0} match_1" }));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheRankingFillsItsSlotsByRank()
		{
			GameObject ranking = new GameObject("Ranking");
			RankController rank = ranking.AddComponent<RankController>();
			tk2dTextMesh[] slots = new tk2dTextMesh[3];
			for (int i = 0; i < 3; i++)
			{
				slots[i] = RunScene.Child(ranking, "Rank" + (i + 1) + "Text", true).AddComponent<tk2dTextMesh>();
			}
			List<RankController.RankObject> users = new List<RankController.RankObject>();
			// Ranks given out of order, 3, 1, 4, 2, with scores 1000 − r × 100 = 700, 900, 600,
			// 800; the slots must follow rank, and rank 4 has no slot.
			foreach (int r in new int[] { 3, 1, 4, 2 })
			{
				RankController.RankObject user = new RankController.RankObject();
				user.Rank = r;
				user.Username = "user" + r;
				user.Score = 1000 - r * 100;
				users.Add(user);
			}

			rank.StartCoroutine(rank.Configure(users));
			EngineLoop.Frames(1);
			Assert.That(Array.ConvertAll(slots, s => s.text), Is.EqualTo(new string[] { "#1 - user1 - 900", "#2 - user2 - 800", "#3 - user3 - 700" }));

			// No list leaves the slots as they are.
			rank.StartCoroutine(rank.Configure(null));
			EngineLoop.Frames(1);
			Assert.That(slots[0].text, Is.EqualTo("#1 - user1 - 900"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AnalyticsEventsAreReportedToTheServer()
		{
			// The component reports ACCESSRANKING by itself once it is in the scene, with no
			// payload.
			EngineLoop.AddSceneComponent<LogAccessRanking>(new GameObject("RankingScreen"));
			AnalyticsSender.AccessMissionContinue(3, 2, 120.5f, true, 9000201, 10, AnalyticsSender.ButtonPressed.Ok, false);

			Assert.That(EngineLoop.RunUntil(() => Reported("CONTINUEMISSION") != null, 60), Is.True);
			Assert.That(Reported("ACCESSRANKING").ToJson(), Is.EqualTo("{\"evid\":\"ACCESSRANKING\"}"));
			JsonData payload = Reported("CONTINUEMISSION")["evpl"];
			// Mission 3 and sku 9000201 pass through as given, Ok is reported as 1, and
			// purchase_outcome reads False.
			Assert.That((string)payload["mission_num"] + " " + (string)payload["sku_id"] + " " + (string)payload["button_clicked"] + " " + (string)payload["purchase_outcome"], Is.EqualTo("3 9000201 1 False"));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		// The last event of that name the server recorded, or null.
		private JsonData Reported(string evid)
		{
			// Taken because server.Player is shared with the server side, as every read and write
			// of it in these tests is.
			lock (server.Player)
			{
				JsonData found = null;
				foreach (string report in server.Player.Analytics)
				{
					JsonData json = JsonMapper.ToObject(report);
					// A later match replaces an earlier one, so the most recent report of that
					// name wins.
					found = (string)json["evid"] == evid ? json : found;
				}
				return found;
			}
		}

		private long Now()
		{
			// Unix milliseconds, the same scale as the message times seeded on the server.
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		// Adds a message per reward id to the server's inbox, available from a second ago.
		private void Inbox(int[] rewardIds)
		{
			// A second in the past, so each message is already inside its window when it is
			// fetched.
			long availableAt = Now() - 1000;
			lock (server.Player)
			{
				foreach (int id in rewardIds)
				{
					// AddMessage returns the new message, whose avatar url points at the fixture
					// server.
					server.Player.AddMessage(id, "Mika", availableAt).Url = server.Url + "/avatar/mika.png";
				}
			}
		}

		// The inbox screen as the map scene holds it, with its row prefab, opened.
		private MessageInboxUI InboxScreen()
		{
			MessageInboxUI inbox = Closed<MessageInboxUI>("Inbox");
			// Set while the screen is still inactive, so the prefab is in place before the screen
			// starts.
			RunScene.Set(inbox, "messagePrefab", Prefab<MessageInboxUIItemHandler>("InboxRow").transform);
			inbox.gameObject.SetActive(true);
			return inbox;
		}

		// The invite screen as the map scene holds it, with its prefabs and popup, opened while signed out of
		// Facebook.
		private FacebookInviteFriendsUIController InviteScreen()
		{
			TestScene.AddDialogPrefab();
			GameObject row = Prefab<tk2dSprite>("FriendRow").gameObject;
			Part<FacebookInviteFriendListItemUIController>(row);
			GameObject icon = Prefab<tk2dSprite>("RewardIcon").gameObject;
			icon.AddComponent<FacebookInviteFriendsRewardIcon>();
			FacebookInviteFriendsItemRewardUIController box = Prefab<FacebookInviteFriendsItemRewardUIController>("RewardBox");
			RunScene.Set(box, "itemSpritePrefab", icon);

			FacebookInviteFriendsUIController invite = Closed<FacebookInviteFriendsUIController>("InviteFriends");
			Part<CheckBoxUIController>(RunScene.Child(invite.selectAllComponent, "Check", true));
			invite.friendItemPrefab = row;
			invite.rewardThresholdPrefab = box.gameObject;
			RunScene.Set(invite, "connectToFacebookPanelPrefab", ConnectPanel());
			RunScene.Set(invite, "rewardContainers", new RewardContainer[] { Part<RewardContainer>(RunScene.Child(invite.gameObject, "Milestone1", true)), Part<RewardContainer>(RunScene.Child(invite.gameObject, "Milestone2", true)) });
			invite.gameObject.SetActive(true);
			// Two frames let the opened screen build its signed-out content before the test reads
			// it.
			EngineLoop.Frames(2);
			return invite;
		}

		// The "connect to Facebook" panel: a text holding its localization key and a button.
		private GameObject ConnectPanel()
		{
			GameObject panel = RunScene.Child(prefabs, "ConnectPanel", true);
			// The text holds a localization key, which the invite test expects to see replaced
			// once the panel is shown.
			RunScene.Child(panel, "Text", true).AddComponent<tk2dTextMesh>().text = "ui_connect_to_facebook_failed_title";
			RunScene.Child(panel, "Button", true).AddComponent<tk2dUIItem>();
			return panel;
		}

		private static FacebookInviteFriendListItemUIController[] FriendRows(FacebookInviteFriendsUIController invite)
		{
			return RunScene.Get<GameObject>(invite, "scrollableAreaContent").GetComponentsInChildren<FacebookInviteFriendListItemUIController>();
		}

		private static FacebookLeaderboardEntryDisplay[] BoardRows(FacebookLeaderBoardUI board)
		{
			return board.boardItemContainer.GetComponentsInChildren<FacebookLeaderboardEntryDisplay>();
		}

		private static MessageInboxUIItemHandler[] Rows(MessageInboxUI inbox)
		{
			return RunScene.Get<GameObject>(inbox, "scrollableAreaContent").GetComponentsInChildren<MessageInboxUIItemHandler>();
		}

		// A screen as the scene holds it before it opens.
		private static T Closed<T>(string name) where T : Component
		{
			GameObject screen = new GameObject(name);
			// Made inactive before T is added, so T's Awake waits until the caller has set its
			// fields and calls SetActive(true).
			screen.SetActive(false);
			return Part<T>(screen);
		}

		private T Prefab<T>(string name) where T : Component
		{
			// Created under the inactive Prefabs root, so the component never wakes and serves
			// only as a template.
			return Part<T>(RunScene.Child(prefabs, name, true));
		}

		// Adds T to go as the scene holds it: each object it serializes is an object under go, and those of the
		// game's own types are filled the same way.
		private static T Part<T>(GameObject go) where T : Component
		{
			T part = EngineLoop.AddSceneComponent<T>(go);
			Adopt(part);
			return part;
		}

		private static void Adopt(Component part)
		{
			// Walks from the concrete type up through its bases while they belong to the game's
			// assembly; the loop stops at the first engine base such as MonoBehaviour.
			for (Type type = part.GetType(); type.Assembly == typeof(SocialManager).Assembly; type = type.BaseType)
			{
				// DeclaredOnly gives each level of the hierarchy its own fields, including private
				// ones, without repeats.
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity serializes a field that is public or marked [SerializeField], and only
					// those are filled.
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					object value = field.GetValue(part);
					if (value == null && serialized && (field.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(field.FieldType)))
					{
						GameObject blank = new GameObject(field.Name);
						// A GameObject field takes the blank object itself, and a component field
						// takes a new component of that type on it.
						value = field.FieldType == typeof(GameObject) ? (object)blank : blank.AddComponent(field.FieldType);
						field.SetValue(part, value);
					}
					Component inner = value as Component;
					GameObject go = inner != null ? inner.gameObject : value as GameObject;
					// Only rootless objects are moved, so prefabs under Prefabs, objects already
					// adopted and the component's own object stay where they are, and the
					// recursion cannot loop.
					if (go != null && go.transform.parent == null && go != part.gameObject)
					{
						go.transform.parent = part.transform;
						if (inner != null)
						{
							// Components adopted this way get their own serialized fields filled
							// in turn, down the whole tree.
							Adopt(inner);
						}
					}
				}
			}
		}
	}
}

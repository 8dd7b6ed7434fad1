/*
 * Plays runner missions through a scripted engine loop and checks the player's position, run
 * distance, stats and mission state. Each test drives keyboard or touch input, or places
 * obstacles, coins and power-ups ahead of the player. Play loads a mission with a game model and
 * waits until it is playing. PlayWith first fills the model's item counts, as the map does from
 * the profile. Place puts an object under the generator's ground layer and adds its collidables to
 * the player's obstacle list, which the tests watch to see what was hit. Most tests end by
 * checking that the engine loop recorded no exceptions.
 */
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	[TestFixture]
	public class RunTests : ServerFixture
	{
		/// <summary>
		/// Fails the test unless the mission reaches its playing state, so every caller gets a
		/// player that is already running.
		/// </summary>
		private static PlayerComponent Play(string missionId, RunnerGameModel model)
		{
			RunScene.LoadMission(missionId, model);
			Assert.That(RunScene.RunUntilPlaying(), Is.True);
			return RunScene.player;
		}

		/// <summary>
		/// Plays the mission with the items the map hands in from the profile.
		/// </summary>
		private static PlayerComponent PlayWith(string missionId, int quickStarts = 0, int superTornados = 0, int shields = 0, int attackBoosts = 0)
		{
			// Only the four item counts are set, and every other model field keeps the value a new
			// RunnerGameModel has.
			RunnerGameModel model = new RunnerGameModel();
			model.numQuickStart = quickStarts;
			model.numSuperTornado = superTornados;
			model.numShields = shields;
			model.numAttackBonus = attackBoosts;
			return Play(missionId, model);
		}

		/// <summary>
		/// Looks a stat up by the name RunnerStats gives its enum value, so the assertions can name
		/// stats by enum rather than by the strings some tests pass directly.
		/// </summary>
		private static float Stat(RunnerStats.RunnerStatType type)
		{
			return StatHandler.GetStatValue(RunnerStats.GetStatName(type));
		}

		/// <summary>
		/// Reads the height of the scene's current player. Later tests compare it with the ground
		/// height of 50 or with a height taken just before.
		/// </summary>
		private static float Y()
		{
			return RunScene.player.transform.position.y;
		}

		/// <summary>
		/// Jumps from the ground, jumps again at once, presses a third time on the way down and
		/// tells whether that third press lifted the player.
		/// </summary>
		private static bool ThirdPressLifts()
		{
			// The first press starts a jump, and the second press, 4 frames later, comes while the
			// player is still rising.
			Input.PressKey(KeyCode.Space);
			EngineLoop.Frames(4);
			Input.PressKey(KeyCode.Space);
			// Ten frames let the player pass its peak, so the third press comes while it is
			// falling and only a real lift can raise Y.
			EngineLoop.Frames(10);
			float before = Y();
			Input.PressKey(KeyCode.Space);
			EngineLoop.Frames(2);
			// The height is compared two frames after the press. A player that is still falling
			// would be lower than before.
			return Y() > before;
		}

		/// <summary>
		/// Puts an object into the level as the generator puts an item: under the ground layer,
		/// ahead of the player at its height, its collidables in the player's obstacle list.
		/// </summary>
		private static GameObject Place(GameObject go, float ahead)
		{
			// Parented under the ground layer, where generated items sit.
			go.transform.parent = RunScene.generator.groundLayer;
			// The object sits at the player's height, so it lies in the running path. ahead is an
			// x distance in world units.
			go.transform.position = RunScene.player.transform.position + new Vector3(ahead, 0f, 0f);
			go.SetActive(true);
			// Tests later check that a hit object has left this list, so it has to be added here.
			RunScene.player.listOfObstacles.AddRange(go.GetComponentsInChildren<Collidable>());
			return go;
		}

		/// <summary>
		/// A level object that runs its collision effect on contact.
		/// </summary>
		private static T Place<T>(string name, string tag, float ahead) where T : CollisionEffect
		{
			GameObject go = new GameObject(name);
			// Built inactive so the tag, collidable and effect are all in place before the
			// object's first frame. Place activates it.
			go.SetActive(false);
			go.tag = tag;
			RunScene.AddCollidable(go, 40);
			// The effect is returned so that callers can set its duration or other fields before
			// the player reaches it.
			T effect = EngineLoop.AddSceneComponent<T>(go);
			Place(go, ahead);
			return effect;
		}

		private static void AssertDiedAndWaits()
		{
			// Waits up to 300 frames for WaitToContinue, and only then checks that the player is
			// dead.
			Assert.That(EngineLoop.RunUntil(() => MissionManager.Instance.missionState == MissionManager.MissionState.WaitToContinue, 300), Is.True);
			Assert.That(RunScene.player.IsAlive(), Is.False);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		/// <summary>
		/// The power-up was counted once, as a power-up of any kind too, and the run went clean.
		/// </summary>
		private static void AssertTakenOnce(RunnerStats.RunnerStatType powerUp)
		{
			// Both counts must be exactly 1. A power-up taken twice, or taken again as another
			// one, fails here.
			Assert.That(Stat(powerUp), Is.EqualTo(1));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ARunIsSetUpGeneratedAndPlayedToTheMissionEnd()
		{
			RunScene.LoadMission("1", new RunnerGameModel());
			Assert.That(RunScene.RunUntilPlaying(), Is.True);
			// The server's energy reads 4 once the run is playing.
			Assert.That(server.Player.Energy, Is.EqualTo(4));
			Assert.That(RunScene.player.GetActiveLevelCount(), Is.GreaterThan(0));

			// Up to 2400 frames for the whole mission with no input at all. The distance check
			// that follows matches the mission's 500 m goal.
			Assert.That(EngineLoop.RunUntil(() => MissionManager.Instance.missionState == MissionManager.MissionState.Ended, 2400), Is.True);
			Assert.That(StatHandler.GetStatValue("RunnerStatDistance"), Is.GreaterThanOrEqualTo(500));
			Assert.That(StatHandler.GetStatValue("RunnerStatAllCoins"), Is.GreaterThan(0));
			Assert.That(MissionGoalManager.IsMissionComplete("RunnerMissionGoal"), Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheBackgroundsFollowTheLevelsThemeThroughAFeverIntoAnotherTheme()
		{
			// A tk2dCamera exists before the backgrounds start.
			new GameObject("Camera").AddComponent<tk2dCamera>();
			// Stub prefabs named theme plus layer are registered as resource assets. The clone
			// names asserted below show that the backgrounds load them by that pattern.
			foreach (string name in new string[] { "FeverSky", "ForestSky", "CaveSky", "FeverHills", "ForestHills", "CaveHills" })
			{
				GameObject prefab = new GameObject(name);
				prefab.SetActive(false);
				// Each stub has a renderer with a material, so anything reading its material finds
				// one.
				prefab.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
				EngineLoop.ResourceAssets[name] = prefab;
			}
			GameObject sky = new GameObject("Sky");
			sky.AddComponent<ParallaxBackground>();
			GameObject hills = new GameObject("Hills");
			hills.AddComponent<DetermineTexture>();
			// One frame runs the components' startup before any theme change is raised.
			EngineLoop.Frame();
			// The generator's theme changes, as its sections bring them.
			System.Action<string, string> themeChanged = (System.Action<string, string>)typeof(LevelGenerator)
				.GetField("OnThemeEventChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			// Three changes go Forest, then Fever, then Cave. Only the Fever and Cave clones are
			// expected as children after the last one.
			themeChanged(null, "Forest");
			themeChanged("Forest", "Fever");
			themeChanged("Fever", "Cave");
			EngineLoop.Frame();
			foreach (GameObject background in new GameObject[] { sky, hills })
			{
				System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
				foreach (Transform child in background.transform)
				{
					shown.Add(child.name + (child.gameObject.activeSelf ? " shown" : " hidden"));
				}
				// EquivalentTo ignores order. The fever layer stays as a hidden child, and the
				// current theme, Cave, is the one shown.
				Assert.That(shown, Is.EquivalentTo(new string[] { "Fever" + background.name + "(Clone) hidden", "Cave" + background.name + "(Clone) shown" }));
			}
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void ThePlayerRunsInFromOffscreenAndStartsTheMissionAtItsPlace()
		{
			RunScene.LoadMission("1", new RunnerGameModel());
			// Waits up to 60 frames for the run-in, which starts at x = -700.
			Assert.That(EngineLoop.RunUntil(() => MissionManager.Instance.missionState == MissionManager.MissionState.PlayerMovingToPosition, 60), Is.True);
			Assert.That(RunScene.player.transform.position.x, Is.EqualTo(-700f));
			EngineLoop.Frame();
			// One frame later the player has moved right but has not yet arrived.
			Assert.That(RunScene.player.transform.position.x, Is.InRange(-690f, -310f));
			// On every frame until play begins, the player stays at or left of -300 and covers no
			// run distance, so the run-in adds nothing to runDistance.
			Assert.That(EngineLoop.RunUntil(() =>
			{
				if (MissionManager.IsMissionPlaying())
				{
					return true;
				}
				Assert.That(RunScene.player.transform.position.x, Is.LessThanOrEqualTo(-300f));
				Assert.That(RunScene.player.runDistance, Is.EqualTo(0f));
				return false;
			}, 60), Is.True);
			// Once playing, the player holds x = -300, and its progress shows only in runDistance,
			// which grows over the next 5 frames.
			Assert.That(RunScene.player.transform.position.x, Is.EqualTo(-300f));
			EngineLoop.Frames(5);
			Assert.That(RunScene.player.transform.position.x, Is.EqualTo(-300f));
			Assert.That(RunScene.player.runDistance, Is.GreaterThan(0f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void SpaceAndATouchJumpAndASecondPressDoubleJumpsButAThirdNeedsAMount()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			float ground = Y();
			// With no mount, the third press lifts nothing, while the jump and the double jump are
			// each counted once.
			Assert.That(ThirdPressLifts(), Is.False);
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatJump), Is.EqualTo(1));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatDoubleJump), Is.EqualTo(1));

			// Waits for the landing first, so the touch below starts a fresh jump from the
			// recorded ground height.
			Assert.That(EngineLoop.RunUntil(() => player.GetComponent<PlayerPhysics>().IsOnGround(), 30), Is.True);
			Assert.That(Y(), Is.EqualTo(ground));
			// A touch in its Began phase is the only input here. Three frames later the player is
			// above the ground and the jump count is 2.
			Touch touch = new Touch();
			touch.phase = TouchPhase.Began;
			Input.SetTouches(touch);
			EngineLoop.Frames(3);
			Assert.That(Y(), Is.GreaterThan(ground));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatJump), Is.EqualTo(2));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AMountWithTheTripleJumpSkillJumpsAThirdTime()
		{
			RunnerGameModel model = new RunnerGameModel();
			// vehicleID 3000101 gives a mount, which HasVehicle confirms below.
			model.vehicleID = 3000101;
			PlayerComponent player = Play("1", model);

			Assert.That(player.HasVehicle(), Is.True);
			Assert.That(ThirdPressLifts(), Is.True);
			// The third lift is not counted as another double jump, so the count stays at 1.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatDoubleJump), Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void APushedBodyEasesBackToItsStartXUnderAnOffsetParent()
		{
			GameObject holder = new GameObject("Holder");
			// The holder's offset puts the body's starting world x at 100.
			holder.transform.position = new Vector3(100f, 50f, 0f);
			GameObject body = RunScene.Child(holder, "Body", true);
			EngineLoop.AddSceneComponent<ResetPositionDeltaT>(body).fResetSpeed = 5f;
			// One frame lets the component start before the body is pushed.
			EngineLoop.Frame();
			// Pushed to (40, 20). After 60 frames at fResetSpeed 5, x is back at 100 within 0.1
			// while y stays at 20, so only x is eased back.
			body.transform.position = new Vector3(40f, 20f, 0f);
			EngineLoop.Frames(60);
			Assert.That(body.transform.position.x, Is.EqualTo(100f).Within(0.1f));
			Assert.That(body.transform.position.y, Is.EqualTo(20f).Within(0.01f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void EscapePausesAndResumesTheRunAndTheHudButtonsShowThePauseMenu()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// A TimeManager is added to the scene alongside the running mission before the escape
			// presses below.
			EngineLoop.AddSceneComponent<TimeManager>(new GameObject("TimeManager"));
			GameObject hud = new GameObject("HUD");
			RunnerHUDController controller = EngineLoop.AddSceneComponent<RunnerHUDController>(hud);
			// The goal sign shows the mission's distance.
			tk2dTextMesh sign = new GameObject("GoalSign").AddComponent<tk2dTextMesh>();
			sign.gameObject.AddComponent<StatGoalDisplay>();
			EngineLoop.Frame();
			// The sign shows the goal distance, a newline, then the unit.
			Assert.That(sign.text, Is.EqualTo("500\nm"));

			Input.PressKey(KeyCode.Escape);
			EngineLoop.Frame();
			// The distance is taken one frame after the press. Ten frames later timeScale is 0 and
			// the distance has not moved.
			float distance = player.runDistance;
			EngineLoop.Frames(10);
			Assert.That(Time.timeScale, Is.EqualTo(0f));
			Assert.That(player.runDistance, Is.EqualTo(distance));
			Assert.That(GameObject.Find("pauseDialog"), Is.Not.Null);

			// A second Escape resumes the run. Within 3 frames the scale is back to 1, the
			// distance grows again and the dialog is gone.
			Input.PressKey(KeyCode.Escape);
			EngineLoop.Frames(3);
			Assert.That(Time.timeScale, Is.EqualTo(1f));
			Assert.That(player.runDistance, Is.GreaterThan(distance));
			Assert.That(GameObject.Find("pauseDialog"), Is.Null);

			// SendMessage calls Pause on the HUD object's components straight away, so the check
			// needs no frame in between.
			hud.SendMessage("Pause");
			Assert.That(controller.pauseMenu.activeSelf && !controller.pauseButton.activeSelf && controller.testDarkenAndBlur.enabled, Is.True);
			hud.SendMessage("Unpause");
			Assert.That(!controller.pauseMenu.activeSelf && controller.pauseButton.activeSelf && !controller.testDarkenAndBlur.enabled, Is.True);

			// A main goal of a single stat gives a sign with no distance, and no failure.
			MissionGoalManager.AddMissionGoal("RunnerMissionGoal", new string[] { "RunnerStatDistance" }, new int[] { 500 }, null, null);
			sign = new GameObject("GoalSign").AddComponent<tk2dTextMesh>();
			sign.gameObject.AddComponent<StatGoalDisplay>();
			EngineLoop.Frame();
			// The sign's text is empty and no exception is raised.
			Assert.That(sign.text, Is.Empty);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void CoinsAndACompletedGroupAddToTheStatsPointsAndGold()
		{
			Play("1", new RunnerGameModel());
			// Waits up to 120 frames for the first coin bonus. By then all four coin stats read 6,
			// so each bronze coin counted 1 toward both value and bonus.
			Assert.That(EngineLoop.RunUntil(() => Stat(RunnerStats.RunnerStatType.RunnerStatCoinBonus) == 1, 120), Is.True);
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins), Is.EqualTo(6));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatBronzeCoins), Is.EqualTo(6));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatCoinValue), Is.EqualTo(6));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatBonusCoinValue), Is.EqualTo(6));
			// One frame lets points and gold catch up with the coin stats.
			EngineLoop.Frame();
			// Points are the distance plus the coin value of 6 plus the bonus value of 6. For
			// example, at distance 88 the points are 100 and the gold is round(sqrt(100)) = 10.
			float points = Stat(RunnerStats.RunnerStatType.RunnerStatDistance) + 6 + 6;
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatPoints), Is.EqualTo(points));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatGhostGoldEarned), Is.EqualTo(Mathf.Round(Mathf.Sqrt(points))));

			// A silver coin alone is worth 5 and, as a group of one, earns no bonus.
			float bonuses = 0;
			float lastBonuses = 0;
			// bonuses takes the value lastBonuses read on the frame before, so when the silver
			// coin is first counted, bonuses holds the bonus count from just before it.
			Assert.That(EngineLoop.RunUntil(() =>
			{
				bonuses = lastBonuses;
				lastBonuses = Stat(RunnerStats.RunnerStatType.RunnerStatCoinBonus);
				return Stat(RunnerStats.RunnerStatType.RunnerStatSilverCoins) == 1;
			}, 600), Is.True);
			// Coin value minus the bronze count leaves the silver coin's own worth, since each
			// bronze counted 1.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatCoinValue) - Stat(RunnerStats.RunnerStatType.RunnerStatBronzeCoins), Is.EqualTo(5));
			// Compared with the count from the frame before the silver, so a bonus that came with
			// it would show.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatCoinBonus), Is.EqualTo(bonuses));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void BouncingOnTheNearerOfTwoObstaclesDestroysItAndLiftsThePlayer()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// Built inactive so the obstacle, faction and bounce top are set before its first
			// frame.
			GameObject ghost = new GameObject("Ghost");
			ghost.SetActive(false);
			ObstacleBehavior obstacle = EngineLoop.AddSceneComponent<ObstacleBehavior>(ghost);
			// The red faction is what the RunnerStatDestroyRedObstacle count checks below.
			obstacle.creatureFaction = new CreatureFaction(CreatureFaction.Type.Red);
			GameObject top = RunScene.BounceTop(ghost, 70, 70);
			// The ghost sits 10 ahead and the thorn 40 ahead, so the ghost is the nearer one.
			Place(ghost, 10f);
			Collidable thorn = Place(ObjectPool.instance.GetItem("ThornObstacle", false), 40f).GetComponentInChildren<Collidable>();

			EngineLoop.Frames(3);
			// Above 50, the ground height the player runs at in the fever and warp tests.
			Assert.That(Y(), Is.GreaterThan(50f));
			Assert.That(player.IsAlive(), Is.True);
			// Only the bounced-on collidable leaves the obstacle list, and the thorn farther ahead
			// stays.
			Assert.That(player.listOfObstacles, Does.Not.Contain(top.GetComponent<Collidable>()));
			Assert.That(player.listOfObstacles, Does.Contain(thorn));
			Assert.That(obstacle.isActive, Is.False);
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatDestroyAnyObstacle), Is.EqualTo(1));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatDestroyRedObstacle), Is.EqualTo(1));
			// A jump count of 0 shows the lift came from the bounce and not from a jump.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatJump), Is.EqualTo(0));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void RunningIntoAHazardKillsThePlayerAndTheMissionWaitsToContinue()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			Collidable spikes = Place<DamageEffect>("Spikes", "Untagged", 200f).GetComponent<Collidable>();
			// Still alive after 5 frames, so the death comes from reaching the spikes 200 ahead
			// and not from placing them.
			EngineLoop.Frames(5);
			Assert.That(player.IsAlive(), Is.True);
			AssertDiedAndWaits();
			Assert.That(player.listOfObstacles, Does.Not.Contain(spikes));
		}

		[Test]
		public void APitDropsThePlayerIntoTheKillzoneBelow()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// Each platform whose left edge lies more than 100 units ahead is sunk 1000 units,
			// which opens a pit in front of the player.
			foreach (RunnerPlatform platform in player.GetPlatforms())
			{
				if (platform.GetLeft() > player.transform.position.x + 100f)
				{
					platform.transform.position += new Vector3(0f, -1000f, 0f);
				}
			}
			AssertDiedAndWaits();
			Assert.That(Y(), Is.LessThan(-400f));
		}

		[Test]
		public void AWallPushesThePlayerBackIntoTheKillzoneBehind()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// A platform 150 ahead, raised 200 so that it stands in the player's way.
			GameObject wall = Place(ObjectPool.instance.GetPlatform("Platform", false), 150f);
			wall.transform.position += new Vector3(0f, 200f, 0f);
			// Added as a level section as well as being in the obstacle list.
			player.AddLevelSection(wall);
			EngineLoop.Frames(20);
			// After 20 frames the wall has pushed the player left of its fixed x of -300 but not
			// killed it. The death comes later, beyond x = -800.
			Assert.That(player.transform.position.x, Is.LessThan(-300f));
			Assert.That(player.IsAlive(), Is.True);
			AssertDiedAndWaits();
			Assert.That(player.transform.position.x, Is.LessThan(-800f));
		}

		[Test]
		public void AfterASectionIsAddedTheBossStillGetsItsAirPlatforms()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// A section tagged Platform with a child tagged Air that carries a RunnerPlatform.
			GameObject section = new GameObject("Turret");
			section.tag = "Platform";
			GameObject air = RunScene.Child(section, "Air", true);
			air.tag = "Air";
			RunnerPlatform platform = air.AddComponent<RunnerPlatform>();
			player.AddLevelSection(section);
			// The air platform is left out of the running platforms but is in the boss's list.
			Assert.That(player.GetPlatforms(), Does.Not.Contain(platform));
			Assert.That(player.GetPlatformsForBoss(), Does.Contain(platform));
		}

		[Test]
		public void AMagnetPullsInCoinsOutOfReachWhileItLasts()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// A magnet 40 ahead that lasts 2 seconds.
			Place<MagnetEffect>("Magnet", "Untagged", 40f).duration = 2f;
			// Every coin already in the level is lifted 200 units out of the path, so it can be
			// taken only if the magnet draws it in.
			foreach (Collidable coin in player.listOfCoins)
			{
				coin.transform.position += new Vector3(0f, 200f, 0f);
			}
			// A coin the pool makes once it has run out, its mover on from its start.
			GameObject fresh = (GameObject)Object.Instantiate(Resources.Load("CoinBronze"));
			fresh.transform.parent = RunScene.generator.groundLayer;
			fresh.transform.position = player.transform.position + new Vector3(400f, 150f, 0f);
			fresh.SetActive(true);
			player.listOfCoins.Add(fresh.GetComponent<Collidable>());
			Magnet magnet = player.GetComponent<Magnet>();
			// Waits until touching the magnet enables the player's Magnet component.
			Assert.That(EngineLoop.RunUntil(() => magnet.enabled, 10), Is.True);
			// It flies in from where the magnet takes it, a sixth of the way a frame, not at once.
			CoinMagnetMover mover = fresh.GetComponent<CoinMagnetMover>();
			// The mover's private target is read by reflection. Once it is set, the coin is on its
			// way.
			Assert.That(EngineLoop.RunUntil(() => RunScene.Get<Transform>(mover, "target") != null, 60), Is.True, "on its way");
			float taken = (fresh.transform.position - player.transform.position).magnitude;
			// Bounds how far away the coin was when the magnet took it.
			Assert.That(taken, Is.LessThanOrEqualTo(250f));
			EngineLoop.Frame();
			// After one frame a sixth of the way is covered. For example, taken at 240 leaves 200,
			// within 0.5.
			Assert.That((fresh.transform.position - player.transform.position).magnitude, Is.EqualTo(taken * 5f / 6f).Within(0.5f));
			Assert.That(EngineLoop.RunUntil(() => !magnet.enabled, 90), Is.True);
			float pulled = Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins);
			Assert.That(pulled, Is.GreaterThan(0));
			// Sixty more frames with no new coins show that the lifted coins stay out of reach
			// once the magnet is off.
			EngineLoop.Frames(60);
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins), Is.EqualTo(pulled));
			AssertTakenOnce(RunnerStats.RunnerStatType.RunnerStatMagnetPowerUp);
		}

		[Test]
		public void ACoinMultiplierDoublesTheCoinsAheadWhileItLasts()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// The multiplier sits 10 ahead and lasts 1 second.
			CoinMultiplierEffect effect = Place<CoinMultiplierEffect>("CoinMultiplier", "Untagged", 10f);
			effect.duration = 1f;
			// The private multiplier amount of 2 is set by reflection before the player reaches
			// it.
			RunScene.Set(effect, "coinValueMultiplierAmount", 2f);
			CoinMultiplier multiplier = player.GetComponent<CoinMultiplier>();
			Assert.That(EngineLoop.RunUntil(() => multiplier.enabled, 10), Is.True);
			// Both counts are read once the multiplier is on, so only the coins taken while it
			// lasts are compared.
			float coins = Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins);
			float value = Stat(RunnerStats.RunnerStatType.RunnerStatCoinValue);
			Assert.That(EngineLoop.RunUntil(() => !multiplier.enabled, 60), Is.True);
			coins = Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins) - coins;
			Assert.That(coins, Is.GreaterThan(0));
			// The value gained is twice the number of coins gained. For example, 5 coins add 10.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatCoinValue) - value, Is.EqualTo(2 * coins));
			EngineLoop.Frames(60);
			// Sixty frames after it ends, every coin's scoreValue is back to its original.
			foreach (Collidable coin in player.listOfCoins)
			{
				Assert.That(coin.GetComponent<CoinEffect>().scoreValue, Is.EqualTo(coin.GetComponent<CoinEffect>().GetOrigScoreValue()));
			}
			AssertTakenOnce(RunnerStats.RunnerStatType.RunnerStatCoinMultiplierPowerUp);

			// A pooled coin multiplied on two pickups, then set back, keeps to its own clip; so
			// does a boss coin under the attack boost.
			tk2dSpriteAnimator animator = new GameObject("AnimatedCoin").AddComponent<tk2dSpriteAnimator>();
			CoinEffect animated = animator.gameObject.AddComponent<CoinEffect>();
			// Each pass sets the coin's three clip names by reflection, with field names built
			// from the kind.
			foreach (string kind in new string[] { "regularCoin", "boostAttackCoin" })
			{
				RunScene.Set(animated, kind + "AnimName", kind);
				RunScene.Set(animated, kind + "MultTransitionAnimName", kind + "Rising");
				RunScene.Set(animated, kind + "MultAnimName", kind + "Multiplied");
				if (kind == "boostAttackCoin")
				{
					animator.gameObject.tag = "BossCoin";
					// The BossCoin tag and an attackMultiplier of 0.5 take the coin down the
					// boost-attack path.
					player.attackMultiplier = 0.5f;
				}
				animated.StartMultiplyAnimation(player);
				EngineLoop.Frames(40);
				animated.StartMultiplyAnimation(player);
				// Started twice, 40 frames apart, yet AnimationCompleted holds one handler, so the
				// second start adds none.
				Assert.That(animator.AnimationCompleted.GetInvocationList().Length, Is.EqualTo(1));
				if (kind == "boostAttackCoin")
				{
					animated.StartBoostAttackAnimation();
				}
				else
				{
					animated.StartNormalAnimation();
				}
				EngineLoop.Frames(40);
				// Forty frames after the reset, the current clip is the kind's own base clip and
				// not its rising or multiplied one.
				Assert.That(RunScene.Get<tk2dSpriteAnimationClip>(animator, "currentClip").name, Is.EqualTo(kind));
			}
		}

		[Test]
		public void AnInvinciblePlayerRunsThroughHazardsUntilItWearsOff()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			// Invincibility 10 ahead that lasts half a second.
			Place<InvincibleEffect>("Invincible", "Untagged", 10f).duration = 0.5f;
			// The spikes 120 ahead are reached while the player is invincible.
			Collidable spikes = Place<DamageEffect>("Spikes", "Untagged", 120f).GetComponent<Collidable>();
			Assert.That(EngineLoop.RunUntil(() => player.InInvincibleState(), 10), Is.True);
			Assert.That(EngineLoop.RunUntil(() => !player.InInvincibleState(), 30), Is.True);
			// The spikes have left the obstacle list yet the player lives, because they were hit
			// while it was invincible.
			Assert.That(player.listOfObstacles, Does.Not.Contain(spikes));
			Assert.That(player.IsAlive(), Is.True);
			AssertTakenOnce(RunnerStats.RunnerStatType.RunnerStatInvinciblePowerUp);
			// After 65 more frames, new spikes 100 ahead kill the player, so the effect has worn
			// off.
			EngineLoop.Frames(65);
			Place<DamageEffect>("Spikes", "Untagged", 100f);
			AssertDiedAndWaits();
		}

		[Test]
		public void AFeverLiftsThePlayerIntoTheFeverLevelForItsDistanceThenBack()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			Place<FeverEffect>("Fever", "Untagged", 10f);
			Assert.That(EngineLoop.RunUntil(() => player.IsFeverMode(), 60), Is.True);
			// In fever the player runs at y = 500.
			Assert.That(Y(), Is.EqualTo(500f));
			float run = player.runDistance;
			float fever = player.GetFeverTravelledDistance();
			EngineLoop.Frames(30);
			// Over 30 frames the fever distance grows by 1500 pixels converted to meters with
			// PIXELS_PER_METER.
			Assert.That(player.GetFeverTravelledDistance() - fever, Is.EqualTo(1500f / LevelGenerator.PIXELS_PER_METER).Within(0.1f));
			// runDistance stands still during the fever, and its first change marks the return.
			Assert.That(EngineLoop.RunUntil(() => player.runDistance != run, 150), Is.True);
			Assert.That(player.IsFeverMode(), Is.False);
			Assert.That(player.GetFeverTravelledDistance(), Is.EqualTo(0f));
			float feverCoins = Stat(RunnerStats.RunnerStatType.RunnerStatCoinsInFever);
			Assert.That(feverCoins, Is.GreaterThan(0));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatSilverInFever), Is.GreaterThan(0));

			// Back on the ground at 50 and running again.
			Assert.That(EngineLoop.RunUntil(() => Y() == 50f && player.runDistance > run, 90), Is.True);
			float coins = Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins);
			Assert.That(EngineLoop.RunUntil(() => Stat(RunnerStats.RunnerStatType.RunnerStatAllCoins) > coins, 120), Is.True);
			// A coin taken after the fever leaves CoinsInFever unchanged.
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatCoinsInFever), Is.EqualTo(feverCoins));
			AssertTakenOnce(RunnerStats.RunnerStatType.RunnerStatFeverPowerUp);
		}

		[Test]
		public void AWarpCarriesThePlayerWholeTunnelsAheadAtWarpSpeed()
		{
			PlayerComponent player = Play("1", new RunnerGameModel());
			Place(ObjectPool.instance.GetItem("WarpPowerUp", false), 40f);
			float start = 0f;
			// start keeps the run distance of the last frame before the warp began.
			Assert.That(EngineLoop.RunUntil(() =>
			{
				if (!player.IsWarping())
				{
					start = player.runDistance;
				}
				return player.IsWarping();
			}, 10), Is.True);
			float frameStart = player.runDistance;
			EngineLoop.Frame();
			// One warp frame adds 1200 / 30 = 40 pixels, converted to meters.
			Assert.That(player.runDistance - frameStart, Is.EqualTo(1200f / 30f / LevelGenerator.PIXELS_PER_METER).Within(0.01f));
			Assert.That(player.InWarpState() && player.GodMode(), Is.True);
			Assert.That(EngineLoop.RunUntil(() => !player.IsWarping(), 60), Is.True);
			// From start to finish the warp covers 626 pixels in meters, plus at most 1 meter.
			Assert.That(player.runDistance - start, Is.InRange(626f / LevelGenerator.PIXELS_PER_METER, 626f / LevelGenerator.PIXELS_PER_METER + 1f));
			Assert.That(player.InWarpState(), Is.False);
			Assert.That(player.GetComponent<PlayerPhysics>().allowInput, Is.True);
			AssertTakenOnce(RunnerStats.RunnerStatType.RunnerStatWarpPowerUp);

			// A warp cut short lets the player go at once and ends once.
			int ended = 0;
			// Counts WarpEndedEvent from here on.
			player.WarpEndedEvent += delegate { ended++; };
			Place(ObjectPool.instance.GetItem("WarpPowerUp", false), 40f);
			Assert.That(EngineLoop.RunUntil(() => player.IsWarping(), 10), Is.True);
			// EndWarp is called directly in the middle of the warp.
			player.EndWarp();
			EngineLoop.Frames(5);
			// Five frames later the player is back at the ground height of 50.
			Assert.That(Y(), Is.EqualTo(50f));
			EngineLoop.Frames(55);
			// Sixty frames in all, and the event has fired once, not a second time when the warp's
			// own time runs out.
			Assert.That(ended, Is.EqualTo(1));
		}

		[Test]
		public void QuickStartCarriesThePlayerAtTornadoSpeedForItsDistance()
		{
			// Mission 2 with one quick start in the model.
			PlayerComponent player = PlayWith("2", quickStarts: 1);
			// Quick start is already on the moment the run is playing.
			Assert.That(player.InQuickStartState() && player.GodMode(), Is.True);
			Assert.That(player.ItemsUsed, Is.EqualTo(new string[] { "4000101" }));
			float start = player.runDistance;
			// A space press during the quick start is not a jump, so the jump count stays at 0.
			Input.PressKey(KeyCode.Space);
			EngineLoop.Frames(30);
			// Thirty frames carry the player 1000 pixels, converted to meters.
			Assert.That(player.runDistance - start, Is.EqualTo(1000f / LevelGenerator.PIXELS_PER_METER).Within(0.1f));
			Assert.That(Stat(RunnerStats.RunnerStatType.RunnerStatJump), Is.EqualTo(0));
			Assert.That(EngineLoop.RunUntil(() => !player.InQuickStartState(), 600), Is.True);
			// The quick start ends with runDistance between 500 and 501.
			Assert.That(player.runDistance, Is.InRange(500f, 501f));
			Assert.That(player.GetComponent<PlayerPhysics>().allowInput, Is.True);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheSuperTornadoWinsOverQuickStartAndRunsAQuarterOfTheGoal()
		{
			PlayerComponent player = PlayWith("1", quickStarts: 1, superTornados: 1);
			// Only the super tornado's id is in ItemsUsed, so the quick start is not spent.
			Assert.That(player.InSuperTornadoState() && !player.InQuickStartState(), Is.True);
			Assert.That(player.ItemsUsed, Is.EqualTo(new string[] { "4000105" }));
			// A warp of the level may take over the play state on the way, so the end is taken
			// from the tornado's own end event.
			float end = 0f;
			player.QuickStartEndedEvent += delegate { end = player.runDistance; };
			Assert.That(EngineLoop.RunUntil(() => end > 0f, 300), Is.True);
			// 500 / 4 = 125, a quarter of the 500 m goal that mission 1's sign shows, with up to 1
			// meter of overrun.
			Assert.That(end, Is.InRange(125f, 126f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AShieldTakesTheFirstHitAndTheNextHitKills()
		{
			PlayerComponent player = PlayWith("1", shields: 1);
			// The shieldAnim child is visible while the shield is up.
			GameObject shield = player.transform.Find("shieldAnim").gameObject;
			Assert.That(shield.activeSelf, Is.True);
			Place<DamageEffect>("Spikes", "Untagged", 120f);
			// Spikes 120 ahead hit the shield, which hides it. The player lives and is in GodMode.
			Assert.That(EngineLoop.RunUntil(() => !shield.activeSelf, 30), Is.True);
			Assert.That(player.IsAlive() && player.GodMode(), Is.True);
			Assert.That(player.ItemsUsed, Does.Contain("4000102"));
			// Sixty-five frames later, new spikes kill the player, since no shield is left.
			EngineLoop.Frames(65);
			Place<DamageEffect>("Spikes", "Untagged", 100f);
			AssertDiedAndWaits();
		}

		[Test]
		public void TheAttackBoostMakesBossCoinsHitHarderAndBossMissionsHaveNoTornado()
		{
			// Mission 3 with a quick start and an attack boost in the model.
			PlayerComponent player = PlayWith("3", quickStarts: 1, attackBoosts: 1);
			Assert.That(player.ItemsUsed, Is.EqualTo(new string[] { "4000104" }));
			// Only the attack boost's id is used, and no quick start runs.
			Assert.That(player.InQuickStartState(), Is.False);
			Assert.That(EngineLoop.RunUntil(() => player.bossRef != null, 10), Is.True);

			GameObject group = Place(ObjectPool.instance.GetCoin("CoinGroup", false), 60f);
			CoinGroup coinGroup = group.GetComponent<CoinGroup>();
			// The pooled group is emptied, then given three BossCoinBronze coins 34 apart. Each is
			// added to the group and to the player's coin list.
			coinGroup.ClearCoinGroup();
			for (int i = 0; i < 3; i++)
			{
				GameObject coin = ObjectPool.instance.GetCoin("BossCoinBronze", false);
				coin.transform.parent = group.transform;
				coin.transform.localPosition = new Vector3(i * 34f, 0f, 0f);
				coin.SetActive(true);
				coin.GetComponent<CoinEffect>().SetType("BossCoinBronze");
				coinGroup.AddCoin(coin.GetComponent<CoinEffect>());
				player.listOfCoins.Add(coin.GetComponent<Collidable>());
			}
			// coinsToCollect falls to 0 once all three coins are taken.
			Assert.That(EngineLoop.RunUntil(() => coinGroup.coinsToCollect == 0, 30), Is.True);
			// The group's 3 points, and half of them again.
			Assert.That(player.bossRef.GetPreHitHealth(), Is.EqualTo(player.bossRef.GetMaxHealth() - 5));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}
	}
}

using System;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

namespace GoGoGhostTests
{
	/// <summary>
	/// The run's second half: pets, mounts, the boss, dying and continuing, the results screen and
	/// what its buttons lead to. Runs go through RunScene's runner scene with the parts it leaves
	/// out added by Load.
	/// </summary>
	[TestFixture]
	public class RunResultsTests : ServerFixture
	{
		private PlayerComponent player;
		private ResultsTextDisplay results;
		// Holds prefabs saved active: their copies start active, they stay out of play.
		private GameObject prefabs;

		[Test]
		public void APetEatsItsFactionsFoodUntilItsAbilityTriggers()
		{
			server.Player.Pets[0].Ap = 9;
			PetLogicController pet = LoadWithPets("1", "2000101")[0];
			Assert.That(pet.AP, Is.EqualTo(9));

			// Set up again while its bundle still downloads, the pet waits for its asset and keeps
			// one logic and one handler.
			PlayerPetController pets = player.GetComponent<PlayerPetController>();
			int ready = 0;
			pets.OnAbilityReady += delegate { ready++; };
			Singleton<AssetBundleManager>.instance.bundlesRemainingToDownload.Add(2000101);
			player.StartCoroutine(pets.Init((RunnerGameModel)LoadingManager.persistentStore["RunnerGameModel"]));
			EngineLoop.Frame();
			Assert.That(pets.PetsInitialized, Is.False);
			Singleton<AssetBundleManager>.instance.bundlesRemainingToDownload.Remove(2000101);
			Run(() => pets.PetsInitialized);
			Assert.That(pet.GetComponents<PetLogicController>().Length, Is.EqualTo(1));

			// The food's flying sound plays as it is eaten.
			AudioClip eaten = new AudioClip();
			EngineLoop.ResourceAssets["Audio/sfx_flying_bronze_coin"] = eaten;
			bool heard = false;
			Run(() => (heard = heard || Array.Exists(Singleton<AudioManager>.instance.GetComponentsInChildren<AudioSource>(), a => a.clip == eaten)) && pet.AbilityTriggeredCount > 0);
			Assert.That(ready, Is.EqualTo(1));
			Assert.That(pet.AbilityTriggeredCount, Is.EqualTo(1));
			Assert.That(StatHandler.GetStatValue("RunnerStatBronzeGhostCoins"), Is.EqualTo(1));
			Assert.That(StatHandler.GetStatValue("RunnerStatGhostCoinValue"), Is.EqualTo(1));
			Assert.That(player.GetComponent<CoinMultiplier>().enabled, Is.True);

			Run(() => !player.GetComponent<CoinMultiplier>().enabled);
			Run(() => pet.AP == 1);
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.GetPetAbilityPointsByID("2000101"), Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void OnlyThePetOfTheObstaclesFactionIsFed()
		{
			server.Player.Pets.Add(new GameServer.PlayerState.Pet { Id = "2000201", Ap = 4 });
			PetLogicController[] pets = LoadWithPets("1", "2000101", "2000201");

			Run(() => StatHandler.GetStatValue("RunnerStatAllGhostCoins") == 2);
			Assert.That(pets[0].AP, Is.EqualTo(2));
			Assert.That(pets[1].AP, Is.EqualTo(4));

			// With the food pool kept used up, the next obstacle feeds no one and the run goes on.
			float destroyed = StatHandler.GetStatValue("RunnerStatDestroyAnyObstacle");
			Run(delegate
			{
				while (ObjectPool.instance.GetItem("PetFood", true, false) != null)
				{
				}
				return StatHandler.GetStatValue("RunnerStatDestroyAnyObstacle") > destroyed;
			});
			EngineLoop.Frames(5);
			Assert.That(pets[0].AP, Is.EqualTo(2));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AMountSlowsTimeAndMultipliesTheCoinPoints()
		{
			RunnerGameModel model = new RunnerGameModel();
			model.vehicleID = 3000201;
			Load("1", model);
			Assert.That(player.HasVehicle(), Is.True);
			Assert.That(Time.timeScale, Is.EqualTo(0.8f).Within(0.0001f));

			// Its score bonus of 2 triples the coin points; the mission's end restores full speed.
			Run(() => results.gameObject.activeSelf);
			float coins = StatHandler.GetStatValue("RunnerStatCoinValue") + StatHandler.GetStatValue("RunnerStatBonusCoinValue");
			Assert.That(coins, Is.GreaterThan(0));
			Assert.That(StatHandler.GetStatValue("RunnerStatBaseRunPoints"), Is.EqualTo(3 * coins));
			Assert.That(Time.timeScale, Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void SwitchingToAMountThatDoesNotSlowTimeBringsBackFullSpeed()
		{
			RunnerGameModel model = new RunnerGameModel();
			model.vehicleID = 3000201;
			Load("1", model);
			model.vehicleID = 3000101;
			player.StartCoroutine(player.GetComponent<PlayerMountController>().Init(model));
			EngineLoop.Frames(3);
			Assert.That(Time.timeScale, Is.EqualTo(1));
		}

		[Test]
		public void TheBossIsFoughtToItsDeathAndItsWarpCarriesThePlayerPastTheEnd()
		{
			RunnerGameModel model = new RunnerGameModel();
			model.debugInvincible = 1;
			Load("3", model);
			Run(() => player.bossRef != null);
			Boss boss = player.bossRef;
			Assert.That(boss.GetHealth(), Is.EqualTo(10));
			Assert.That(boss.GetMaxHealth(), Is.EqualTo(10));
			// Its health bar, the boss set on it as the scene does, listens once while shown.
			GameObject bar = RunScene.Child(boss.gameObject, "HealthBar", false);
			GameObject slice = RunScene.Child(bar, "Bar", true);
			BossHealth health = slice.AddComponent<BossHealth>();
			RunScene.Set(health, "health", slice.AddComponent<tk2dSlicedSprite>());
			RunScene.Set(health, "boss", boss);
			bar.SetActive(true);
			EngineLoop.Frame();
			Assert.That(boss.BossSendHealthEvent.GetInvocationList().Length, Is.EqualTo(1));

			// The boss shoots from its gun's height; the player's boss coins shoot back.
			Run(() => player.listOfObstacles.Exists(c => c.name == "BossBullet"));
			Transform bullet = player.listOfObstacles.Find(c => c.name == "BossBullet").transform;
			Assert.That(bullet.position.y, Is.EqualTo(boss.transform.position.y));
			float x = bullet.position.x;
			EngineLoop.Frame();
			Assert.That(bullet.position.x, Is.LessThan(x));
			// A shot asked for goes at its height, the countdown's next one at the gun's again.
			float high = boss.transform.position.y + 100f;
			boss.Shoot(high);
			Assert.That(NextBossBullet().position.y, Is.EqualTo(high));
			Assert.That(NextBossBullet().position.y, Is.EqualTo(boss.transform.position.y));
			Run(() => boss.GetHealth() < 10);

			Run(() => !boss.IsAlive());
			Assert.That(RunScene.Get<float>(player.GetComponent<PlayerPhysics>(), "velocityY"), Is.EqualTo(1500), "the kill jump");
			Assert.That(bar.activeSelf, Is.False);
			Assert.That(boss.BossSendHealthEvent, Is.Null, "the hidden bar no longer listens");

			Run(() => player.bossRef == null);
			Assert.That(StatHandler.GetStatValue("RunnerStatNumberDefeatedBosses"), Is.EqualTo(1));
			Assert.That(StatHandler.GetStatValue("RunnerStatDefeatStage1Boss"), Is.EqualTo(1));
			Assert.That(player.transform.Find("blackout").gameObject.activeSelf, Is.False);

			// The warp it drops falls to the player, who jumps into it and is carried to the
			// mission's end. The level's own warps are kept out of reach meanwhile, so that none
			// runs when it comes.
			Run(delegate
			{
				player.listOfObstacles.RemoveAll(c => c.GetComponent<WarpEffect>() && c.transform.parent.parent == RunScene.generator.groundLayer);
				return player.listOfObstacles.Exists(c => c.GetComponent<WarpEffect>());
			});
			GameObject bonus = GameObject.Find("WarpBonusText").transform.Find("Background").gameObject;
			Assert.That(EngineLoop.RunUntil(() => bonus.activeSelf, 60), Is.True, "the boss's warp caught");
			Assert.That(player.IsWarping(), Is.True);
			Run(() => MissionManager.IsMissionEnded());
			Assert.That(player.distanceTravelled, Is.GreaterThanOrEqualTo(1000));
			Assert.That(MissionGoalManager.IsMissionComplete("RunnerMissionGoal"), Is.True);

			// Spawned again with an id, the boss lives and warns of its low health once more.
			int lowHealth = 0;
			boss.BossLowHealthEvent += delegate { lowHealth++; };
			boss.SetId(5000101);
			Assert.That(boss.IsAlive(), Is.True);
			boss.DealDamage(6, 0);
			Assert.That(lowHealth, Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheDeadBossFeedsThePetsOfEveryFaction()
		{
			server.Player.Pets.Add(new GameServer.PlayerState.Pet { Id = "2000201" });
			server.Player.Pets.Add(new GameServer.PlayerState.Pet { Id = "2000301" });
			RunnerGameModel model = new RunnerGameModel();
			model.debugInvincible = 1;
			model.petIDs = new string[] { "2000201", "2000301" };
			PetLogicController[] pets = Load("3", model);

			// Each faction gets three bronze, two silver and a gold food.
			Run(() => StatHandler.GetStatValue("RunnerStatAllGhostCoins") == 12);
			Assert.That(StatHandler.GetStatValue("RunnerStatGhostCoinValue"), Is.EqualTo(46));
			Assert.That(pets[0].AP, Is.EqualTo(6));
			Assert.That(pets[1].AP, Is.EqualTo(6));
		}

		[Test]
		public void ADeadPlayerWaitsAndOnlyAPaidContinueResumesTheRun()
		{
			Die();
			Assert.That(MissionManager.Instance.missionState, Is.EqualTo(MissionManager.MissionState.WaitToContinue));

			// The bank has no diamonds: the continue is not bought.
			MissionManager.Instance.SendMessage("ContinueMission");
			EngineLoop.Frames(10);
			Assert.That(player.IsAlive(), Is.False);
			Assert.That(PopupManager.PopupCount, Is.EqualTo(1));

			// Topped up, the bank's new balance is read and the continue is bought.
			Ixdalor.SocialService.TestSetBalance(5);
			ShopManager.instance.UpdateBalance();
			MissionManager.Instance.SendMessage("ContinueMission");
			Run(() => player.IsAlive());
			Assert.That(MissionManager.Instance.missionState, Is.EqualTo(MissionManager.MissionState.Playing));
			Assert.That(player.GetContinuesUsed(), Is.EqualTo(1));
			Assert.That(server.Player.Items["9000201"], Is.EqualTo(1));
			Assert.That(server.Player.Diamonds, Is.EqualTo(9));

			// The next continue is the next, dearer one.
			Hit();
			MissionManager.Instance.SendMessage("ContinueMission");
			Run(() => player.IsAlive());
			Assert.That(server.Player.Items["9000202"], Is.EqualTo(1));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AFacebookShareGivesAFreeContinue()
		{
			Die();
			GameObject.Find("RunnerProto").SendMessage("ShareForFreeContinue");
			Run(() => player.IsAlive() && server.Player.Continues == 1);
			Assert.That(MissionManager.Instance.missionState, Is.EqualTo(MissionManager.MissionState.Playing));
			Assert.That(player.GetContinuesUsed(), Is.EqualTo(0));
			Assert.That(Singleton<UserProfileManager>.instance.UserProfile.LastUsedFreeContinue, Is.GreaterThan(0));
		}

		[Test]
		public void DecliningTheContinueEndsTheMissionAsFailed()
		{
			Decline();
			Assert.That(results.gameObject.activeSelf, Is.True);
			Assert.That(RunScene.Text(results, "missionStatus"), Is.EqualTo(Localized("ui_results_mission_failed")));
			Assert.That(results.deathResultScreens[0].activeSelf, Is.True);
			Assert.That(results.aliveResultScreens[0].activeSelf, Is.False);
			Assert.That(RunScene.Get<tk2dSprite>(results, "star1").gameObject.activeSelf, Is.False);
			Assert.That(RunScene.Get<GameObject>(results, "energyBonus").activeSelf, Is.False);
		}

		[Test]
		public void TheContinueDialogsPriceRowLaysOutTheChildrenWithARendererAroundItsMiddle()
		{
			// An icon 20 wide and a price 30 wide, with an empty group between them.
			GameObject row = new GameObject("BuyContinue");
			row.AddComponent<AlignChildren>();
			GameObject icon = RunScene.Child(row, "Icon", true);
			RunScene.Child(row, "Group", true);
			GameObject price = RunScene.Child(row, "Price", true);
			icon.transform.localPosition = new Vector3(-100f, 0f, 0f);
			price.transform.localPosition = new Vector3(100f, 0f, 0f);
			foreach (GameObject part in new GameObject[] { icon, price })
			{
				float half = part == icon ? 10f : 15f;
				part.AddComponent<MeshRenderer>();
				part.AddComponent<MeshFilter>().mesh.vertices = new Vector3[] { new Vector3(-half, -5f, 0f), new Vector3(half, 5f, 0f) };
			}

			EngineLoop.Frame();

			// 20 + 16 + 30 wide, centred: the icon's middle at -33 + 10, the price's at 3 + 15.
			Assert.That(icon.transform.localPosition.x, Is.EqualTo(-23f));
			Assert.That(price.transform.localPosition.x, Is.EqualTo(18f));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void FinishingAMissionShowsStarsBonusUnlockEnergyGiftAndRecord()
		{
			UserProfile profile = FinishMission("1");
			Assert.That(RunScene.Text(results, "missionStatus"), Is.EqualTo(Localized("ui_results_mission_passed")));
			Assert.That(RunScene.Get<tk2dSprite>(results, "star1").gameObject.activeSelf, Is.True);
			Assert.That(RunScene.Get<tk2dSprite>(results, "star2").gameObject.activeSelf, Is.False);
			Assert.That(RunScene.Text(results, "starBonusPercent"), Is.EqualTo("10% Bonus"));
			Assert.That(StatHandler.GetStatValue("RunnerStatGhostGoldBonusFromStars"), Is.EqualTo(Mathf.RoundToInt(0.1f * StatHandler.GetStatValue("RunnerStatGhostGoldEarned"))));
			Assert.That(RunScene.Get<GameObject>(results, "unlockPopup").activeSelf, Is.True);
			Assert.That(RunScene.Get<tk2dUIItem>(results, "itemUnlockBtn").gameObject.activeSelf, Is.True);
			Assert.That(RunScene.Text(results, "unlockItemName"), Is.EqualTo(Localized("item_name_4000105")));
			Assert.That(profile.Energy, Is.EqualTo(5));
			Assert.That(profile.HighScore, Is.EqualTo(StatHandler.GetStatValue("RunnerStatPoints")).And.GreaterThan(0));
			Assert.That(RunScene.Text(results, "resultsTitle"), Is.EqualTo(Localized("ui_results_title_record")));
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void AReplayBelowTheRecordGivesNoUnlockGiftOrRecord()
		{
			server.Player.ReachedMission = 1;
			server.Player.HighScore = 100000;
			UserProfile profile = FinishMission("1");
			Assert.That(RunScene.Get<tk2dSprite>(results, "star1").gameObject.activeSelf, Is.True);
			Assert.That(RunScene.Get<GameObject>(results, "unlockPopup").activeSelf, Is.False);
			Assert.That(RunScene.Get<GameObject>(results, "energyBonus").activeSelf, Is.False);
			Assert.That(profile.Energy, Is.EqualTo(4));
			Assert.That(profile.HighScore, Is.EqualTo(100000));
			Assert.That(RunScene.Text(results, "weeklyBestScore"), Is.EqualTo("100000pt."));
		}

		[Test]
		public void NextMissionSendsTheRunResultAndLoadsTheNextMission()
		{
			FinishMission("1");
			int coins = server.Player.Coin;
			// A device whose numbers have a decimal comma sends the distance's fraction all the same.
			float distance = player.distanceTravelled;
			Assert.That(distance % 1, Is.Not.Zero);
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Press("NextMission");
			Run(() => Loaded("RunnerProtoScene") == 2);
			Assert.That(server.Player.TotalDistance, Is.EqualTo(distance).Within(0.001));
			Assert.That(server.Player.MissionStars["1"], Is.EqualTo(1));
			Assert.That(server.Player.ReachedMission, Is.EqualTo(1));
			Assert.That(server.Player.Coin, Is.GreaterThan(coins));
			Assert.That(((RunnerGameModel)LoadingManager.persistentStore["RunnerGameModel"]).missionData.id, Is.EqualTo("2"));
		}

		[Test]
		public void AFailedRunIsReplayed()
		{
			DeclineAndPress("ReplayMission", "RunnerProtoScene");
			Assert.That(server.Player.Stars("1"), Is.EqualTo(0));
			Assert.That(((RunnerGameModel)LoadingManager.persistentStore["RunnerGameModel"]).missionData.id, Is.EqualTo("1"));
		}

		[Test]
		public void TheShopButtonsOpenTheMapAtThatShop()
		{
			Decline();
			// A coin multiplier still runs when the map is chosen.
			player.StartCoinMultiplier(5f, 2f);
			Press("GoToMountShop");
			Run(() => Loaded("MapScene") == 2);
			MapSceneModel map = (MapSceneModel)LoadingManager.persistentStore["MapSceneModel"];
			Assert.That(map.UISceneId, Is.EqualTo("MountShop"));
			Assert.That(map.LastMissionId, Is.EqualTo("1"));
			// The old scene's player runs none of its coroutines once destroyed.
			EngineLoop.Frames(300);
			Assert.That(EngineLoop.Exceptions, Is.Empty);
		}

		[Test]
		public void TheHomeButtonLeavesTheRunForTheMapWithoutAResult()
		{
			Load("1", new RunnerGameModel());
			GameObject home = new GameObject("HomeButton");
			home.AddComponent<HomeButton>();
			home.SendMessage("OnClick");
			Run(() => Loaded("MapScene") == 2);
			Assert.That(server.Player.NumPlayed, Is.EqualTo(0));
		}

		// ---- the run

		private void Run(Func<bool> done)
		{
			Assert.That(EngineLoop.RunUntil(done, 3000), Is.True);
		}

		/// <summary>
		/// Runs until the boss's gun adds a bullet to the player's obstacles.
		/// </summary>
		private Transform NextBossBullet()
		{
			List<Collidable> seen = player.listOfObstacles.FindAll(c => c.name == "BossBullet");
			Collidable shot = null;
			Run(delegate
			{
				shot = shot ?? player.listOfObstacles.Find(c => c.name == "BossBullet" && !seen.Contains(c));
				seen = player.listOfObstacles.FindAll(c => c.name == "BossBullet");
				return shot != null;
			});
			return shot.transform;
		}

		private PetLogicController[] LoadWithPets(string missionId, params string[] petIds)
		{
			RunnerGameModel model = new RunnerGameModel();
			model.petIDs = petIds;
			return Load(missionId, model);
		}

		/// <summary>
		/// Mission 1's player is hit once it can be hurt (an unshielded hit is fatal).
		/// </summary>
		private void Die()
		{
			Load("1", new RunnerGameModel());
			Hit();
		}

		private void Decline()
		{
			Die();
			MissionManager.Instance.SendMessage("CancelContinueMission");
			EngineLoop.Frame();
		}

		/// <summary>
		/// The failed run's results button sends the run result once and loads the scene again.
		/// </summary>
		private void DeclineAndPress(string button, string level)
		{
			Decline();
			Press(button);
			Run(() => Loaded(level) == 2);
			Assert.That(server.Player.NumPlayed, Is.EqualTo(1));
		}

		private void Hit()
		{
			Run(() => player.CanTakeDamage());
			player.DealDamage(1);
		}

		private UserProfile FinishMission(string missionId)
		{
			Load(missionId, new RunnerGameModel());
			Run(() => results.gameObject.activeSelf);
			EngineLoop.Frame();
			return Singleton<UserProfileManager>.instance.UserProfile;
		}

		private static int Loaded(string level)
		{
			return EngineLoop.LoadedLevels.FindAll(l => l == level).Count;
		}

		private void Press(string button)
		{
			results.GetComponentInChildren<ReturnHomeComponent>().SendMessage(button);
		}

		/// <summary>
		/// Loads the mission as RunScene does, adds the runner scene's parts RunScene leaves out
		/// and runs until the mission plays. Returns the pets' logic, in the model's order.
		/// </summary>
		private PetLogicController[] Load(string missionId, RunnerGameModel model)
		{
			RunScene.LoadMission(missionId, model);
			player = RunScene.player;
			prefabs = RunScene.Root("Prefabs");
			AddPetSlots(GameObject.Find("Pets").GetComponent<PetPositioner>());
			AddGhostObstacle();
			AddBossParts();
			AddResults();
			EngineLoop.AddSceneComponent<PointsDisplay>(new GameObject("Points").AddComponent<tk2dTextMesh>().gameObject);
			EngineLoop.AddSceneComponent<ShopManager>(new GameObject("ShopManager"));
			EngineLoop.AddSceneComponent<TimeManager>(new GameObject("TimeManager"));
			Assert.That(RunScene.RunUntilPlaying(), Is.True);
			PetLogicController[] pets = new PetLogicController[model.petIDs == null ? 0 : model.petIDs.Length];
			for (int i = 0; i < pets.Length; i++)
			{
				pets[i] = player.GetComponent<PlayerPetController>().activePets[i].GetComponent<PetLogicController>();
			}
			return pets;
		}

		// ---- the runner scene's parts RunScene leaves out

		private static string Localized(string key)
		{
			return Singleton<LocalizationManager>.instance.Get(key);
		}

		/// <summary>
		/// Three pet slots beside the player, as the Pets object holds them.
		/// </summary>
		private void AddPetSlots(PetPositioner positioner)
		{
			GameObject glow = RunScene.Child(prefabs, "PetGlow", true);
			glow.AddComponent<SkeletonAnimation>();
			positioner.petPositions = new Transform[3];
			positioner.petOffsets = new Vector3[3];
			RunScene.Set(positioner, "updateSpeed", 2f);
			for (int i = 0; i < 3; i++)
			{
				GameObject slot = RunScene.Root("PetSlot" + i);
				slot.transform.parent = positioner.transform;
				positioner.petOffsets[i] = new Vector3(80 + 60 * i, -120, 0);
				slot.transform.position = player.transform.position - positioner.petOffsets[i];
				EngineLoop.AddSceneComponent<PrefabProxy>(slot);
				RunScene.AddCollidable(slot, 60);
				RunScene.Set(EngineLoop.AddSceneComponent<PetAttributes>(slot), "petGlowingPrefab", glow);
				GameObject bonus = RunScene.Child(slot, "BonusCoin", true);
				RunScene.Set(bonus.AddComponent<BonusCoinUI>(), "textMesh", RunScene.Child(bonus, "Text", true).AddComponent<tk2dTextMesh>());
				slot.AddComponent<PetComponent>();
				positioner.petPositions[i] = slot.transform;
			}
		}

		/// <summary>
		/// The level's thorn obstacle as a red ghost obstacle: bounced on, it drops pet food.
		/// </summary>
		private void AddGhostObstacle()
		{
			GameObject food = RunScene.Root("PetFood");
			food.tag = "PetFood";
			RunScene.AddCollidable(food, 34);
			RunScene.Child(food, "Sprite", true).AddComponent<MeshRenderer>().gameObject.AddComponent<tk2dSprite>();
			food.AddComponent<CoinMagnetMover>();
			RunScene.Set(food.AddComponent<PetFoodMagnet>(), "spine", RunScene.Child(food, "Spine", true));
			PetFoodEffect feed = food.AddComponent<PetFoodEffect>();
			feed.bronzeValue = 1;
			feed.silverValue = 5;
			feed.goldValue = 10;
			RunScene.Entry(food.name, 30, RunScene.pool.ItemEntries).Prefab = food;

			GameObject thorn = RunScene.Root("ThornObstacle");
			ObstacleBehavior obstacle = EngineLoop.AddSceneComponent<ObstacleBehavior>(thorn);
			obstacle.creatureFaction = new CreatureFaction(CreatureFaction.Type.Red);
			obstacle.ghostCoin = food;
			RunScene.BounceTop(thorn, 70, 67);
			EngineLoop.ResourceAssets["ThornObstacle"] = thorn;
			((GameObject)EngineLoop.ResourceAssets["Boss"]).GetComponent<ObstacleBehavior>().ghostCoin = food;
		}

		/// <summary>
		/// The bullet speed, the death animator as a saved prefab, the player's own collider the
		/// pets fly back to, the pets' shots and the warp bonus text.
		/// </summary>
		private void AddBossParts()
		{
			GameObject bullets = RunScene.Root("BossBulletManager");
			RunScene.Set(bullets.AddComponent<BossBulletManager>(), "player", player);
			bullets.SetActive(true);
			GameObject death = RunScene.Get<GameObject>(((GameObject)EngineLoop.ResourceAssets["Boss"]).GetComponent<Boss>(), "deathAnimatorPrefab");
			death.transform.parent = prefabs.transform;
			death.SetActive(true);
			RunScene.AddCollidable(player.gameObject, 0).colliderSize = new Vector3(60, 100, 0);
			GameObject shot = RunScene.Root("petProjectile");
			RunScene.Child(shot, "Spine", true).AddComponent<SkeletonAnimation>();
			RunScene.AddCollidable(shot, 30);
			shot.AddComponent<ProjectileEffect>();
			RunScene.Entry(shot.name, 5, RunScene.pool.ItemEntries).Prefab = shot;
			GameObject text = RunScene.Root("WarpBonusText");
			WarpBonusText warpBonus = text.AddComponent<WarpBonusText>();
			RunScene.Set(warpBonus, "player", player);
			RunScene.Set(warpBonus, "warpBonusTextBackground", RunScene.Child(text, "Background", true));
			text.SetActive(true);
		}

		/// <summary>
		/// The results screen, awake from the scene's load, which the mission's end shows; its
		/// buttons send to ReturnHomeComponent.
		/// </summary>
		private void AddResults()
		{
			GameObject screen = new GameObject("Results");
			results = EngineLoop.AddSceneComponent<ResultsTextDisplay>(screen);
			results.aliveResultScreens = new GameObject[] { RunScene.Child(screen, "Alive", true) };
			GameObject dead = RunScene.Child(screen, "Dead", false);
			dead.AddComponent<TweenScaleFromTo>();
			results.deathResultScreens = new GameObject[] { dead };
			GameObject icon = RunScene.Get<tk2dSlicedSprite>(results, "itemUnlockImage").gameObject;
			RunScene.Child(icon, "Icon", true).AddComponent<tk2dSprite>();
			ReturnHomeComponent buttons = RunScene.Child(screen, "Buttons", true).AddComponent<ReturnHomeComponent>();
			RunScene.Set(buttons, "frameCounter", EngineLoop.AddSceneComponent<FPSCounter>(RunScene.Child(screen, "FPS", true)));
			screen.SetActive(false);
			RunScene.Get<List<GameObject>>(MissionManager.Instance, "missionEndActivate").Add(screen);
			RunScene.Set(GameObject.Find("RunnerProto").GetComponent<RunnerProtoController>(), "resultsDisplay", results);
		}
	}
}

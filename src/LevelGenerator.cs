/*
 * Streams a runner level past a player that never moves. Init subscribes to the player's boost
 * events, lays the first sections and sets the speed. Each Update shifts groundLayer left by speed
 * times frame time, adds that distance in meters to the player's count, and calls Build. Build is
 * the single place where content enters and leaves: it asks LevelDataHandler for sections by
 * distance, spawns their platforms, coin groups and items from the ObjectPool, and returns
 * whatever has fallen far enough behind. nextSectionX, spawned and the player's section, coin and
 * obstacle lists must stay in step with one another.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GR.Level;

/// <summary>
/// Builds the run ahead of the player from the level's sections, scrolls it under the player and
/// counts the distance. The objects come from the ObjectPool under their level-data names and sit
/// under groundLayer; the player stays put. The speed is LevelSpeedLimits' schedule unless a
/// tornado, warp or fever sets its own. On boss missions the boss enters when the mission starts.
/// </summary>
[RequireComponent(typeof(LevelSpeedLimits))]
public class LevelGenerator : MonoBehaviour
{
	public const float PLATFORM_WIDTH = 204f;
	public const float SPECIAL_PLATFORM_HEIGHT = 40.8f;
	public const float HORIZONTAL_GAP = 6.8f;
	public const float OBSTACLE_OFFSET = 10.2f;
	/// <summary>
	/// Converts scrolled world units to meters: 400 units scrolled add 10 to the player's distance.
	/// </summary>
	public const float PIXELS_PER_METER = 40f;

	/// <summary>
	/// Sections are laid until their start lies this far right of the player. Objects go back to
	/// the pool once their right edge is KEEP_BEHIND to the player's left.
	/// </summary>
	private const float BUILD_AHEAD = 2000f;
	private const float KEEP_BEHIND = 1000f;
	/// <summary>
	/// Once this many fever meters have been run, Update ends fever mode.
	/// </summary>
	private const float FEVER_METERS = 150f;
	/// <summary>
	/// The boss spawns this many world units to the right of the player.
	/// </summary>
	private const float BOSS_AHEAD = 200f;

	public static LevelGenerator instance { get; private set; }

	/// <summary>
	/// Fires with the old and the new theme whenever a laid section's theme differs. The first
	/// section's call passes the initial null as the old theme.
	/// </summary>
	public static event Action<string, string> OnThemeEventChanged;
	public event Action<float> OnUpdateLevelSpeed;
	/// <summary>
	/// Carries the old and the new speed. It is not raised on the first set, while speed is still
	/// 0.
	/// </summary>
	public event Action<float, float> OnLevelGenSpeedEventChanged;

	public Transform groundLayer;

	private string level;
	private RunnerGameModel model;
	private PlayerComponent player;
	private ObjectPool pool;
	private LevelSpeedLimits speedLimits;
	/// <summary>
	/// The next section's start in groundLayer's local x. Adding groundLayer.position.x gives the
	/// world x that Build compares with the player.
	/// </summary>
	private float nextSectionX;
	private string theme;
	private float speed;
	/// <summary>
	/// Set by quick start, fever or warp; 0 means the LevelSpeedLimits schedule applies.
	/// </summary>
	private float boostSpeed;
	private bool bossPending;
	/// <summary>
	/// Coin groups and items paired with their right edge in groundLayer x. Build scans this list
	/// to return them to the pool.
	/// </summary>
	private List<KeyValuePair<GameObject, float>> spawned = new List<KeyValuePair<GameObject, float>>();

	void Awake()
	{
		instance = this;
		speedLimits = GetComponent<LevelSpeedLimits>();
	}

	public IEnumerator Init(string level)
	{
		this.level = level;
		model = LoadingManager.persistentStore["RunnerGameModel"] as RunnerGameModel;
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
		pool = ObjectPool.instance;
		// A bossId above 0 marks a boss mission. The next Update that gets past its early return
		// spawns the boss once.
		bossPending = model.missionData.bossId > 0;
		CoinEffect.SetCoinValues(1, 5, 10);

		player.QuickStartStartedEvent += OnBoost;
		player.FeverStartedEvent += OnBoost;
		// The warp event carries extra arguments, so it gets its own handler that keeps only the
		// speed.
		player.WarpStartedEvent += delegate(float warpSpeed, Vector3 portal, float tunnels, WarpEffect.WarpTrigger trigger) { boostSpeed = warpSpeed; };
		player.QuickStartEndedEvent += OnBoostEnd;
		player.FeverEndedEvent += OnBoostEnd;
		player.WarpEndedEvent += OnBoostEnd;

		// The first section starts behind the player, so the run-in from offscreen has ground.
		nextSectionX = player.transform.position.x - KEEP_BEHIND - groundLayer.position.x;
		Build();
		SetSpeed(speedLimits.LevelSpeed);
		yield return null;
	}

	private void OnBoost(float newSpeed)
	{
		boostSpeed = newSpeed;
	}

	private void OnBoostEnd(float newSpeed)
	{
		boostSpeed = 0f;
	}

	private void SetSpeed(float newSpeed)
	{
		// Equal speeds return early, so listeners hear only real changes.
		if (newSpeed == speed)
		{
			return;
		}
		if (OnLevelGenSpeedEventChanged != null && speed > 0f)
		{
			OnLevelGenSpeedEventChanged(speed, newSpeed);
		}
		if (OnUpdateLevelSpeed != null)
		{
			OnUpdateLevelSpeed(newSpeed);
		}
		speed = newSpeed;
	}

	void Update()
	{
		// A warp runs to its end even past the mission's end (the boss's warp aims at the end).
		if (player == null || !MissionManager.IsMissionPlaying() && !player.IsWarping())
		{
			return;
		}
		if (bossPending)
		{
			bossPending = false;
			StartCoroutine(SpawnBoss());
		}
		// The player reached the fever ceiling: the fever level streams until its distance is run.
		if (player.ShouldFever && !player.IsFeverMode())
		{
			player.SetFeverMode(true);
		}
		else if (player.IsFeverMode() && player.GetFeverTravelledDistance() >= FEVER_METERS)
		{
			player.ReturnPlayerToNormalMode();
		}
		// A boost overrides the schedule until one of the end events sets boostSpeed back to 0.
		SetSpeed(boostSpeed > 0f ? boostSpeed : speedLimits.LevelSpeed);
		float step = speed * Time.deltaTime;
		groundLayer.position -= new Vector3(step, 0f, 0f);
		// For example, at speed 400 and a 0.05 s frame, the ground moves 20 units and the player
		// gains 0.5 m.
		player.AddTravelledDistance(step / PIXELS_PER_METER);
		Build();
	}

	/// <summary>
	/// Lays sections until BUILD_AHEAD past the player and gives back to the pool what is
	/// KEEP_BEHIND behind it.
	/// </summary>
	private void Build()
	{
		float playerX = player.transform.position.x;
		float offset = groundLayer.position.x;
		while (nextSectionX + offset < playerX + BUILD_AHEAD)
		{
			// The meters at which the section starts: the distance already run plus how far ahead
			// the start lies. For example, 100 m run and a start 2000 units ahead give 150 m.
			float meters = player.distanceTravelled + (nextSectionX + offset - playerX) / PIXELS_PER_METER;
			GRSection section = player.IsFeverMode()
				? Singleton<LevelDataHandler>.instance.GetFeverSectionByMeters(player.GetFeverTravelledDistance(), player.FeverLevelID)
				: Singleton<LevelDataHandler>.instance.GetSectionByMeters(Mathf.Min(meters, model.missionData.missionEndPoint - 1), level);
			AddSection(section, nextSectionX);
			// Advancing by the section's width makes the next section start where this one ends.
			nextSectionX += section.width;
		}
		// Only the platform at the front is checked. The loop stops at the first platform whose
		// right edge is still within KEEP_BEHIND.
		while (player.GetActiveLevelCount() > 0 && player.PeekNextLevelSection().GetComponent<RunnerPlatform>().GetRight() < playerX - KEEP_BEHIND)
		{
			Pool(player.RemoveLevelSection(), ObjectPool.PoolType.PLATFORMS);
		}
		// The list is walked backwards so that RemoveAt does not skip entries.
		for (int i = spawned.Count - 1; i >= 0; i--)
		{
			if (spawned[i].Value + offset < playerX - KEEP_BEHIND)
			{
				Recycle(spawned[i].Key);
				spawned.RemoveAt(i);
			}
		}
	}

	private void AddSection(GRSection section, float x)
	{
		section.ResetSection();
		if (section.theme != theme)
		{
			if (OnThemeEventChanged != null)
			{
				OnThemeEventChanged(theme, section.theme);
			}
			theme = section.theme;
		}
		foreach (GRObject platform in section.GetPlatforms(int.MaxValue))
		{
			GameObject go = Spawn(ObjectPool.PoolType.PLATFORMS, platform.type, groundLayer, x + platform.x, platform.y);
			RunnerPlatform runnerPlatform = go.GetComponent<RunnerPlatform>();
			runnerPlatform.width = platform.width;
			runnerPlatform.floating = platform.type == "FloatingPlatform";
			player.AddLevelSection(go);
		}
		foreach (GRGroup group in section.GetAllCoinGroupsBeforePosition(float.MaxValue))
		{
			GameObject go = Spawn(ObjectPool.PoolType.COINS, group.type, groundLayer, x + group.x, group.y);
			CoinGroup coinGroup = go.GetComponent<CoinGroup>();
			// The group comes from the pool, so it is emptied before this section's coins are
			// added.
			coinGroup.ClearCoinGroup();
			player.AddCoinGroup(coinGroup);
			float right = 0f;
			foreach (GRObject coin in group.children)
			{
				CoinEffect coinEffect = Spawn(ObjectPool.PoolType.COINS, coin.type, go.transform, coin.x, coin.y).GetComponent<CoinEffect>();
				coinEffect.SetType(coin.type);
				coinGroup.AddCoin(coinEffect);
				coinEffect.OnPickUpCoin -= OnCoinPickedUp;
				// Removing the handler first keeps a reused coin from being subscribed twice,
				// which would pool it twice on one pickup.
				coinEffect.OnPickUpCoin += OnCoinPickedUp;
				player.listOfCoins.Add(coinEffect.GetComponent<Collidable>());
				right = Mathf.Max(right, coin.x);
			}
			// The group's right edge is its rightmost coin. A group at 300 with coins at 0 and 60
			// is returned once 360 has passed.
			spawned.Add(new KeyValuePair<GameObject, float>(go, x + group.x + right));
		}
		foreach (GRObject item in section.GetItemsUntilPosition(float.MaxValue))
		{
			GameObject go = Spawn(ObjectPool.PoolType.ITEMS, item.type, groundLayer, x + item.x, item.y);
			SpecialItemBehaviour specialItem = go.GetComponent<SpecialItemBehaviour>();
			if (specialItem && item.id != null)
			{
				specialItem.SetId(item.id);
			}
			ObstacleBehavior obstacle = go.GetComponent<ObstacleBehavior>();
			if (obstacle && item.ghostCoinType != null)
			{
				obstacle.SetGhostCoinType(item.ghostCoinType);
			}
			ObstacleWalk walker = go.GetComponent<ObstacleWalk>();
			if (walker)
			{
				// A walking obstacle gets this generator and the speed at spawn time.
				walker.SetLevelSpeedLimit(this, speed);
			}
			// Every Collidable in the item, children included, is registered. Recycle removes them
			// again by the same search.
			player.listOfObstacles.AddRange(go.GetComponentsInChildren<Collidable>());
			spawned.Add(new KeyValuePair<GameObject, float>(go, x + item.x));
		}
	}

	private GameObject Spawn(ObjectPool.PoolType kind, string type, Transform parent, float x, float y)
	{
		GameObject go = kind == ObjectPool.PoolType.COINS ? pool.GetCoin(type, false)
			: kind == ObjectPool.PoolType.PLATFORMS ? pool.GetPlatform(type, false) : pool.GetItem(type, false);
		// The parent is set before localPosition, so x and y are relative to the parent. With no
		// parent, they are world coordinates.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.SetActive(true);
		return go;
	}

	private void OnCoinPickedUp(CoinEffect coinEffect)
	{
		Pool(coinEffect.gameObject, ObjectPool.PoolType.COINS);
	}

	private void Recycle(GameObject go)
	{
		CoinGroup coinGroup = go.GetComponent<CoinGroup>();
		if (coinGroup)
		{
			player.RemoveCoinGroup(coinGroup);
			foreach (CoinEffect coinEffect in go.GetComponentsInChildren<CoinEffect>())
			{
				Pool(coinEffect.gameObject, ObjectPool.PoolType.COINS);
			}
		}
		foreach (Collidable collidable in go.GetComponentsInChildren<Collidable>(true))
		{
			player.listOfObstacles.Remove(collidable);
		}
		// A coin group goes back as a coin and anything else as an item. Build returns platforms
		// separately.
		Pool(go, coinGroup ? ObjectPool.PoolType.COINS : ObjectPool.PoolType.ITEMS);
	}

	/// <summary>
	/// An object whose name the pool does not keep is destroyed instead.
	/// </summary>
	private void Pool(GameObject go, ObjectPool.PoolType kind)
	{
		if (kind == ObjectPool.PoolType.COINS)
		{
			pool.PoolCoin(go);
		}
		else if (kind == ObjectPool.PoolType.PLATFORMS)
		{
			pool.PoolPlatform(go);
		}
		else
		{
			pool.PoolItem(go);
		}
		if (go.activeSelf)
		{
			Destroy(go);
		}
	}

	/// <summary>
	/// The boss waits a frame before its entrance, for its Start to find its animator.
	/// </summary>
	private IEnumerator SpawnBoss()
	{
		// With no parent, the boss stays in world space and does not scroll with groundLayer; it
		// appears level with the player.
		GameObject go = Spawn(ObjectPool.PoolType.ITEMS, "Boss", null, player.transform.position.x + BOSS_AHEAD, player.transform.position.y);
		Boss boss = go.GetComponent<Boss>();
		boss.SetId(model.missionData.bossId);
		// The boss's id is set before the player gets the reference, and OnSpawned runs a frame
		// later.
		player.SetBossRef(boss);
		yield return null;
		boss.OnSpawned();
	}
}

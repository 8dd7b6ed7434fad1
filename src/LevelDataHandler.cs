/*
 * Loads level layout data for a Unity runner game and turns it into `GRSection` objects that other
 * code asks for by level and distance. A compressed JSON file or a `LevelDataAsset` supplies, for
 * each normal and fever level, a `ThresholdDataHandler` that maps ascending distance thresholds to
 * lists of section ids. Sections are parsed lazily: `ParseNextSections` converts only the ids that
 * a distance range needs. It converts grid coordinates to world units and caches the results in
 * the shared `sections` dictionary. The getters index `levels` and `sections` directly, so
 * `LoadLevels` (or the asset init methods) and the matching parse must run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GR.Level;

using UnityEngine;
using SimpleJSON;

/// <summary>
/// `StartCoroutine` is called on this instance, so the base type is a `MonoBehaviour`; other code
/// reaches the single instance through `Singleton&lt;LevelDataHandler&gt;.instance`.
/// </summary>
public class LevelDataHandler : Singleton<LevelDataHandler> 
{
	/// <summary>
	/// The local name of the URI serialized data
	/// </summary>
	private string levelFilename = "levels.json";
	
	/// <summary>
	/// Write-only from outside. Set it before `LoadLevels`, which reads it once to build the file
	/// path.
	/// </summary>
	public string LevelFileName
	{
		private get { return levelFilename; }
		set { levelFilename = value; }
	}
	
	/// <summary>
	/// These must match the JSON section keys exactly, including case: "platforms" is lower case
	/// and the other keys are capitalised.
	/// </summary>
	public static string KEY_PLATFORMS = "platforms";
	public static string KEY_COINS = "Coins";
	public static string KEY_OBSTACLES = "Obstacles";
	public static string KEY_TARGETS = "Targets";
	public static string KEY_POWER_UPS = "PowerUps";
	public static string KEY_SPECIAL_ITEMS = "SpecialItems";
	
	public static Vector2 shortBounceVector = new Vector2(98, 100);
	public static Vector2 tallBounceVector = new Vector2(93, 150);
	public static Vector2 floatBounceVector = new Vector2(98, 100);
	
	/// <summary>
	/// Width and height per obstacle prefab type, read through `GetPrefabSize`. `ParseObstacle`
	/// uses the width to centre x and the height for the y correction. `Vector2` is a struct, so
	/// entries that share a vector hold independent copies.
	/// </summary>
	public static Dictionary<string, Vector2> PrefabSizes = new Dictionary<string, Vector2>()
	{
		{"ShortBounceObstacleBlue", shortBounceVector},
		{"ShortBounceObstacleGreen", shortBounceVector},
		{"ShortBounceObstacleRed", shortBounceVector},
		
		{"TallBounceObstacleBlue", tallBounceVector},
		{"TallBounceObstacleGreen", tallBounceVector},
		{"TallBounceObstacleRed", tallBounceVector},
		
		{"FloatBounceObstacleBlue", floatBounceVector},
		{"FloatBounceObstacleGreen", floatBounceVector},
		{"FloatBounceObstacleRed", floatBounceVector},
		
		{"SpiritObstacle", new Vector2(103, 115)},
		{"SpikeFloatObstacle", new Vector2(103, 115)},

		{"ThornObstacle", new Vector2(70, 67)},
		
		{"MoveObstacleBlue", new Vector2(100, 84)},
		{"MoveObstacleGreen", new Vector2(100, 84)},
		{"MoveObstacleRed", new Vector2(100, 84)},
		
		{"FlyingBounceObstacleBlue", new Vector2(115, 84)},
		{"FlyingBounceObstacleGreen", new Vector2(115, 84)},
		{"FlyingBounceObstacleRed", new Vector2(115, 84)},
		
		{"FloatDoubleBounceObstacleBlue", floatBounceVector},
		{"FloatDoubleBounceObstacleGreen", floatBounceVector},
		{"FloatDoubleBounceObstacleRed", floatBounceVector},
	};
	
	/// <summary>
	/// Cache of parsed sections keyed by section id, shared by every level and by fever levels. A
	/// given id is stored only once.
	/// </summary>
	private Dictionary<string, GRSection> sections;
	
	private Dictionary<string, ThresholdDataHandler> levels;
	private Dictionary<string, ThresholdDataHandler> feverLevels;
	
	private static int MAX_COINS_IN_GROUP = 40;
	
	private JSONNode jsonLevelDef;
	private JSONNode jsonSectionsDef;
	
	/// <summary>
	/// Cleared when `LoadLevels` starts and set as the last step of its work item. If parsing fails
	/// before that step, it stays false and `WaitForLoad` keeps waiting.
	/// </summary>
	private bool levelsJsonLoaded = false;
	
	/// <summary>
	/// Computed once in the static initializer from a `LevelGenerator` constant, then added to the
	/// y of every "FloatingPlatform".
	/// </summary>
	private static float floatingPlatformAnchor = LevelGenerator.SPECIAL_PLATFORM_HEIGHT * 1.5f;
	
	/// <summary>
	/// Holds one level's thresholds. Each key K is a distance, and its section id array is the pool
	/// used for distances below K and at or above the previous key. `keys` is kept in ascending
	/// order.
	/// </summary>
	[Serializable]
	public class ThresholdDataHandler 
	{
		protected Dictionary<int, string[]> thresholds;
		protected int[] keys;
		/// <summary>
		/// Cursor into `keys` kept between `GetSectionIds` calls, so calls with rising distances
		/// resume the scan instead of restarting it. `Reset` puts it back to 0.
		/// </summary>
		protected int currentThresholdKeyIndex;
		
		private readonly System.Random randomSeed = new System.Random();
	
		/// <summary>
		/// Sorts the caller's list in place, so `keys` comes out ascending. A repeated
		/// `thresholdId` makes `Dictionary.Add` throw.
		/// </summary>
		public ThresholdDataHandler(List<LevelDataAsset.ThresholdInfo> thresholdList) 
		{
			// Sort the threshold list
			thresholdList.Sort( delegate(LevelDataAsset.ThresholdInfo x, LevelDataAsset.ThresholdInfo y) {
				return (x.thresholdId.CompareTo(y.thresholdId));
			});
	
			// Initialize the dictionary to canned array of section Ids
			thresholds = new Dictionary<int, string[]>();
			currentThresholdKeyIndex = 0;
			
			int keysCount = thresholdList.Count;
			keys = new int[keysCount];
			for (int i = 0; i < keysCount; ++i)
			{
				keys[i] = thresholdList[i].thresholdId;
				thresholds.Add(keys[i], thresholdList[i].sectionIdList.ToArray());
			}
		}
		
		public ThresholdDataHandler(JSONClass jsonThresholds)
		{
			randomSeed = new System.Random();
			
			// Initialize the dictionary to canned array of section Ids
			thresholds = new Dictionary<int, string[]>();
			currentThresholdKeyIndex = 0;
			
			int keysCount = jsonThresholds.Count;
			keys = new int[keysCount];
			for (int i = 0; i < keysCount; ++i)
			{
				// Fills `keys[i]` from the i-th key of the JSON object. Its children are then read
				// back by the key's integer text.
				jsonThresholds.GetKey(i, ref keys[i]);
				thresholds.Add(keys[i], GetSectionIds(jsonThresholds[string.Empty + keys[i]]));
			}
			// Only the `keys` array needs sorting, because dictionary lookups don't depend on the
			// order of insertion. Sorting must run after the loop so that `keys[i]` still lines up
			// with the i-th JSON child while it is filled.
			Array.Sort(keys);
		}
		
		public void Reset()
		{
			currentThresholdKeyIndex = 0;
		}
		
		/// <summary>
		/// Collects ids from the first key above `startMeters`, every later key below `endMeters`,
		/// and the first key at or above `endMeters`. Example: keys 100, 500, 1000, start 50, end
		/// 600 gives the ids of all three keys. If no key exceeds `startMeters`, the list is empty.
		/// An id listed under several keys appears more than once.
		/// </summary>
		public List<string> GetSectionIdsForDistance(int startMeters, int endMeters)
		{
			List<string> sectionIds = new List<string>();
			
			
			int meters = startMeters;
			bool isFirstIteration = true;
			
			for (int i = 0; i < keys.Length; i++)
			{
				if (isFirstIteration && meters < keys[i])
				{
					sectionIds.AddRange(thresholds[keys[i]]);
					
					if (isFirstIteration)
					{
						meters = endMeters;
						isFirstIteration = false;
					}
				}
				else
				{
					// Keys not above `startMeters` are skipped until the first one that is.
					if (isFirstIteration) { continue; }
					
					if (keys[i] < meters)
					{
						sectionIds.AddRange(thresholds[keys[i]]);
					}
					else
					{
						sectionIds.AddRange(thresholds[keys[i]]);
						
						break;
					}
				}
			}
			
			return sectionIds;
		}
		
		/// <summary>
		/// Needs at least one key. A distance below the previous key (a restart) rewinds the cursor
		/// to 0. If no key from the cursor on exceeds `meters`, the cursor stays where it is and
		/// that key's ids are returned. For example, with keys 100 and 500 and the cursor at 0,
		/// `meters` 700 returns the ids for 100.
		/// </summary>
		public string[] GetSectionIds(int meters)
		{
			if( currentThresholdKeyIndex > 0 && meters < keys[currentThresholdKeyIndex-1]) 
			{
				 currentThresholdKeyIndex = 0;
			}
			
			for (int i = currentThresholdKeyIndex; i < keys.Length; ++i)
			{
				if (meters < keys[i])
				{
					currentThresholdKeyIndex = i;
					break;
				}
			}
			
			return thresholds[keys[currentThresholdKeyIndex]];
		}
		
		/// <summary>
		/// Picks uniformly from the current threshold's ids; the array must be non-empty.
		/// </summary>
		public string GetRandomSectionId(int meters)
		{
			string[] ids = GetSectionIds(meters);
			
			int idx = randomSeed.Next(ids.Length);
			return ids[idx];
		}
		
		/// <summary>
		/// Keeps the array order of the JSON node and copies each element's string value.
		/// </summary>
		private string[] GetSectionIds(JSONNode jsonSectionIds)
		{
			string[] returnVal = new string[jsonSectionIds.Count];
			for (int i = 0; i < jsonSectionIds.Count; ++i)
			{
				returnVal[i] = jsonSectionIds[i].Value;
			}
			return returnVal;
		}
	}
	
	
	/// <summary>
	/// The load, the "sectiondef" lookup and `ParseThresholds` run together in one queued work
	/// item. `levelsJsonLoaded` tells waiting coroutines when they have finished.
	/// </summary>
	public void LoadLevels()
	{
		string compressedPath = Application.persistentDataPath + "/" + LevelFileName;
		levelsJsonLoaded = false;
		WorkQueue.Do(delegate {
			jsonLevelDef = SimpleJSON.JSONNode.LoadFromCompressedFile(compressedPath);
			jsonSectionsDef = jsonLevelDef["sectiondef"];
			ParseThresholds();
			levelsJsonLoaded = true;
		});
	}
	
	/// <summary>
	/// Polls once per frame. It returns at once if loading already finished, and never returns if
	/// `LoadLevels` never completes.
	/// </summary>
	public IEnumerator WaitForLoad()
	{
		while (!levelsJsonLoaded)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// `sections` may still be null here, but `levels` and `feverLevels` must already exist, or the
	/// loops over them throw.
	/// </summary>
	public void Reset() 
	{
		Singleton<LoadTimeManager>.instance.LoadTimeBegin("LevelDataHandler Reset");
		if (sections != null) 
		{
			foreach(KeyValuePair<string, GRSection> kvp in sections) 
			{
				kvp.Value.ResetSection();
			}
		}

		foreach (KeyValuePair<string, ThresholdDataHandler> kvp in levels)
		{
			kvp.Value.Reset();
		}

		foreach (KeyValuePair<string, ThresholdDataHandler> kvp in feverLevels)
		{
			kvp.Value.Reset();
		}
		
		Singleton<LoadTimeManager>.instance.LoadTimeFinish();
	}
	
	/// <summary>
	/// Merges into any existing dictionaries. When a level id is already present, the first handler
	/// is kept and later ones are ignored.
	/// </summary>
	public void InitAssetThresholds(LevelDataAsset levelAsset) 
	{
		
		if (levels == null) { levels = new Dictionary<string, ThresholdDataHandler>(); }
		for (int i = 0; i < levelAsset.levelList.Count; i++)
		{
			string level = levelAsset.levelList[i].levelId.ToString();
			if (!levels.ContainsKey(level))
			{
				levels.Add(level, new ThresholdDataHandler(levelAsset.levelList[i].thresholdList));
			}
		}
		
		if (feverLevels == null) { feverLevels = new Dictionary<string, ThresholdDataHandler>(); }
		for (int i = 0; i < levelAsset.feverLevelList.Count; i++)
		{
			string level = levelAsset.feverLevelList[i].levelId.ToString();
			if (!feverLevels.ContainsKey(level))
			{
				feverLevels.Add(level, new ThresholdDataHandler(levelAsset.feverLevelList[i].thresholdList));
			}
		}
	}
	
	/// <summary>
	/// Replaces both dictionaries outright, unlike `InitAssetThresholds`. Each child needs an "id"
	/// and a "thresholds" object. A repeated id makes `Add` throw.
	/// </summary>
	private void ParseThresholds()
	{
		levels = new Dictionary<string, ThresholdDataHandler>();
		JSONNode jsonLevelThresholds = jsonLevelDef["levels"];
		foreach (JSONNode jsonLevel in jsonLevelThresholds.Childs)
		{
			levels.Add(jsonLevel["id"].Value, new ThresholdDataHandler(jsonLevel["thresholds"].AsObject));
		}
		
		feverLevels = new Dictionary<string, ThresholdDataHandler>();
		jsonLevelThresholds = jsonLevelDef["fever_levels"];
		foreach (JSONNode jsonLevel in jsonLevelThresholds.Childs)
		{
			feverLevels.Add(jsonLevel["id"].Value, new ThresholdDataHandler(jsonLevel["thresholds"].AsObject));
		}
	}
	
	/// <summary>
	/// Adds asset sections by reference, keeping the first one for a repeated id. It yields once so
	/// it can run as a coroutine step.
	/// </summary>
	public IEnumerator InitAssetSections(LevelDataAsset levelAsset) 
	{
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("InitAssetSections");
		
		if (sections == null) { sections = new Dictionary<string, GRSection>(); }
		for (int i = 0; i < levelAsset.sectionList.Count; i++)
		{
			string sectionId = levelAsset.sectionList[i].id;
			if (!sections.ContainsKey(sectionId))
			{
				sections.Add(sectionId, levelAsset.sectionList[i]);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Only waits for `LoadLevels`, because the JSON section definitions are required. Normal-level
	/// sections are parsed for the given range and only if the level exists. Sections for every
	/// fever level are parsed from 0 to `endMeters`, whatever level is passed.
	/// </summary>
	public IEnumerator ParseNextSections(string level, float startMeters, float endMeters)
	{
		yield return StartCoroutine(Singleton<LevelDataHandler>.instance.WaitForLoad());
		
		bool sectionsParsed = false;
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("ParseSections0");
		
		if (sections == null) { sections = new Dictionary<string, GRSection>(); }
		
		// The parsing runs as a queued work item. The coroutine then polls `sectionsParsed` each
		// frame until the item finishes.
		WorkQueue.Do(delegate 
		{
			if (levels.ContainsKey(level))
			{
				List<string> sectionIds = levels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
				foreach (string sectionId in sectionIds)
				{
					if (!sections.ContainsKey(sectionId))
					{
						GRSection section = ParseSection(jsonSectionsDef[sectionId]);

						sections.Add(sectionId, section);
					}
				}
			}
			
			foreach (string levelId in feverLevels.Keys)
			{
				List<string> sectionIds = feverLevels[levelId].GetSectionIdsForDistance(0, (int)endMeters);
				foreach (string sectionId in sectionIds)
				{
					if (!sections.ContainsKey(sectionId))
					{
						GRSection section = ParseSection(jsonSectionsDef[sectionId]);
						
						sections.Add(sectionId, section);
					}
				}
			}
			
			sectionsParsed = true;
		});
		
		
		while (!sectionsParsed)
		{
			yield return null;
		}
		
		Singleton<LoadTimeManager>.instance.SceneTransitionUpdate("ParseSections1");
	}
	
	/// <summary>
	/// Prefab names that are not in the table give `Vector2.zero`. Obstacles of such types are then
	/// neither centred nor corrected in y.
	/// </summary>
	public static Vector2 GetPrefabSize(string prefabName)
	{
		if (PrefabSizes.ContainsKey(prefabName))
		{
			return PrefabSizes[prefabName];
		}
		
		return Vector2.zero;
	}
	
	/// <summary>
	/// `CalculateSize` and `OrderItems` run last, after every platform, coin group and item has
	/// been added.
	/// </summary>
	public static GRSection ParseSection(JSONNode jsonSection) 
	{
		string sectionID = jsonSection["id"].Value;
		string theme = jsonSection["theme"].Value;
		GRSection section = new GRSection(sectionID, theme);
		
		if (jsonSection[KEY_PLATFORMS] != null)
		{
			JSONNode jsonPlatforms = jsonSection[KEY_PLATFORMS];
			for (int i = 0; i < jsonPlatforms.Count; i++)
			{
				GRObject platform = ParsePlatform(jsonPlatforms[i]);
				section.AddPlatform(platform);
				section.CountPrefab(platform.type);
			}
		}
		
		if (jsonSection[KEY_COINS] != null)
		{
			JSONNode jsonCoins = jsonSection[KEY_COINS];
			GRObject[] coins = new GRObject[jsonCoins.Count];
			for (int i = 0; i < coins.Length; i++)
			{
				coins[i] = ParseCoin(jsonCoins[i]);
				section.CountPrefab(coins[i].type);
			}
			
			// Coins must be in ascending x order before grouping, because `MakeCoinGroups` splits
			// only on gaps between neighbours.
			Array.Sort(coins, delegate (GRObject coinA, GRObject coinB)
			{
				return coinA.x.CompareTo(coinB.x);
			});
			
			List<GRGroup> coinGroups = MakeCoinGroups(coins);
			section.SetCoinGroups(coinGroups);
		}
		
		if (jsonSection[KEY_OBSTACLES] != null)
		{
			JSONNode jsonObstacles = jsonSection[KEY_OBSTACLES];
			for (int i=0; i<jsonObstacles.Count; i++)
			{
				GRObject obstacle = ParseObstacle(jsonObstacles[i]);
				section.AddItem(obstacle);
				section.CountPrefab(obstacle.type);
			}
		}
		
		if (jsonSection[KEY_POWER_UPS] != null)
		{
			JSONNode jsonPowerUps = jsonSection[KEY_POWER_UPS];
			for (int i=0; i<jsonPowerUps.Count; i++)
			{
				GRObject powerUp = ParseObject(jsonPowerUps[i]);
				section.AddItem(powerUp);
				section.CountPrefab(powerUp.type);
			}
		}
		
		if (jsonSection[KEY_SPECIAL_ITEMS] != null)
		{
			JSONNode jsonSpecialItems = jsonSection[KEY_SPECIAL_ITEMS];
			for (int i = 0; i < jsonSpecialItems.Count; i++)
			{
				GRObject specialItem = ParseObject(jsonSpecialItems[i]);
				section.AddItem(specialItem);
				section.CountPrefab(specialItem.type);
			}
		}
		
		if (jsonSection[KEY_TARGETS] != null)
		{
			JSONNode jsonTargets = jsonSection[KEY_TARGETS];
			for (int i=0; i<jsonTargets.Count; i++)
			{
				GRObject target = ParseObject(jsonTargets[i]);
				section.AddItem(target);
				section.CountPrefab(target.type);
			}
		}
		section.CalculateSize();
		section.OrderItems();
		
		return section;
	}
	
	public HashSet<string> GetAllPrefabNamesInRange(string level, float startMeters, float endMeters)
	{
		HashSet<string> prefabs = new HashSet<string>();
		
		List<string> sectionIds = levels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
		for (int i = 0; i < sectionIds.Count; ++i)
		{
			List<PrefabStatInfo> prefabInfos = sections[sectionIds[i]].GetPrefabStats();
			for (int j = 0; j < prefabInfos.Count; ++j)
			{
				prefabs.Add(prefabInfos[j].prefabName);
			}
		}
		
		if (feverLevels.ContainsKey(level))
		{
			List<string> feverSectionIds = feverLevels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
			for (int i = 0; i < feverSectionIds.Count; ++i)
			{
				List<PrefabStatInfo> prefabInfos = sections[feverSectionIds[i]].GetPrefabStats();
				for (int j = 0; j < prefabInfos.Count; ++j)
				{
					prefabs.Add(prefabInfos[j].prefabName);
				}
			}
		}
		
		return prefabs;
	}
	
	//For Optimization -- Group the coins together in billboard like objects
	private static List<GRGroup> MakeCoinGroups(GRObject[] coins) 
	{
		// Every coin is rebased to its group's origin, which is the first coin's position, and the
		// coin objects themselves are changed. Example: x = 0, 30, 100 gives group A with relative
		// x 0 and 30. A new group starts at 100, since 100 - 30 = 70 > 34. `isFoundGroup` keeps
		// the count check away from the null `coinGroup` before the first group exists.
		List<GRGroup> coinGroups = new List<GRGroup>();
		
		GRGroup coinGroup = null;
		float xRef = float.MinValue;
		bool isFoundGroup = false;
		for (int i = 0; i < coins.Length; i++) 
		{
			// A new group starts when a coin is more than 34 units right of the previous coin, or
			// when the current group already holds MAX_COINS_IN_GROUP coins. The first coin always
			// opens a group because xRef begins at float.MinValue.
			if (coins[i].x - xRef > 34 ||
			    isFoundGroup && coinGroup.children.Count >= MAX_COINS_IN_GROUP) 
			{
				coinGroup = new GRGroup("CoinGroup", coins[i].x, coins[i].y);
				isFoundGroup = true;
				coinGroups.Add(coinGroup);
			}
			
			xRef = coins[i].x;
			coins[i].x -= coinGroup.x;
			coins[i].y -= coinGroup.y;
			coinGroup.AddChild(coins[i]);
		}
		return coinGroups;
	}
	
	/// <summary>
	/// Looks only at normal-level sections, not fever ones. Every id in the range must already be
	/// parsed.
	/// </summary>
	public HashSet<string> GetAllThemesInRange(string level, float startMeters, float endMeters) 
	{
		HashSet<string> themes = new HashSet<string>();
		
		List<string> sectionIds = levels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
		for (int i = 0; i < sectionIds.Count; ++i)
		{	
			themes.Add(sections[sectionIds[i]].theme);
		}
		
		return themes;
	}
	
	/// <summary>
	/// A missing or unparsable value leaves the output at 0.
	/// </summary>
	private static void ParsePos(JSONNode jsonObj, out float posX, out float posY)
	{
		float.TryParse(jsonObj["x"].Value, out posX);
		float.TryParse(jsonObj["y"].Value, out posY);
	}
	
	private static GRObject ParsePlatform(JSONNode jsonPlatform)
	{
		float posX, posY;
		ParsePos(jsonPlatform, out posX, out posY);
		string type = jsonPlatform["t"].Value;
		// Width in grid tiles defaults to 6 when "r" is missing. An "r" that cannot be parsed sets
		// it to 0.
		float width = 6f;
		if (jsonPlatform["r"] != null)
		{
			float.TryParse(jsonPlatform["r"].Value, out width);
		}
		float realWidth = width * 34;
		// Converts the left tile index to a world x at the centre. For example, x = 2 and r = 6
		// gives width 204 and x = 68 + 102 = 170.
		posX = posX * 34 + realWidth / 2;
		posY *= (34 + LevelGenerator.HORIZONTAL_GAP);
		// `ToString` on a string node gives its quoted form, so this compares against the type
		// name in quotes.
		if (jsonPlatform["t"].ToString() == "\"FloatingPlatform\"")
		{
			posY += floatingPlatformAnchor;
		}

		return new GRObject{type=type, x=posX, y=posY, width=realWidth};
	}
	
	private static GRObject ParseCoin(JSONNode jsonCoin)
	{
		float posX, posY;
		ParsePos(jsonCoin, out posX, out posY);
		string type = jsonCoin["t"].Value;
		
		// Coin x and y are not scaled by 34 here, unlike the other parsers. For a coin at y = 0, y
		// becomes 34 + HORIZONTAL_GAP + 360. For "CoinSilver", `coinSize` drops to -136, so y
		// becomes 224 + HORIZONTAL_GAP.
		float distToSurface = -360f;
		float coinSize = 34f;
		if (type.Equals("CoinSilver"))
		{
			coinSize -= 170f;
		}
		
		return new GRObject{type=type, x=posX, y=posY + (coinSize + LevelGenerator.HORIZONTAL_GAP) - distToSurface};
	}

	private static GRObject ParseObstacle(JSONNode jsonObstacle)
	{
		float posX, posY;
		ParsePos(jsonObstacle, out posX, out posY);
		string type = jsonObstacle["t"].Value;
		
		Vector2 objSize = GetPrefabSize(type);
		
		posX = posX * 34 + objSize.x / 2; //This was originally + 17 for 34 width, but the obstacles seemed off
		// Row `posY` sits one row higher, plus `OBSTACLE_OFFSET`, and is then lowered by the
		// correction for tall odd-tile obstacles.
		posY = (posY + 1) * (34 + LevelGenerator.HORIZONTAL_GAP)
			+ LevelGenerator.OBSTACLE_OFFSET - CalculateYCorrection(objSize);
		
		GRObject obs = new GRObject ();
		obs.type = type;
		obs.x = posX;
		obs.y = posY;
		
		if (jsonObstacle["ct"] != null)
		{
			obs.ghostCoinType = jsonObstacle["ct"].Value;
		}
		
		return obs;
	}
	
	/// <summary>
	/// Non-zero only when the height spans an odd whole-tile count above 1. For a height of 3.5
	/// rows, `numTiles` is 3 and the offset is (3.5 - 2) × half a row, which is 0.75 rows.
	/// </summary>
	private static float CalculateYCorrection(Vector2 obstacleSize)
	{
		float baseCoinSize = (34 + LevelGenerator.HORIZONTAL_GAP);
		float tileSize = baseCoinSize / 2;
		float offset = 0f;
		int numTiles = (int)(obstacleSize.y / baseCoinSize);
		
		if (numTiles > 1 && numTiles % 2 > 0) //odd number of additional tiles
		{
			offset = (obstacleSize.y / baseCoinSize - 2) * tileSize;
		}
		
		return offset;
	}
	
	
	private static GRObject ParseObject(JSONNode jsonObject)
	{
		float posX, posY;
		ParsePos(jsonObject, out posX, out posY);
		string type = jsonObject["t"].Value;

		// Places the object at the centre of its 34-unit grid cell. y gets the same extra row as
		// obstacles, plus half a cell.
		posX = posX * 34 + 17;
		posY = (posY + 1) * (34 + LevelGenerator.HORIZONTAL_GAP) + 17;
		
		return new GRObject {type=type, x=posX, y=posY, 
			id = jsonObject["id"] != null ? ""+jsonObject["id"].Value : null};
	}

	/// <summary>
	/// A fresh array of all cached sections in dictionary order. Changing the array does not change
	/// the cache.
	/// </summary>
	public GRSection[] GetSections() 
	{
		GRSection[] returnObj = new GRSection[sections.Count];
		sections.Values.CopyTo(returnObj, 0);
		return returnObj;
	}
	
	/// <summary>
	/// Every id the threshold tables return must already be in `sections`. An id repeated across
	/// thresholds is added once per occurrence.
	/// </summary>
	public List<GRSection> GetSectionsByMeters(string level, float startMeters, float endMeters)
	{
		List<GRSection> returnSections = new List<GRSection>();
		
		List<string> normalSectionIds = levels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
		for (int i = 0; i < normalSectionIds.Count; ++i)
		{
			returnSections.Add(sections[normalSectionIds[i]]);
		}
		
		if (feverLevels != null && feverLevels.ContainsKey(level))
		{
			List<string> feverSectionIds = feverLevels[level].GetSectionIdsForDistance((int)startMeters, (int)endMeters);
			for (int i = 0; i < feverSectionIds.Count; ++i)
			{
				returnSections.Add(sections[feverSectionIds[i]]);
			}	
		}
		
		return returnSections;
	}
	
	/// <summary>
	/// Returns the cached instance after resetting it, so the reset affects every holder of that
	/// section.
	/// </summary>
	public GRSection GetSectionByMeters(float meters, string level) 
	{
		GRSection returnObj = sections[levels[level].GetRandomSectionId((int)meters)];
		returnObj.ResetSection();
		return returnObj;
	}
	
	/// <summary>
	/// Uses level "1" as the default level.
	/// </summary>
	public string GetSectionIdByMeters(float meters)
	{
		return GetSectionIdByMeters(meters, "1");
	}
	
	public string GetSectionIdByMeters(float meters, string level)
	{
		return levels[level].GetRandomSectionId((int)meters);
	}


	/// <summary>
	/// Unlike `GetSectionByMeters`, this does not reset the returned section.
	/// </summary>
	public GRSection GetFeverSectionByMeters(float meters, string level)
	{
		ThresholdDataHandler feverDataHandler = feverLevels[level];
		string feverSectionId = feverDataHandler.GetRandomSectionId((int)meters);
		
		return sections[feverSectionId];
	}
}

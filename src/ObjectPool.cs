using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Gameplay/ObjectPool")]
public class ObjectPool : MonoBehaviour {
	public enum PoolType
	{
		COINS = 0x1,
		PLATFORMS = 0x2,

		ITEMS = 0x8,
	}

	[System.Serializable]
	public class ObjectPoolEntry
	{
		[SerializeField]
		public string PrefabName;

		[SerializeField]
		public GameObject Prefab;
		
		public int HashCode;
		
		[SerializeField]
		public int Count;
	}

	public List<ObjectPoolEntry> Entries;		// Entries for the ObjectPool to use
	public List<ObjectPoolEntry> CoinEntries;
	public List<ObjectPoolEntry> ItemEntries;

	public static ObjectPool instance { get; private set; }

	private Dictionary<int, List<GameObject> > coinPool = new Dictionary<int, List<GameObject>>();
	private Dictionary<int, List<GameObject> > platformPool = new Dictionary<int, List<GameObject>>();
	private Dictionary<int, List<GameObject>> itemPool = new Dictionary<int, List<GameObject>>();

	private HashSet<string> prefabNames;
	private float missionStartPoint;
	private float missionEndPoint;

	readonly string[] REQUIRED_PREFABS = new string[] { "CoinBronze", "CoinSilver" };

	private bool initialized = false;

	void OnEnable()
	{
		instance = this;
	}

	/// <summary>
	/// Callers should wait for ObjectPoolInitialized() before pulling objects.
	/// </summary>
	public IEnumerator InitMissionParameters(string level, float start, float end) {
		
		initialized = false; // Mark as initializing so other things don't try to pull from it yet
		LoadTimeManager.instance.SceneTransitionUpdate("InitMissionParameters0");
		missionStartPoint = start;
		missionEndPoint = end;

		prefabNames = LevelDataHandler.instance.GetAllPrefabNamesInRange(level, missionStartPoint, missionEndPoint);

		// Coins of these types are always pooled, even if no level object in the range names them.
		foreach (string requiredPrefabName in REQUIRED_PREFABS)
		{
			if (!prefabNames.Contains(requiredPrefabName))
				prefabNames.Add(requiredPrefabName);
		}
		
		LoadTimeManager.instance.SceneTransitionUpdate("InitMissionParameters1");
		CreatePool(PoolType.PLATFORMS);
		CreatePool(PoolType.COINS);
		CreatePool(PoolType.ITEMS);
		LoadTimeManager.instance.SceneTransitionUpdate("InitMissionParameters2");
		

		StartCoroutine(DeactivePooledObjects(PoolType.PLATFORMS));
		StartCoroutine(DeactivePooledObjects(PoolType.COINS));
		StartCoroutine(DeactivePooledObjects(PoolType.ITEMS));
		LoadTimeManager.instance.SceneTransitionUpdate("InitMissionParameters3");
		// Set once the deactivation coroutines have run at end of frame, so no pooled object is
		// handed out while still active.
		yield return new WaitForEndOfFrame();
		initialized = true;
		yield return null;
	}

	private void CreatePool(PoolType poolType)
	{
		// PLATFORMS, and any other value, falls through to Entries and platformPool.
		List<ObjectPoolEntry> entriesToPool = Entries;
		Dictionary<int, List<GameObject>> currentPool = platformPool;

		switch (poolType)
		{
			case PoolType.COINS:
				entriesToPool = CoinEntries;
				currentPool = coinPool;
				break;

			case PoolType.ITEMS:
				entriesToPool = ItemEntries;
				currentPool = itemPool;
				break;
		}

		// The loop walks backwards because entries without a prefab are moved to the end;
		// iterating forwards would revisit or skip them.
		for (int i = entriesToPool.Count - 1; i >= 0; --i)
		{
			ObjectPoolEntry objectPrefab = entriesToPool[i];

			// Create object from data.

			if (!string.IsNullOrEmpty(objectPrefab.PrefabName) && prefabNames.Contains(objectPrefab.PrefabName))
			{
				// The loaded prefab is replaced by a live, parented instance, and that instance is
				// then used as the template for the pooled copies.
				objectPrefab.Prefab = Instantiate(Resources.Load(objectPrefab.PrefabName)) as GameObject;
				objectPrefab.Prefab.transform.parent = gameObject.transform;
				objectPrefab.Prefab.name = objectPrefab.PrefabName;
			}


			// Do nothing if our prefab reference is null.
			if (null == objectPrefab.Prefab)
			{
				// Make sure null prefabs fall to the end of the list for procedural block creation
				if(i < entriesToPool.Count-1)
				{
					var temp = entriesToPool[i];
					entriesToPool.RemoveAt(i);
					
					// Inserting at Count appends the entry, so every prefab-less entry ends up
					// after all entries that have a prefab.
					entriesToPool.Insert(entriesToPool.Count, temp);
				}
				
				
				continue;
			}


			// Generate and store keyname & hashcode.
			objectPrefab.HashCode = objectPrefab.Prefab.name.GetHashCode();

			// Create a dictionary entry for this prefab type if it does not exist.
			if (!currentPool.ContainsKey(objectPrefab.HashCode))
			{
				currentPool.Add(objectPrefab.HashCode, new List<GameObject>());
			}

			// Now populate this pooler's entries ...
			for (int j = 0; j < objectPrefab.Count; ++j)
			{
				// A preloaded reference is used first, and a new copy is instantiated only when
				// none is available.
				GameObject entryObject = LoadedReferenceManager.instance.GetReference(objectPrefab.Prefab.name);
				if(null == entryObject)
				{
					entryObject = Instantiate(objectPrefab.Prefab) as GameObject;
				}
				if(!entryObject.activeSelf)
				{
					// Objects are kept active until the end-of-frame deactivation pass.
					entryObject.SetActive(true);
				}
				entryObject.name = objectPrefab.Prefab.name;

				// Add object to pool.
				currentPool[objectPrefab.HashCode].Add(entryObject);
			}
		}
	}

	private IEnumerator DeactivePooledObjects(PoolType poolType)
	{
		List<ObjectPoolEntry> entriesToPool = Entries;
		Dictionary<int, List<GameObject>> currentPool = platformPool;

		switch (poolType)
		{
			case PoolType.COINS:
				entriesToPool = CoinEntries;
				currentPool = coinPool;
				break;
			
			case PoolType.ITEMS:
				entriesToPool = ItemEntries;
				currentPool = itemPool;
				break;
			
		}
		
		// Waiting until end of frame lets every instance created this frame finish its first
		// update before it is disabled.
		yield return new WaitForEndOfFrame();
		

		for (var i = 0; i < entriesToPool.Count; i++)
		{
			ObjectPoolEntry objectPrefab = entriesToPool[i];

			// Deactivate original
			if (!string.IsNullOrEmpty(objectPrefab.PrefabName) && objectPrefab.Prefab != null)
			{
				// The template instance is disabled too, so it never appears in the scene itself.
				objectPrefab.Prefab.SetActive(false);
			}

			// Deactive pool instances
			if (currentPool.ContainsKey(entriesToPool[i].HashCode))
			{
				var poolInstances = currentPool[entriesToPool[i].HashCode];
				for (var j = 0; j < poolInstances.Count; j++)
				{
					poolInstances[j].transform.parent = transform;
					poolInstances[j].SetActive(false);
				}
			}
		}

		yield return null;
	}

	public bool ObjectPoolInitialized() {
		return initialized;
	}

	public GameObject GetPlatform(string objectType, bool onlyPooled) {
		return GetPlatform(objectType, onlyPooled, true);
	}

	/// <summary>
	/// Takes from the end of the list to avoid shifting elements. When onlyPooled is true and the
	/// pool is empty, it logs and returns null.
	/// </summary>
	public GameObject GetPlatform(string objectType, bool onlyPooled, bool activate) {

		int hashcode = objectType.GetHashCode();

		// Return an entry in the pool if this kind of object exists there
		if (platformPool.ContainsKey(hashcode) && platformPool[hashcode].Count > 0) {
			int pos = platformPool[hashcode].Count - 1;       // Pull from end of array
			GameObject pooled = platformPool[hashcode][pos];

			platformPool[hashcode].RemoveAt(pos);

			// Pooled objects are handed back under this pool's parent, not under the pool itself.
			pooled.transform.parent = transform.parent;        // Return to original parent

			if (activate) {
				pooled.SetActive(true);
			}

			return pooled;
		}

		// If there are no more entries, return a new object if the pool is not locked
		if (onlyPooled == false) {
			// A fresh object gets the requested name so it can be pooled later. It is not added to
			// the dictionary until it is returned.
			GameObject newObj = Instantiate(Resources.Load(objectType)) as GameObject;
			newObj.name = objectType;

			return newObj;
		}
		
		Debug.LogWarning("Object Pool could not find the objectType: " + objectType, this);
		
		return null;
	}

	public GameObject GetCoin(string objectType, bool onlyPooled) {
		return GetCoin(objectType, onlyPooled, true);
	}

	public GameObject GetCoin(string objectType, bool onlyPooled, bool activate) {

		int hashcode = objectType.GetHashCode();

		// Return an entry in the pool if this kind of object exists there
		if (coinPool.ContainsKey(hashcode) && coinPool[hashcode].Count > 0) {
			int pos = coinPool[hashcode].Count - 1;       // Pull from end of array
			GameObject pooled = coinPool[hashcode][pos];

			coinPool[hashcode].RemoveAt(pos);

			pooled.transform.parent = transform.parent;        // Return to original parent

			if (activate) {
				pooled.SetActive(true);
			}

			return pooled;
		}

		// If there are no more entries, return a new object if the pool is not locked
		if (onlyPooled == false) {
			GameObject newObj = Instantiate(Resources.Load(objectType)) as GameObject;
			newObj.name = objectType;

			return newObj;
		}
		
		Debug.LogWarning("Object Pool could not find the objectType: " + objectType, this);
		
		return null;
	}
	
	public GameObject GetItem(string objectType, bool onlyPooled) {
		return GetItem(objectType, onlyPooled, true);
	}

	public GameObject GetItem(string objectType, bool onlyPooled, bool activate) {

		int hashcode = objectType.GetHashCode();

		// Return an entry in the pool if this kind of object exists there
		if (itemPool.ContainsKey(hashcode) && itemPool[hashcode].Count > 0) {
			int pos = itemPool[hashcode].Count - 1;       // Pull from end of array
			GameObject pooled = itemPool[hashcode][pos];

			itemPool[hashcode].RemoveAt(pos);

			pooled.transform.parent = transform.parent;        // Return to original parent

			if (activate) {
				pooled.SetActive(true);
			}

			return pooled;
		}

		// If there are no more entries, return a new object if the pool is not locked
		if (onlyPooled == false) {
			GameObject newObj = Instantiate(Resources.Load(objectType)) as GameObject;
			newObj.name = objectType;
			// Unlike the coin and platform variants, only items apply the activate flag to newly
			// created objects.
			if(activate)
				newObj.SetActive(true);
			
			return newObj;
		}
		
		Debug.LogWarning("Object Pool could not find the objectType: " + objectType, this);
		
		return null;
	}

  public void PoolCoin(GameObject obj)
  {
	PoolCoin(obj, true);
  }

  public void PoolCoin(GameObject obj, bool deactivate)
  {
    // Get the type of the object
    int hashcode = obj.name.GetHashCode();

    // Make sure this type of object exists in this pool
    if (this.coinPool.ContainsKey(hashcode))
    {
      // Deactivate it
      if (deactivate)
      {
        obj.SetActive(false);
      }

      // Reset its transform
      obj.transform.parent = this.transform;

      // Add it to the pool
      this.coinPool[hashcode].Add(obj);
    }
  }

  public void PoolPlatform(GameObject obj)
  {
	PoolPlatform(obj, true);
  }

  public void PoolPlatform(GameObject obj, bool deactivate)
  {
    // Get the type of the object
    int hashcode = obj.name.GetHashCode();

    // Make sure this type of object exists in this pool
    if (this.platformPool.ContainsKey(hashcode))
    {
      // Deactivate it
      if (deactivate)
      {
        obj.SetActive(false);
      }

      // Reset its transform
      obj.transform.parent = this.transform;

      // Add it to the pool
      this.platformPool[hashcode].Add(obj);
    }
  }
  
  public void PoolItem(GameObject obj)
  {
	PoolItem(obj, true);
  }
  
  public void PoolItem(GameObject obj, bool deactivate)
  {
    // Get the type of the object
    int hashcode = obj.name.GetHashCode();

    // Make sure this type of object exists in this pool
    if (this.itemPool.ContainsKey(hashcode))
    {
      // Deactivate it
      if (deactivate)
      {
        obj.SetActive(false);
      }

      // Reset its transform
      obj.transform.parent = this.transform;

      // Add it to the pool
      this.itemPool[hashcode].Add(obj);
    }
  }

}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Compiles, once, what the shops show of each object: under petGroup, mountGroup and itemGroup a child
/// per creature, mount and shop item, named by its object id, holding its visuals (pets and mounts:
/// the "Prefab.prefab" of their asset bundle through a PrefabProxy; items: their sprite).
/// FinishedCompilingObjectEvent tells each object id whose visuals are in place.
/// </summary>
public class MetadataListCompiler : MonoBehaviour
{
	private static MetadataListCompiler _instance;
	public GameObject petGroup;
	public GameObject mountGroup;
	public GameObject itemGroup;
	public event Action<string> FinishedCompilingObjectEvent;
	private bool started;
	private int pending;

	public static MetadataListCompiler instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("MetadataListCompiler").AddComponent<MetadataListCompiler>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}

	/// <summary>
	/// Starts the compile on the first call; with waitForLoad, returns only when every object is in place.
	/// </summary>
	public IEnumerator Init(bool waitForLoad)
	{
		if(!started)
		{
			started = true;
			petGroup = Group(petGroup, "Pets");
			mountGroup = Group(mountGroup, "Mounts");
			itemGroup = Group(itemGroup, "Items");
			
			foreach(CreatureDataModel creature in Singleton<DMAccessManager>.instance.GetAll<CreatureDataModel>())
			{
				StartCoroutine(CompilePrefab(petGroup, creature.id, creature.assetBundleId));
			}
			foreach(MountDataModel mount in Singleton<DMAccessManager>.instance.GetAll<MountDataModel>())
			{
				StartCoroutine(CompilePrefab(mountGroup, mount.id, mount.assetBundleId));
			}
			foreach(ShopDataModel shop in Singleton<DMAccessManager>.instance.GetAll<ShopDataModel>())
			{
				ItemDataModel item = ShopManager.IsItem("" + shop.objectId) ? Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(shop.objectId) : null;
				if(item != null && itemGroup.transform.Find(item.id) == null)
				{
					GameObject metaData = NewChild(itemGroup, item.id);
					metaData.AddComponent<MeshRenderer>();
					metaData.AddComponent<tk2dSprite>().SetSprite(item.spriteName);
					Finished(item.id);
				}
			}
		}
		
		while(waitForLoad && pending > 0)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The compiled metadata of objectId in any group, or null.
	/// </summary>
	public Transform Find(string objectId)
	{
		foreach(GameObject group in new GameObject[] { petGroup, mountGroup, itemGroup })
		{
			Transform metaData = group != null ? group.transform.Find(objectId) : null;
			if(metaData != null)
			{
				return metaData;
			}
		}
		return null;
	}

	private GameObject Group(GameObject group, string name)
	{
		return group != null ? group : NewChild(gameObject, name);
	}

	private GameObject NewChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	private IEnumerator CompilePrefab(GameObject group, string objectId, int bundleId)
	{
		pending++;
		PrefabProxy proxy = NewChild(group, objectId).AddComponent<PrefabProxy>();
		yield return StartCoroutine(proxy.ChangeAssetCoroutine("Prefab.prefab", bundleId));
		pending--;
		Finished(objectId);
	}

	private void Finished(string objectId)
	{
		if(FinishedCompilingObjectEvent != null)
		{
			FinishedCompilingObjectEvent(objectId);
		}
	}
}

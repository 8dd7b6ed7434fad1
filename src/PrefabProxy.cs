using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a prefab from an asset bundle (BaseProxy) and keeps one copy of it as a child, inflated by
/// the PrefabInflator; assetReady tells that the copy is in place.
/// </summary>
[RequireComponent(typeof(PrefabInflator))]
public class PrefabProxy : BaseProxy<GameObject>
{
	public GameObject prefab;
	public bool assetReady;
	protected PrefabInflator inflator;

	protected virtual void Awake()
	{
		inflator = GetComponent<PrefabInflator>();
	}

	public virtual IEnumerator ChangeAssetCoroutine(string assetName, int bundleId)
	{
		this.assetName = assetName;
		this.bundleId = bundleId;
		assetReady = false;
		
		yield return StartCoroutine(UpdateAsset(true));
	}

	protected override IEnumerator ProcessAsset(GameObject asset)
	{
		if(prefab != null)
		{
			Destroy(prefab);
		}
		
		prefab = Instantiate(asset, transform.position, transform.rotation) as GameObject;
		prefab.name = asset.name;
		inflator.Inflate(prefab);
		prefab.transform.parent = transform;
		assetReady = true;
		
		yield break;
	}

	protected virtual IEnumerator DestroyPrefabCoroutine()
	{
		if(prefab != null)
		{
			Destroy(prefab);
			prefab = null;
		}
		
		yield break;
	}

	public virtual void ResetProxy()
	{
		StopAllCoroutines();
		assetReady = false;
		StartCoroutine(DestroyPrefabCoroutine());
	}

	public IEnumerator WaitForAssetReady()
	{
		while(!assetReady)
		{
			yield return null;
		}
	}
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the asset proxies: UpdateAsset loads assetName of asset bundle bundleId and hands it to
/// ProcessAsset. Bundles are not downloaded: the asset comes from Resources.Load at
/// "bundleId/assetName without extension" (e.g. "10000201/Prefab").
/// </summary>
public abstract class BaseProxy<T> : MonoBehaviour where T : UnityEngine.Object
{
	public string assetName;
	public int bundleId = -1;
	protected float startTime;

	/// <summary>
	/// With waitForDownload, waits while AssetBundleManager still lists the bundle as downloading.
	/// </summary>
	protected IEnumerator UpdateAsset(bool waitForDownload)
	{
		startTime = Time.realtimeSinceStartup;
		
		while(waitForDownload && Singleton<AssetBundleManager>.instance.bundlesRemainingToDownload.Contains(bundleId))
		{
			yield return null;
		}
		
		string name = assetName;
		int dotIndex = name.LastIndexOf('.');
		if(dotIndex >= 0)
		{
			name = name.Remove(dotIndex);
		}
		
		T asset = Resources.Load(bundleId + "/" + name, typeof(T)) as T;
		if(asset != null)
		{
			yield return StartCoroutine(ProcessAsset(asset));
		}
	}

	protected abstract IEnumerator ProcessAsset(T asset);
}

using System.Collections.Generic;

/// <summary>
/// Keeps the ids of the asset bundles still downloading; the proxies and the loading display wait on
/// them. Nothing is downloaded here, so the list holds only what code adds.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
	public List<int> bundlesRemainingToDownload = new List<int>();
}

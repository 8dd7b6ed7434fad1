/// <summary>
/// An ASSET_BUNDLES row read by position, with its id as an int.
/// </summary>
public class AssetBundleDataModel
{
	public int id, priority;
	public string iPhoneHash, androidHash;
}

/// <summary>
/// Bundle row with three platform hashes; its id is BaseDataModel's string.
/// </summary>
public class AssetBundlesDataModel : BaseDataModel
{
	public int priority;
	public string androidHash, iphoneHash, osxeditorHash;
}
